// Stand-in for the host platform: a file transfer that checks its data, unless told not to.
namespace _3S.ElreVia.Core.Online
{
    public interface ICheckedFileTransfer
    {
        void DisableCheckedFileTransfer();
    }
}
