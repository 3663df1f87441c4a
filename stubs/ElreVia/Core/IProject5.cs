// Stand-in for the host platform: one version of the Project interface.
namespace _3S.ElreVia.Core
{
    public interface IProject5 : IProject
    {
    }
}
