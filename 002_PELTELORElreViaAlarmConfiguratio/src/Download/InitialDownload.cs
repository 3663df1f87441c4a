/*
 * Builds a fresh alarm storage database in the temporary folder, then downloads it like an update.
 * The build deletes any old local file and creates the initial database with the requested latch
 * variable count and page size. It then runs each storage version updater in order up to the
 * current version and finally stamps the version. Perform and GetFileStream each rebuild the
 * database before delegating to the base class.
 */
using System.IO;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    /// <summary>
    /// Sends a new alarm database to the PLC: it is made locally, of the current version, with the
    /// latch variable columns and page size asked for.
    /// </summary>
    internal sealed class InitialDownload : UpdateDownload
    {
        private readonly int _iCountLatchVariables;
        private readonly int? _iPageSize;

        internal InitialDownload(string stAlarmStorageFileName, string stSubdirectory, int iCountLatchVariables, int? iPageSize)
            : base(Path.Combine(AlarmCommon.TemporaryPath, stAlarmStorageFileName), stAlarmStorageFileName, stSubdirectory)
        {
            _iCountLatchVariables = iCountLatchVariables;
            _iPageSize = iPageSize;
        }

        private void CreateDatabase()
        {
            // Removing the old file lets the initial creation start from nothing.
            if (File.Exists(_stLocalFilePath))
                File.Delete(_stLocalFilePath);
            AlarmStorageUpdaterFactory.Instance.CreateInitialInstance(_stLocalFilePath, _iCountLatchVariables, _iPageSize).PerformUpdate();
            // One step per version, from Version2_TblRootPages up to the current version
            // inclusive; versions without an updater return null and are skipped.
            for (EAlarmStorageVersions eVersion = EAlarmStorageVersions.Version2_TblRootPages; (int)eVersion <= AlarmStorageUpdater.ALARM_STORAGE_FILE_VERSION_CURRENT; eVersion++)
                AlarmStorageUpdaterFactory.Instance.CreateInstance(eVersion, _stLocalFilePath)?.PerformUpdate();
            AlarmStorageUpdaterFactory.Instance.CreateVersionUpdater(_stLocalFilePath).PerformUpdate();
        }

        public override void Perform(IOnlineDevice3 onlineDevice, IProgressCallback cb)
        {
            CreateDatabase();
            base.Perform(onlineDevice, cb);
        }

        public override FileStream GetFileStream()
        {
            CreateDatabase();
            return base.GetFileStream();
        }
    }
}
