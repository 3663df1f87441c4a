/*
 * Sends a locally prepared alarm storage file to the PLC. Perform opens the local file, writes it
 * to the subdirectory and file name on the device while reporting progress, and deletes the local
 * file once the transfer raised no error. GetFileStream reopens the same local file.
 */
using System;
using System.Diagnostics;
using System.IO;
using _3S.ElreVia.Core;
// using _3S.ElreVia.Core.Engine; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    [DebuggerDisplay("UpdateDownload: {_stLocalFilePath} -> {_stAlarmStorageFileName}")]
    internal class UpdateDownload : IAlarmStorageDownload
    {
        protected string _stLocalFilePath;
        protected string _stAlarmStorageFileName;
        private string _stSubdirectory;

        internal UpdateDownload(string stLocalFilePath, string stAlarmStorageFileName, string stSubdirectory)
        {
            _stLocalFilePath = stLocalFilePath;
            _stAlarmStorageFileName = stAlarmStorageFileName;
            _stSubdirectory = stSubdirectory;
        }

        #region IAlarmStorageDownload Members

        public virtual void Perform(IOnlineDevice3 onlineDevice, IProgressCallback cb)
        {
            AuthFileStream stream = null;
            IFileDownload2 downloadJob = null;
            IAsyncResult downloadAsyncResult = null;
            bool bDownloadFailed = false;
            try
            {
                stream = AuthFile.Open(_stLocalFilePath, FileMode.Open);
                DownloadProgress progress;
                long lActual = 0;
                long lTotal = -1;
                long lOldProgress = 0;
                string stDestinationDirectory = string.Empty;
                if (!string.IsNullOrEmpty(_stSubdirectory))
                    stDestinationDirectory = string.Format("{0}/", _stSubdirectory);
                // For example, subdirectory "app/alarms" and file "x.sqlite" give
                // "app/alarms/x.sqlite"; an empty subdirectory gives just the file name.
                string stFilenameOnPlc = string.Format("{0}{1}", stDestinationDirectory, _stAlarmStorageFileName);
                downloadJob = onlineDevice.CreateFileDownload(stream, stFilenameOnPlc) as IFileDownload2;
                // Checked transfer is turned off on jobs that support it.
                if (downloadJob is ICheckedFileTransfer)
                    ((ICheckedFileTransfer)downloadJob).DisableCheckedFileTransfer();
                downloadAsyncResult = downloadJob.BeginDownload(true, null, null);
                // The wait handle is polled every 10 ms. Download progress is reported as the byte
                // delta since the last round, and every report is skipped when cb is null.
                while (!downloadAsyncResult.AsyncWaitHandle.WaitOne(10, false))
                {
                    downloadJob.GetProgress(downloadAsyncResult, out progress, out lActual, out lTotal);
                    switch (progress)
                    {
                        case DownloadProgress.GetFileInfo:
                            if (null != cb)
                                cb.TaskProgress(Strings.ReadingFileInfo, 0);
                            break;
                        case DownloadProgress.Initialize:
                            if (null != cb)
                                cb.TaskProgress(String.Format(Strings.DownloadAlarmStorageInitialize, _stAlarmStorageFileName), 0);
                            break;
                        case DownloadProgress.Download:
                            if (null != cb)
                                cb.TaskProgress(String.Format(Strings.DownloadAlarmStorageDownload, _stAlarmStorageFileName), (int)(lActual - lOldProgress));
                            lOldProgress = lActual;
                            break;
                        case DownloadProgress.Finish:
                            if (null != cb)
                                cb.TaskProgress(String.Format(Strings.DownloadAlarmStorageFinish, _stAlarmStorageFileName), 0);
                            break;
                    }
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                // Errors are reported, not rethrown, and the flag keeps the local file in place.
                APEnvironment.MessageService.Error(ex.Message, string.Empty);
                bDownloadFailed = true;
            }
            finally
            {
                if (null != stream)
                    stream.Close();
            }
            // EndDownload runs only if the download was started, and always after the local stream
            // has been closed.
            if ((null != downloadJob) && (null != downloadAsyncResult))
            {
                downloadJob.EndDownload(downloadAsyncResult);
            }
            // Local file not needed any more: delete
            if (!bDownloadFailed)
                AuthFile.Delete(_stLocalFilePath);
        }

        public string AlarmStorageFileName
        {
            get
            {
                return _stAlarmStorageFileName;
            }
        }

        public virtual FileStream GetFileStream()
        {
            return new AuthFileStream(_stLocalFilePath, FileMode.Open);
        }

        #endregion
    }

}
