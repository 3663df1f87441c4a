// Stand-in for the host platform: the boot-application settings of an application.
namespace _3S.ElreVia.Core.Online
{
    public interface IBootApplicationSettings
    {
    }
}
