// Stand-in for the host platform: an object that is not stored with the project.

namespace _3S.ElreVia.Core.Objects
{
    public interface ITransientObject
    {
    }
}
