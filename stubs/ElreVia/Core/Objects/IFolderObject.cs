// Stand-in for the host platform: a folder of the project tree.

namespace _3S.ElreVia.Core.Objects
{
    public interface IFolderObject : IObject
    {
    }
}
