// Stand-in for the host platform: folders for temporary files.
namespace _3S.ElreVia.Core
{
    public interface ITemporaryFileService
    {
        /// <summary>The path of a temporary folder of this name; it exists after the call.</summary>
        string GetTempFolder(string stName);

        /// <summary>A new file name with the extension in the temporary folder of the name.</summary>
        string GetTempFile(string stName, string stExtension);
    }
}
