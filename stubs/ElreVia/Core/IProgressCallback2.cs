// Stand-in for the host platform: progress that can also be set to an absolute count.
namespace _3S.ElreVia.Core
{
    public interface IProgressCallback2 : IProgressCallback
    {
        void TaskProgressAbsolute(string stItem, int nItemsCompleted);
    }
}
