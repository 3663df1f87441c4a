using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Download;
using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The alarm storage of an alarm configuration: a database file on the PLC, in the folder
    /// "alarms" (and its subdirectory), limited by its number of records or its size. It is put on
    /// the PLC while its application is downloaded.
    /// </summary>
    [TypeGuid("{C27A3D95-8B4F-4EA2-9F6C-D3E5A7B9F14A}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class DatabaseFileAlarmStorageObject : AlarmConfigurationChildObject, IDatabaseFileAlarmStorageObject, ILanguageModelProvider3
    {
        /// <summary>The folder of the alarm databases on the PLC.</summary>
        internal const string ALARM_FOLDER = "alarms";

        [DefaultSerialization("SubDirectory")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stSubDirectory = string.Empty;

        [DefaultSerialization("FileLimit")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IFileLimit _fileLimit = new NoLimit();

        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.4.4.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private DatabaseFileAlarmStorageLanguageModelData _languageModelData = new DatabaseFileAlarmStorageLanguageModelData();

        public Guid Namespace => Guid.Empty;

        public string SubDirectory
        {
            get { return _stSubDirectory; }
            set { _stSubDirectory = value ?? string.Empty; }
        }

        public IFileLimit FileLimit
        {
            get { return _fileLimit; }
            set { _fileLimit = value; }
        }

        internal DatabaseFileAlarmStorageLanguageModelData LanguageModelData => _languageModelData;

        internal string MessageGuidPragma => string.Format("{{nobp}}{{messageguid '{0}'}}\n", _metaObject?.ObjectGuid ?? Guid.Empty);

        #region ILanguageModelProvider3

        public string GetLanguageModel2(out List<List<string>> codeTables)
        {
            codeTables = new List<List<string>>();
            return new DatabaseFileAlarmStorageSTCodeGenerator(this).GetLanguageModel(codeTables);
        }

        public string GetLanguageModel() => new DatabaseFileAlarmStorageSTCodeGenerator(this).GetLanguageModel(null);

        public bool NeedsContextForLanguageModelProvision => false;

        #endregion

        /// <summary>The name of the database file of the application: a new name for each incompatible version.</summary>
        internal string GetAlarmStorageFileName(string stApplication, EAlarmStorageVersionsIncompatibleChanges eVersion)
        {
            string stSuffix = eVersion == EAlarmStorageVersionsIncompatibleChanges.Version0_Initial ? string.Empty : "_" + (int)eVersion;
            return string.Format("{0}.{1}{2}.sqlite", stApplication, _metaObject.Name, stSuffix);
        }

        /// <summary>The name of a new database file: with a page size, of the page-size version.</summary>
        internal string GetAlarmStorageFileName(string stApplication, int? iPageSize) =>
            GetAlarmStorageFileName(stApplication, iPageSize.HasValue ? EAlarmStorageVersionsIncompatibleChanges.Version1_PageSize : EAlarmStorageVersionsIncompatibleChanges.Version0_Initial);

        /// <summary>The page size of the database the device asks for, or null.</summary>
        private int? PageSize
        {
            get
            {
                try
                {
                    int iPageSize = LocalTargetSettings.Pagesize.GetIntValue(AlarmCommon.GetTargetSettings(this));
                    return iPageSize > 0 ? iPageSize : (int?)null;
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Lists the storage folder instead of the root folder in dirInfos. A storage folder that
        /// does not exist yet is made when bCreateDirectory is set (otherwise the file transfer
        /// makes it); its listing is then empty.
        /// </summary>
        internal bool CheckSubdirectoryAndCreateIfNeeded(IDirectoryFunctionService directoryFunctionService, ref IDirInfo[] dirInfos, bool bCreateDirectory, string stAlarmStorageDirectory)
        {
            if (string.IsNullOrEmpty(_stSubDirectory))
                return true;
            bool bExists = dirInfos != null && dirInfos.Any(d => d.IsDirectory && string.Equals(d.Name, _stSubDirectory, StringComparison.Ordinal));
            if (bExists)
            {
                IAsyncResult result = directoryFunctionService.BeginGetDirectoryInfos(null, directoryFunctionService, stAlarmStorageDirectory, true);
                dirInfos = directoryFunctionService.EndGetDirectoryInfo(result);
            }
            else
            {
                if (bCreateDirectory)
                    directoryFunctionService.CreateDirectory(stAlarmStorageDirectory);
                dirInfos = new IDirInfo[0];
            }
            return true;
        }

        /// <summary>The application is being downloaded: the alarm database goes to its device.</summary>
        internal void OnDuringDownload(OnlineEventArgs e)
        {
            IMetaObjectStub device = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IDeviceObject));
            IMetaObjectStub application = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IApplicationObject));
            if (device == null || application == null)
                return;
            if (APEnvironment.OnlineMgr.GetOnlineDevice(device.ObjectGuid) is IOnlineDevice3 onlineDevice)
            {
                new AlarmStorageDownloader(ALARM_FOLDER, _stSubDirectory, application.Name, this, true, PageSize, onlineDevice).DownloadAlarmStorageFile();
            }
        }

        /// <summary>The download of the database next to a boot application written offline.</summary>
        internal AlarmStorageDownloaderOffline CreateAlarmStorageDownloaderOffline(string stApplication, Guid deviceObjectGuid, int iProjectHandle)
        {
            int? iPageSize = PageSize;
            return new AlarmStorageDownloaderOffline(string.Empty, _stSubDirectory, stApplication, this, iPageSize, GetAlarmStorageFileName(stApplication, iPageSize));
        }
    }
}
