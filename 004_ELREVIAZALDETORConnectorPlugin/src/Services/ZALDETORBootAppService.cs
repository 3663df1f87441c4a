/*
 * Builds a boot-application zip archive for an application in the open project and uploads it to a
 * server. CreateBootApplicationImage saves editors, makes sure code is generated, then drives a
 * BootApplicationImageCreator: a device-specific driver adds the payload files through AddFile,
 * and Finish appends meta.json and an optional symbolConfig.xml and closes the archive. Finish
 * returns a ZALDETORBootApplicationImage that points at the finished zip on disk.
 * UploadBootApplicationAsync streams that zip to a URL built from the application name, the
 * server-side application ID and the zip's SHA-256 hash. All creator work must run on the primary
 * thread, which the entry points check first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.SymbolConfigObject;
// using _3S.ElreVia.TargetSettings; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.VisualObject;
using ELREVIA.ZALDETOR.AutomationServerCommon;
using ELREVIA.ZALDETOR.AutomationServerCommon.BootApplicationArchive;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using Application = ELREVIA.ZALDETOR.AutomationServerCommon.Source.Application;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.Services.BootAppDrivers;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using Newtonsoft.Json;
using Convert = System.Convert;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// Service registered under the host's boot-application service interface; it holds no state of
    /// its own and gets a fresh client from the connection service on each call.
    /// </summary>
    [SystemInterface("_3S.AutomationServer.Client.ICASBootAppService")]
    [TypeGuid("{30E58508-52AC-499C-A940-A4E76187EA84}")]
    internal class ZALDETORBootAppService : ICASBootAppService
    {

        private const string _bootApplicationMainUrl = "api/fs/source/bootapplication";

        /// <summary>
        /// Upload route; the placeholders take the image name, the server application ID and the
        /// zip's hex hash, so for example "App", 42 and "ab12…" give
        /// "api/fs/source/bootapplication/App/42/ab12…".
        /// </summary>
        private const string _bootApplicationUploadPattern = "api/fs/source/bootapplication/{0}/{1}/{2}";

        private static IBasicClient GetClient(Uri serverUrl)
        {
            return APEnvironment.ZaldetorConnectionService.GetClient(serverUrl, true);
        }

        /// <summary>
        /// Posts the zip as "application/zip" and returns the server's JSON reply deserialized as
        /// BootApplicationInfo; a failure is logged as an error message and then rethrown, so
        /// callers still see the exception.
        /// </summary>
        public async Task<BootApplicationInfo> UploadBootApplicationAsync(Uri serverUrl, Application dbApp, ICASBootApplicationImage app)
        {
            try
            {
                var client = GetClient(serverUrl);
                // GetDataHash reads the whole zip the first time it is called, so the hash is
                // computed before the upload stream is opened.
                var destination = string.Format(_bootApplicationUploadPattern, app.Name, dbApp.ID, app.GetDataHash());

                using (var dataStream = app.OpenRead())
                {
                    var result = await client.PostStreamReceiveJsonAsync<BootApplicationInfo>(destination, "application/zip", dataStream);
                    // The completion message is only written after the post has returned without
                    // throwing.
                    ZALDETORMessage.CreateAndAddMessage(string.Format(Properties.Resources.MessageUploadBootApplicationCompleted, app.Name),
                        colorFor: ZALDETORMessage.ColorFor.NormalText);
                    return result;
                }
            }
            catch (Exception ex)
            {
                ZALDETORMessage.CreateAndAddErrorMessage(string.Format(Properties.Resources.MessageUploadBootApplicationError, app.Name, ex.ToHumanReadableString()),
                    colorFor: ZALDETORMessage.ColorFor.NormalText);
                throw;
            }
        }

        /// <summary>
        /// Produces the zip for the given application, or for the active one when Guid.Empty is
        /// passed; it throws ArgumentException when neither is available and ZALDETORException when
        /// code generation fails.
        /// </summary>
        public ICASBootApplicationImage CreateBootApplicationImage(Guid applicationGuid, int projectHandle, string archiveFilePath = null)
        {
            SyncCtx.EnsurePrimaryThread();

            var appGuid = applicationGuid == Guid.Empty
                ? ActiveAppGuid
                : applicationGuid;
            if (appGuid == Guid.Empty)
            {
                throw new ArgumentException("Application Guid not set, and no active application!", nameof (applicationGuid));
            }

            if (archiveFilePath == null)
            {
                // Without an explicit path the archive goes to a new temp file; the creator's
                // Dispose does not delete this file, because the returned image reads from it
                // later.
                archiveFilePath = TempFile.GetTempFile("bootapp.zip").FullName;
            }

            // Open editors are saved first so that code generation and the files collected
            // afterwards reflect unsaved edits.
            APEnvironment.Engine.EditorManager.SaveAllEditors(true);

            bool lmmUpToDate;
            // Code is generated only when the language model reports the application as not up to
            // date; the throw happens only if that generation also returns false, and the message
            // includes the application object's name.
            if (!APEnvironment.LanguageModelMgr.IsUpToDate(appGuid, out lmmUpToDate) && !APEnvironment.LanguageModelMgr.GenerateCode(appGuid, forceGeneration: false, ignoreChecksumForDownload: false))
            {
                var stub = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, appGuid);
                throw new ZALDETORException(string.Format(Properties.Resources.CannotCreateBootAppCompilationFailedWithParams, stub.Name));
            }

            // Disposing the creator removes its temp folder; Finish has already closed the
            // archive, so the zip file stays complete on disk.
            using (var creator = new BootApplicationImageCreator(projectHandle, appGuid, archiveFilePath))
            {
                creator.AddAllFiles();
                return creator.Finish();
            }
        }

        /// <summary>
        /// Any exception while reading the primary project, or the absence of a project, yields
        /// Guid.Empty, which CreateBootApplicationImage treats as "no active application".
        /// </summary>
        public Guid ActiveAppGuid
        {
            get
            {
                try
                {
                    var prj = APEnvironment.Engine.Projects.PrimaryProject;
                    return prj?.ActiveApplication ?? Guid.Empty;
                }
                catch 
                {
                    return Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Collects files into a zip archive while recording a file definition for each entry. The
        /// expected order is constructor, AddAllFiles (delegated to the driver), Finish, then
        /// Dispose.
        /// </summary>
        internal class BootApplicationImageCreator : IDisposable, IBootAppImageCreator
        {


            /// <summary>
            /// Order matters here: ApplicationGuid is read from AppMos, so AppMos must be set
            /// before the online application is looked up, and the driver is chosen from the device
            /// that owns the application.
            /// </summary>
            public BootApplicationImageCreator(int projectHandle, Guid applicationGuid, string archiveFilePath)
            {

                SyncCtx.EnsurePrimaryThread();

                ZipFilePath = archiveFilePath;
                

                AppMos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, applicationGuid);
                DeviceObject = TargetSettingsHelper.GetDeviceObjectForAppObject(AppMos);
                _driver = BootAppDriverFactory.GetDriverFor(DeviceObject, this);
                OnlineApplication = APEnvironment.OnlineMgr.GetApplication(ApplicationGuid);

                TempFolder = TempFile.GetTempFolder("BootApp");

                // Creating the file truncates any existing file at the path; the archive is opened
                // in Create mode, so entries can only be added, never read back.
                _archiveStream = File.Create(ZipFilePath);
                _zipStream = new ZipArchive(_archiveStream, ZipArchiveMode.Create);
            }

            /// <summary>
            /// Closes the archive and its file stream and deletes the whole temp folder with
            /// everything that drivers placed in it through CreateTempFolder.
            /// </summary>
            public void Dispose()
            {
                _zipStream?.Dispose();
                _archiveStream?.Dispose();
                if (TempFolder.Exists)
                {
                    Directory.Delete(TempFolder.FullName, true);
                }
            }

            public IMetaObjectStub AppMos { get; }
            public IDeviceObject DeviceObject { get; }

            public Version RtsCoreVersion
            {
                get
                {
                    var ts = TargetSettingsHelper.GetTargetSettings(DeviceObject.DeviceIdentification);
                    var version = LocalTargetSettings.RuntimeCoreVersion.GetStringValue(ts);
                    if (!string.IsNullOrWhiteSpace(version) && Version.TryParse(version.Trim(), out var result))
                    {
                        return result;
                    }
                    return new Version(0,0,0,0);
                }
            }

            public ISyncOnlineFileManager SyncOnlineFileManager => APEnvironment.SyncOnlineFileManagerOrNull;
            public IOnlineApplication OnlineApplication { get; }
            private readonly FileStream _archiveStream;
            private readonly ZipArchive _zipStream;
            private readonly IBootAppDriver _driver;
            /// <summary>
            /// One definition per archive entry, in the order the entries were added; Finish
            /// serializes this list into meta.json.
            /// </summary>
            private readonly List<BootApplicationMetaDataModel.BAFileDefinition> _fileDefinitions = new List<BootApplicationMetaDataModel.BAFileDefinition>();

            /// <summary>
            /// File suffixes what are already compressed and should not be compressed again.
            /// </summary>
            private static readonly string[] UnCompressibleFiles = 
            {
                ".br", ".gz", ".png", ".jpg", ".jpeg", ".svgz", ".zip"
            };


            public DirectoryInfo TempFolder { get; }

            public string ApplicationName=>AppMos.Name;

            private int ProjectHandle => AppMos.ProjectHandle;

            public Guid ApplicationGuid => AppMos.ObjectGuid;

            public Guid DeviceGuid => DeviceObject.MetaObject.ObjectGuid;

            public string ZipFilePath { get; }


            /// <summary>
            /// Gives drivers a scratch subdirectory inside TempFolder, so Dispose removes it along
            /// with everything else.
            /// </summary>
            public DirectoryInfo CreateTempFolder(string purpose)
            {
                return TempFolder.CreateSubdirectory(purpose);
            }

            public void AddAllFiles()
            {
                _driver.AddAllFiles();
            }

            /// <summary>
            /// The provider can be passed either as a Type or as an instance; its
            /// assembly-qualified type name becomes the provider ID, and its display name is the
            /// ISyncOnlineFileProvider name when available, otherwise the assembly title.
            /// </summary>
            public void AddFile(string localTempPath, string zipArchivePath, string description, object provider, string rtsFileName, string runtimePath, string legacyRtsPath=null, string originalRtsPath=null, string originalFileName=null)
            {
                var type = provider as Type ?? provider.GetType();
                var id = type.AssemblyQualifiedName;
                var name = (provider as ISyncOnlineFileProvider)?.Name ?? GetAssemblyTitle(type);
                AddFile(localTempPath, zipArchivePath, description, id, name, rtsFileName, runtimePath, legacyRtsPath, originalRtsPath, originalFileName);
            }

            /// <summary>
            /// Copies an existing local file into the archive under zipArchivePath. The definition
            /// is added only after the entry is written, so a failed copy leaves no definition for
            /// a missing entry.
            /// </summary>
            public void AddFile(string localTempPath, string zipArchivePath, string description, string providerId, string providerName, string rtsFileName, string runtimePath, string legacyRtsPath=null, string originalRtsPath=null, string originalFileName = null)
            {
                var fileDefinition = new BootApplicationMetaDataModel.BAFileDefinition(zipArchivePath, runtimePath, providerId)
                {
                    Description = description,
                    ProviderName = providerName,
                    RtsFileName = rtsFileName,
                    LegacyRtsPath = legacyRtsPath,
                    OriginalRtsPath = originalRtsPath,
                    OriginalFileName = originalFileName
                };

                // Entries whose names end in an already-compressed suffix are stored without
                // compression; everything else uses Optimal compression.
                var compressionLevel = (CompressionLevel) (IsUnCompressible(zipArchivePath)
                    ? CompressionLevel.NoCompression
                    : CompressionLevel.Optimal);

                _zipStream.CreateEntryFromFile(localTempPath, zipArchivePath, compressionLevel);
                _fileDefinitions.Add(fileDefinition);
            }

            /// <summary>
            /// Same provider resolution as the path-based overload, but the content is written by a
            /// callback.
            /// </summary>
            public void AddFile(Action<Stream> fillStream, string zipArchivePath, string description, object provider, string rtsFileName, string runtimePath, string legacyRtsPath=null, string originalRtsPath=null, string originalFileName = null)
            {
                var type = provider as Type ?? provider.GetType();
                var id = type.AssemblyQualifiedName;
                var name = (provider as ISyncOnlineFileProvider)?.Name ?? GetAssemblyTitle(type);
                AddFile(fillStream, zipArchivePath, description, id, name, rtsFileName, runtimePath, legacyRtsPath, originalRtsPath, originalFileName);
            }
            /// <summary>
            /// Lets drivers see what has been added so far; this is the live list, not a copy.
            /// </summary>
            public IEnumerable<BootApplicationMetaDataModel.BAFileDefinition> ExistingFiles => _fileDefinitions;

            /// <summary>
            /// Creates an empty entry and lets fillStream write into it; the entry stream is closed
            /// before the definition is recorded.
            /// </summary>
            public void AddFile(Action<Stream> fillStream, string zipArchivePath, string description, string providerId, string providerName, string rtsFileName, string runtimePath, string legacyRtsPath = null, string originalRtsPath = null, string originalFileName = null)
            {
                var fileDefinition = new BootApplicationMetaDataModel.BAFileDefinition(zipArchivePath, runtimePath, providerId)
                {
                    Description = description,
                    ProviderName = providerName,
                    RtsFileName = rtsFileName,
                    LegacyRtsPath = legacyRtsPath,
                    OriginalRtsPath = originalRtsPath,
                    OriginalFileName = originalFileName
                };

                var compressionLevel = (CompressionLevel) (IsUnCompressible(zipArchivePath)
                    ? CompressionLevel.NoCompression
                    : CompressionLevel.Optimal);
                var entry = _zipStream.CreateEntry(zipArchivePath, compressionLevel);
                using (var stream = entry.Open())
                {
                    fillStream(stream);
                }

                _fileDefinitions.Add(fileDefinition);
            }

            /// <summary>
            /// The suffix check ignores case, so "logo.PNG" is stored uncompressed.
            /// </summary>
            private static bool IsUnCompressible(string zipArchivePath)
            {
                return UnCompressibleFiles
                    .Any(suffix => zipArchivePath.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
            }

            private static string GetAssemblyTitle(Type type)
            {
                // First throws when the type's assembly has no AssemblyTitleAttribute.
                return ((AssemblyTitleAttribute) type.Assembly.GetCustomAttributes(typeof (AssemblyTitleAttribute)).OfType<AssemblyTitleAttribute>().First()).Title;
            }

            /// <summary>
            /// Must be called once, after all files have been added. It writes meta.json and, when
            /// present, symbolConfig.xml, then closes the archive, so any AddFile call made
            /// afterwards fails on the disposed archive.
            /// </summary>
            public ICASBootApplicationImage Finish()
            {
                // The model receives the application chain (the application and its parent
                // applications), the list of file definitions, creator identity and profile, and
                // the chain of devices up from the application's device; Project is left null.
                var metaModel = new BootApplicationMetaDataModel(GetAppAndParentAppsRecursively(ApplicationGuid))
                {
                    Files = _fileDefinitions,
                    MetaCreated = DateTime.UtcNow,
                    MetaCreatorId = GetType().Assembly.FullName,
                    MetaCreator = GetAssemblyTitle(GetType()),
                    MetaCreatorProfile = APEnvironment.ProfileName,
                    Project = null,
                    ProjectPlc = GetPlcAndParentsRecursively(DeviceGuid)
                };

                // The model's ProjectApplication must be non-null, since the returned image copies
                // its author, version, description and checksum.
                if (metaModel.ProjectApplication == null)
                {
                    throw new InvalidOperationException("Application not found!");
                }

                // The JSON writer is disposed inside the using block, which flushes the serialized
                // model into the meta.json entry before the entry stream closes.
                using (var fileMetaJsonStream = _zipStream.CreateEntry("meta.json", CompressionLevel.Optimal).Open())
                using (var sw = new StreamWriter(fileMetaJsonStream))
                using (var writer = new JsonTextWriter(sw))
                {
                    new JsonSerializer().Serialize(writer, metaModel);
                }

                // The symbol configuration is only added when it produces non-blank XML.
                var symbolXml = GetSymbolConfigXML();
                if (!string.IsNullOrWhiteSpace(symbolXml))
                {
                    using (var symbolXmlStream = _zipStream.CreateEntry("symbolConfig.xml", CompressionLevel.Optimal).Open())
                    using (var sw = new StreamWriter(symbolXmlStream))
                    {
                        sw.Write(symbolXml);
                        sw.Flush();
                    }
                }

                // Disposing the ZipArchive writes its central directory; without this step the
                // file on disk would not be a readable zip when the image is handed back.
                _zipStream.Dispose();

                return new ZALDETORBootApplicationImage()
                {
                    ZipFilePath = ZipFilePath,
                    Name = ApplicationName,
                    Author = metaModel.ProjectApplication.Author,
                    Version = metaModel.ProjectApplication.Version,
                    Description = metaModel.ProjectApplication.Description,
                    BuildChecksum = metaModel.ProjectApplication.BuildChecksum,
                    AppGuid = ApplicationGuid
                };
            }

            /// <summary>
            /// Searches the application's direct sub-objects for a symbol configuration; when
            /// several match, the last one found wins. Its XML is generated into a temp subfolder
            /// and the content of the first entry there is returned, otherwise an empty string.
            /// </summary>
            private string GetSymbolConfigXML()
            {
                var subObjects = AppMos.SubObjectGuids;
                ISymbolConfigObject7 symbolConfigObject = null;

                foreach (var item in subObjects)
                {
                    var metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, item);
                    if (typeof(ISymbolConfigObject7).IsAssignableFrom(metaObject.ObjectType))
                    {
                        symbolConfigObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, item).Object as ISymbolConfigObject7;
                    }
                }

                var symbolConfigLocationInTemp = Path.Combine(TempFolder.FullName, "symbolConfig");
                var symbolConfigXml = "";
                if (symbolConfigObject != null)
                {
                    Directory.CreateDirectory(symbolConfigLocationInTemp);
                    symbolConfigObject.GenerateXML(symbolConfigLocationInTemp);

                    var files = Directory.GetFileSystemEntries(symbolConfigLocationInTemp);
                    if (files.Length != 0)
                    {
                        using (var fileStream = File.OpenRead(files[0]))
                        using (var streamReader = new StreamReader(fileStream))
                        {
                            symbolConfigXml = streamReader.ReadToEnd();
                        }
                    }
                }

                return symbolConfigXml;
            }

            /// <summary>
            /// Walks up the object tree from the given device, building one BAPLC per level, and
            /// ends with null at the first GUID that does not exist in the project. Every existing
            /// ancestor is cast to IDeviceObject, so each level must be a device.
            /// </summary>
            private BootApplicationMetaDataModel.BAPLC GetPlcAndParentsRecursively(Guid deviceGuid)
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(ProjectHandle, deviceGuid))
                {
                    return null;
                }

                var dev = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, deviceGuid).Object;


                var pi   = dev.DeviceIdentification;
                var ts = TargetSettingsHelper.GetTargetSettings(pi);

                var rtsCoreVersion = LocalTargetSettings.RuntimeCoreVersion.GetStringValue(ts);

                return new BootApplicationMetaDataModel.BAPLC()
                {
                    DeviceIdentification = new BootApplicationMetaDataModel.DeviceIdentification
                    {
                        DeviceId = Convert.ToUInt32(pi.Id.Replace(" ", ""), 16),
                        Type     = (DeviceType)pi.Type,
                        Version  = pi.Version,
                        Name     = dev.DeviceInfo.Name,
                        Vendor   = dev.DeviceInfo.Vendor
                    },
                    Name = dev.MetaObject.Name,
                    ObjectGuid = dev.MetaObject.ObjectGuid,
                    ParentPlc = GetPlcAndParentsRecursively(dev.MetaObject.ParentObjectGuid),
                    RtsCoreVersion = rtsCoreVersion
                };
            }

            /// <summary>
            /// Builds the application chain. Objects that are not applications are skipped by
            /// moving on to their parent, each application node links to the next one above it, and
            /// a missing GUID ends the chain with null.
            /// </summary>
            private BootApplicationMetaDataModel.BAApplication GetAppAndParentAppsRecursively(Guid objectGuid)
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(ProjectHandle, objectGuid))
                {
                    return null;
                }

                var codeId = Guid.Empty;
                var dataId = Guid.Empty;
                // The download IDs always come from this creator's application, not from
                // objectGuid, so every node in the chain carries the same checksum; both IDs being
                // empty aborts the whole Finish.
                APEnvironment.LanguageModelMgr.GetDownloadIds(ApplicationGuid, ref codeId, ref dataId);
                if (codeId == Guid.Empty && dataId == Guid.Empty)
                {
                    throw new InvalidOperationException("Code and Data ID are empty!");
                }
                var checksum = ChecksumHelper.HexStringForLmmGuids(codeId, dataId);
                
                var metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
                if (!typeof(IApplicationObject).IsAssignableFrom(metaObj.ObjectType))
                {
                    return GetAppAndParentAppsRecursively(metaObj.ParentObjectGuid);
                }

                var appInfo = ApplicationExtensions.GetAppInfoProperties(ProjectHandle, objectGuid);
                // The compiler version is left null when the compiler version manager returns no
                // version.
                var compilerVersion = APEnvironment.CompilerVersionMgr.CompilerVersionToUse()?.ToString();
                return new BootApplicationMetaDataModel.BAApplication(metaObj.Name, checksum, compilerVersion)
                {
                    ObjectGuid = objectGuid,
                    Author = appInfo.Author,
                    Version = appInfo.Version,
                    Released = appInfo.Released,
                    Description = appInfo.Description,
                    ParentApplication = GetAppAndParentAppsRecursively(metaObj.ParentObjectGuid)
                };
            }

            /// <summary>
            /// Passes through to the language model manager for this creator's application; it is
            /// exposed for drivers to call.
            /// </summary>
            public void UpdateDownloadContext()
            {
                APEnvironment.LanguageModelMgr.UpdateDownloadContext(ApplicationGuid);
            }

            /// <summary>
            /// Returns false both when the command is unknown and when the command manager does not
            /// support lookup by GUID.
            /// </summary>
            public bool ExistsCommand(Guid commandGuid)
            {
                var commandMgr2 = APEnvironment.Engine.CommandManager as ICommandManager2;
                var cmd = commandMgr2?.GetCommand(commandGuid);
                return cmd != null;
            }
            /// <summary>
            /// Unlike ExistsCommand, this casts directly, so a command manager without
            /// ICommandManager2 raises InvalidCastException.
            /// </summary>
            public void ExecuteCommand(Guid commandGuid, params string[] args)
            {
                var commandMgr2 = (ICommandManager2) APEnvironment.Engine.CommandManager;
                commandMgr2.ExecuteCommand(commandGuid, args);
            }

            
            /// <summary>
            /// Returns the first direct sub-object of the application whose type is
            /// IVisualManagerObject4, or null; lookup exceptions are only traced and also lead to
            /// null.
            /// </summary>
            public IVisualManagerObject4 GetVisualManagerObject4ForApplication()
            {
                try
                {
                    foreach (var item in AppMos.SubObjectGuids)
                    {
                        var metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, item);
                        if (typeof(IVisualManagerObject4).IsAssignableFrom(metaObject.ObjectType))
                        {
                            return APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, item).Object as IVisualManagerObject4;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }

                return null;
            }


        }
    }

    /// <summary>
    /// Describes a finished boot-application zip: display fields copied from the application
    /// metadata plus the path of the archive, which every data accessor reads from disk.
    /// </summary>
    internal class ZALDETORBootApplicationImage : ICASBootApplicationImage
    {
        public string Name { get; set; } = string.Empty;
        public string Author { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;


        /// <summary>
        /// The path to the zip file in the local temp folder
        /// </summary>
        public string ZipFilePath { get; set;}

        public string BuildChecksum { get; set; }
        public Guid AppGuid { get; set; }

        /// <summary>
        /// Each call opens a new read stream, which the caller must dispose.
        /// </summary>
        public Stream OpenRead()
        {
            var stream = File.OpenRead(ZipFilePath);
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }
        public byte[] GetDataAsBytes()
        {
            return File.ReadAllBytes(ZipFilePath);
        }

        public long GetFileSize()
        {
            var info = new FileInfo(ZipFilePath);
            return info.Length;
        }


        private string _dataHash = string.Empty;

        /// <summary>
        /// The hash is computed once and cached; because the cache test is for an empty string,
        /// every call after the first returns the same value even if the file changes.
        /// </summary>
        public string GetDataHash()
        {
            if (string.IsNullOrEmpty(_dataHash))
            {
                _dataHash = CreateDataHash();
            }
            return _dataHash;
        }

        /// <summary>
        /// SHA-256 over the whole file gives 32 bytes, written as 64 lowercase hex characters, two
        /// per byte.
        /// </summary>
        private string CreateDataHash()
        {
            using (var stream = OpenRead())
            {
                stream.Seek(0, SeekOrigin.Begin);

                var data = SHA256.Create().ComputeHash(stream);
                var sBuilder = new StringBuilder(data.Length * 2);

                foreach (var t in data)
                {
                    sBuilder.Append(t.ToString("x2"));
                }

                return sBuilder.ToString();
            }
        }
    }
}
