// Stand-in for the host platform: folders for temporary files.
namespace _3S.ElreVia.Core
{
    public interface ITemporaryFileService
    {
        /// <summary>The path of a temporary folder of this name; it exists after the call.</summary>
        string GetTempFolder(string stName);
    }
}
