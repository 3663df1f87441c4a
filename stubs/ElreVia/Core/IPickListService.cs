// Stand-in for the host platform: the list of recently used project files.

namespace _3S.ElreVia.Core
{
    public interface IPickListService
    {
        int Count { get; }

        string GetPath(int nIndex);

        void Add(string stPath);
    }
}
