// Stand-in for the host platform: the memory settings of an application.
namespace _3S.ElreVia.ApplicationObject
{
    public interface IMemorySettings
    {
    }
}
