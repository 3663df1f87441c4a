// Stand-in for the host platform: a file transfer from the device that knows the local file it fills.
namespace _3S.ElreVia.Core.Online
{
    public interface IFileUpload3 : IFileUpload2
    {
        void SetHostPath(string stHostPath);
    }
}
