/*
 * Gathers every file a visualization manager needs on its controller and hands them to a transfer
 * routine that derived classes supply. Download creates one progress operation and runs the
 * collection steps in order: web-client files, image pools and text lists, user-management data,
 * then fonts. These steps fill a list of on-disk paths and a list of MemoryDataFile entries with
 * in-memory content. DownloadFiles then pushes both lists through the abstract DownloadStream.
 * When overlay generation is enabled, the same content is also registered with the
 * WebvisuFileProvider singleton under the manager's parent object guid, and Download resets that
 * registration first. The image and font caches built in the constructor serve all collection
 * steps and are released in Dispose.
 */
namespace PELTELOR.ElreVia.VisualObject
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Reflection;

    using _3S.ElreVia.Core;
    using _3S.ElreVia.VisualObject;
    using _3S.ElreVia.LibManObject;
    using _3S.ElreVia.TrendRecordingObjects.SyncDownload;
    using _3S.ElreVia.Host;
    // using _3S.ElreVia.Core.External; // host namespace that nothing here uses (the stand-in has no type in it)
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.Messages;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.LanguageModelUtilities;
    using _3S.ElreVia.ImagePool;
    using _3S.ElreVia.DeviceObject;
    // using _3S.ElreVia.RepositoryElementsResolver; // host namespace that nothing here uses (the stand-in has no type in it)
    using _3S.ElreVia.TextList;
    using _3S.ElreVia.Utilities;
    using _3S.ElreVia.VisualEditor;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualObject.CodeGeneration;
    using PELTELOR.ElreVia.VisualObject.FontSettings;
    using PELTELOR.ElreVia.VisualObject.SyncDownload;
    using PELTELOR.ElreVia.VisualElemRepository;
    using _3S.ElreVia.VisualStyles;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Common downloader base class for both targetvisus and webvisus.
    /// </summary>
    internal abstract class VisuDownloadBase : IDisposable
    {
        /// <summary>
        /// Holds the corresponding download info.
        /// </summary>
        protected readonly VisualManagerObject _vmo;
        /// <summary>
        /// Cache of raster images produced from image-pool files, created for the manager's project
        /// handle and parent object. CollectFilesFromImagepool asks it for converted streams
        /// through GetRasterImage, and Dispose releases it.
        /// </summary>
        private readonly ConvertedImagesCache _convertedImages;
        /// <summary>
        /// Cache of font streams. It must be initialized in the constructor before
        /// CollectFontDownloadFiles asks it for a stream through GetFontStream, and Dispose
        /// releases it.
        /// </summary>
        private readonly FontInfoStreamCache _convertedFonts;
        /// <summary>
        /// Static map from a GDI+ PixelFormat to its bit count as text, such as Format24bppRgb to
        /// "24". It is shared by all instances and filled on the first BMP check in
        /// HaveToConvertImage.
        /// </summary>
        private static Hashtable _htImageFormatToBitCount;

        /// <summary>
        /// This internal OEM customization hook provides a way to override ImagePool SVG ignore filters temporarily.
        /// </summary>
        /// <remarks>
        /// The given delegate is expected to return true, if the ImagePool shall be ignored for visualization ToTarget and HTML5 asset download operations, otherwise false.
        /// </remarks>
        private readonly Func<int, Guid, bool> _imagePoolIgnoreFilter;

        /// <summary>
        /// Name for the GVL in which the license will be initialized by generation code.
        /// </summary>
        public const string LicenseGVLName = "VisualLicenseGVL";

        /// <summary>
        /// Name for the GVL in which the ClientManagerClient for the global client manager will be initialized by generation code.
        /// </summary>
        public const string GlobalClientManagerGVLName = "VisualGlobalClientManagerGVLGenerated";

        /// <summary>
        /// Checks if the specified file exist on the target.
        /// </summary>
        /// <param name="stFile">The full path to the file on the target.</param>
        /// <param name="callback">A callback to break.</param>
        /// <returns><c>true</c>, if the specified file exists; otherwise, <c>false</c>.</returns>
        protected abstract bool ExistsUserMgmtFile(string stFile, IProgressCallback callback);

        /// <summary>
        /// Downloads a file as a stream to the runtime system.
        /// </summary>
        /// <param name="cb">The download progress callback.</param>
        /// <param name="downloadStream">The download stream.</param>
        /// <param name="stLocalFileName">The local file name.</param>
        /// <param name="stTargetFileName">The target file name.</param>
        /// <param name="optFileFactory">Optional sync online file factory.</param>
        /// <param name="bAborted">If the file transfer was aborted.</param>
        /// <returns><c>true</c> if the file transfer has succeeded; otherwise <c>false</c></returns>
        protected abstract bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFileFactory, out bool bAborted);

        /// <summary>
        /// Passed to WebvisuExtensionsDownload still unopened, so a NamespacesSearcher is
        /// constructed only if that code reads the Value.
        /// </summary>
        readonly Lazy<NamespacesSearcher> _namespaceSearcher = new Lazy<NamespacesSearcher>();

        /// <summary>
        /// Initializes a new instance of the <see cref="VisuDownloadBase"/> class..
        /// </summary>
        /// <param name="vmo">The Visual Manager object to download.</param>
        protected VisuDownloadBase(VisualManagerObject vmo)
        {
            // These asserts fire only in debug builds. In a release build a null manager or meta
            // object fails at the next lines with a NullReferenceException.
            Debug.Assert(vmo != null, "vmo != null");
            Debug.Assert(vmo.MetaObject != null, "vmo.MetaObject != null");
            this._vmo = vmo;
            // Both caches work in the context of the manager's project and parent object, the same
            // guid under which WebvisuFileProvider entries are stored.
            this._convertedImages = new ConvertedImagesCache(this._vmo.MetaObject.ProjectHandle, this._vmo.MetaObject.ParentObjectGuid);
            this._convertedFonts = new FontInfoStreamCache();
            // The font cache is usable only after this Initialize call, which is why it happens
            // here and not when fonts are collected.
            this._convertedFonts.Initialize(this._vmo.MetaObject.ProjectHandle, this._vmo.MetaObject.ParentObjectGuid);
            // An OEM customization may replace the image-pool ignore filter. A value of any other
            // delegate type turns into null through 'as', Trace.Assert reports it, and the
            // fallback below applies.
            if (APEnvironment.Engine.OEMCustomization.HasValue("Visualization", "ImagePoolsIgnoreFilter"))
            {
                this._imagePoolIgnoreFilter = APEnvironment.Engine.OEMCustomization.GetValue("Visualization", "ImagePoolsIgnoreFilter") as Func<int, Guid, bool>;
                Trace.Assert(this._imagePoolIgnoreFilter != null, "Invalid return object of OEM customization Visualization/ImagePoolsIgnoreFilter");
            }

            // Installs a filter that ignores no pool. After construction the field is therefore
            // never null, so CollectFilesFromImagepool calls it without a check.
            if (this._imagePoolIgnoreFilter == null)
            {
                this._imagePoolIgnoreFilter = (projectHandle, objectGuid) => false;
            }
        }

        #region IDisposable methods

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources
        /// </summary>
        public virtual void Dispose()
        {
            // Releases the two caches created in the constructor. A derived class that overrides
            // Dispose has to call this base version, or the caches stay alive.
            this._convertedImages.Dispose();
            this._convertedFonts.Dispose();
        }

        #endregion

        /// <summary>
        /// Whether to abort processing the list of files.
        /// </summary>
        /// <returns><c>true</c> if the diwnload should be aborted; otherwise <c>false</c>.</returns>
        protected virtual bool Abort()
        {
            // The base class never asks to abort. DownloadFiles consults this after each
            // transferred file, and derived classes can override it to stop the remaining
            // transfers.
            return false;
        }

        /// <summary>
        /// Download all required files with certain extentions.
        /// </summary>
        internal virtual void Download()
        {
            // Describes the clients configured under this manager. When none of them needs files,
            // Download returns at once, so DownloadUserMgntRts is not reached on that path either.
            var clients = new ClientsCollection(VisuMgrMetaObject.ProjectHandle, VisuMgrMetaObject.ObjectGuid);

            if (!clients.AnyRequiresFilesDownload)
            {
                return;
            }

            // 10636: temporarily clear pre-existing web visu files --> the first call to 
            // Helper.CollectWebVisuOnlyFiles() can trigger WebvisuFileProvider.Add()
            WebvisuFileProvider.Singleton.ResetApplication(this._vmo.MetaObject.ParentObjectGuid);

            // Holds every in-memory file gathered by the collection steps. Their streams are
            // disposed in the finally block below, after the transfer or after an exception.
            var memoryDataFiles = new List<MemoryDataFile>();
            // A single progress operation covers both collection and transfer. It stays
            // non-abortable while collecting; DownloadFiles makes it abortable once the transfer
            // starts.
            var callback = APEnvironment.Engine.StartLengthyOperation();

            try
            {
                callback.Abortable = false;
                // Paths of files that already exist on disk. An entry may hold "local|target",
                // which SplitFilePath separates later.
                List<string> files = new List<string>();

                // The order matters. Web-only files come first, right after the provider reset,
                // then image pools and text lists, then user data and fonts. The transfer runs
                // last because it consumes both lists.
                this.CollectWebVisuOnlyFiles(files, memoryDataFiles, clients, callback);
                // Passing false for online mode makes this call dump text lists and run the
                // duplicate-filename check, which the online-only variant skips.
                this.CollectDownloadFilesForTargetAndWebVisu(files, memoryDataFiles, clients.ContainsTargetvisu, false);
                this.CollectUserMgmtUserFile(memoryDataFiles, callback);
                this.CollectFontDownloadFiles(memoryDataFiles, callback);
                this.DownloadFiles(callback, memoryDataFiles, files);
            }
            finally
            {
                // The finally block frees the streams of the collected files even when collection
                // or transfer throws. Entries built without a stream are skipped.
                foreach (var memoryDataFile in memoryDataFiles)
                {
                    if (memoryDataFile.Stream != null)
                    {
                        memoryDataFile.Stream.Dispose();
                    }
                }

                // Ends the progress operation on every path through the try block, so the progress
                // display is closed even after an exception.
                callback.Finish();
            }

            // Runs only when collection and transfer finished without throwing, because it sits
            // after the try/finally and not inside it.
            this.DownloadUserMgntRts();
        }

        /// <summary>
        /// Transfers in two phases: first the on-disk paths, then the in-memory files. Both phases
        /// use the same device-derived settings and stop early when Abort() or the aborted flag
        /// from DownloadStream asks them to.
        /// </summary>
        private void DownloadFiles(IProgressCallback cb, List<MemoryDataFile> memoryDataFiles, List<string> files)
        {
            Debug.Assert(cb != null, "cb != null");
            Debug.Assert(memoryDataFiles != null, "memoryDataFiles != null");
            Debug.Assert(files != null, "files != null");

            // DeviceGuid walks up the object tree. The result feeds the default runtime directory
            // and the check for synchronized transfer.
            var deviceGuid = this.DeviceGuid;
            var runtimePath = DownloadTransferHelper.GetDefaultVisuDir(deviceGuid);
            // With synchronized transfer, target names are bare file names. Without it,
            // GetTargetFilename prefixes them with runtimePath.
            var syncTransferSupported = DownloadTransferHelper.SupportsSynchronizedFileTransfer(deviceGuid);

            // From here on the user may cancel, but the loops notice it only through the aborted
            // flag and Abort() after each transfer.
            cb.Abortable = true;
            foreach (string s in files)
            {
                bool readOnly = false;
                bool aborted = false;

                string localFileName, stFile;
                // For "c:\img\a.png|b.png" the local file is "c:\img\a.png" and the target part is
                // "b.png". A plain path serves as both.
                VisuDownloadBase.SplitFilePath(s, out localFileName, out stFile);

                try
                {
                    // The loop breaks only when the local file existed and was sent and an abort
                    // was then signalled. A missing local file makes DownloadFile return false, so
                    // the loop moves on without checking Abort().
                    if (DownloadFile(cb, localFileName, runtimePath, stFile, ref readOnly, syncTransferSupported, out aborted) && (this.Abort() || aborted))
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    // A failure on one file is reported through the message service and does not
                    // stop the loop. The next path is still attempted.
                    APEnvironment.MessageService.Error(e.Message, "VisualObject_DownloadFile_Error");
                }
                finally
                {
                    // readOnly is true only when DownloadFile found the local file read-only.
                    // Because this runs in finally, the file ends with the attribute cleared even
                    // if the transfer throws.
                    if (readOnly)
                    {
                        FileInfo readOnlyInfo = new FileInfo(localFileName);
                        readOnlyInfo.IsReadOnly = false;
                    }
                }
            }

            // Second phase. Each in-memory file is sent with its own optional sync factory, and
            // entries without a Stream are skipped.
            foreach (var memoryDataFile in memoryDataFiles)
            {
                if (memoryDataFile.Stream != null)
                {
                    var downloadStream = memoryDataFile.Stream;
                    var aborted = false;
                    var stFile = memoryDataFile.FileName;
                    // The target name keeps only the file-name part, in lower case. A text-list
                    // path such as "C:\x\Lib.Texts.txt" becomes "lib.texts.txt", or
                    // "<runtimePath>/lib.texts.txt" without synchronized transfer.
                    var targetFileName = this.GetTargetFilename(runtimePath, stFile, syncTransferSupported);
                    // The writers and copies that produced these streams leave the position at the
                    // end. Without rewinding, DownloadStream would read nothing.
                    downloadStream.Position = 0;
                    this.DownloadStream(cb, downloadStream, stFile, targetFileName, memoryDataFile.ConditionalSyncVisuFileFactory, out aborted);
                    // After every in-memory transfer, either an Abort() request or the aborted
                    // flag ends the loop. Files later in the list are then not sent.
                    if (this.Abort() || aborted)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the MetaObject of the Visual Manager
        /// </summary>
        protected IMetaObject VisuMgrMetaObject
        {
            // Each collection step reads project handle, object guid and parent guid from this
            // meta object.
            get { return this._vmo.MetaObject; }
        }

        /// <summary>
        /// Sends nothing itself. It only posts an error message when the user management is
        /// runtime-based and the options still ask for user data to be downloaded in some form.
        /// </summary>
        internal virtual void DownloadUserMgntRts()
        {
            var rtsVisuUserMgmt = _vmo.VisuUserMgmt as IVisuUserManagement4;
            if (rtsVisuUserMgmt != null &&
                rtsVisuUserMgmt.RtsBased &&
                (VisualOptionsWatcher.Singleton.UserDataDownload != VisuUserDataDownload.DoNotDownload))
            {
                // The message is attached to the manager object, so it appears against the
                // visualization manager in the message view.
                APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(this.VisuMgrMetaObject.ObjectGuid, this.VisuMgrMetaObject.ProjectHandle, Strings.VisuUserMgmt_Error_Runtime_NotAllowed, Severity.Error, 0, 0L));
            }
        }

        /// <summary>
        /// Collect webvisu only files, eg. webvisu.htm, webvisu.js, defaultclient.pb. This may contribute files to <paramref name="files"/>, <paramref name="memoryDataFiles"/> and to 
        /// <see cref="WebvisuFileProvider"/> if necessary. 
        /// </summary>
        /// <param name="files">The list of existing web visu files to download.</param>
        /// <param name="memoryDataFiles">The list of memory data files to download.</param>
        /// <param name="clients">Collection of all the clients involved in download</param>
        /// <param name="callback">Callback</param>
        protected void CollectWebVisuOnlyFiles(List<string> files, List<MemoryDataFile> memoryDataFiles, ClientsCollection clients, IProgressCallback callback)
        {
            // The clients collection decides which kinds of web content are produced. It is only
            // asserted, not checked, in release builds.
            Debug.Assert(clients != null, "clients != null");

            // When the manager does not transfer files to the controller, nothing web-specific is
            // collected, and no online-mode provider entries are added either.
            if (!this._vmo.TransferFilesToPlc)
            {
                return;
            }

            // Starts as an empty sequence, so the later calls, which assert that extensions is
            // non-null, get a valid value even when no extensions are collected.
            IEnumerable<WebvisuDownloadFile> extensions = new WebvisuDownloadFile[] { };
            // Extensions are needed for real web clients, and for target clients when the overlay
            // web visualization is generated.
            if (clients.ContainsWebvisu || (clients.ContainsTargetvisu && Utilities.GenerateOverlayVisu))
            {
                WebvisuExtensionsDownload webvisuExtensions = new WebvisuExtensionsDownload(this._vmo, this._namespaceSearcher);
                // The result is enumerated again by CollectStaticWebVisuFiles, CollectWebVisuFiles
                // and CreateHtml5ElementList, so it is used several times.
                extensions = webvisuExtensions.CollectExtensions(memoryDataFiles);

                foreach (var extension in extensions)
                {
                    // Each extension file is registered for online mode from its file name and
                    // content; nothing happens without overlay generation.
                    this.AddToWebvisuFilesForOnlineModeIf(new BytesBasedWebvisuFile(extension.FileName, extension.FileContent));
                }
            }

            // This collection may be extended below, so whatever GetWebVisus returns has to accept
            // Add.
            ICollection<WebVisuClientInfo> lstWebVisudOrOverlayClients = clients.GetWebVisus();
            // Without any web client but with overlay generation, the first target client is
            // wrapped as an online-mode web client. HTML and static files are then still produced.
            // For example, one target client and no web client yields one wrapped entry.
            if (lstWebVisudOrOverlayClients.Count == 0 && Utilities.GenerateOverlayVisu)
            {
                ICollection<TargetVisuClientInfo> targetvisus = clients.GetTargetVisus();
                if (targetvisus.Count > 0)
                {
                    lstWebVisudOrOverlayClients.Add(new TargetvisuAsWebvisuOnlineModeClient(targetvisus.First().MetaObjectStub));
                }
            }

            // Static files such as the image pool list, scripts and element list come first. The
            // per-client HTML and config files follow.
            this.CollectStaticWebVisuFiles(lstWebVisudOrOverlayClients, files, memoryDataFiles, clients.ContainsTargetvisu, extensions);
            this.CollectWebVisuFiles(lstWebVisudOrOverlayClients, files, memoryDataFiles, extensions, callback);
        }

        /// <summary>
        /// Wraps the ready-made file in a lambda so that both overloads share a single overlay
        /// check.
        /// </summary>
        private void AddToWebvisuFilesForOnlineModeIf(IWebvisuFile file)
        {
            this.AddToWebvisuFilesForOnlineModeIf(() => file);
        }

        /// <summary>
        /// The factory is invoked only with overlay generation enabled. Costly files, such as the
        /// byte copy of a converted stream, are then built only when the provider will receive
        /// them.
        /// </summary>
        private void AddToWebvisuFilesForOnlineModeIf(Func<IWebvisuFile> fileProvider)
        {
            if (Utilities.GenerateOverlayVisu)
            {
                Debug.Assert(fileProvider != null, "fileProvider != null");

                var file = fileProvider();
                WebvisuFileProvider.Singleton.Add(this._vmo.MetaObject.ParentObjectGuid, file);
            }
        }

        /// <summary>
        /// The provider stores the main HTML page as text under the manager's parent object guid,
        /// only with overlay generation.
        /// </summary>
        private void AssignWebvisuMainForOnlineModeIf(string content)
        {
            if (Utilities.GenerateOverlayVisu)
            {
                WebvisuFileProvider.Singleton.AddMainHtm(this._vmo.MetaObject.ParentObjectGuid, content);
            }
        }

        /// <summary>
        /// Copies the whole converted stream into a byte array from position 0 and restores the
        /// previous position afterwards. The same stream can still be sent by DownloadFiles, which
        /// rewinds it again anyway.
        /// </summary>
        private IWebvisuFile CreateWebvisuFileFromConvertedStream(ref Stream convertedVectorStream, string filename)
        {
            using (var memoryStream = new MemoryStream())
            {
                long savedPosition = convertedVectorStream.Position;
                try
                {
                    convertedVectorStream.Position = 0;
                    convertedVectorStream.CopyTo(memoryStream);
                    return new BytesBasedWebvisuFile(filename, memoryStream.ToArray());
                }
                finally
                {
                    convertedVectorStream.Position = savedPosition;
                }
            }
        }

        private void CollectStaticWebVisuFiles(ICollection<WebVisuClientInfo> lstWebVisusOrOverlayOnline, List<string> files, List<MemoryDataFile> memoryDataFiles, bool containsTargetvisu, IEnumerable<WebvisuDownloadFile> extensions)
        {
            Debug.Assert(lstWebVisusOrOverlayOnline != null);
            Debug.Assert(files != null);
            Debug.Assert(memoryDataFiles != null);

            // bRealWebvisu turns true for any client in the list. bOverlayVisu turns true only for
            // a client whose ClientWebVisu flag is false. For example, a single ClientWebVisu
            // client yields an error message and the image pool list, but no scripts or element
            // list.
            bool bRealWebvisu = false;
            bool bOverlayVisu = false;
            foreach (var clientInfo in lstWebVisusOrOverlayOnline)
            {
                bRealWebvisu = true;
                if (clientInfo.ClientWebVisu)
                {
                    var msg = new VisualMessage(clientInfo.ClientObjectGuid, clientInfo.ClientObjectProjectHandle, Strings.WebVisuClientNotSupportedError, Severity.Error);
                    APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, msg);
                    continue;
                }

                bOverlayVisu = true;
            }

            if (bRealWebvisu)
            {
                // The image pool list is emitted once, however many clients are in the list.
                var imagePool = this.CreateImagePoolCollection(containsTargetvisu);
                memoryDataFiles.Add(imagePool);
                // The lambda captures the MemoryDataFile just added, so the provider entry is
                // built from the same content as the download.
                this.AddToWebvisuFilesForOnlineModeIf(() => new BytesBasedWebvisuFile(imagePool));
            }

            if (bOverlayVisu)
            {
                // Maps manifest resource names to the file names used on the target. The
                // dictionary's iteration order decides in which order the two scripts are added.
                Dictionary<string, string> targetTosourceFilenames = new Dictionary<string, string>();
                targetTosourceFilenames.Add(@"PELTELOR.ElreVia.VisualObject.Resources.webvisu.js", "webvisu.js");
                targetTosourceFilenames.Add(@"PELTELOR.ElreVia.VisualObject.Resources.webvisu-support.js", "webvisu-support.js");

                foreach (var sourceFile in targetTosourceFilenames)
                {
                    // The scripts come from manifest resources of the calling assembly. A missing
                    // name makes GetManifestResourceStream return null, and the BinaryReader
                    // constructor then throws.
                    using (Stream stream = Assembly.GetCallingAssembly().GetManifestResourceStream(sourceFile.Key))
                    {
                        using (BinaryReader br = new BinaryReader(stream))
                        {
                            // Reads the whole resource at once. The length is cast to int, which
                            // holds for resources below 2 GB.
                            memoryDataFiles.Add(new MemoryDataFile(sourceFile.Value, br.ReadBytes((int)stream.Length)));
                            // The online-mode entry refers to the resource by name with a null
                            // second argument. The bytes read on the line above are not handed
                            // over.
                            this.AddToWebvisuFilesForOnlineModeIf(new ResourceStreamBasedWebvisuFile(sourceFile.Value, null));
                        }
                    }
                }
            }

            // The native-element list is produced only for overlay clients, after the scripts,
            // from the same extension sequence.
            if (bOverlayVisu)
            {
                var html5ElementList = CreateHtml5ElementList(extensions);

                memoryDataFiles.Add(html5ElementList);
                this.AddToWebvisuFilesForOnlineModeIf(() => new BytesBasedWebvisuFile(html5ElementList));
            }
        }

        private void CollectWebVisuFiles(ICollection<WebVisuClientInfo> lstWebVisusOrOverlayOnline, List<string> files, List<MemoryDataFile> memoryDataFiles, IEnumerable<WebvisuDownloadFile> extensions, IProgressCallback callback)
        {
            Debug.Assert(lstWebVisusOrOverlayOnline != null, "lstWebVisusOrOverlayOnline != null");
            Debug.Assert(files != null, "files != null");
            Debug.Assert(memoryDataFiles != null, "memoryDataFiles != null");
            Debug.Assert(extensions != null, "extensions != null");
            Debug.Assert(callback != null, "callback != null");

            // The progress task counts one step per client, and each client name is shown as that
            // client's HTML files are built.
            callback.NextTask(Strings.Webvisu_CreatingHtmlFiles, lstWebVisusOrOverlayOnline.Count, string.Empty);

            foreach (WebVisuClientInfo clientInfo in lstWebVisusOrOverlayOnline)
            {
                callback.TaskProgress(clientInfo.ClientName);
                this.CollectWebvisuHtmFilesForClient(clientInfo, files, memoryDataFiles, extensions);
            }
        }

        /// <summary>
        /// Determines the name space for the given text list object.
        /// </summary>
        /// <param name="textListObject">The text list object.</param>
        /// <returns>The name space.</returns>
        private string GetNameSpace(ITextListObject textListObject)
        {
            // The path returned with context looks like "Lib.Sub.Texts". Everything before the
            // last dot becomes the namespace, here "Lib.Sub". "Texts" without a dot gives an empty
            // string, as does an algorithm object lacking IVisualObjectSearchAlgorithms3.
            var visualAlgoritms = VisualizationAlgorithmFactory.CreateAlgorithm() as IVisualObjectSearchAlgorithms3;
            if (visualAlgoritms != null)
            {
                var fqn = visualAlgoritms.GetObjectPathWithContext(textListObject.MetaObject.ProjectHandle, textListObject.MetaObject.ObjectGuid, this.VisuMgrMetaObject.ProjectHandle, this.VisuMgrMetaObject.ParentObjectGuid);
                // IndexOf('.') > 0 also rejects a path whose only dot is its first character, such
                // as ".Texts", which then gives an empty namespace.
                if (fqn.IndexOf('.') > 0)
                {
                    return fqn.Substring(0, fqn.LastIndexOf('.'));
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Collect target and web visu files for download. This may insert into <paramref name="files"/>, <paramref name="memoryDataFiles"/> and 
        /// <see cref="WebvisuFileProvider"/> where necessary.
        /// </summary>
        /// <param name="files">The list of existing files to download.</param>
        /// <param name="memoryDataFiles">The list of memory data files to download.</param>
        /// <param name="containsTargetvisu">True if there are target visus.</param>
        /// <param name="webvisuOnlinemode">True if this file set shall be only used in web visu online mode for <see cref="WebvisuFileProvider"/>. 
        /// Add set of memory data files to download for the target visualization (replaces <paramref name="files"/>).</param>
        protected void CollectDownloadFilesForTargetAndWebVisu(List<string> files, List<MemoryDataFile> memoryDataFiles, bool containsTargetvisu, bool webvisuOnlinemode)
        {
            // Reads the target's image format settings once; every image pool collected below
            // shares them.
            var targetVisuImageFormats = new TargetVisualizationImageFormats(VisuMgrMetaObject);
            // One checker spans all pools, so two pools that deliver the same file name are
            // compared with each other, not just items within a single pool.
            var downloadFilesChecker = new DownloadFilesChecker();

            // Each stub is opened for reading and sorted by the kind of object it holds: image
            // pool, text list or text-list container.
            IEnumerable<IMetaObjectStub> meta = this._vmo.GetAllImagePoolsAndTextLists();
            foreach (IMetaObjectStub metaStub in meta)
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(metaStub.ProjectHandle, metaStub.ObjectGuid);

                var imagePool = metaObject.Object as IImagePoolObject;
                if (imagePool != null)
                {
                    // Image pools are handled in both modes, and continue skips the text-list
                    // checks for them.
                    this.CollectFilesFromImagepool(files, memoryDataFiles, imagePool, targetVisuImageFormats, containsTargetvisu, downloadFilesChecker, webvisuOnlinemode);
                    continue;
                }

                // Text lists are written only for a real download. The online mode, which feeds
                // just the provider, leaves them out.
                if (!webvisuOnlinemode)
                {
                    var textList = metaObject.Object as ITextListObject;
                    var textListObjectContainer = metaObject.Object as ITextListObjectContainer;
                    if (textList != null)
                    {
                        this.CollectFilesFromTextlist(memoryDataFiles, textList, null);
                    }
                    else if (textListObjectContainer != null)
                    {
                        this.CollectFilesFromTextListObjectContainer(memoryDataFiles, textListObjectContainer);
                    }
                }
            }

            if (!webvisuOnlinemode)
            {
                // Runs after every pool has been added, so warnings cover duplicates across all
                // pools. In online mode nothing is added for embedded images, so the check is
                // skipped.
                downloadFilesChecker.CheckFilenames();
            }
        }

        /// <summary>
        /// For each item with an ID and a file reference, the pool delivers an optional converted
        /// raster stream, then the original data, either embedded in memory or as a disk path. Each
        /// delivered name is registered with the duplicate checker and, with overlay generation,
        /// with the online provider.
        /// </summary>
        private void CollectFilesFromImagepool(List<string> files, List<MemoryDataFile> memoryDataFiles, IImagePoolObject imagePool, TargetVisualizationImageFormats targetVisuImageFormats, bool containsTargetvisu, DownloadFilesChecker downloadFilesChecker, bool webvisuOnlinemode)
        {
            Debug.Assert(files != null, "files != null");
            Debug.Assert(memoryDataFiles != null, "memoryDataFiles != null");
            Debug.Assert(imagePool != null, "imagePool != null");
            Debug.Assert(imagePool.MetaObject != null, "imagePool.MetaObject != null");
            Debug.Assert(targetVisuImageFormats != null, "targetVisuImageFormats != null");

            if (!this._vmo.TransferFilesToPlc)
            {
                return;
            }

            // The OEM filter, or the default that ignores nothing, can exclude a whole pool by
            // project handle and object guid.
            if (this._imagePoolIgnoreFilter(imagePool.MetaObject.ProjectHandle, imagePool.MetaObject.ObjectGuid))
            {
                return;
            }

            // When true, originals such as SVG files are sent in addition to their converted
            // raster versions; otherwise only the converted file goes.
            bool transferSvgAndConvertedImagesFiles = this._vmo._ViewSettings.TransferSvgAndConvertedImages;

            for (int i = 0; i < imagePool.Count; i++)
            {
                IImagePoolItem item = imagePool[i];
                if (string.IsNullOrEmpty(item.ID))
                {
                    continue;
                }

                // The constraint-checker cache knows which visual elements reference each image.
                // It provides the reference count here and the preferred vector size below.
                var cache = VisualObjectEventWatcher.GetVisualConstraintCheckerCache(this.VisuMgrMetaObject);
                var downloadOptions = imagePool.MetaObject.GetProperty(APEnvironment.ImagePoolObjectPropertyTypeGuid) as IImagePoolObjectProperty;
                bool includeAllImages = true;
                // The pool's "download only used images" option applies only to a real download.
                // Online mode includes every item.
                if (!webvisuOnlinemode && (downloadOptions != null) && downloadOptions.DownloadOnlyUsedImages)
                {
                    includeAllImages = false;
                }

                // Items are looked up by lower-cased ID. For example, an item "Logo" with
                // reference count 0 in a pool limited to used images is skipped.
                if (includeAllImages || (cache.GetRefCountFromImagePoolItem(imagePool.MetaObject, item.ID.ToLowerInvariant()) > 0))
                {
                    // Items whose file reference can't be resolved are skipped completely.
                    IFileReference fr = Utilities.GetFileReferenceByItem(item, imagePool.MetaObject.ProjectHandle, imagePool.MetaObject.ObjectGuid);
                    if (fr != null)
                    {
                        string filename;
                        Stream convertedVectorStream = null;
                        string convertedExtension = null;

                        string relPath = fr.RelativePath;

                        IImagePoolItem3 item3 = item as IImagePoolItem3;

                        if (!webvisuOnlinemode)
                        {
                            // First possible conversion: an SVG that the target can't show is
                            // rasterized at the size preferred by its references, or at a default
                            // size when DetermineBestVectorImageSize returns null.
                            if (item3 != null && HaveToRasterImage(targetVisuImageFormats, containsTargetvisu, fr))
                            {
                                ImageSizeInfo? preferredOptimalConvertSize = this.DetermineBestVectorImageSize(cache, imagePool, item);
                                convertedVectorStream = this._convertedImages.GetRasterImage(fr, item3, preferredOptimalConvertSize, targetVisuImageFormats.SVGReplacementFormat, false);
                            }

                            // The SVG replacement extension is set even when no conversion
                            // happened. It only matters when a converted stream exists.
                            convertedExtension = targetVisuImageFormats.SVGReplacementExtension;
                            // Second possible conversion, for listed formats or unsupported BMP
                            // depths. If both checks apply, the stream and extension from this one
                            // replace the rasterized SVG.
                            if (item3 != null && HaveToConvertImage(targetVisuImageFormats, containsTargetvisu, fr, item3))
                            {
                                ImageSizeInfo? preferredConvertSize = new ImageSizeInfo(item3.ImageInfo.Image.Size, true);
                                convertedVectorStream = this._convertedImages.GetRasterImage(fr, item3, preferredConvertSize, targetVisuImageFormats.ImageReplacementFormat, true);
                                convertedExtension = targetVisuImageFormats.ImageReplacementExtension;
                            }
                        }

                        // The absolute path lets the duplicate checker treat two entries that come
                        // from the same source file as identical without reading them.
                        string physicalPath = fr.GetAbsolutePath(true);

                        if (convertedVectorStream != null)
                        {
                            // The in-memory name keeps relPath's folders and swaps the extension.
                            // For example, "img\logo.svg" with "png" becomes "img\logo.png".
                            var lastRaterMemoryDataFile = new MemoryDataFile(Path.ChangeExtension(relPath, convertedExtension), convertedVectorStream);
                            memoryDataFiles.Add(lastRaterMemoryDataFile);

                            // The checked name is the text before the first dot of the last path
                            // part. "img\my.logo.svg" with "png" gives "my.png", so names that
                            // differ only after their first dot collide.
                            string name = fr.RelativePath.Split(new[] { '\\' }).Last().Split(new[] { '.' }).First();
                            filename = name + "." + convertedExtension;
                            downloadFilesChecker.Add(filename, item3, imagePool.MetaObject, physicalPath, lastRaterMemoryDataFile);
                        }
                        else
                        {
                            // Without conversion, the checked name is the full last part of the
                            // relative path, for example "logo.svg".
                            filename = fr.RelativePath.Split(new[] { '\\' }).Last();
                        }

                        // The original is delivered when there is no converted version, or when
                        // the view settings ask for originals alongside converted images.
                        if (convertedVectorStream == null || transferSvgAndConvertedImagesFiles)
                        {
                            // Embedded data travels as an in-memory file. External images travel
                            // as disk paths in the files list.
                            if (fr.Embedded)
                            {
                                // In online mode, embedded data is not read here. The provider
                                // entry below refers to the image by FileID instead.
                                if (!webvisuOnlinemode)
                                {
                                    var currentMemoryDataFile = new MemoryDataFile(relPath, fr.GetPhysicalData());
                                    memoryDataFiles.Add(currentMemoryDataFile);
                                    downloadFilesChecker.Add(filename, item3, imagePool.MetaObject, physicalPath, currentMemoryDataFile);
                                }

                                this.AddToWebvisuFilesForOnlineModeIf(new EmbeddedImageBasedWebvisuFile(relPath, item.FileID, imagePool.MetaObject.ProjectHandle, imagePool.MetaObject.ObjectGuid));
                            }
                            else
                            {
                                string f = fr.GetAbsolutePath(true);
                                if (!string.IsNullOrEmpty(f))
                                {
                                    files.Add(f);
                                    // A null memory file tells the checker to read this entry from
                                    // disk when comparing contents.
                                    downloadFilesChecker.Add(filename, item3, imagePool.MetaObject, physicalPath, null);
                                    this.AddToWebvisuFilesForOnlineModeIf(new FileBasedWebvisuFile(filename, f));
                                }
                            }
                        }
                        else
                        {
                            // Only a converted version is delivered. The provider gets a byte copy
                            // of it, made lazily through the factory overload.
                            this.AddToWebvisuFilesForOnlineModeIf(() => this.CreateWebvisuFileFromConvertedStream(ref convertedVectorStream, filename));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two rules can demand conversion, and both apply only with target clients: an extension
        /// pattern from the format settings, or a BMP whose bit depth is not in the supported list.
        /// </summary>
        private static bool HaveToConvertImage(TargetVisualizationImageFormats targetVisuImageFormats, bool containsTargetvisu, IFileReference fr, IImagePoolItem3 item)
        {
            Debug.Assert(targetVisuImageFormats != null, "targetVisuImageFormats != null");
            Debug.Assert(fr != null, "fr != null");
            Debug.Assert(item != null, "item != null");

            if (!containsTargetvisu)
            {
                return false;
            }

            // The pattern list is separated by '|'. Text up to an '*' is dropped and the rest is
            // matched as a case-insensitive suffix. For example, "logo*.gif" matches any path
            // ending in ".gif", and "*.TIF" matches "a\b.tif".
            string extensionsToConvert = targetVisuImageFormats.ImageFormatsToConvert;
            if (!string.IsNullOrEmpty(extensionsToConvert))
            {
                // With a non-empty pattern list, this version gate returns false, so the BMP rule
                // below is not reached either.
                if (!CompilerVersions.GE_V35_5)
                {
                    return false;
                }

                foreach (string ext in extensionsToConvert.Split('|'))
                {
                    // the name may have the form of: filename*.ext
                    int iAsterisk = -1;
                    string actExt = ext;
                    if ((iAsterisk = ext.IndexOf('*')) >= 0)
                    {
                        actExt = ext.Substring(iAsterisk + 1);
                    }

                    if (fr.RelativePath.EndsWith(actExt, System.StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            string supportedBMPBitCounts = targetVisuImageFormats.SupportedBMPBitCounts;
            // The BMP rule loads the image, from disk or from embedded data, only to read its
            // pixel format.
            if (fr.RelativePath.EndsWith(".bmp", System.StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(supportedBMPBitCounts))
            {
                Image currImage = null;
                try
                {
                    if (!fr.Embedded)
                    {
                        string path = fr.GetAbsolutePath(true);
                        if (!string.IsNullOrEmpty(path))
                        {
                            // Image.FromFile keeps the file open until the image is disposed,
                            // which the finally block does.
                            currImage = Image.FromFile(path);
                        }
                    }
                    else
                    {
                        byte[] imageData = fr.GetPhysicalData();
                        if ((imageData != null) && (imageData.Length > 0))
                        {
                            currImage = new Bitmap(new MemoryStream(imageData));
                        }
                    }

                    // Filled on first use and kept for the rest of the process, since the field is
                    // static.
                    if (_htImageFormatToBitCount == null)
                    {
                        _htImageFormatToBitCount = new Hashtable();
                        _htImageFormatToBitCount.Add(PixelFormat.Format1bppIndexed, "1");
                        _htImageFormatToBitCount.Add(PixelFormat.Format4bppIndexed, "4");
                        _htImageFormatToBitCount.Add(PixelFormat.Format8bppIndexed, "8");
                        _htImageFormatToBitCount.Add(PixelFormat.Format16bppRgb555, "16");
                        _htImageFormatToBitCount.Add(PixelFormat.Format16bppRgb565, "16");
                        _htImageFormatToBitCount.Add(PixelFormat.Format16bppArgb1555, "16");
                        _htImageFormatToBitCount.Add(PixelFormat.Format16bppGrayScale, "16");
                        _htImageFormatToBitCount.Add(PixelFormat.Format24bppRgb, "24");
                        _htImageFormatToBitCount.Add(PixelFormat.Format32bppArgb, "32");
                        _htImageFormatToBitCount.Add(PixelFormat.Format32bppPArgb, "32");
                        _htImageFormatToBitCount.Add(PixelFormat.Format32bppRgb, "32");
                        _htImageFormatToBitCount.Add(PixelFormat.Format48bppRgb, "48");
                        _htImageFormatToBitCount.Add(PixelFormat.Format64bppArgb, "64");
                        _htImageFormatToBitCount.Add(PixelFormat.Format64bppPArgb, "64");
                    }

                    if (currImage != null)
                    {
                        string currBitCount = string.Empty;
                        // A pixel format missing from the map gives an empty bit count. That
                        // matches only an empty element in the list; for example, "8||24" contains
                        // one, so such images count as supported.
                        if (_htImageFormatToBitCount.Contains(currImage.PixelFormat))
                        {
                            currBitCount = (string)_htImageFormatToBitCount[currImage.PixelFormat];
                        }

                        // For example, a supported list of "8|24" and a 32bpp ARGB image give
                        // "32". Nothing matches, so the method returns true and the image is
                        // converted.
                        foreach (string allowedBitCount in supportedBMPBitCounts.Split('|'))
                        {
                            // no conversion, if bit count is supported
                            if (allowedBitCount.Equals(currBitCount))
                            {
                                return false;
                            }
                        }

                        // conversion if not in bit count list
                        return true;
                    }
                    // No image could be loaded, for example an empty path or no embedded bytes, so
                    // nothing is converted.
                    return false;
                }
                catch (Exception)
                {
                    // Any failure while loading or inspecting the image means no conversion. The
                    // file is then delivered as it is.
                    return false;
                }
                finally
                {
                    if (currImage != null)
                    {
                        currImage.Dispose();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Decides whether an SVG has to be sent as a raster image. The checks run in order: target
        /// clients present, runtime version, .svg extension, and finally the target's SVG support.
        /// </summary>
        private static bool HaveToRasterImage(TargetVisualizationImageFormats targetVisuImageFormats, bool containsTargetvisu, IFileReference fr)
        {
            Debug.Assert(targetVisuImageFormats != null, "targetVisuImageFormats != null");
            Debug.Assert(fr != null, "fr != null");

            // if there are no target visus at all for webvisu export, then never rasterize anything, because HTML5 never needs it
            if (!containsTargetvisu)
            {
                return false;
            }

            // check for correct runtime version first
            if (!CompilerVersions.GE_V35_3)
            {
                return false;
            }

            if (!fr.RelativePath.EndsWith(".svg", System.StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Without native SVG support every SVG is rasterized. With native but partial support,
            // only files of the Tiny 1.2 profile stay SVG.
            bool nativeSVGSupport = targetVisuImageFormats.NativeSVGSupport;
            if (!nativeSVGSupport)
            {
                return true;
            }

            if (!targetVisuImageFormats.FullSVGSupport)
            {
                if (APEnvironment.SVGFileInfoCache.DeriveSVGProfileType(fr) != SVGProfileType.Tiny12)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works on clones of each list and its meta object, so the ID/Default swap and the numeric
        /// IDs below never change the container's own lists.
        /// </summary>
        private void CollectFilesFromTextListObjectContainer(List<MemoryDataFile> memoryDataFiles, ITextListObjectContainer textListObjectContainer)
        {
            foreach (var textListObjectImpl in textListObjectContainer.TextListObjectImplementations)
            {
                var tl = textListObjectImpl.TextListObject.Clone() as ITextListObject;
                if (tl != null)
                {
                    tl.MetaObject = textListObjectImpl.TextListObject.MetaObject.Clone() as IMetaObject;
                    if (tl.MetaObject != null)
                    {
                        // The swap must come first. ParseIDValue then works on the former Default
                        // values now held in ID, and the file is written under the
                        // implementation's name.
                        this.SwitchIdAndDefaultValues(tl);
                        this.ParseIDValue(tl, textListObjectImpl.TextListName);
                        this.CollectFilesFromTextlist(memoryDataFiles, tl, textListObjectImpl.TextListName);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one text list as a ".txt" dump, either into a memory stream for transfer or
        /// straight to a file on disk. The file name may gain a namespace or application prefix.
        /// </summary>
        private void CollectFilesFromTextlist(List<MemoryDataFile> memoryDataFiles, ITextListObject textList, string stTextListName)
        {
            Debug.Assert(memoryDataFiles != null, "memoryDataFiles != null");
            Debug.Assert(textList != null, "textList != null");

            // Within one version range, global text lists from a project other than the manager's
            // are not written at all.
            if ((textList is IGlobalTextListObject) && (textList.MetaObject.ProjectHandle != this.VisuMgrMetaObject.ProjectHandle) &&
                CompilerVersions.GE_V34 && CompilerVersions.LT_V35)
            {
                return;
            }

            // The container passes its implementation name, and otherwise the meta object name is
            // used. For example, "Texts" becomes "Texts.txt".
            string name = (stTextListName ?? textList.MetaObject.Name) + ".txt";

            if (CompilerVersions.GE_V35)
            {
                // A namespace such as "Lib" turns "Texts.txt" into "Lib.Texts.txt".
                string nameSpace = this.GetNameSpace(textList);
                if (!string.IsNullOrEmpty(nameSpace))
                {
                    name = string.Format("{0}.{1}", nameSpace, name);
                }
                else if (LanguageModelUtils.GetNoPoolObjectsProjectSpecific(textList.MetaObject.ProjectHandle, true) &&
                         textList.MetaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
                {
                    // Without a namespace, in the primary project with pool objects disabled, the
                    // owning application's name is prefixed, for example "App.Texts.txt". An empty
                    // application guid leaves the name unchanged.
                    Guid appGuid = Utilities.GetApplicationGuid(textList.MetaObject.ProjectHandle, textList.MetaObject.ObjectGuid);
                    if (appGuid != Guid.Empty)
                    {
                        IMetaObjectStub metaApp = APEnvironment.ObjectMgr.GetMetaObjectStub(textList.MetaObject.ProjectHandle, appGuid);
                        name = string.Format("{0}.{1}", metaApp.Name, name);
                    }
                }
            }

            // This path is also the in-memory file name. GetTargetFilename later keeps only its
            // file-name part.
            string path = Utilities.GetGlobalTextListFilePath(name, true, false);

            Stream stream = null;

            try
            {
                // With transfer to the controller, the dump goes to memory. Otherwise it is
                // written to disk at path and nothing is added to the download list.
                if (this._vmo.TransferFilesToPlc)
                {
                    stream = new ChunkedMemoryStream();
                }
                else
                {
                    stream = new AuthFileStream(path, FileMode.Create);
                }

                StreamWriter sw = null;

                // The options choose between UTF-16 and the system default encoding, which decides
                // how the target has to read the file.
                if ((VisualOptionsWatcher.Singleton.UseUnicodeStrings))
                {
                    sw = new StreamWriter(stream, Encoding.Unicode);
                }
                else
                {
                    sw = new StreamWriter(stream, Encoding.Default);
                }

                // Lists that implement ITextListObject4 are dumped with ';' as separator. Others
                // use their plain Dump.
                if (textList is ITextListObject4)
                {
                    ((ITextListObject4)textList).Dump(sw, ';');
                }
                else
                {
                    textList.Dump(sw);
                }

                sw.Flush();
                stream.Flush();

                // The memory stream stays open for the later transfer. The writer is not closed
                // here because closing it would also close the stream under it.
                if (!(stream is ChunkedMemoryStream))
                {
                    sw.Close();
                    stream.Close();
                }
            }
            catch (Exception e)
            {
                // Errors only reach the debug output. On the transfer path the stream is still
                // added below, possibly holding only part of the dump.
                System.Diagnostics.Debug.WriteLine(e.ToString());
            }

            // Memory streams are added only on the transfer path. The disk-file path has already
            // written its result.
            if (this._vmo.TransferFilesToPlc && (stream != null))
            {
                memoryDataFiles.Add(new MemoryDataFile(path, stream));
            }
        }

        /// <summary>
        /// Exchanges ID and Default in each row of the cloned list. For example, ID "TXT_RED" with
        /// Default "Red" becomes ID "Red" with Default "TXT_RED".
        /// </summary>
        private void SwitchIdAndDefaultValues(ITextListObject textList)
        {
            for (int i = 0; i < textList.Count; i++)
            {
                ITextListRow row = textList.GetTextListRowAt(i);
                string sid = row.ID;
                row.ID = row.Default;
                row.Default = sid;
            }
        }

        /// <summary>
        /// Replaces each row ID with the integer it evaluates to in the application's compile
        /// context, and numbers empty IDs on from the previous value. For example, IDs "", "",
        /// "RED" (evaluating to 5) and "" become "0", "1", "5", "6".
        /// </summary>
        private void ParseIDValue(ITextListObject textList, string stTextListName)
        {
            var compileUtilities = APEnvironment.LanguageModelUtilities.CompileUtils;
            if (compileUtilities == null)
            {
                return;
            }

            // If the compile utilities, a suitable compile context, a global scope or the
            // signature are missing, the method returns early and the IDs keep their text.
            var cc = APEnvironment.LanguageModelMgr.GetCompileContext(this._vmo.ApplicationGuid) as ICompileContext10;
            if (cc == null)
            {
                return;
            }

            IScope s = cc.CreateGlobalIScope();
            if (s == null)
            {
                return;
            }

            // The signature named like the text list gives the context in which row IDs are
            // parsed, so identifiers declared there resolve.
            ISignature sig = VisuDownloadBase.FindSignature(cc, stTextListName);
            if (sig == null)
            {
                return;
            }

            // Starts at -1 so that a first empty ID becomes "0" through the pre-increment.
            long actValue = -1;
            IEnumerable<IMessage> messages = null;

            // Every row is parsed.
            for (int i = 0; i < textList.Count; i++)
            {
                ITextListRow row = textList.GetTextListRowAt(i);
                if (string.IsNullOrEmpty(row.ID))
                {
                    row.ID = (++actValue).ToString();
                }
                else
                {
                    // Each ID is parsed and typed against the signature's id. Parse messages come
                    // back through the out parameter.
                    IExpression5 expr = compileUtilities.ParseAndTypifyExpression(this._vmo.ApplicationGuid, row.ID, sig.Id, out messages) as IExpression5;

                    bool fatalOccured = false;
                    if (messages != null)
                    {
                        foreach (var message in messages)
                        {
                            fatalOccured |= message.Severity == Severity.Error || message.Severity == Severity.FatalError;
                        }
                    }

                    // The first row with an error ends the whole pass. Rows before it keep their
                    // new numbers, and later rows keep their text.
                    if (fatalOccured)
                    {
                        return;
                    }

                    // Only signed or unsigned integer literals rewrite the ID and move the
                    // counter. Other literal kinds leave the row and the counter as they are.
                    var lit = expr.Literal(s);
                    switch (lit.KindOf)
                    {
                        case KindOfLiteral.magSignedInt:
                            lit.GetSignedLong(out actValue);
                            row.ID = actValue.ToString();
                            break;
                        case KindOfLiteral.magUnsignedInt:
                            ulong result;
                            lit.GetUnsignedLong(out result);
                            // The cast reinterprets the unsigned value in an unchecked context.
                            // For example, 18446744073709551615 becomes -1, and the next empty ID
                            // then gets "0".
                            actValue = (long)result;
                            row.ID = actValue.ToString();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Compares each signature name with the upper-cased list name using ordinal equality. The
        /// first match wins, and null is returned when none matches.
        /// </summary>
        static private ISignature FindSignature(ICompileContext10 cc, string stTextListName)
        {
            foreach (var signature in cc.GetAllSignaturesFlatEx())
            {
                if (signature.Name.Equals(stTextListName.ToUpper()))
                {
                    return signature;
                }
            }

            return null;
        }

        /// <summary>
        /// Determines the best vectorimage size for the given image pool item considering all referencing static pictures.
        /// </summary>
        /// <param name="constraintCheckerCache">The cache.</param>
        /// <param name="imagePool">The image pool object that contains the image item.</param>
        /// <param name="item">The image item.</param>
        /// <returns>The best vector image size or null if there is no good result (the content of referencing graphic elements can't be considered).</returns>
        private ImageSizeInfo? DetermineBestVectorImageSize(VisualConstraintCheckerCache constraintCheckerCache, IImagePoolObject imagePool, IImagePoolItem item)
        {
            // Looks at every referencing element that reports an image size. It picks the largest
            // size by area and marks the result as scalable unless all references use isotropic
            // pixel scaling.
            Debug.Assert(constraintCheckerCache != null, "constraintCheckerCache != null");
            Debug.Assert(imagePool != null, "imagePool != null");
            Debug.Assert(item != null, "item != null");

            bool hasAnyRef = false;
            Size bestSize = new Size();
            bool pixelflag = true;

            foreach (var objectInfo in constraintCheckerCache.GetReferencesFromImagePoolItem(imagePool.MetaObject, item.ID.ToLowerInvariant()))
            {
                var objectInfoWithImageSize = objectInfo as IObjectInfoWithImageSize;
                if (objectInfoWithImageSize != null)
                {
                    // A single element with arbitrary scaling makes a preferred size meaningless,
                    // so the caller rasterizes without one.
                    if (objectInfoWithImageSize.ScaleType == ScaleType.Arbitrary)
                    {
                        // it means no preferred image size is possible
                        return null;
                    }

                    // One reference with non-pixel scaling is enough to mark the size as scalable
                    // in the result.
                    if (objectInfoWithImageSize.ScaleType != ScaleType.IsotropicPixels)
                    {
                        pixelflag = false;
                    }

                    // Keeps the size with the larger area. For example, 100x50 (5000) and 60x90
                    // (5400) give 60x90.
                    bestSize = MaxSize(bestSize, objectInfoWithImageSize.Size);

                    hasAnyRef = true;
                }
            }

            if (!hasAnyRef)
            {
                // is none at all, because for an unused image there are no places where preferred image size is asked at the constraint checker cache
                return null;
            }

            // The second argument is the negated flag, true when at least one reference isn't
            // isotropic-pixel scaled.
            return new ImageSizeInfo(bestSize, !pixelflag);
        }

        private static Size MaxSize(Size size1, Size size2)
        {
            // Compares areas. On a tie the second size is returned.
            if ((size1.Width * size1.Height) > (size2.Width * size2.Height))
            {
                return size1;
            }

            return size2;
        }

        /// <summary>
        /// Collect user management user file for download. This may insert into <paramref name="memoryDataFiles"/>.
        /// </summary>
        /// <param name="memoryDataFiles">The list of memory data files to download.</param>
        /// <param name="callback">Callback</param> 
        protected void CollectUserMgmtUserFile(List<MemoryDataFile> memoryDataFiles, IProgressCallback callback)
        {
            // Produces "<Application>_VisuUserMgmtDB.csv" from the user and group lists, depending
            // on the user-data download option. The resulting stream is added as an in-memory
            // file.
            if (CompilerVersions.GE_V35_2)
            {
                var UserMgmt = this._vmo.VisuUserMgmt;
                var rtsVisuUserMgmt = UserMgmt as IVisuUserManagement4;
                // With runtime-based user management there is no user file. DownloadUserMgntRts
                // reports any download setting that conflicts with it.
                if (rtsVisuUserMgmt != null && rtsVisuUserMgmt.RtsBased)
                {
                    // no file based management
                    return;
                }

                if (UserMgmt != null)
                {
                    // For an application named "App", the target file is "App_VisuUserMgmtDB.csv".
                    string stFile = this._vmo.ApplicationName + "_VisuUserMgmtDB.csv";
                    Stream stream = null;
                    IVisuUserList UserList = UserMgmt.GetUser();
                    bool isConditional = false;

                    if (UserList != null)
                    {
                        switch (VisualOptionsWatcher.Singleton.UserDataDownload)
                        {
                            // Conditional download always builds the stream. The sync factory
                            // added below makes the transfer depend on a condition carrying the
                            // hint text.
                            case VisuUserDataDownload.ConditionalDownload:
                                isConditional = true;
                                stream = this.GetUserMgmtUserStream(UserMgmt, UserList);
                                break;

                            case VisuUserDataDownload.AlwaysDownload:
                                stream = this.GetUserMgmtUserStream(UserMgmt, UserList);
                                break;

                            case VisuUserDataDownload.DoNotDownload:
                                // Even with "do not download", the file is sent when it is missing
                                // on the target and the user agrees. Thanks to &&, the prompt
                                // appears only after ExistsUserMgmtFile returns false.
                                if (!this.ExistsUserMgmtFile(stFile, callback) &&
                                    APEnvironment.MessageService.Prompt(Strings.VisuUserMgmt_DownloadUser_NotYet, PromptChoice.YesNo, PromptResult.Yes, "VisualObject_VisuUserMgmt_DownloadUser_NotYet_Prompt") == PromptResult.Yes)
                                {
                                    stream = this.GetUserMgmtUserStream(UserMgmt, UserList);
                                }
                                break;
                        }
                    }

                    if (stream != null)
                    {
                        MemoryDataFile memoryDataFile = new MemoryDataFile(stFile, stream);
                        if (isConditional)
                        {
                            // DownloadFiles passes this factory to DownloadStream as the optional
                            // sync factory for this one file.
                            memoryDataFile.ConditionalSyncVisuFileFactory = new ConditionalSyncVisuFileFactory(Strings.VisuUserMgmt_DownloadUser_Hint);
                        }
                        memoryDataFiles.Add(memoryDataFile);
                    }
                }
            }
        }

        /// <summary>
        /// Collect font download files. This may insert into <paramref name="memoryDataFiles"/>.
        /// </summary>
        /// <param name="memoryDataFiles">The list of memory data files to download.</param>
        /// <param name="callback">Callback</param> 
        protected void CollectFontDownloadFiles(List<MemoryDataFile> memoryDataFiles, IProgressCallback callback)
        {
            // Fonts are collected only when the version gate holds, a download configuration
            // exists, its setting isn't "no download", the target's download type is Font, the
            // target is not a light target visu, and fonts were chosen in the dialog.
            var fontDownloadConfig = this._vmo.FontDownloadConfig;
            if (CompilerVersions.GE_V35_8 && fontDownloadConfig != null)
            {
                if (fontDownloadConfig.FontDownloadSetting == FontDownloadSetting.NoDownload)
                {
                    return;
                }

                var visuTS = new VisualizationTargetsettings(this._vmo.MetaObject);
                if (visuTS.FontDownloadtype == (int)FontDownloadType.Font)
                {
                    if (fontDownloadConfig.FontDownloadSetting == FontDownloadSetting.LimitedDownload)
                    {
                        // A limited download only checks the configured range and may add a
                        // warning. Collection carries on afterwards.
                        FontDownloadUtilities.CheckLimitedDownloadValueAndAddWarning(fontDownloadConfig.FontDownloadRange, this.VisuMgrMetaObject.ProjectHandle, this.VisuMgrMetaObject.ObjectGuid);
                    }

                    var activationSet = VisualOptionsWatcher.Singleton.FontDownloadActivationInfo;
                    if (activationSet != null)
                    {
                        var cache = VisualObjectEventWatcher.GetVisualConstraintCheckerCache(this.VisuMgrMetaObject);
                        var usedFontAndRangesInfos = cache.UsedFontAndRangesInfos;

                        // No font usage recorded in the constraint-checker cache means nothing is
                        // offered and no dialog is shown.
                        if (usedFontAndRangesInfos == null)
                        {
                            return;
                        }

                        // The dialog returns the names of the fonts the user chose from the used
                        // fonts. Only entries whose name is in this list are collected.
                        List<string> fontsToDownload = FontDownloadUtilities.ShowFontDownloadDialog(activationSet, visuTS, cache.UsedFontAndRangesInfos);

                        var targetVisu = APEnvironment.CreateTargetVisuLight();
                        targetVisu.Initialize(this._vmo.MetaObject.ProjectHandle, this._vmo.MetaObject.ObjectGuid);

                        if (!targetVisu.IsTargetVisuLight())
                        {
                            Guid fontCreatorGuid = new Guid(visuTS.FontDownloadCreatorGuid);
                            // The creator is set up from the target's creator guid, and the same
                            // guid goes to GetFontStream for each font.
                            APEnvironment.CreateFontDownloadCreator(fontCreatorGuid);
                            List<string> names = new List<string>();
                            // One font can appear several times with different ranges. The names
                            // list keeps one file per resulting file name.
                            foreach (var singleFontAndRangeInfo in usedFontAndRangesInfos)
                            {
                                if (fontsToDownload.Contains(singleFontAndRangeInfo.Fontname))
                                {
                                    string resultFilename = string.Empty;
                                    int rangeMinimum, rangeMaximum;

                                    Stream fontStream = new ChunkedMemoryStream();

                                    fontStream = this._convertedFonts.GetFontStream(singleFontAndRangeInfo, fontCreatorGuid, out resultFilename, out rangeMinimum, out rangeMaximum);

                                    // The first entry for a file name wins. If its stream was
                                    // null, the name is still recorded, so later entries with the
                                    // same name add nothing.
                                    if (!names.Contains(resultFilename))
                                    {
                                        names.Add(resultFilename);

                                        if (fontStream != null)
                                        {
                                            memoryDataFiles.Add(new MemoryDataFile(resultFilename, fontStream));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes users and groups as UTF-16 text into a memory stream. The writer is left open so
        /// the stream stays usable, and DownloadFiles rewinds it before sending.
        /// </summary>
        private Stream GetUserMgmtUserStream(IVisuUserManagement UserMgmt, IVisuUserList UserList)
        {
            Stream stream = new ChunkedMemoryStream();
            StreamWriter sw = null;
            sw = new StreamWriter(stream, System.Text.Encoding.Unicode);

            IVisuGroupList GroupList = UserMgmt.GetGroups();

            UserList.Dump(sw, GroupList, UserMgmt);
            sw.Flush();
            stream.Flush();

            return stream;
        }

        /// <summary>
        /// Gives a lower-case target name with forward slashes. With sync transfer,
        /// "C:\img\Logo.PNG" becomes "logo.png". Without it, and with runtimePath "visu", it
        /// becomes "visu/logo.png".
        /// </summary>
        private string GetTargetFilename(string runtimePath, string fileNameOrPath, bool syncTransferSupported)
        {
            string stTargetFileName;
            if (syncTransferSupported)
            {
                stTargetFileName = Path.GetFileName(fileNameOrPath);
            }
            else
            {
                stTargetFileName = Path.Combine(runtimePath, Path.GetFileName(fileNameOrPath));
            }

            return stTargetFileName.Replace(@"\", "/").ToLowerInvariant();
        }

        /// <summary>
        /// Sends one local file when it exists and returns true then, whatever the transfer
        /// reported. The transfer's abort state comes back in bAborted. For a missing file it
        /// returns false with bAborted false.
        /// </summary>
        private bool DownloadFile(IProgressCallback cb, string stLocalFileName, string stRuntimePath, string stFile, ref bool bWasReadOnly, bool syncTransferSupported, out bool bAborted)
        {
            string stTargetFileName = this.GetTargetFilename(stRuntimePath, stFile, syncTransferSupported);

            FileInfo fileInfo = new FileInfo(stLocalFileName);
            if (fileInfo.Exists)
            {
                // Reports the read-only state to the caller and clears it before the file is
                // opened.
                bWasReadOnly = fileInfo.IsReadOnly;
                if (bWasReadOnly)
                {
                    fileInfo.IsReadOnly = false;
                }

                using (Stream downloadStream = new AuthFileStream(stLocalFileName, System.IO.FileMode.Open))
                {
                    this.DownloadStream(cb, downloadStream, stLocalFileName, stTargetFileName, null, out bAborted);
                }

                return true;
            }

            bAborted = false;
            return false;
        }

        /// <summary>
        /// Splits at '|' only when it isn't the first character. "a.png|b.png" gives "a.png" and
        /// "b.png". "|b.png" and "a.png" give the whole text for both. With further '|' characters,
        /// only the first two parts are used.
        /// </summary>
        private static void SplitFilePath(string stPath, out string stLocalPath, out string stTargetPath)
        {
            Debug.Assert(stPath != null, "stPath != null");

            if (stPath.IndexOf('|') > 0)
            {
                string[] st = stPath.Split(new char[] { '|' });
                stLocalPath = st[0];
                stTargetPath = st[1];
            }
            else
            {
                stLocalPath = stTargetPath = stPath;
            }
        }

        /// <summary>
        /// Returns the guid of the nearest device above the manager's parent, or Guid.Empty when
        /// the manager has no parent or no device is found before a parent-less object.
        /// </summary>
        internal Guid DeviceGuid
        {
            get
            {
                Guid guidDevice = Guid.Empty;

                if (this.VisuMgrMetaObject.ParentObjectGuid != Guid.Empty)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(this.VisuMgrMetaObject.ProjectHandle, this.VisuMgrMetaObject.ParentObjectGuid);
                    if (typeof(_3S.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    {
                        guidDevice = mos.ObjectGuid;
                    }

                    // iterate until first device has been found
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                    // The search starts at the parent's parent and climbs until an object whose
                    // type implements IDeviceObject is found.
                    while (!typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                    {
                        if (mos.ParentObjectGuid == Guid.Empty)
                        {
                            return Guid.Empty;
                        }

                        mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                    }

                    guidDevice = mos.ObjectGuid;
                }

                return guidDevice;
            }
        }

        /// <summary>
        /// Groups the Html5Control extensions by element identification and writes a JSON array,
        /// one object per element with name, wrapper, js, css and additionalFiles. For example, a
        /// "Gauge" element with gauge.js and gauge.css gives one object with wrapper
        /// "GaugeElementWrapper".
        /// </summary>
        private MemoryDataFile CreateHtml5ElementList(IEnumerable<WebvisuDownloadFile> extensions)
        {
            var allElems = new Dictionary<IHtml5VisualElementIdentification, List<Html5Control>>();

            foreach (WebvisuDownloadFile extension in extensions)
            {
                Html5Control html5 = extension as Html5Control;
                if (html5 != null)
                {
                    IHtml5VisualElementIdentification ident = html5.Html5VisualElementIdentification;
                    // Grouping relies on the identification's own equality, so controls sharing an
                    // identification end up in one element object.
                    if (!allElems.ContainsKey(ident))
                    {
                        allElems.Add(ident, new List<Html5Control>());
                    }

                    allElems[ident].Add(html5);
                }
            }

            var fileContent = new JArray();

            foreach (var pair in allElems)
            {
                var ele = new JObject();
                // A key that isn't also an IVisualElementIdentification produces no element
                // object, and its controls are left out of the file.
                IVisualElementIdentification ident = pair.Key as IVisualElementIdentification;
                if (ident != null)
                {
                    ele["name"] = ident.TypeName;
                    ele["wrapper"] = string.Format("{0}ElementWrapper", ident.Name);
                    var jsFiles = new JArray();
                    var cssFiles = new JArray();
                    var additionalFiles = new JObject();

                    foreach (Html5Control control in pair.Value)
                    {
                        // The suffix test is case-sensitive, so "a.JS" goes to additionalFiles and
                        // not to the js list.
                        if (control.FileName.EndsWith(".js"))
                        {
                            jsFiles.Add(control.FileName.ToLowerInvariant());
                        }
                        else if (control.FileName.EndsWith(".css"))
                        {
                            cssFiles.Add(control.FileName.ToLowerInvariant());
                        }
                        else
                        {
                            // Maps the lower-cased original name to the lower-cased delivered
                            // name. A later control with the same original name overwrites the
                            // earlier entry.
                            additionalFiles[control.OriginalFileName.ToLowerInvariant()] = control.FileName.ToLowerInvariant();
                        }
                    }

                    ele["additionalFiles"] = additionalFiles;
                    ele["js"] = jsFiles;
                    ele["css"] = cssFiles;

                    fileContent.Add(ele);
                }
            }

            // The file is named after the application, for example "App.nativeelements.json", and
            // holds the JSON as UTF-8 bytes.
            return new MemoryDataFile(this._vmo.ApplicationName + ".nativeelements.json", Encoding.UTF8.GetBytes(fileContent.ToString().ToCharArray()));
        }

        /// <summary>
        /// Lists every named image from the pools visible to the manager, including global pools
        /// and libraries, as CSV rows "pool;namespace;id;file;" with CRLF endings. Rows follow the
        /// searcher's order.
        /// </summary>
        private MemoryDataFile CreateImagePoolCollection(bool containsTargetvisu)
        {
            var retVal = new StringBuilder();

            IImagePoolSearcher2 ips = APEnvironment.CreateImagePoolSearcher();
            ips.Initialize(this.VisuMgrMetaObject.ProjectHandle, this.VisuMgrMetaObject.ObjectGuid, false);
            ips.LookInGlobalImagePool = true;
            ips.LookInLibraries = true;
            // Drops the project-level style pool of the download project when an application-level
            // one exists, as RemovePoolImagePoolIfNecessary decides.
            IEnumerable<IMetaObjectStub> imagePools = this.RemovePoolImagePoolIfNecessary(VisuMgrMetaObject.ProjectHandle, ips.GetImagePoolStubsInSearchOrder());
            Guid appGuid = this._vmo.ApplicationGuid;

            var targetVisuImageFormats = new TargetVisualizationImageFormats(VisuMgrMetaObject);
            string replacementExtension = targetVisuImageFormats.SVGReplacementExtension;
            // When originals travel along with converted images, rasterized SVGs are listed under
            // the "svg" extension, so the list names the original file.
            if (this._vmo._ViewSettings.TransferSvgAndConvertedImages)
            {
                replacementExtension = "svg";
            }

            // Namespace lookups for all pools run inside this optimizer's scope, which ends with
            // the using block.
            using (new NamespaceSearchOptimizer())
            {
                foreach (var imagePoolStub in imagePools)
                {
                    if (typeof(IImagePoolObject).IsAssignableFrom(imagePoolStub.ObjectType))
                    {
                        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(imagePoolStub.ProjectHandle, imagePoolStub.ObjectGuid);
                        IImagePoolObject imagePool = (IImagePoolObject)metaObject.Object;

                        string libNamespace = ProjectHandleToNamespaceMapping.Singleton.GetProjectNamespace(metaObject.ProjectHandle, appGuid);

                        // no project namespace -> print a blank
                        if (string.IsNullOrEmpty(libNamespace))
                        {
                            // A single blank keeps the namespace column non-empty. For example, a
                            // pool in the project itself gives "Images; ;logo;logo.png;".
                            libNamespace = " ";
                        }

                        for (int index = 0; index < imagePool.Count; index++)
                        {
                            IImagePoolItem item = imagePool.GetImagePoolItem(index);
                            if (string.IsNullOrEmpty(item.ID))
                            {
                                continue;
                            }
                            // Only items whose FileID has at least two '|' parts are listed. The
                            // file name comes from the second part, lower-cased; for example,
                            // "A|dir\Logo.SVG" gives "logo.svg".
                            string[] AssemblySplit = item.FileID.Split('|');
                            if (1 < AssemblySplit.Length)
                            {
                                string relPath = Path.GetFileName(AssemblySplit[1]).ToLowerInvariant();
                                var fr = Utilities.GetFileReferenceByItem(item, imagePool.MetaObject.ProjectHandle, imagePool.MetaObject.ObjectGuid);
                                if ((fr != null) && HaveToRasterImage(targetVisuImageFormats, containsTargetvisu, fr))
                                {
                                    // Matches the rasterized file name that
                                    // CollectFilesFromImagepool sends. For example, "logo.svg"
                                    // becomes "logo.png" when the replacement extension is "png".
                                    relPath = Path.ChangeExtension(relPath, replacementExtension);
                                }

                                retVal.AppendFormat("{0};{1};{2};{3};\r\n", metaObject.Name, libNamespace, item.ID, relPath);
                            }
                        }
                    }
                }

                // An empty list gets placeholder text, so the CSV is never empty.
                if (retVal.ToString().Length <= 0)
                {
                    retVal.Append("Empty imagepool collection...");
                }
            }

            // The CSV is named after the application, for example "App.ImagePoolCollection.csv",
            // and stored as UTF-8 bytes.
            return new MemoryDataFile(this._vmo.ApplicationName + ".ImagePoolCollection.csv", Encoding.UTF8.GetBytes(retVal.ToString().ToCharArray()));
        }

        /// <summary>
        /// Lazy iterator. When the download project has a style pool named "__VisualizationStyle"
        /// below some parent, the same-named pool of that project with no parent is skipped. All
        /// other pools pass through in their original order.
        /// </summary>
        private IEnumerable<IMetaObjectStub> RemovePoolImagePoolIfNecessary(int downloadProjectHandle, IMetaObjectStub[] imagePools)
        {
            Debug.Assert(imagePools != null, "imagePools != null");

            bool containsAppStyleImagePool = false;
            foreach (var imagePool in imagePools)
            {
                if (imagePool.ProjectHandle == downloadProjectHandle && imagePool.Name == @"__VisualizationStyle" &&
                    imagePool.ParentObjectGuid != Guid.Empty)
                {
                    containsAppStyleImagePool = true;
                    break;
                }
            }

            foreach (var imagePool in imagePools)
            {
                if (containsAppStyleImagePool && 
                    imagePool.ProjectHandle == downloadProjectHandle &&
                    imagePool.ParentObjectGuid == Guid.Empty &&
                    imagePool.Name == @"__VisualizationStyle")
                {
                    continue;
                }

                yield return imagePool;
            }
        }

        private string GetDeviceCommAddress(IMetaObjectStub mosDev)
        {
            if (mosDev == null)
            {
                throw new ArgumentNullException("mosDev");
            }

            // The stub must point at an object implementing IDeviceObject, or the cast throws
            // InvalidCastException.
            var mo = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mosDev.ProjectHandle, mosDev.ObjectGuid).Object;
            if (mo.CommunicationSettings.Address != null)
            {
                return mo.CommunicationSettings.Address.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Normalizes the given web visu start file name.
        /// </summary>
        /// <param name="filename">Given filename.</param>
        /// <returns><paramref name="filename"/> or the default file webvisu.htm, ending in .htm or .html</returns>
        private static string NormalizeWebvisuStartFile(string filename)
        {
            // Examples: null or "" gives "webvisu.htm", "start" gives "start.htm", "start.php"
            // gives "start.php.htm", and "a.html" stays as it is. The suffix check is
            // case-sensitive, so "A.HTM" becomes "A.HTM.htm".
            if (string.IsNullOrEmpty(filename))
            {
                filename = "webvisu.htm";
            }

            if (filename.Contains(".") && !filename.EndsWith(".htm") && !filename.EndsWith(".html"))
            {
                filename += ".htm";
            }
            else if (!filename.Contains("."))
            {
                filename += ".htm";
            }
            return filename;
        }

        /// <summary>
        /// Writes the web visu's Htm and Cfg file.
        /// </summary>
        /// <param name="webVisuClientInfo">WebVisu client</param>
        /// <param name="lstFiles">The list of existing files to download.</param>
        /// <param name="memoryDataFiles">The list of memory data files to download.</param>
        /// <param name="extensions">The web visu extensions.</param>
        private void CollectWebvisuHtmFilesForClient(WebVisuClientInfo webVisuClientInfo, List<string> lstFiles, List<MemoryDataFile> memoryDataFiles, IEnumerable<WebvisuDownloadFile> extensions)
        {
            Debug.Assert(webVisuClientInfo != null, "webVisuClientInfo != null");
            Debug.Assert(lstFiles != null, "lstFiles != null");
            Debug.Assert(memoryDataFiles != null, "memoryDataFiles != null");
            Debug.Assert(extensions != null, "extensions != null");

            // Everything per client is produced by the target variant, from the normalized start
            // file name and the shared extensions.
            this.CollectWebvisuTargetHtmFilesForClient(webVisuClientInfo, memoryDataFiles, extensions);
        }

        /// <summary>
        /// Builds the start page in two string.Format passes. The first pass fills script,
        /// extension, canvas, overlay and style slots. Doubled braces become the slots {0} to {3}
        /// for best fit, width, height and overflow, which the second pass fills.
        /// </summary>
        private MemoryDataFile GenerateWebvisuTargetHtmFile(WebVisuClientInfo webVisuClientInfo, string normalizedFilename, IEnumerable<WebvisuDownloadFile> extensions)
        {
            Debug.Assert(webVisuClientInfo != null, "clientInfo != null");
            Debug.Assert(extensions != null, "extensions != null");

            string stCss = "webvisu.js";

            // Without a virtual client size, the page uses 700x500 with best fit. A virtual size
            // uses the client's own width and height and turns best fit off.
            int width = 700;
            int height = 500;
            string bestfit = "true";
            if (webVisuClientInfo.ClientSizeMode == VisualClientSizeMode.VirtualSize)
            {
                width = webVisuClientInfo.ClientSize.Width;
                height = webVisuClientInfo.ClientSize.Height;
                bestfit = "false";
            }

            // write extensions
            StringBuilder jsExtensions = new StringBuilder();
            foreach (var extension in extensions)
            {
                // Plain script extensions get a script tag each. Html5Control scripts are left out
                // here because CreateHtml5ElementList lists them.
                if (!(extension is Html5Control) && extension.FileName.EndsWith(".js"))
                {
                    jsExtensions.AppendLine(string.Format(@"<script language=""javascript"" src=""{0}""></script>", extension.FileName));
                }
            }

            // knowing if we are working with canvas or not
            string canvas =
                @"
		<canvas id=""foreground"" width=""{1}"" height=""{2}"" style=""position: absolute; left: 0px; top: 0px;"">Webvisu not supported due to missing browser feature HTML5-Canvas</canvas>";

            // The inserted canvas and style texts pass unchanged through the first Format. Their
            // {1}, {2} and doubled braces are therefore resolved only by the second pass, for
            // example {1} becoming 700.
            string overlayStyle = string.Empty;
            if (Utilities.GenerateOverlayVisu)
            {
                canvas = string.Empty;
                overlayStyle = 
                    @"
    <style>div:focus{{outline: none;}}</style>"; // avoids a browser specific border around the <div> in Firefox when webvisu gets focus for clickthrough                    
            }

            // create default filetransfer css
            string stDefaultFtDialogStyle = CreateDefaultFtDialogStyle;

            // create the html page
            string webvisu_htm =
                string.Format(
@"<!DOCTYPE html>
<html>
<head>
	<meta name=""viewport"" content=""initial-scale=1.0"">
	<meta http-equiv=""content-type"" content=""text/html;charset=UTF-8"" />
    {5}
	<script language=""javascript"" src=""{0}""></script>
	{1}{4}
</head>
<body onload=""new Webvisu('background', 'foreground', {{0}}, {3})"">
	<div id=""cdsRoot"" style=""position: absolute; left: 0px; top: 0px; width: {{1}}px; height:{{2}}px; overflow:{{3}}"">
		<canvas id=""background"" width=""{{1}}"" height=""{{2}}"" style=""position: absolute; left: 0px; top: 0px;"">Webvisu not supported due to missing browser feature HTML5-Canvas</canvas>{2}
	</div>
</body>
</html>
",
                    stCss,
                    jsExtensions.ToString(),
                    canvas,
                    Utilities.GenerateOverlayVisu.ToString().ToLowerInvariant(),
                    overlayStyle,
                    stDefaultFtDialogStyle
                    );

            // the html with the tokens for best fit, width, height and overflow replaced
            string webvisu_virtual_htm = string.Format(webvisu_htm, bestfit, width, height, "hidden");

            // The provider receives the first-pass template, which still contains the {0} to {3}
            // slots and doubled braces, not the page with the values filled in.
            this.AssignWebvisuMainForOnlineModeIf(webvisu_htm);

            // finally return it
            return new MemoryDataFile(normalizedFilename, Encoding.UTF8.GetBytes(webvisu_virtual_htm.ToCharArray()));
        }

        /// <summary>
        /// Returns a paint-buffer file for the client's login visualization when a name is set and
        /// can be resolved, otherwise null with an empty file name. The config then holds
        /// "LoginVisu": "".
        /// </summary>
        private MemoryDataFile GenerateWebvisuLoginFile(WebVisuClientInfo webVisuClientInfo, out string fileName)
        {
            fileName = string.Empty;

            int projectHandle;
            Guid guidObject;

            if (!string.IsNullOrEmpty(webVisuClientInfo.LoginVisu) && new VisualizationAlgorithmHelper().FindVisualization(webVisuClientInfo.LoginVisu, this.VisuMgrMetaObject.ProjectHandle, this.VisuMgrMetaObject.ParentObjectGuid, out projectHandle, out guidObject))
            {
                // target login visu
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject);
                if (mo != null)
                {
                    return this.GeneratePaintBufferFile((IVisualObject)mo.Object, webVisuClientInfo, out fileName);
                }
            }

            return null;
        }

        /// <summary>
        /// Renders the visualization offline to capture its paint commands. It then writes a
        /// little-endian binary file: header, colors, background image id, options, control count,
        /// then the command bytes. Without an IOfflineEditorRenderer3 renderer it returns null.
        /// </summary>
        private MemoryDataFile GeneratePaintBufferFile(IVisualObject visualObject, WebVisuClientInfo webVisuClientInfo, out string fileName)
        {
            fileName = string.Empty;

            IVisualizationRenderer visuRenderer = APEnvironment.CreateOfflineRenderer();

            IOfflineEditorRenderer3 offlineEditorRenderer = visuRenderer as IOfflineEditorRenderer3;
            if (offlineEditorRenderer != null)
            {
                visuRenderer.Initialize(visualObject.MetaObject);

                offlineEditorRenderer.EditorRendererOptionalActivities = OfflineEditorRendererOptionalActivities.DisableCollectionOfControlsForWebVisualization
                                                                       | OfflineEditorRendererOptionalActivities.SkipControlsAbsentInWebVisualization;

                Size pouSize = visualObject.Size;

                // Painting into a scratch bitmap of the visualization's size is what fills the
                // renderer's paint buffer. The pixels themselves are not used.
                using (Graphics offlineGraphics = Graphics.FromImage(new Bitmap(pouSize.Width, pouSize.Height)))
                {
                    visuRenderer.Paint(offlineGraphics);
                }

                ArrayList paintBuffer = new ArrayList();
                // The buffer holds boxed bytes. numOfControls is written into the header as the
                // command count.
                paintBuffer.AddRange(offlineEditorRenderer.GetPaintBuffer(out int numOfControls));

                Color backColor = offlineEditorRenderer.BackGroundColor;
                // An empty background color falls back to white.
                if (backColor == Color.Empty)
                {
                    backColor = Color.White;
                }

                var backBitmap = offlineEditorRenderer.BackgroundBitmapId;
                if (backBitmap == null)
                {
                    backBitmap = @"";
                }

                var backBitmapChars = backBitmap.ToCharArray();

                // The semi-transparent background is white unless the derived style has a Color
                // entry named "Visualization-Background-Color".
                Color semiTrBackColor = Color.White;

                string extractedStyleName = string.Empty;
                var style = APEnvironment.StyleUtilities.DeriveStyle(visualObject.MetaObject.ProjectHandle, visualObject.MetaObject.ObjectGuid, out extractedStyleName);
                IVisualizationStyleEntry sfEntry = null;
                if (style != null)
                {
                    style.TryGetEntry(@"Visualization-Background-Color", out sfEntry);
                }

                if ((sfEntry != null) && (sfEntry.Type == VisualizationStyleEntryType.Color))
                {
                    semiTrBackColor = (Color)sfEntry.Value;
                }

                // Layout: UInt16 version 1, UInt16 padding 0, UInt16 width and height, ARGB bytes
                // of the semi-transparent color, ARGB bytes of the background color, UInt16 id
                // length and one byte per id character, UInt16 options, UInt16 command count,
                // UInt32 byte count, then the bytes. For example, width 800 is written as 0x20
                // 0x03.
                using (var stream = new MemoryStream())
                {
                    using (var writer = new BinaryWriter(stream))
                    {
                        // header of binary structure stream
                        // Version = 1
                        writer.Write((UInt16)1);

                        // Padding = 0
                        writer.Write((UInt16)0);

                        // Drawing area size
                        writer.Write((UInt16)visualObject.Size.Width);
                        // Sizes are cast to UInt16, so values above 65535 keep only their low 16
                        // bits.
                        writer.Write((UInt16)visualObject.Size.Height);

                        // Colors
                        writer.Write(semiTrBackColor.A);
                        writer.Write(semiTrBackColor.R);
                        writer.Write(semiTrBackColor.G);
                        writer.Write(semiTrBackColor.B);
                        writer.Write(backColor.A);
                        writer.Write(backColor.R);
                        writer.Write(backColor.G);
                        writer.Write(backColor.B);

                        // Background picture id name
                        writer.Write((UInt16)backBitmap.Length);
                        for (int actChar = 0; actChar < backBitmap.Length; actChar++)
                        {
                            // Each character keeps only its low 8 bits, so the id is byte-exact
                            // only for characters below 256.
                            writer.Write((byte)backBitmapChars[actChar]);
                        }

                        // Options
                        writer.Write(GetOptions(webVisuClientInfo));

                        // number of paintcommands
                        writer.Write((UInt16)numOfControls);

                        // ToArray(typeof(byte)) needs every element to be a boxed byte; anything
                        // else throws InvalidCastException.
                        writer.Write((UInt32)paintBuffer.Count);

                        writer.Write((byte[])paintBuffer.ToArray(typeof(byte)));
                    }

                    // For example, client "Web" with login visualization "Login" gives
                    // "Web_Login.pb". The caller also writes this name into the config's LoginVisu
                    // field.
                    fileName = webVisuClientInfo.ClientName + "_" + webVisuClientInfo.LoginVisu + ".pb";

                    // MemoryStream.ToArray still works after the BinaryWriter has closed the
                    // stream, which is why this call can follow the inner using.
                    return new MemoryDataFile(fileName, stream.ToArray());
                }
            }

            return null;
        }

        /// <summary>
        /// Bit 1 means fill background and bit 2 means semi-transparent drawing. For example, both
        /// enabled give 3. Settings interfaces that are not implemented leave their bit clear.
        /// </summary>
        private UInt16 GetOptions(WebVisuClientInfo webVisuClientInfo)
        {
            UInt16 options = 0;

            var webVisuClientViewSettings = webVisuClientInfo.ViewSettings as IWebVisualizationViewSettings7;
            if (webVisuClientViewSettings != null)
            {
                if (webVisuClientViewSettings.FillBackground)
                {
                    options |= 1;
                }
            }

            var visuManViewSettings = this._vmo.ViewSettings as IVisualManagerViewSettings10;
            if (visuManViewSettings != null)
            {
                if (visuManViewSettings.SemiTransparentDrawingActive)
                {
                    options |= 2;
                }
            }

            return options;
        }

        /// <summary>
        /// Adds the start page and, when a login visualization resolves, its paint buffer. For real
        /// web clients it also adds "&lt;start&gt;.cfg.json" with runtime settings for the browser
        /// client.
        /// </summary>
        private void CollectWebvisuTargetHtmFilesForClient(WebVisuClientInfo webvisuClient, List<MemoryDataFile> memoryDataFiles, IEnumerable<WebvisuDownloadFile> extensions)
        {
            Debug.Assert(webvisuClient != null, "webvisuClient != null");
            Debug.Assert(memoryDataFiles != null, "memoryDataFiles != null");

            string normalizedFilename = NormalizeWebvisuStartFile(webvisuClient.HtmFileName);

            memoryDataFiles.Add(this.GenerateWebvisuTargetHtmFile(webvisuClient, normalizedFilename, extensions));

            string loginFileName;
            MemoryDataFile paintBufferFile = this.GenerateWebvisuLoginFile(webvisuClient, out loginFileName);
            if (paintBufferFile != null)
            {
                memoryDataFiles.Add(paintBufferFile);
            }

            // Online-mode clients made from a target client stop here with no config file.
            if (!webvisuClient.RealWebvisu)
            {
                return;
            }

            // not replace the comm. address here at the device but at the runtime because this may change between the downloads
            string stCommAddress = string.Empty;

            // The address is taken from the owning device. Without one, PlcAddress stays empty.
            var deviceMos = this._vmo.GetOwningDevice();
            if (deviceMos != null)
            {
                stCommAddress = this.GetDeviceCommAddress(deviceMos);
            }

            // Real web clients must implement IWebVisualizationViewSettings3, or this direct cast
            // throws InvalidCastException.
            var viewSettings = (IWebVisualizationViewSettings3)webvisuClient.ViewSettings;

            bool hasKeyboard = false;
            if (viewSettings.ClientOperationType == eDefaultInputSetting.InputWithKeyboard)
            {
                hasKeyboard = true;
            }

            bool touchHandling = false;
            var visuManViewSettings = this._vmo.ViewSettings as IVisualManagerViewSettings9;
            if (visuManViewSettings != null)
            {
                touchHandling = visuManViewSettings.TouchHandlingActive;
            }

            bool handleTouchEvents = false;
            var webVisuClientViewSettings = webvisuClient.ViewSettings as IWebVisualizationViewSettings6;
            if (webVisuClientViewSettings != null)
            {
                handleTouchEvents = webVisuClientViewSettings.HandleTouchEvents;
            }

            bool scaleTypeIsotropic = false;
            var webvisuViewSettings4 = webvisuClient.ViewSettings as IWebVisualizationViewSettings4;
            if (webvisuViewSettings4 != null)
                scaleTypeIsotropic = webvisuViewSettings4.ScaleTypeIsotropic;

            bool bestFitForDialogs = false;
            var viewSettings5 = webvisuClient.ViewSettings as ICommonVisualizationClientViewSettings5;
            if (viewSettings5 != null)
            {
                // Dialog scaling is reported only when the client uses best fit. Otherwise it
                // stays false regardless of the option.
                if (webvisuClient.ViewSettings.BestFit)
                {
                    bestFitForDialogs = viewSettings5.UseScalingOptionsForDialogs;
                }
            }

            bool fillBackground = false;
            var webvisuViewSettings7 = webvisuClient.ViewSettings as IWebVisualizationViewSettings7;
            if (webvisuViewSettings7 != null)
                fillBackground = webvisuViewSettings7.FillBackground;

            var currentVisuTargetSettings = new VisualizationTargetsettings(this._vmo.MetaObject);

            var compileOptions = APEnvironment.LMServiceProvider.ConfigurationService.CompileOptions;

            string encodedStartVisu = string.Empty;
            string overwritableStartVisu = webvisuClient.ViewSettings.StartVisu;
            // With Unicode identifiers, StartVisu is sent empty and an extra line carries Base64
            // of the name's bytes in the system default encoding. For example, "Main" with a
            // single-byte default encoding gives "TWFpbg==".
            if (compileOptions.UnicodeIdentifiers)
            {
                overwritableStartVisu = string.Empty;

                string defaultEncodingBase64 = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(webvisuClient.ViewSettings.StartVisu));
                encodedStartVisu = string.Format("\t\"StartVisuDefaultEncodingBase64\": \"{0}\",\r\n", defaultEncodingBase64);
            }

            // {12} is either empty or a complete extra line ending in CRLF, placed right before
            // BestFit. Booleans come from JsonBoolString, so they appear as JSON literals.
            string json = string.Format(@"
{{
	""UpdateRate"": {0},
	""PlcAddress"": ""{1}"",
	""UseLocalHost"": true,
	""Application"": ""{2}"",
	""StartVisu"": ""{3}"",
{12}	""BestFit"": {4},
	""LogLevel"": ""INFO"",
	""CommBufferSize"": {5},
	""HasKeyboard"": {6},
	""TouchHandlingActive"": {7},
	""HandleTouchEvents"": {8},
	""ScaleTypeIsotropic"": {9},
	""BestFitForDialogs"": {10},
	""RuntimeVersion"": ""{11}"",
	""LoginVisu"": ""{13}"",
	""FillBackground"": {14}
}}",
                webvisuClient.ViewSettings.UpdateRate,
                stCommAddress,
                this._vmo.ApplicationName,
                overwritableStartVisu,
                JsonBoolString(webvisuClient.ViewSettings.BestFit),
                webvisuClient.ViewSettings.CommBufferSize,
                JsonBoolString(hasKeyboard),
                JsonBoolString(touchHandling),
                JsonBoolString(handleTouchEvents),
                JsonBoolString(scaleTypeIsotropic),
                JsonBoolString(bestFitForDialogs),
                currentVisuTargetSettings.RuntimeVersion.ToString(),
                encodedStartVisu,
                loginFileName,
                JsonBoolString(fillBackground)
                );

            // Path.ChangeExtension replaces only the last extension. "webvisu.htm" becomes
            // "webvisu.cfg.json".
            normalizedFilename = Path.ChangeExtension(normalizedFilename, "cfg.json");
            memoryDataFiles.Add(new MemoryDataFile(normalizedFilename, Encoding.UTF8.GetBytes(json.ToCharArray())));
        }

        private static string JsonBoolString(bool value)
        {
            // Gives lower-case JSON literals; bool.ToString would give "True" and "False".
            return value ? @"true" : @"false";
        }

        /// <summary>
        /// The CSS is inserted as an argument of the first Format in GenerateWebvisuTargetHtmFile.
        /// Its doubled braces survive that pass and become single braces in the second pass.
        /// </summary>
        private string CreateDefaultFtDialogStyle
        {
            get
            {
                string stDefaultFtDialogStyle = 
                    @"
<style type=""text/css"">
body {{font-family: Arial, Helvetica, sans-serif;}}
.fileTransferDialog {{
    display: block;
    position: fixed;
    top: 0px;
    left: 0px;
    z-index: 300;
    width: 100%;
    height: 100%;
    overflow: hidden;
    background-color: rgba(0,0,0,0.4);
}}

.fileTransferDialogContent {{
    display: block;
    margin: 0;
    position: absolute;
    top: 50%;
    left: 50%;
    margin-right: -50%;
    transform: translate(-50%, -50%);
    background-color: #d4d0c8;
    border: 1px solid #888;
    width: 200px;
    height: 100px;
    box-shadow: 2px 2px 6px 6px rgba(0,0,0,0.5);
}}

.fileTransferButton {{
    position: relative;
    margin-top: 2px;
    margin-right: 5px;
    float: right;
    font-size: 12px;
    width: 80px;
    height: 25px;
    border: 1px solid #888;
}}

.fileTransferButton:hover,
.fileTransferButton:focus {{
    color: gray;
    text-decoration: none;
    cursor: pointer;
}}

.fileTransferDialogHeader {{
    display: none;
    position: absolute;
    top: 0px;
    left: 0px;
    background-color: blue;
    font-size: 14px;
    font-weight: bold;
    color: white;
    width: 100%;
    height: 20%;
}}

.fileTransferDialogHeader p {{
    position: relative;
    margin-top: 2px;
    margin-left: 7px;
}}

.fileTransferDialogBody {{
    position: absolute;
    top: 20%;
    left: 0px;
    background-color: #d4d0c8;
    font-size: 12px;
    width: 100%;
    height: 50%;
}}

.fileTransferDialogBody p {{
    position: relative;
    margin: 10px;
}}

.fileTransferDialogFooter {{
    position: absolute;
    top: 70%;
    left: 0px;
    background-color: #d4d0c8;
    color: white;
    width: 100%;
    height: 30%;
}}
</style>";

                return stDefaultFtDialogStyle;
            }
        }

        #region type JarFile

        /// <summary>
        /// Pairs the local path of a ".jar" entry in a download file list with its lower-cased
        /// target file name, and derives a cache version from the local file's modification time.
        /// </summary>
        private class JarFile
        {
            private string _stLocalPath;

            private string _stTargetFileName;

            public static JarFile[] ExtractJarFiles(IEnumerable<string> files)
            {
                Debug.Assert(files != null, "files != null");

                List<JarFile> retValue = new List<JarFile>();
                foreach (string file in files)
                {
                    string stLocalFileName, stFile;
                    VisuDownloadBase.SplitFilePath(file, out stLocalFileName, out stFile);
                    // The suffix test has no dot, so "x.jar" and a name like "ajar" both match, in
                    // any letter case.
                    if (stLocalFileName.EndsWith("jar", StringComparison.OrdinalIgnoreCase))
                    {
                        JarFile jarFile = new JarFile();
                        jarFile._stLocalPath = stLocalFileName;
                        // The target name is the file-name part of the target side. For example,
                        // "c:\a\Lib.JAR|web\Lib.JAR" gives "lib.jar".
                        jarFile._stTargetFileName = Path.GetFileName(stFile).ToLowerInvariant();
                        retValue.Add(jarFile);
                    }
                }

                return retValue.ToArray();
            }

            public string CacheVersion
            {
                get
                {
                    FileInfo fi = new FileInfo(this._stLocalPath);
                    if (fi.Exists)
                    {
                        return string.Format("{0:X}.{1:X}.{2:X}.{3:X}", fi.LastWriteTimeUtc.Year, fi.LastWriteTimeUtc.DayOfYear, fi.LastWriteTimeUtc.Hour, fi.LastWriteTimeUtc.Minute);
                    }

                    return "0.0.0.0";
                }
            }

            public string TargetFileName
            {
                get { return this._stTargetFileName; }
            }
        }

        #endregion type JarFile

        #region type DownloadFilesChecker

        /// <summary>
        /// Records each delivered image under its download file name. CheckFilenames then warns
        /// about every name that carries different content more than once.
        /// </summary>
        private class DownloadFilesChecker
        {
            /// <summary>
            /// Per file name, it records the pool item, its pool object, and either the source path
            /// or the in-memory file used to compare contents.
            /// </summary>
            private Dictionary<string, List<Triple<IImagePoolItem3, IMetaObject, Tuple<string, MemoryDataFile>>>> dicFilenames = new Dictionary<string, List<Triple<IImagePoolItem3, IMetaObject, Tuple<string, MemoryDataFile>>>>();

            /// <summary>
            /// Repeated names append to the existing list. A new name starts a list with one entry.
            /// </summary>
            public void Add(string filename, IImagePoolItem3 item3, IMetaObject mo, string filepath, MemoryDataFile memoryDataFile)
            {
                if (this.dicFilenames.ContainsKey(filename))
                {
                    this.dicFilenames[filename].Add(new Triple<IImagePoolItem3, IMetaObject, Tuple<string, MemoryDataFile>>(item3, mo, Tuple.Create(filepath, memoryDataFile)));
                }
                else
                {
                    List<Triple<IImagePoolItem3, IMetaObject, Tuple<string, MemoryDataFile>>> triple = new List<Triple<IImagePoolItem3, IMetaObject, Tuple<string, MemoryDataFile>>>()
                    {
                        new Triple<IImagePoolItem3, IMetaObject, Tuple<string, MemoryDataFile>>(item3, mo, Tuple.Create(filepath, memoryDataFile))
                    };

                    dicFilenames[filename] = triple;
                }
            }

            public void CheckFilenames()
            {
                // Two pruning passes run first. Names with a single entry go, then names whose
                // entries all hold identical images. Whatever remains gets one warning per entry.
                this.RemoveNonDuplicates();
                this.RemoveUnproblematicDuplicates();

                foreach (var key in this.dicFilenames.Keys)
                {
                    foreach (var triple in this.dicFilenames[key])
                    {
                        // The low 16 bits of the item id are moved into the upper half. For
                        // example, ItemId 0x12345 gives 0x23450000, passed with the warning.
                        long itemProperty = (triple.first.ItemId & 0xFFFF) << 16;
                        APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(triple.second.ObjectGuid, triple.second.ProjectHandle, string.Format(Strings.NonUniqueImageFilename_Warning, triple.first.ID, key), Severity.Warning, DefaultRes.Messages_Error, itemProperty));
                    }
                }
            }

            private void RemoveNonDuplicates()
            {
                // Keys are copied to an array first, because removing from a dictionary while
                // enumerating its keys would throw.
                foreach (var key in this.dicFilenames.Keys.ToArray())
                {
                    if (this.dicFilenames[key].Count <= 1)
                    {
                        this.dicFilenames.Remove(key);
                    }
                }
            }

            /// <summary>
            /// A name is dropped only if every pair of its entries holds the same image. The search
            /// stops at the first differing pair. For example, with A equal to B but A unequal to
            /// C, all three entries are warned about.
            /// </summary>
            private void RemoveUnproblematicDuplicates()
            {
                foreach (var key in this.dicFilenames.Keys.ToArray())
                {
                    bool sameImages = true;
                    var imageFilenameList = this.dicFilenames[key];
                    for (int actImageIndex = 0; actImageIndex < imageFilenameList.Count; actImageIndex++)
                    {
                        var imageA = imageFilenameList[actImageIndex].third;
                        for (int otherIndex = actImageIndex + 1; otherIndex < imageFilenameList.Count; otherIndex++)
                        {
                            var imageB = imageFilenameList[otherIndex].third;
                            sameImages = SameImage(imageA, imageB);
                            if (!sameImages)
                            {
                                break;
                            }
                        }

                        if (!sameImages)
                        {
                            break;
                        }
                    }

                    if (sameImages)
                    {
                        this.dicFilenames.Remove(key);
                    }
                }
            }

            /// <summary>
            /// Two non-empty, equal source paths count as the same image without reading anything.
            /// Otherwise the lengths are compared, then every byte.
            /// </summary>
            private bool SameImage(Tuple<string, MemoryDataFile> imageTupleA, Tuple<string, MemoryDataFile> imageTupleB)
            {
                if (!string.IsNullOrEmpty(imageTupleA.Item1) && !string.IsNullOrEmpty(imageTupleB.Item1) &&
                    imageTupleA.Item1.Equals(imageTupleB.Item1))
                {
                    // same file
                    return true;
                }

                ImageTupleReader readerA = new ImageTupleReader(imageTupleA);
                ImageTupleReader readerB = new ImageTupleReader(imageTupleB);

                // Comparing lengths first avoids reading both images when their sizes already
                // differ.
                if (readerA.StreamLength() != readerB.StreamLength())
                {
                    return false;
                }

                return this.SameByteArrays(readerA.ReadStream(), readerB.ReadStream());
            }

            private bool SameByteArrays(byte[] arrayA, byte[] arrayB)
            {
                if (arrayA.Length != arrayB.Length)
                {
                    return false;
                }

                for (int index = 0; index < arrayA.Length; index++)
                {
                    if (arrayA[index] != arrayB[index])
                    {
                        return false;
                    }
                }

                return true;
            }

            private class ImageTupleReader
            {
                private Tuple<string, MemoryDataFile> _imageTuple;

                public ImageTupleReader(Tuple<string, MemoryDataFile> imageTuple)
                {
                    this._imageTuple = imageTuple;
                }

                /// <summary>
                /// An entry without an in-memory file is measured by opening its source path.
                /// Otherwise the in-memory stream's length is used.
                /// </summary>
                public long StreamLength()
                {
                    if (this._imageTuple.Item2 == null)
                    {
                        using (var stream = new AuthFileStream(this._imageTuple.Item1, FileMode.Open, FileAccess.Read))
                        {
                            using (var binaryReader = new BinaryReader(stream))
                            {
                                return binaryReader.BaseStream.Length;
                            }
                        }
                    }
                    else
                    {
                        return this._imageTuple.Item2.Stream.Length;
                    }
                }

                /// <summary>
                /// Allocates a buffer of StreamLength bytes and fills it from disk or from the
                /// in-memory stream. The in-memory stream is read from its current position and
                /// then rewound to the start for the later transfer.
                /// </summary>
                public byte[] ReadStream()
                {
                    var result = new byte[this.StreamLength()];

                    if (this._imageTuple.Item2 == null)
                    {
                        using (var stream = new AuthFileStream(this._imageTuple.Item1, FileMode.Open, FileAccess.Read))
                        {
                            using (var binaryReader = new BinaryReader(stream))
                            {
                                binaryReader.BaseStream.Read(result, 0, (int)this.StreamLength());
                            }
                        }
                    }
                    else
                    {
                        this._imageTuple.Item2.Stream.Read(result, 0, (int)this.StreamLength());
                        this._imageTuple.Item2.Stream.Seek(0, SeekOrigin.Begin);
                    }

                    return result;
                }
            }
        }

        #endregion type DownloadFilesChecker
    }
}
