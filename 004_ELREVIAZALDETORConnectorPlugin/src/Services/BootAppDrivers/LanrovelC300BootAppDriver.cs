/*
 * Boot-application driver for one device type: Matches recognizes the device from its
 * identification, and AddAllFiles fills the boot image. When a dedicated command is registered
 * with the image creator, the command writes its files into a temporary folder. That folder's
 * contents are then added under App/ or Lanrovel/ runtime paths, skipping files that IsDuplicate
 * finds already present. Without the command, the base driver's file set is used.
 */
using System;
using System.IO;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.DeviceObject;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services.BootAppDrivers
{
    public sealed class LanrovelC300BootAppDriver : AbstractBootAppDriver
    {
        /// <summary>
        /// Command id that AddAllFiles checks with ExistsCommand and then runs.
        /// </summary>
        public static readonly Guid LanrovelCommandGuid = new Guid("4913BCDD-6E61-43d9-AC60-E4C8C82AC405");
        /// <summary>
        /// Runtime path prefixes that IsDuplicate strips when comparing existing entries with
        /// candidate paths.
        /// </summary>
        const string CombinedVisuPrefix = "$PlcLogic$/$visu$/";
        const string VisuPrefix = "$visu$/";
        const string VisuFilesFolder = "VisuFiles/";
        const string PlcLogicPrefix = "$PlcLogic$/";

        public LanrovelC300BootAppDriver(IBootAppImageCreator creator)
            : base(creator)
        {
        }

        public static bool Matches(IDeviceObject plcInfo)
        {
            // Both the type and the id must match; the id is read as hex after removing spaces,
            // e.g. "1028 0200" becomes 0x10280200 and matches, while a non-hex id makes
            // Convert.ToUInt32 throw FormatException.
            if (plcInfo.DeviceIdentification.Type != 0x00001000)
            {
                return false;
            }

            if (Convert.ToUInt32(plcInfo.DeviceIdentification.Id.Replace(" ", ""), 16)
                != 0x10280200u)
            {
                return false;
            }

            return true;
        }

        public override void AddAllFiles()
        {
            if (Creator.ExistsCommand(LanrovelCommandGuid))
            {
                // The command gets this folder's full path and the device GUID; the folder is
                // enumerated only after the command has run.
                var lanrovelFilesFolder = Creator.CreateTempFolder("LanrovelBootApp");
                var parameter = new string[]
                {
                    "forLDAFile",
                    lanrovelFilesFolder.FullName,
                    DeviceGuid.ToString()
                };
                Creator.ExecuteCommand(LanrovelCommandGuid, parameter);
                Creator.UpdateDownloadContext();
                AddOnlineSyncFiles();
                AddLanrovelFolderRecursively(lanrovelFilesFolder);
            }
            else
            {
                base.AddAllFiles();
            }
        }

        private void AddLanrovelFolderRecursively(DirectoryInfo baseFolder)
        {
            foreach (var file in baseFolder.EnumerateFiles("*", SearchOption.AllDirectories))
            {
                var entireFilename = file.FullName;
                System.Diagnostics.Trace.Assert(entireFilename.StartsWith(baseFolder.FullName, StringComparison.Ordinal));
                // Strips the base folder and turns backslashes into slashes, e.g. base
                // C:\T\LanrovelBootApp and file C:\T\LanrovelBootApp\Web\x.js give Web/x.js.
                var filenameRelativeToBase = entireFilename.Substring(baseFolder.FullName.Length)
                    .Replace('\\', '/')
                    .TrimStart('/');

                var filenameRelativeToBaseParts = filenameRelativeToBase.Split('/');
                string path, runtimePath, description;

                // The application and CRC files keep their plain names and go under "App/"; every
                // other file goes under "Lanrovel/" with its relative path.
                if (filenameRelativeToBase.Equals(AppNameWithExtension, StringComparison.OrdinalIgnoreCase))
                {
                    runtimePath = "App/" + AppNameWithExtension;
                    path = AppNameWithExtension;
                    description = "Application File";
                }
                else if (filenameRelativeToBase.Equals(CrcNameWithExtension, StringComparison.OrdinalIgnoreCase))
                {
                    runtimePath = "App/" + CrcNameWithExtension;
                    path = CrcNameWithExtension;
                    description = "Application CRC File";
                }
                else
                {
                    runtimePath = "Lanrovel/" + filenameRelativeToBase;
                    path = filenameRelativeToBase;
                    // The first path segment names the file kind, so Web/x.js is described as
                    // "Lanrovel C300 Web file"; a file at the top level gets its own name there.
                    description = "Lanrovel C300 " + filenameRelativeToBaseParts[0] + " file";
                }

                var filename = Path.GetFileName(filenameRelativeToBase);
                // Duplicate filtering is bypassed when WorkaroundForOldVisuProvidersNeeded is set;
                // otherwise the check uses path, which lacks the App/ or Lanrovel/ prefix.
                if (WorkaroundForOldVisuProvidersNeeded || !IsDuplicate(filename, path))
                {
                    Creator.AddFile(entireFilename, runtimePath, description, this, filename, path);
                }
            }
        }

        /// <summary>
        /// Reports whether an existing image entry already covers this file, comparing runtime
        /// paths exactly or after dropping a visu or PlcLogic prefix.
        /// </summary>
        private bool IsDuplicate(string filename, string runtimePath)
        {
            foreach (var existingFile in Creator.ExistingFiles)
            {
                // An existing entry is compared only when its RtsFileName is empty, runtimePath is
                // empty, or the file names are equal; other entries are skipped.
                if (!(string.IsNullOrEmpty(existingFile.RtsFileName) || string.IsNullOrEmpty(runtimePath) ||
                    existingFile.RtsFileName == filename)) continue;
                if (existingFile.RuntimePath == runtimePath)
                {
                    return true;
                }

                // Example: existing $PlcLogic$/$visu$/img.png and candidate VisuFiles/img.png both
                // reduce to img.png, so the candidate counts as a duplicate.
                if (existingFile.RuntimePath.StartsWith(CombinedVisuPrefix) &&
                    runtimePath.StartsWith(VisuFilesFolder) &&
                    existingFile.RuntimePath.Substring(CombinedVisuPrefix.Length) ==
                    runtimePath.Substring(VisuFilesFolder.Length))
                {
                    return true;
                }

                if (existingFile.RuntimePath.StartsWith(VisuPrefix) &&
                    runtimePath.StartsWith(VisuFilesFolder) &&
                    existingFile.RuntimePath.Substring(VisuPrefix.Length) ==
                    runtimePath.Substring(VisuFilesFolder.Length))
                {
                    return true;
                }

                // An existing $PlcLogic$/a.bin matches a candidate path of a.bin.
                if (existingFile.RuntimePath.StartsWith(PlcLogicPrefix) &&
                    existingFile.RuntimePath.Substring(PlcLogicPrefix.Length) ==
                    runtimePath)
                {
                    return true;
                }
            }

            // No existing entry matched, which includes the case where ExistingFiles is empty.
            return false;
        }
    }
}
