using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.TrendRecordingObjects.Download;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.TrendRecordingObjects.SyncDownload
{
    internal static class DownloadTransferHelper
    {
        internal const string PATH_PLACEHOLDER = @"$PlcLogic$/$trend$";
        /// <summary>
        /// This is the runtime version from which synchronized file transfer is treated as
        /// supported. Both SupportsSynchronizedFileTransfer and SyncTrendStorage compare against
        /// it.
        /// </summary>
        internal static readonly Version RTS_VERSION_3580 = new Version("3.5.8.0");

        /// <summary>The runtime's folder of the visualization's files (relative to its download folder), where the
        /// runtime takes no synchronized transfer.</summary>
        internal const string VISU_DIR = "visu";

        /// <summary>
        /// The device guid is ignored, so every device gets the same relative folder.
        /// </summary>
        internal static string GetDefaultVisuDir(Guid guidDeviceObject)
        {
            return VISU_DIR;
        }

        internal static bool SupportsSynchronizedFileTransfer(Guid guidDeviceObject)
        {
            return GetRtsVersionFromDevdesc(guidDeviceObject) >= RTS_VERSION_3580;
        }


        internal static Version GetRtsVersionFromDevdesc(Guid guidDeviceObject)
        {
            Version rtsversion = new Version("0.0.0.0");

            try
            {
                IProject primProj = APEnvironment.Engine.Projects.PrimaryProject;
                if (primProj != null)
                {
                    int nProjectHandle = primProj.Handle;
                    if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidDeviceObject))
                    {
                        IDeviceObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidDeviceObject).Object as IDeviceObject;

                        if (devObj != null)
                        {
                            ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification);
                            rtsversion = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(ts));
                        }
                    }
                }
            }
            catch
            {

            }
            return rtsversion;
        }
    }

    /// <summary>
    /// This class is the sync entry for one trend storage download. It keeps the runtime version it
    /// was given, so the legacy-path decision is fixed when the object is created.
    /// </summary>
    internal sealed class SyncTrendStorage : ISyncOnlineFile2
    {
        private readonly Guid _gdDevice = Guid.Empty;
        private readonly Guid _gdApplication = Guid.Empty;
        private Version _version;
        private ISyncOnlineFileProvider _provider;
        private ITrendStorageDownload _download;
        private bool _bAlreadyUpToDate;

        internal SyncTrendStorage(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, Version version, ITrendStorageDownload download)
        {
            _provider = provider;

            _gdDevice = gdDevice;
            _gdApplication = gdApplication;
            _version = version;

            _download = download;
        }

        #region ISyncOnlineFile Members

        public ISyncOnlineFileProvider Provider
        {
            get { return _provider; }
        }

        public string Name
        {
            get { return _download.TrendStorageFileName; }
        }

        public string RtsFileName
        {
            get { return String.Empty; }
        }

        public string Description
        {
            get
            {
                return Strings.DownloadTrendStorage_SyncFileDescription;
            }
        }

        public string RtsFilePath
        {
            get
            {
                return "$trend$";
            }
        }

        public string HostFilePath
        {
            get
            {
                return String.Empty;
            }
        }

        public Guid DeviceObject
        {
            get { return _gdDevice; }
        }

        public Guid Application
        {
            get { return _gdApplication; }
        }

        public bool IsDynamicStream
        {
            get { return true; }
        }

        public SyncOnlineFileTiming Timing
        {
            get { return SyncOnlineFileTiming.Always; }
        }

        public object Tag
        {
            get { return _download; }
        }

        #endregion

        #region ISyncOnlineFile2 Members

        public bool UseLegacyHostPath
        {
            get { return _version < DownloadTransferHelper.RTS_VERSION_3580; }
        }

        public string LegacyHostPath
        {
            get
            {
                // This check mirrors UseLegacyHostPath. A newer runtime gets an empty path, and an
                // older one gets the storage file name.
                if (_version >= DownloadTransferHelper.RTS_VERSION_3580)
                    return String.Empty; // not relevant, if RTS >= 3.5.8.0
                return _download.TrendStorageFileName;
            }
        }

        /// <summary>
        /// This is the only mutable state in the class. The flag is stored and returned as given,
        /// and the class itself never reads it.
        /// </summary>
        public bool AlreadyUpToDate
        {
            get { return _bAlreadyUpToDate; }
            set { _bAlreadyUpToDate = value; }
        }

        #endregion
    }
}
