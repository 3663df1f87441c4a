/*
 * Offline variant that never inspects a PLC. DetermineDownload always returns an InitialDownload
 * for the given file name, using the combined alarm directory, the computed latch variable count
 * and the page size. Synchronized file transfer is passed as supported.
 */
using System.Diagnostics;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    internal class AlarmStorageDownloaderOffline : AlarmStorageDownloaderBase
    {
        private readonly string _alarmStorageFileName;

        internal AlarmStorageDownloaderOffline(string stRootDirectory, string stOptionalSubdirectory, string stApplication, DatabaseFileAlarmStorageObject databaseFileAlarmStorageObject, int? iPageSize, string stAlarmStorageFileName)
            : base(stRootDirectory, stOptionalSubdirectory, stApplication, databaseFileAlarmStorageObject, true, iPageSize)
        {
            Debug.Assert(!string.IsNullOrEmpty(stAlarmStorageFileName), "!string.IsNullOrEmpty(stAlarmStorageFileName)");
            _alarmStorageFileName = stAlarmStorageFileName;
        }

        internal override IAlarmStorageDownload DetermineDownload()
        {
            return new InitialDownload(_alarmStorageFileName, _stAlarmStorageDirectory, CountLatchVariables, _iPageSize);
        }
    }
}
