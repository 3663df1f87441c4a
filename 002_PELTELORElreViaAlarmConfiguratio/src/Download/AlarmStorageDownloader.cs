/*
 * Decides what must happen to the alarm storage database on a connected PLC, then carries it out.
 * DetermineDownload opens a shared directory service connection. CheckAlarmStorageFileExist then
 * lists the root directory within ten seconds and hands the result to GetDirectoryEntriesCB, which
 * looks for an existing .sqlite file of the newest compatible version. If no file is found, an
 * InitialDownload is chosen. If one is found and updaters apply, the file is uploaded to a
 * temporary path, updated locally, and an UpdateDownload is chosen. The choice is kept in
 * _downloadToPerform, which DownloadAlarmStorageFile runs under a progress callback.
 */
using System;
using System.IO;
using System.Diagnostics;
using _3S.ElreVia.Core.Online;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    internal class AlarmStorageDownloader : AlarmStorageDownloaderBase
    {
        private readonly IOnlineDevice3 _onlineDevice;
        /// <summary>
        /// Holds the result of the last DetermineDownload. It stays null when nothing needs
        /// downloading or when an error was reported.
        /// </summary>
        private IAlarmStorageDownload _downloadToPerform;

        internal AlarmStorageDownloader(string stRootDirectory, string stOptionalSubdirectory, string stApplication, DatabaseFileAlarmStorageObject databaseFileAlarmStorageObject, bool bSupportsSynchronizedFileTransfer, int? iPageSize, IOnlineDevice3 onlineDevice)
            : base(stRootDirectory, stOptionalSubdirectory, stApplication, databaseFileAlarmStorageObject, bSupportsSynchronizedFileTransfer, iPageSize)
        {
            Debug.Assert(null != onlineDevice, "onlineDevice != null");
            _onlineDevice = onlineDevice;
        }

        /// <summary>
        /// The previous result is cleared before querying. On the normal path, the shared
        /// connection is released in GetDirectoryEntriesCB's finally block. If the directory query
        /// itself throws, the inner catch releases the connection and rethrows, and the outer catch
        /// reports the message, so the caller gets null rather than an exception.
        /// </summary>
        internal override IAlarmStorageDownload DetermineDownload()
        {
            _downloadToPerform = null;
            IDirectoryFunctionService directoryFunctionService = _onlineDevice.CreateDirFunctionService();
            try
            {
                _onlineDevice.SharedConnect(directoryFunctionService);
                try
                {
                    CheckAlarmStorageFileExist(directoryFunctionService);
                }
                catch
                {
                    _onlineDevice.SharedDisconnect(directoryFunctionService);
                    throw;
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, String.Empty);
            }
            return _downloadToPerform;
        }

        /// <summary>
        /// Runs whatever DetermineDownload chose; nothing happens when that is null. The
        /// lengthy-operation callback is finished even when Perform throws.
        /// </summary>
        internal void DownloadAlarmStorageFile()
        {
            DetermineDownload();
            if (null != _downloadToPerform)
            {
                _3S.ElreVia.Core.IProgressCallback cb = null;
                try
                {
                    cb = APEnvironment.Engine.StartLengthyOperation();
                    _downloadToPerform.Perform(_onlineDevice, cb);
                }
                finally
                {
                    if (null != cb)
                        cb.Finish();
                }
            }
        }

        /// <summary>
        /// Prefixes the alarm directory and adds a '/' only if it lacks a trailing separator. For
        /// example, "app/alarms" and "x.sqlite" give "app/alarms/x.sqlite", while "app/" gives
        /// "app/x.sqlite". An empty directory leaves the name unchanged.
        /// </summary>
        private string CombineWithAlarmStorageDirectory(string stFilename)
        {
            if (!string.IsNullOrEmpty(_stAlarmStorageDirectory))
            {
                if (_stAlarmStorageDirectory.EndsWith("/") || _stAlarmStorageDirectory.EndsWith(@"\"))
                    stFilename = _stAlarmStorageDirectory + stFilename;
                else
                    stFilename = String.Format("{0}/{1}", _stAlarmStorageDirectory, stFilename);
            }
            return stFilename;
        }

        /// <summary>
        /// Reads the small metadata file from the PLC into memory and extracts the storage file
        /// version and the latch variable count of its alarm table. Both outputs are 0 if the file
        /// holds no digits.
        /// </summary>
        private void UploadAlarmStorageMetaDataFile(string stMetaDataFilename, out int iAlarmStorageVersion, out int iCountLatchVariablesTblAlarm)
        {
            iAlarmStorageVersion = 0;
            iCountLatchVariablesTblAlarm = 0;
            MemoryStream stream = new MemoryStream();
            stMetaDataFilename = CombineWithAlarmStorageDirectory(stMetaDataFilename);
            IFileUpload uploadJob = _onlineDevice.CreateFileUpload(stream, stMetaDataFilename);
            IAsyncResult result = uploadJob.BeginUpload(true, null, null);
            try
            {
                // Window messages are pumped and the thread sleeps 100 ms per round so the UI
                // stays responsive while the upload runs. EndUpload is called in finally either
                // way.
                while (!result.IsCompleted)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
            }
            finally
            {
                if (null != uploadJob)
                {
                    uploadJob.EndUpload(result);
                }
            }

            // Evaluate data
            stream.Seek(0, SeekOrigin.Begin);
            byte[] stMetaData = new byte[stream.Length];
            stream.Read(stMetaData, 0, (int)stream.Length);

            // Each byte is treated as a decimal digit by subtracting '0'. Digits before the first
            // ';' build the version and digits after it build the latch count, so "3;5" yields
            // version 3 and 5 latch variables.
            bool bInFirstChunk = true;
            bool bInSecondChunk = true;
            for (int iChar = 0; iChar < stMetaData.Length; iChar++)
            {
                if (';' == stMetaData[iChar])
                {
                    bInFirstChunk = false;
                    bInSecondChunk = true;
                }
                else if (bInFirstChunk)
                {
                    iAlarmStorageVersion = 10 * iAlarmStorageVersion + (stMetaData[iChar] - '0');
                }
                else if (bInSecondChunk)
                {
                    iCountLatchVariablesTblAlarm = 10 * iCountLatchVariablesTblAlarm + (stMetaData[iChar] - '0');
                }
            }
        }

        /// <summary>
        /// The local copy lives in the temporary path under the same name it has on the PLC.
        /// GetDirectoryEntriesCB relies on this to point the updater bundle at the file
        /// UploadAlarmStorageFile will write.
        /// </summary>
        private string GetLocalFileName(string stFilenameOnPlc)
        {
            return Path.Combine(AlarmCommon.TemporaryPath, stFilenameOnPlc);
        }

        /// <summary>
        /// Copies an alarm storage file from the PLC into the temporary path, reports progress
        /// through cb, and returns the local path. The local file is created, overwriting any
        /// earlier copy, before the transfer starts.
        /// </summary>
        private string UploadAlarmStorageFile(string stFilenameOnPlc, _3S.ElreVia.Core.IProgressCallback cb)
        {
            string stLocalFile = GetLocalFileName(stFilenameOnPlc);
            _3S.ElreVia.Utilities.AuthFileStream stream = new _3S.ElreVia.Utilities.AuthFileStream(stLocalFile, FileMode.Create);

            UploadProgress progress;
            long lActual = 0;
            long lTotal = -1;
            long lOldProgress = 0;
            bool bProgressInitialized = true;
            stFilenameOnPlc = CombineWithAlarmStorageDirectory(stFilenameOnPlc);

            IFileUpload2 uploadJob = _onlineDevice.CreateFileUpload(stream, stFilenameOnPlc) as IFileUpload2;
            IFileUpload3 uploadJob3 = uploadJob as IFileUpload3;
            // The host path is passed only to upload jobs that support it.
            if (null != uploadJob3)
                uploadJob3.SetHostPath(stLocalFile);
            IAsyncResult result = uploadJob.BeginUpload(true, null, null);
            try
            {
                cb.NextTask(stFilenameOnPlc, 1, String.Empty);
                // The wait handle is polled every 10 ms; each round reports the current phase and
                // pumps window messages.
                while (!result.AsyncWaitHandle.WaitOne(10, false))
                {
                    uploadJob.GetProgress(result, out progress, out lActual, out lTotal);
                    switch (progress)
                    {
                        case UploadProgress.GetFileInfo:
                            cb.TaskProgress(Strings.ReadingFileInfo, 0);
                            break;
                        case UploadProgress.Initialize:
                            cb.TaskProgress(String.Format(Strings.UploadAlarmStorageInitialize, stFilenameOnPlc), 0);
                            break;
                        case UploadProgress.Upload:
                            // On the first Upload report, the task is restarted with the total
                            // byte count as its size. After that, each report passes only the
                            // bytes added since the previous one; for example, totals of 4096 and
                            // then 10240 give steps of 4096 and 6144.
                            if (bProgressInitialized)
                            {
                                cb.NextTask(stFilenameOnPlc, (int)lTotal, " bytes");
                                bProgressInitialized = false;
                            }
                            cb.TaskProgress(String.Format(Strings.UploadAlarmStorageUpload, stFilenameOnPlc), (int)(lActual - lOldProgress));
                            lOldProgress = lActual;
                            break;
                        case UploadProgress.Finish:
                            cb.TaskProgress(String.Format(Strings.UploadAlarmStorageFinish, stFilenameOnPlc), 0);
                            break;
                    }
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                result = null;
                throw ex;
            }
            finally
            {
                // The local file stream is closed on both success and failure before EndUpload is
                // reached.
                if (null != stream)
                    stream.Close();
            }
            uploadJob.EndUpload(result);
            return stLocalFile;
        }

        /// <summary>
        /// Checks a single version: whether that version's storage file name is in the PLC listing,
        /// and whether a companion file with ".metadata" appended exists. The metadata name stays
        /// null when only the storage file is present.
        /// </summary>
        private bool ExistsAlarmStorageFileOnPlc(System.Collections.Generic.Dictionary<string, object> htAllFilesOnPlc, EAlarmStorageVersionsIncompatibleChanges eVersionOfIncompatibleChange, out string stAlarmStorageFileName, out string stAlarmStorageMetaDataFileName)
        {
            bool bAlarmStorageFileExists = false;
            stAlarmStorageFileName = null;
            stAlarmStorageMetaDataFileName = null;
            object o = null;
            string stNewAlarmStorageFileName = _databaseFileAlarmStorageObject.GetAlarmStorageFileName(_stApplication, eVersionOfIncompatibleChange);
            if (htAllFilesOnPlc.TryGetValue(stNewAlarmStorageFileName, out o))
            {
                bAlarmStorageFileExists = true;
                stAlarmStorageFileName = stNewAlarmStorageFileName;
                string stMetaDataFileName = stAlarmStorageFileName + ".metadata";
                if (htAllFilesOnPlc.TryGetValue(stMetaDataFileName, out o))
                    stAlarmStorageMetaDataFileName = stMetaDataFileName;
            }
            return bAlarmStorageFileExists;
        }

        /// <summary>
        /// Walks from the newest version down to 0 and stops at the first version whose file
        /// exists. With newest Version1_PageSize, the Version1 name is tried first, then the
        /// Version0 name.
        /// </summary>
        private bool ExistsAlarmStorageFileOnPlc(EAlarmStorageVersionsIncompatibleChanges eNewestAlarmStorageFileVersion, System.Collections.Generic.Dictionary<string, object> htAllFilesOnPlc, out string stAlarmStorageFileName, out string stAlarmStorageMetaDataFileName)
        {
            bool bAlarmStorageFileExists = false;
            stAlarmStorageFileName = null;
            stAlarmStorageMetaDataFileName = null;
            EAlarmStorageVersionsIncompatibleChanges eVersionOfIncompatibleChange = eNewestAlarmStorageFileVersion;
            while (!bAlarmStorageFileExists && (0 <= eVersionOfIncompatibleChange))
            {
                bAlarmStorageFileExists = ExistsAlarmStorageFileOnPlc(htAllFilesOnPlc, eVersionOfIncompatibleChange, out stAlarmStorageFileName, out stAlarmStorageMetaDataFileName);
                if (!bAlarmStorageFileExists)
                    eVersionOfIncompatibleChange--;
            }
            return bAlarmStorageFileExists;
        }

        /// <summary>
        /// Returns Version1_PageSize when a page size is configured, otherwise Version0_Initial.
        /// </summary>
        private EAlarmStorageVersionsIncompatibleChanges NewestAlarmStorageFileVersion
        {
            get
            {
                EAlarmStorageVersionsIncompatibleChanges eResult = EAlarmStorageVersionsIncompatibleChanges.Version0_Initial;

                if (_iPageSize.HasValue)
                {
                    if (_iPageSize.HasValue)
                        eResult = EAlarmStorageVersionsIncompatibleChanges.Version1_PageSize;
                }
                return eResult;
            }
        }

        /// <summary>
        /// Completes the directory query and chooses the download. Any exception is reported
        /// instead of thrown. The shared connection is always released and the progress callback is
        /// always finished.
        /// </summary>
        private void GetDirectoryEntriesCB(System.IAsyncResult asyncResult)
        {
            IDirectoryFunctionService directoryFunctionService = asyncResult.AsyncState as IDirectoryFunctionService;
            _3S.ElreVia.Core.IProgressCallback cb = null;
            try
            {
                IDirInfo[] dirInfos = directoryFunctionService.EndGetDirectoryInfo(asyncResult);

                // Nothing is chosen if the subdirectory check or creation fails;
                // _downloadToPerform then stays null.
                if (_databaseFileAlarmStorageObject.CheckSubdirectoryAndCreateIfNeeded(directoryFunctionService, ref dirInfos, !_bSupportsSynchronizedFileTransfer, _stAlarmStorageDirectory))
                {
                    // Filenames are unique
                    System.Collections.Generic.Dictionary<string, object> htAllFilesOnPlc = new System.Collections.Generic.Dictionary<string, object>();
                    if (null != dirInfos)
                    {
                        for (int i = 0; i < dirInfos.Length; i++)
                        {
                            try
                            {
                                if (null != dirInfos[i].Name)
                                {
                                    // Only storage files and their metadata companions are kept; a
                                    // name that appears twice is added once.
                                    if (dirInfos[i].Name.EndsWith(".sqlite") || dirInfos[i].Name.EndsWith(".sqlite.metadata"))
                                        htAllFilesOnPlc.Add(dirInfos[i].Name, null);
                                }
                            }
                            catch (ArgumentException) // do not add twice to dictionary
                            {
                            }
                        }
                    }

                    cb = APEnvironment.Engine.StartLengthyOperation();
                    bool bInitialDownload = false;
                    bool bUpdateDownload = false;
                    string stLocalFilename = null;
                    int iCountLatchVariables = CountLatchVariables;

                    // The search starts at the newest incompatible version for the current page
                    // size setting.
                    EAlarmStorageVersionsIncompatibleChanges eVersionOfIncompatibleChange = NewestAlarmStorageFileVersion;
                    string stAlarmStorageFileNameToUpdate = null;
                    string stAlarmStorageMetaDataFileNameToUpdate = null;

                    if (ExistsAlarmStorageFileOnPlc(eVersionOfIncompatibleChange, htAllFilesOnPlc, out stAlarmStorageFileNameToUpdate, out stAlarmStorageMetaDataFileNameToUpdate))
                    {
                        // Create an alarm storage updater bundle for missing alarm storage updates
                        int iCountLatchVariablesTblAlarm = 0;
                        EAlarmStorageVersions eAlarmStorageFileVersionOnPlc = EAlarmStorageVersions.Version2_TblRootPages;

                        // The metadata file supplies the file's schema version and the current
                        // alarm table width.
                        if (!string.IsNullOrEmpty(stAlarmStorageMetaDataFileNameToUpdate))
                        {
                            int iAlarmStorageFileVersionOnPlc = 0;
                            // An alarm storage file for the newest version is existing.
                            // Determine necessary updates on the basis of the metadata.
                            UploadAlarmStorageMetaDataFile(stAlarmStorageMetaDataFileNameToUpdate, out iAlarmStorageFileVersionOnPlc, out iCountLatchVariablesTblAlarm);
                            eAlarmStorageFileVersionOnPlc = (EAlarmStorageVersions)iAlarmStorageFileVersionOnPlc;
                        }
                        else
                        {
                            // Without a metadata file, the PLC file is treated as Version1_Initial
                            // with 2 latch variables.
                            eAlarmStorageFileVersionOnPlc = EAlarmStorageVersions.Version1_Initial;
                            iCountLatchVariablesTblAlarm = 2;
                        }
                        stLocalFilename = GetLocalFileName(stAlarmStorageFileNameToUpdate);
                        AlarmStorageUpdaterBundle alarmStorageUpdaterBundle = new AlarmStorageUpdaterBundle(stLocalFilename);
                        // The alarm table is widened only when the project now needs more latch
                        // variables than the file holds.
                        if (iCountLatchVariablesTblAlarm < iCountLatchVariables)
                            alarmStorageUpdaterBundle.AddTblAlarmEnlarger(iCountLatchVariablesTblAlarm, iCountLatchVariables);
                        if (eAlarmStorageFileVersionOnPlc < EAlarmStorageVersions.Version3_TblLatchVarStrings)
                            alarmStorageUpdaterBundle.Add(EAlarmStorageVersions.Version3_TblLatchVarStrings);
                        // Each of these schema steps is requested only when the compiler version
                        // supports it and the file is older than that step.
                        if (CompilerVersions.GE_V35_14 && (eAlarmStorageFileVersionOnPlc < EAlarmStorageVersions.Version4_TblUtcOffset))
                            alarmStorageUpdaterBundle.Add(EAlarmStorageVersions.Version4_TblUtcOffset);
                        if (CompilerVersions.GE_V35_15 && (eAlarmStorageFileVersionOnPlc < EAlarmStorageVersions.Version5_TblLatchVarStringsUpdate))
                            alarmStorageUpdaterBundle.Add(EAlarmStorageVersions.Version5_TblLatchVarStringsUpdate);
                        if (CompilerVersions.GE_V35_16 && (eAlarmStorageFileVersionOnPlc < EAlarmStorageVersions.Version6_TblRemoteDevice))
                            alarmStorageUpdaterBundle.Add(EAlarmStorageVersions.Version6_TblRemoteDevice);
                        // Version gaps between the file's version and the current version are
                        // filled only if something was already requested.
                        alarmStorageUpdaterBundle.AddMissingUpdaters(eAlarmStorageFileVersionOnPlc);

                        // When no updater applies, no download is chosen and the PLC file is left
                        // as it is.
                        if (alarmStorageUpdaterBundle.ContainsUpdates)
                        {
                            // The version updater is added before sorting so that all updaters run
                            // in target-version order.
                            alarmStorageUpdaterBundle.AddTblVersionUpdater();
                            alarmStorageUpdaterBundle.SortUpdates();
                            // The file is uploaded only when updates are needed. It lands at the
                            // same local path the bundle was built with.
                            stLocalFilename = UploadAlarmStorageFile(stAlarmStorageFileNameToUpdate, cb);
                            bUpdateDownload = true;
                            foreach (IAlarmStorageUpdater updater in alarmStorageUpdaterBundle.Updates)
                            {
                                try
                                {
                                    // After the first failing updater, the remaining ones are
                                    // skipped and bUpdateDownload stays false, so no
                                    // UpdateDownload is created.
                                    if (bUpdateDownload) // no updates if an error occured
                                        updater.PerformUpdate();
                                }
                                catch (Exception ex)
                                {
                                    bUpdateDownload = false;
                                    APEnvironment.MessageService.Error(ex.Message, String.Empty);
                                }
                            }
                        }
                    }
                    else
                    {
                        bInitialDownload = true;
                    }

					if (bInitialDownload)
					{
						// The initial file name comes from the page-size overload, not from the
						// incompatible-version enum.
						stAlarmStorageFileNameToUpdate = _databaseFileAlarmStorageObject.GetAlarmStorageFileName(_stApplication, _iPageSize);
						_downloadToPerform = new InitialDownload(stAlarmStorageFileNameToUpdate, _stAlarmStorageDirectory, iCountLatchVariables, _iPageSize);
					}
					else if (bUpdateDownload)
					{
						_downloadToPerform = new UpdateDownload(stLocalFilename, stAlarmStorageFileNameToUpdate, _stAlarmStorageDirectory);
					}
				}
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, String.Empty);
			}
			finally
			{
				_onlineDevice.SharedDisconnect(directoryFunctionService);
				if (null != cb)
					cb.Finish();
			}
		}

        /// <summary>
        /// Starts the directory listing of the root directory and pumps messages while waiting.
        /// After 10 seconds the query is cancelled and an OnlineManagerException is thrown.
        /// Otherwise the callback is invoked synchronously with the completed result.
        /// </summary>
        private void CheckAlarmStorageFileExist(IDirectoryFunctionService directoryFunctionService)
        {
            IAsyncResult result = directoryFunctionService.BeginGetDirectoryInfos(null, directoryFunctionService, _stRootDirectory, true);
            TimeSpan cancelInterval = new TimeSpan(0, 0, 0, 10);
            DateTime timeBefore = DateTime.Now;
            while (!result.IsCompleted)
            {
                System.Windows.Forms.Application.DoEvents();
                if ((DateTime.Now - timeBefore) > cancelInterval)
                {
                    directoryFunctionService.CancelGetDirectoryInfo(result);
                    throw new OnlineManagerException("Get directory infos failed!");
                }
            }
            GetDirectoryEntriesCB(result);
        }
    }
}
