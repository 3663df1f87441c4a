// Stand-in for the host platform: the stages of a file upload.
namespace _3S.ElreVia.Core.Online
{
    public enum UploadProgress
    {
        Idle,
        GetFileInfo,
        Initialize,
        Upload,
        Finish
    }
}
