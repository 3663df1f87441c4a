// Stand-in for the host platform: an editor factory whose icons depend on the object.
namespace _3S.ElreVia.Core.Views
{
    public interface IHasDynamicIcons
    {
    }
}
