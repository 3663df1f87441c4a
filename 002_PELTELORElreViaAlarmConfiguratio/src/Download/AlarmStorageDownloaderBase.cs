/*
 * Holds the state shared by alarm storage downloaders: PLC directory paths, application name,
 * storage object, transfer capability, page size, and a lazily computed latch variable count.
 * Subclasses implement DetermineDownload to return the download to run.
 */
using System;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using _3S.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    internal abstract class AlarmStorageDownloaderBase
    {
        protected readonly string _stRootDirectory;                     // Application-Verzeichnis auf PLC (im AP-Editor außer Acht gelassen)
        protected readonly String _stAlarmStorageDirectory;             // Unterverzeichinis auf der PLC falls nötig: "alarms"
        protected readonly string _stApplication;
        protected readonly DatabaseFileAlarmStorageObject _databaseFileAlarmStorageObject;
        /// <summary>
        /// A value of 0 means not yet computed, so a project whose result is 0 is recomputed on
        /// every read.
        /// </summary>
        private int _iCountLatchVariables = 0;                                  // initialisieren, sonst wird zwei Mal berechnet
        protected readonly bool _bSupportsSynchronizedFileTransfer;
        protected readonly int? _iPageSize;

        internal abstract IAlarmStorageDownload DetermineDownload();

        /// <summary>
        /// The alarm directory is the root joined with the optional subdirectory by '/'. For
        /// example, "app" and "alarms" give "app/alarms", an empty root gives "alarms", and an
        /// empty subdirectory leaves the root unchanged.
        /// </summary>
        protected AlarmStorageDownloaderBase(string stRootDirectory, string stOptionalSubdirectory, string stApplication, DatabaseFileAlarmStorageObject databaseFileAlarmStorageObject, bool bSupportsSynchronizedFileTransfer, int? iPageSize)
        {
            _stRootDirectory = stRootDirectory;
            _stAlarmStorageDirectory = stRootDirectory;
            if (!(string.IsNullOrEmpty(stOptionalSubdirectory)))
            {
                if (!string.IsNullOrEmpty(_stAlarmStorageDirectory))
                    _stAlarmStorageDirectory += "/";
                _stAlarmStorageDirectory += stOptionalSubdirectory;
            }
            _stApplication = stApplication;
            _databaseFileAlarmStorageObject = databaseFileAlarmStorageObject;
            _bSupportsSynchronizedFileTransfer = bSupportsSynchronizedFileTransfer;
            _iPageSize = iPageSize;
        }

        /// <summary>
        /// Gives the widest alarm table the project needs. For each alarm group under the storage
        /// object's parent, it takes the count of the group's first alarm. On newer compilers it
        /// also takes the count of each remote device. The largest value is cached.
        /// </summary>
        protected int CountLatchVariables
        {
            get
            {
                if (0 == _iCountLatchVariables)
                {
                    // Calculate first
                    int iCountLatchVarsRemote = 0;
                    foreach (IObject curObj in APEnvironment.ObjectMgrUtilities.GetAllObjects(_databaseFileAlarmStorageObject.MetaObject.ProjectHandle, typeof(IAlarmGroupObject), _databaseFileAlarmStorageObject.MetaObject.ParentObjectGuid))
                    {
                        IAlarmGroupObject alarmGroup = curObj as IAlarmGroupObject;
                        if (null != alarmGroup)
                        {
                            IAlarm[] alarms = alarmGroup.Alarms;
                            if ((null != alarms) && (0 < alarms.Length))
                            {
                                // Input alarms with own valence are not included in default alarms
                                // -> check, whether first alarm ist "input alarm with own valence"
                                IAlarm3 firstAlarm = alarms[0] as IAlarm3;
                                // An alarm that is not IAlarm3 counts as 2 latch variables.
                                if (null == firstAlarm)
                                    _iCountLatchVariables = Math.Max(_iCountLatchVariables, 2);
                                else
                                {
                                    int iCountLatchVariables = firstAlarm.CountLatchVariables;
                                    _iCountLatchVariables = Math.Max(_iCountLatchVariables, iCountLatchVariables);
                                }
                            }
                        }
                    }

                    // Remote devices count only from this compiler version on, and their
                    // contribution is raised at least to the default number of latch variables.
                    if (CompilerVersions.GE_V35_16)
                    {
                        foreach (IObject curObj in APEnvironment.ObjectMgrUtilities.GetAllObjects(_databaseFileAlarmStorageObject.MetaObject.ProjectHandle, typeof(IRemoteAlarmsObject), _databaseFileAlarmStorageObject.MetaObject.ParentObjectGuid))
                        {
                            IRemoteAlarmsObject remoteAlarmsObject = curObj as IRemoteAlarmsObject;
                            if (null != remoteAlarmsObject)
                            {
                                if (remoteAlarmsObject.RemoteDevices != null)
                                {
                                    foreach (IRemoteDevice remoteDevice in remoteAlarmsObject.RemoteDevices)
                                    {
                                        if (null != remoteDevice)
                                        {
                                            iCountLatchVarsRemote = Math.Max(iCountLatchVarsRemote, remoteDevice.AlarmConfiguration.CountLatchVariables);
                                        }
                                    }
                                }
                            }
                        }
                        if (iCountLatchVarsRemote < AlarmCommon.GetDefaultNumberLatchVars())
                        {
                            iCountLatchVarsRemote = AlarmCommon.GetDefaultNumberLatchVars();
                        }
                    }
                    _iCountLatchVariables = Math.Max(iCountLatchVarsRemote, _iCountLatchVariables);
                }
                return _iCountLatchVariables;
            }
        }
    }
}
