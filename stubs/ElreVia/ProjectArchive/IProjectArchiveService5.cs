// Stand-in for the host platform: writes and extracts project archives.

namespace _3S.ElreVia.ProjectArchive
{
    public interface IProjectArchiveService5
    {
        /// <summary>Reads the archive's table: the project file's name, the items, the comment and the additional files.</summary>
        void LoadArchiveFile(System.IO.Stream stream, out string stProjectFileName, out IProjectArchiveItem[] items, out string stComment, out string[] additionalFiles);

        /// <summary>Extracts the project and the items to the project's path; false if it did not.</summary>
        bool ExtractArchiveFile(System.IO.Stream stream, string stProjectPath, IProjectArchiveItem[] items, System.Collections.Generic.Dictionary<string, string> passwords, IExtractProjectArchiveNotifyHandler2 handler);
    }
}
