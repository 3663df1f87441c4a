using System;

namespace FenveZa.Communications.Python.Files
{
    /// <summary>
    /// The script object "file_manager": writes a local file to the drive above a project object.
    /// </summary>
    public interface IScriptFileManager
    {
        bool download_uba_file(Guid applicationGuid, string path);
    }
}
