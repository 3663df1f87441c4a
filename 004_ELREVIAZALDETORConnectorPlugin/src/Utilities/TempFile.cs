/*
 * Gives absolute paths for temporary files and folders from the engine's temporary file service.
 * Files share one fixed purpose string, while each folder gets its own purpose built from a new
 * GUID.
 */
using System;
using System.IO;
using _3S.ElreVia.Core;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    internal static class TempFile
    {
        private const string Purpose = "ZALDETOR-Temp-A8EC6E51-AA57-46AB-BADD-9C1B8F939926";

        internal static ITemporaryFileService Service => ((IEngine8)APEnvironment.Engine).TemporaryFileService;

        internal static FileInfo GetTempFile(string extension)
        {
            return new FileInfo(Path.GetFullPath(Service.GetTempFile(Purpose, extension)));
        }

        internal static DirectoryInfo GetTempFolder(string purpose)
        {
            // The GUID makes repeated calls with the same purpose return different folders.
            var path = Service.GetTempFolder($"ZALDETOR-{purpose}-{Guid.NewGuid()}");
            return new DirectoryInfo(Path.GetFullPath(path));
        }
    }
}
