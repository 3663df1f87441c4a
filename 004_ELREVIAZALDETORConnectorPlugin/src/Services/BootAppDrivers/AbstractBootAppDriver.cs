using System;
using System.IO;
using System.Linq;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.VisualObject;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services.BootAppDrivers
{
    public abstract class AbstractBootAppDriver : IBootAppDriver
    {
        /// <summary>
        /// The placeholder tokens replace folder names in runtime paths; the plain names are
        /// compared case-insensitively with the first path segments of generated visualization
        /// files.
        /// </summary>
        internal const string PlcLogicPlaceholder = "$PlcLogic$";
        internal const string PlcLogic = "PlcLogic";
        internal const string VisuPlaceholder = "$visu$";
        internal const string Visu = "visu";
        protected internal readonly bool RuntimeKnowsPlaceholders;
        private string _appWithExt;
        private string _crcWithExt;
        private static readonly Version PlaceHolderMinVersion = new Version(3, 5, 8, 0);

        protected AbstractBootAppDriver(IBootAppImageCreator creator)
        {
            // A null creator throws before the runtime version is read.
            Creator = creator ?? throw new ArgumentNullException(nameof(creator));
            var runtimeVersion = creator.RtsCoreVersion;
            RuntimeKnowsPlaceholders = runtimeVersion != null && runtimeVersion >= PlaceHolderMinVersion;
        }

        protected IOnlineApplication OnlineApp => Creator.OnlineApplication;
        protected string ApplicationName => Creator.ApplicationName;
        protected Guid DeviceGuid => Creator.DeviceGuid;
        protected Guid ApplicationGuid => Creator.ApplicationGuid;

        protected IBootAppImageCreator Creator { get; }

        protected string AppNameWithExtension
        {
            get
            {
                // Built on first read and then cached, so ApplicationName "Main" gives "Main.app".
                // A null ApplicationName yields ".app", which is not whitespace and therefore
                // stays cached.
                if (string.IsNullOrWhiteSpace(_appWithExt))
                {
                    _appWithExt = ApplicationName + ".app";
                }

                return _appWithExt;
            }
        }

        protected string CrcNameWithExtension
        {
            get
            {
                // Cached the same way as AppNameWithExtension, so "Main" gives "Main.crc".
                if (string.IsNullOrWhiteSpace(_crcWithExt))
                {
                    _crcWithExt = ApplicationName + ".crc";
                }

                return _crcWithExt;
            }
        }

        /// <summary>
        /// Order: the application stream is written first, then the creator's download context is
        /// refreshed, then sync provider files are added. Legacy visualization files come last and
        /// only when an unfixed visualization provider is registered.
        /// </summary>
        public virtual void AddAllFiles()
        {
            AddApplicationFile();
            Creator.UpdateDownloadContext();
            AddOnlineSyncFiles();

            if (WorkaroundForOldVisuProvidersNeeded)
            {
                AddVisuFilesLegacy();
            }
        }

        protected virtual void AddApplicationFile()
        {
            var appTempFolder = Creator.CreateTempFolder("App");

            var appFile = Path.Combine(appTempFolder.FullName, AppNameWithExtension);
            var crcFile = Path.Combine(appTempFolder.FullName, CrcNameWithExtension);
            var retry = true;
            // Each pass reopens appFile with File.Create, which truncates whatever a failed pass
            // wrote. The using blocks dispose the writer and stream before the next pass,
            // including when continue is taken.
            while (retry)
            {
                using (var fileStream = File.Create(appFile))
                {
                    using (var binaryFileWriter = new BinaryWriter(fileStream))
                    {
                        try
                        {
                            OnlineApp.StreamDownloadCommand(binaryFileWriter);
                            retry = false;
                        }
                        catch (ApplicationException e)
                            when (e.GetType().FullName == "_3S.ElreVia.CodeMeter.CodeMeterException")
                        {
                            // Only an exception whose runtime type full name matches the CodeMeter
                            // exception is caught here; any other exception leaves the method.
                            // Retry repeats the download, and any other answer throws
                            // ZALDETORUserCanceledException wrapping the original.
                            var result =
                                APEnvironment.ZaldetorWorkflowUIService.DisplayAppEncryptionCodeMeterException(
                                    ApplicationName, e);

                            if (result == PromptResult.Retry)
                            {
                                continue;
                            }

                            throw new ZALDETORUserCanceledException(e);
                        }
                    }
                }
            }

            // Zip paths always use forward slashes under the App folder, for example
            // "App/Main.app" and "App/Main.crc".
            string relativeZipPath = "App/" + AppNameWithExtension;
            string relativeZipPathCrc = "App/" + CrcNameWithExtension;
            // With placeholders, "Main" gives $PlcLogic$, Main and Main.app joined with the
            // platform separator. Without placeholders the runtime path is just "Main.app".
            string rtsImagePath = RuntimeKnowsPlaceholders
                ? Path.Combine(
                    PlcLogicPlaceholder,
                    ApplicationName,
                    AppNameWithExtension)
                : AppNameWithExtension;
            string rtsCrcPath = RuntimeKnowsPlaceholders
                ? Path.Combine(
                    PlcLogicPlaceholder,
                    ApplicationName,
                    CrcNameWithExtension)
                : CrcNameWithExtension;

            Creator.AddFile(
                appFile,
                relativeZipPath,
                "Application file",
                this,
                AppNameWithExtension,
                rtsImagePath,
                null,
                null,
                null);
            Creator.AddFile(
                crcFile,
                relativeZipPathCrc,
                "Application CRC File",
                this,
                CrcNameWithExtension,
                rtsCrcPath,
                null,
                null,
                null);
        }

        protected virtual void AddVisuFilesLegacy()
        {
            // No use in hosting Visu Manager 5 as this doesn't support some 2.3 libraries
            var visuObj = Creator.GetVisualManagerObject4ForApplication();
            // Without a version 4 visualization manager object for the application, no
            // visualization files are added.
            if (visuObj == null)
            {
                return;
            }

            var tempViuPath = Creator.CreateTempFolder(Visu);
            // If generation reports failure, none of the files in the temp folder are added.
            var succeeded = visuObj.CreateVisualizationFiles(tempViuPath.FullName, true);
            if (!succeeded)
            {
                return;
            }

            foreach (var file in tempViuPath.EnumerateFiles("*", SearchOption.AllDirectories))
            {
                var fullName = file.FullName;
                // The substring below assumes every enumerated file lies under the temp folder;
                // the assert checks that prefix.
                System.Diagnostics.Trace.Assert(fullName.StartsWith(tempViuPath.FullName, StringComparison.Ordinal));
                // With temp folder C:\T\visu, the file C:\T\visu\PlcLogic\visu\a.png gives
                // "PlcLogic/visu/a.png".
                var relativePath =
                    fullName.Substring(tempViuPath.FullName.Length).Replace('\\', '/').TrimStart('/');
                string rtsPath;
                string rtsPathInLegacyFolder;
                string rtsPathInCurrentDownloadDir;
                // Only a leading "visu", or a leading "PlcLogic" followed by "visu", is replaced.
                // "PlcLogic/visu/a.png" becomes "$PlcLogic$/$visu$/a.png", and its current
                // download directory is "PlcLogic/visu".
                if (RuntimeKnowsPlaceholders)
                {
                    var runtimeApp = relativePath.Split('/');
                    if (runtimeApp.Length > 0 &&
                        StringComparer.OrdinalIgnoreCase.Equals(runtimeApp[0], Visu))
                    {
                        runtimeApp[0] = VisuPlaceholder;
                    }
                    else if (runtimeApp.Length > 0 &&
                             StringComparer.OrdinalIgnoreCase.Equals(runtimeApp[0], PlcLogic))
                    {
                        runtimeApp[0] = PlcLogicPlaceholder;
                        if (runtimeApp.Length > 1 &&
                            StringComparer.OrdinalIgnoreCase.Equals(runtimeApp[1], Visu))
                        {
                            runtimeApp[1] = VisuPlaceholder;
                        }
                    }

                    rtsPath = string.Join("/", runtimeApp);
                    // A file at the root, such as "a.png", yields an empty directory string rather
                    // than null.
                    rtsPathInCurrentDownloadDir = (Path.GetDirectoryName(relativePath) ?? "").Replace('\\', '/');
                    rtsPathInLegacyFolder = null;
                }
                else
                {
                    // Older runtimes get the unchanged relative path. The directory instead goes
                    // into the legacy-folder argument, for example "PlcLogic/visu".
                    rtsPath = relativePath;
                    rtsPathInCurrentDownloadDir = null;
                    rtsPathInLegacyFolder = (Path.GetDirectoryName(relativePath) ?? "").Replace('\\', '/');
                }

                // The zip entry is "visu/PlcLogic/visu/a.png", and the host file name is "a.png".
                var pathInZipArchive = "visu/" + relativePath;
                var hostFileName = Path.GetFileName(relativePath);
                Creator.AddFile(fullName, pathInZipArchive, "Visu file", this, hostFileName, rtsPath,
                    rtsPathInLegacyFolder, rtsPathInCurrentDownloadDir, hostFileName);
            }
        }

        /// <summary>
        /// False when there is no sync file manager or it has no provider list. Otherwise it is
        /// true as soon as any provider is judged unfixed by WorkaroundHelpers.
        /// </summary>
        protected internal virtual bool WorkaroundForOldVisuProvidersNeeded =>
            Creator.SyncOnlineFileManager?.SyncOnlineFileProvider != null &&
            Creator.SyncOnlineFileManager.SyncOnlineFileProvider.Any(
                WorkaroundHelpers.IsUnfixedVisuSyncProvider);

        protected virtual void AddOnlineSyncFiles()
        {
            var fileManager = Creator.SyncOnlineFileManager;
            // A missing manager, a null provider list or an empty provider list all skip sync
            // files entirely.
            if (fileManager?.SyncOnlineFileProvider != null && fileManager.SyncOnlineFileProvider.Count > 0)
            {
                AddOnlineSyncFilesViaManager(fileManager);
            }
        }

        protected virtual void AddOnlineSyncFilesViaManager(ISyncOnlineFileManager fileManager)
        {
            // Collects only the providers whose preparation succeeded, so cleanup is called on
            // exactly those.
            var preparedProvider = new System.Collections.Generic.List<ISyncOnlineFileProvider>();
            try
            {
                foreach (var sfp in fileManager.SyncOnlineFileProvider)
                {
                    // Only a result equal to true records the provider; any other result leaves it
                    // unprepared and without cleanup.
                    var result = WorkaroundHelpers.TryCallPrepareTransferOffline(sfp, DeviceGuid, ApplicationGuid);
                    if (result == true)
                    {
                        preparedProvider.Add(sfp);
                    }
                }

                System.Collections.Generic.IList<ISyncOnlineFile> syncFiles;
                // The ISyncOnlineFileManager2 overload is preferred and receives true as its extra
                // argument; older managers use the single-argument call.
                if (fileManager is ISyncOnlineFileManager2 fileManager2)
                {
                    syncFiles = fileManager2.GetSyncFileInformation(DeviceGuid, true);
                }
                else
                {
                    syncFiles = fileManager.GetSyncFileInformation(DeviceGuid);
                }

                foreach (var file in syncFiles)
                {
                    // Files with an empty application Guid are kept for every application; any
                    // other Guid must equal this application's.
                    if (file.Application != Guid.Empty && file.Application != ApplicationGuid)
                    {
                        continue;
                    }

                    AddFileToCreator(file);
                }
            }
            finally
            {
                // Runs even when gathering or adding files throws, so each prepared provider is
                // cleaned up once.
                foreach (var sfp in preparedProvider)
                {
                    sfp.CleanUpTransfer(DeviceGuid, ApplicationGuid);
                }
            }
        }

        /// <summary>
        /// Compared with a provider's type Guid in AddMissingFileMessage to pick the image-specific
        /// error text.
        /// </summary>
        private static readonly Guid SyncImageProviderGuid = Guid.Parse("{518E2A7D-7456-4027-9585-DE9E2228AF44}");

        internal void AddFileToCreator(ISyncOnlineFile file)
        {
            var hostPath = (file as ISyncOnlineFile2)?.LegacyHostPath;
            // An empty or null RtsFileName falls back to the file's Name.
            var fileName = string.IsNullOrEmpty(file.RtsFileName) ? file.Name : file.RtsFileName;
            string runtimeFilePath;
            // The runtime path comes from the legacy host path when the file asks for it.
            // Otherwise it is $PlcLogic$ plus RtsFilePath on newer runtimes, or RtsFilePath alone;
            // a null path part is treated as empty.
            if ((file as ISyncOnlineFile2)?.UseLegacyHostPath == true)
            {
                runtimeFilePath = Path.Combine(hostPath ?? "", fileName);
            }
            else if (RuntimeKnowsPlaceholders)
            {
                runtimeFilePath = Path.Combine(PlcLogicPlaceholder, file.RtsFilePath ?? "", fileName);
            }
            else
            {
                runtimeFilePath = Path.Combine(file.RtsFilePath ?? "", fileName);
            }

            // Every '$' is dropped and backslashes become slashes. Runtime path
            // $PlcLogic$\img\logo.png becomes "providers/PlcLogic/img/logo.png".
            string pathInZipArchive = Path.Combine("providers", runtimeFilePath).Replace("$", "")
                .Replace(@"\", "/");

            // Dynamic-stream files are copied from the provider's stream and do not use
            // HostFilePath.
            if (file.IsDynamicStream)
            {
                AddFileFromDynamicStream(file, pathInZipArchive, runtimeFilePath, hostPath);
                return;
            }

            // Static files are read from HostFilePath combined with Name. hostPath is passed as
            // the legacy path and RtsFilePath as the current download folder.
            Creator.AddFile(
                Path.Combine(file.HostFilePath, file.Name),
                pathInZipArchive,
                file.Description,
                file.Provider,
                file.RtsFileName,
                runtimeFilePath,
                hostPath,
                file.RtsFilePath,
                file.Name);
        }

        private void AddFileFromDynamicStream(ISyncOnlineFile file, string zipPath, string runtimePath, string legacyRtsPath)
        {
            using (var sourceStream = GetSourceStream(file))
            {
                // When the provider returns no stream, an error message is added and the file is
                // left out of the image.
                if (sourceStream == null)
                {
                    AddMissingFileMessage(file);
                    return;
                }

                // The delegate copies from sourceStream, which the using block disposes as soon as
                // AddFile returns.
                Action<Stream> copyTo = sourceStream.CopyTo;
                Creator.AddFile(copyTo, zipPath, file.Description, file.Provider, file.RtsFileName, runtimePath, legacyRtsPath, file.RtsFilePath, file.Name);
            }
        }

        private void AddMissingFileMessage(ISyncOnlineFile file)
        {
            // A missing type Guid attribute gives null, which goes to the generic message naming
            // the provider.
            if (TypeGuidAttribute.FromObject(file.Provider)?.Guid == SyncImageProviderGuid)
            {
                ZALDETORMessage.CreateAndAddErrorMessage(
                    string.Format(Properties.Resources.ReferencedImageNotFound, file.Name),
                    objectGuid: null);
            }
            else
            {
                ZALDETORMessage.CreateAndAddErrorMessage(
                    string.Format(Properties.Resources.SyncOnlineFileNotFound, file.Name, file.Provider.Name),
                    objectGuid: null);
            }
        }

        private static Stream GetSourceStream(ISyncOnlineFile file)
        {
            // Providers implementing ISyncOnlineFileProvider2 use GetStream; others use
            // GetFileStream with the same four arguments.
            if (file.Provider is ISyncOnlineFileProvider2 provider2)
            {
                return provider2.GetStream(file.DeviceObject, file.Application, file.Name, file.Tag);
            }

            return file.Provider.GetFileStream(file.DeviceObject, file.Application, file.Name, file.Tag);
        }
    }
}
