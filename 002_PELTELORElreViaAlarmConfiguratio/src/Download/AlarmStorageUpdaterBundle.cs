/*
 * Collects the updaters to apply to a local alarm storage file. Each target version has at most
 * one version-modifying updater, which a dictionary keyed by version enforces, while updaters with
 * UndefinedVersion are accepted without limit. Callers add specific updaters first.
 * AddMissingUpdaters then fills version gaps, AddTblVersionUpdater adds the version updater, and
 * SortUpdates orders the list by target version before Updates is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    internal sealed class AlarmStorageUpdaterBundle
    {
        private List<IAlarmStorageUpdater> _lstUpdater;                                         // Exact one version modifying updater for every version
        private Dictionary<EAlarmStorageVersions, IAlarmStorageUpdater> _htVersionModifyingUpdater;
        private string _stAlarmStorageFileName;
        private bool _bTblAlarmEnlargerAdded;

        internal AlarmStorageUpdaterBundle(string stAlarmStorageFileName)
        {
            _lstUpdater = new List<IAlarmStorageUpdater>();
            _htVersionModifyingUpdater = new Dictionary<EAlarmStorageVersions, IAlarmStorageUpdater>();
            _stAlarmStorageFileName = stAlarmStorageFileName;
        }

        internal void Add(EAlarmStorageVersions eTargetVersion)
        {
            // Target versions must be above 1. If the factory returns null for a version, nothing
            // is added.
            Debug.Assert(1 < (int)eTargetVersion, String.Format("{0}: unsupported version", eTargetVersion));
            IAlarmStorageUpdater alarmStorageUpdater = AlarmStorageUpdaterFactory.Instance.CreateInstance(eTargetVersion, _stAlarmStorageFileName);
            if (null != alarmStorageUpdater)
                Add(alarmStorageUpdater);
        }

        internal void AddTblAlarmEnlarger(int iCountLatchVariablesCurr, int iCountLatchVariablesMax)
        {
            // Only one alarm table enlarger may be added; it widens the table from the current to
            // the required latch count.
            Debug.Assert(!_bTblAlarmEnlargerAdded, "AddTblAlarmEnlarger can be only called once");
            IAlarmStorageUpdater alarmStorageUpdater = AlarmStorageUpdaterFactory.Instance.CreateInstance(_stAlarmStorageFileName, iCountLatchVariablesCurr, iCountLatchVariablesMax);
            Add(alarmStorageUpdater);
            _bTblAlarmEnlargerAdded = true;
        }

        internal void AddTblVersionUpdater()
        {
            IAlarmStorageUpdater alarmStorageUpdater = AlarmStorageUpdaterFactory.Instance.CreateVersionUpdater(_stAlarmStorageFileName);
            Add(alarmStorageUpdater);
        }

        /// <summary>
        /// For version-modifying updaters the first one wins; a later updater for the same version
        /// is silently dropped.
        /// </summary>
        private void Add(IAlarmStorageUpdater alarmStorageUpdater)
        {
            bool bAccept = false;
            EAlarmStorageVersions eTargetVersion = alarmStorageUpdater.TargetVersion;
            if (EAlarmStorageVersions.UndefinedVersion == eTargetVersion)
            {
                bAccept = true;                                                             // updaters which do not modify version are always accepted
            }
            else
            {
                bAccept = !_htVersionModifyingUpdater.ContainsKey(eTargetVersion);          // version modifying updaters are only accepted if there is no other for this version
            }
            if (bAccept)
            {
                _lstUpdater.Add(alarmStorageUpdater);
                if (EAlarmStorageVersions.UndefinedVersion != eTargetVersion)
                    _htVersionModifyingUpdater.Add(eTargetVersion, alarmStorageUpdater);
            }
        }

        /// <summary>
        /// Does nothing unless an updater was already added. For example, with the file at
        /// Version3, the current version at 6, and updaters for 4 and 6 present, only 5 is added.
        /// </summary>
        internal void AddMissingUpdaters(EAlarmStorageVersions versionCurrent)
        {
            if (ContainsUpdates)
            {
                // Necessary updaters already added. Missing updaters will be added now.
                EAlarmStorageVersions eMaxAlarmStorageVersion = (EAlarmStorageVersions)AlarmStorageUpdater.ALARM_STORAGE_FILE_VERSION_CURRENT;
                if (versionCurrent < eMaxAlarmStorageVersion)
                {
                    for (EAlarmStorageVersions eCurrentVersion = versionCurrent + 1; eCurrentVersion <= eMaxAlarmStorageVersion; eCurrentVersion++)
                    {
                        if (!_htVersionModifyingUpdater.ContainsKey(eCurrentVersion))
                            Add(eCurrentVersion);
                    }
                }
            }
        }

        internal bool ContainsUpdates
        {
            get
            {
                return (0 < _lstUpdater.Count);
            }
        }

        internal void SortUpdates()
        {
            if (ContainsUpdates)
            {
                // List.Sort is not stable, so updaters with the same target version have no
                // guaranteed relative order.
                _lstUpdater.Sort(new AlarmStorageUpdaterComparer());
            }
        }

        internal ICollection<IAlarmStorageUpdater> Updates
        {
            get
            {
                // Returns the internal list itself, so changes made through it affect the bundle.
                return _lstUpdater;
            }
        }

        private class AlarmStorageUpdaterComparer : System.Collections.Generic.IComparer<IAlarmStorageUpdater>
        {
            #region IComparer<IAlarmStorageUpdater> Members

            public int Compare(IAlarmStorageUpdater x, IAlarmStorageUpdater y)
            {
                return x.TargetVersion.CompareTo(y.TargetVersion);
            }

            #endregion
        }
    }
}
