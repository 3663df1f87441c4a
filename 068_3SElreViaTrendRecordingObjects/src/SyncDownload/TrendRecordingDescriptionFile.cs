/*
 * Supplies the trend recording description as an XML file during synchronized online file
 * transfer. For a device, the provider's UpdateFileInformation takes each trend recording manager
 * that the helper collects. It names a file after the manager's parent application and wraps a
 * TrendRecordingDescriptionFile in a SyncTrendRecordingDescriptionFile, which carries it as its
 * Tag. When the content is requested, GetStream takes that tag back, asks the manager object for
 * its description at that moment, and returns the text as UTF-8 in memory. Because IsUpToDate
 * always returns false, the files are offered on every sync.
 */
using System;
using System.Diagnostics;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.TrendRecordingObjects.SyncDownload
{
    /// <summary>
    /// This class holds only a reference to a manager object and the target file name. The XML is
    /// not cached; it is produced again on each call to XmlContent.
    /// </summary>
    internal sealed class TrendRecordingDescriptionFile
    {
        private readonly int _projectHandle;
        private readonly Guid _trendRecMgr;
        private readonly string _stFileName;

        internal TrendRecordingDescriptionFile(int projectHandle, Guid trendRecMgr, string stFilename)
        {
            _projectHandle = projectHandle;
            _trendRecMgr = trendRecMgr;
            _stFileName = stFilename;
        }

        internal string XmlContent()
        {
            Debug.Assert(APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _trendRecMgr), "APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _trendRecMgr)");

            // The manager is read when this call runs, so the stream reflects the object's state
            // at transfer time, not at listing time. The cast throws if the object at this guid is
            // not a TrendRecordingManagerObject.
            return ((TrendRecordingManagerObject)APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _trendRecMgr).Object).GetTrendRecordingDescription();
        }

        internal string FileName
        {
            get { return _stFileName; }
        }
    }

    /// <summary>
    /// This class describes one description file to the sync framework. All of its values are
    /// fixed, apart from the name and the ids, which come from the constructor.
    /// </summary>
    internal sealed class SyncTrendRecordingDescriptionFile : ISyncOnlineFile
    {
        private ISyncOnlineFileProvider _provider;
        private readonly Guid _gdDevice = Guid.Empty;
        private readonly Guid _gdApplication = Guid.Empty;
        private TrendRecordingDescriptionFile _trendRecordingDescriptionFile;

        internal SyncTrendRecordingDescriptionFile(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, TrendRecordingDescriptionFile trendRecordingDescriptionFile)
        {
            _provider = provider;

            _gdDevice = gdDevice;
            _gdApplication = gdApplication;
            _trendRecordingDescriptionFile = trendRecordingDescriptionFile;
        }

        #region ISyncOnlineFile Members

        public ISyncOnlineFileProvider Provider
        {
            get { return _provider; }
        }

        public string Name
        {
            get
            {
                return _trendRecordingDescriptionFile.FileName;
            }
        }

        /// <summary>
        /// The empty runtime name and empty host path leave naming to Name and the "$trend$"
        /// folder.
        /// </summary>
        public string RtsFileName
        {
            get { return String.Empty; }
        }

        public string Description
        {
            get { return Strings.DownloadTrendConfigurationDescription_SyncFileDescription; }
        }

        public string RtsFilePath
        {
            get { return "$trend$"; }
        }

        public string HostFilePath
        {
            get { return String.Empty; }
        }

        public Guid DeviceObject
        {
            get { return _gdDevice; }
        }

        public Guid Application
        {
            get { return _gdApplication; }
        }

        /// <summary>
        /// Because the file is a dynamic stream, its content is served by the provider's GetStream
        /// rather than read from a file on the host.
        /// </summary>
        public bool IsDynamicStream
        {
            get { return true; }
        }

        public SyncOnlineFileTiming Timing
        {
            get { return SyncOnlineFileTiming.Always; }
        }

        /// <summary>
        /// GetStream reads this tag back and expects a TrendRecordingDescriptionFile.
        /// </summary>
        public object Tag
        {
            get { return _trendRecordingDescriptionFile; }
        }

        #endregion

    }

    [TypeGuid("{F236AA14-8CA7-40C5-8D45-00FDDA126260}")]
    internal sealed class SyncTrendRecordingDescriptionFileProvider : ISyncOnlineFileProvider2
    {
        #region ISyncOnlineFileProvider Members

        public string Name
        {
            get { return Strings.TrendRecordingDescriptionDownload_SyncProviderName; }
        }

        public bool IsUpToDate(Guid guidDeviceObject)
        {
            // Returning false makes every sync treat these files as changed, so they are always
            // listed and transferred again.
            return false; // always download, because file name can't be created with absolute safety in method UpdateFileInformation
        }

        /// <summary>
        /// The list has one entry per manager found for the device. If there is no primary project,
        /// the list is empty.
        /// </summary>
        public System.Collections.Generic.IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            _3S.ElreVia.Utilities.LList<ISyncOnlineFile> list = new _3S.ElreVia.Utilities.LList<ISyncOnlineFile>();

            IProject primProj = APEnvironment.Engine.Projects.PrimaryProject;
            if (primProj != null)
            {
                foreach (IMetaObjectStub trendReg in Utilities.CollectPrimProjectTrendRecMgr(guidDeviceObject))
                {
                    IMetaObjectStub appObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primProj.Handle, trendReg.ParentObjectGuid);

                    // Example: a parent application named "App1" gives the file name
                    // "App1.TrendRecording.xml".
                    string stFileName = string.Format("{0}.TrendRecording.xml", appObjectStub.Name);

                    TrendRecordingDescriptionFile trendRecordingDescriptionFile = new TrendRecordingDescriptionFile(trendReg.ProjectHandle, trendReg.ObjectGuid, stFileName);
                    // The application guid is taken from the manager's parent object, not from the
                    // manager itself.
                    list.Add(new SyncTrendRecordingDescriptionFile(this, guidDeviceObject, appObjectStub.ObjectGuid, trendRecordingDescriptionFile));
                }
            }

            return list;
        }

        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
        {
            return true; //nothing to do
        }

        public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
        {
            // nothing to do
        }

        /// <summary>
        /// This provider does not use host files; content comes only from GetStream.
        /// </summary>
        public System.IO.FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            // not relevant for this provider
            // upload will always use GetStream() function
            return null;
        }

        /// <summary>
        /// The provider is not shown in the sync provider lists.
        /// </summary>
        public bool IsVisible
        {
            get { return false; }
        }
        #endregion

        #region ISyncOnlineFileProvider2 Members

        public System.IO.Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            TrendRecordingDescriptionFile trendRecordingDescriptionFile = tag as TrendRecordingDescriptionFile;
            Debug.Assert(trendRecordingDescriptionFile != null, "trendRecordingDescriptionFile != null");

            string stXmlContent = trendRecordingDescriptionFile.XmlContent();
            // The XML string is encoded as UTF-8 into a new memory stream. The stream holds the
            // whole document in memory.
            return new System.IO.MemoryStream(System.Text.UTF8Encoding.UTF8.GetBytes(stXmlContent));
        }

        /// <summary>
        /// The online-change flag is ignored, and the call defers to the three-argument overload,
        /// which always returns true.
        /// </summary>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            // nothing to do
            return PrepareTransfer(guidDeviceObject, guidApplication, timing);
        }

        #endregion
    }
}
