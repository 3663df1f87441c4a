/*
 * Names alarm-manager target settings by path and reads them through the target settings provider,
 * looking each setting up anew on every property read. Three integer settings are read through a
 * fallback: if reading the registered setting throws, the raw path is read from the given target
 * settings instead, with 0 as the default.
 */
using System;

using _3S.ElreVia.Core;
// using _3S.ElreVia.Core.Application; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{3BB1BC71-692D-4F11-BC41-4A9887D1419B}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// These three paths are public; the three below are private and reached only through the
        /// helper methods.
        /// </summary>
        public const string STORAGE_LIMITTYPE       = "alarmmanager\\storage\\limit";
        public const string STORAGE_LIMITVALUE      = "alarmmanager\\storage\\limitvalue";
        public const string STORAGE_SUBDIRECTORY    = "alarmmanager\\storage\\Subdirectory";

        const string STORAGE_MAXNUMALARMS = "alarmmanager\\storage\\maxnumofalarms";
        const string STORAGE_MAXSTORAGESIZE = "alarmmanager\\storage\\maxsizeofalarmstorage";
        const string SORTING_LIMITED_FORHISTORY = "alarmmanager\\sorting\\maxnumalarmsforhistory";


        /// <summary>
        /// GetSetting is called on every access; nothing is cached.
        /// </summary>
        internal static IRegisteredTargetSetting Alarms
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("alarmmanager\\alarms");}
        }

        internal static IRegisteredTargetSetting Storage
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("alarmmanager\\storage"); }
        }

        internal static IRegisteredTargetSetting Pagesize
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("alarmmanager\\pagesize"); }
        }

        internal static IRegisteredTargetSetting RuntimeVersion
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version"); }
        }

        internal static IRegisteredTargetSetting StorageLimitType
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(STORAGE_LIMITTYPE); }
        }

        internal static IRegisteredTargetSetting StorageLimitValue
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(STORAGE_LIMITVALUE); }
        }

        internal static IRegisteredTargetSetting StorageSubdirectory
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(STORAGE_SUBDIRECTORY); }
        }


        private static IRegisteredTargetSetting SortingMaxNumOfAlarmsForHistory
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(SORTING_LIMITED_FORHISTORY); ;
            }
        }

        /// <summary>
        /// Falls back to 0 when neither the registered setting nor the raw path yields a value.
        /// </summary>
        internal static int SortingMaxNumOfAlarmsForHistoryHelp(ITargetSettings ts)
        {
            return GetOptionallyRegisteredTargetSettingsIntValue(ts, () => SortingMaxNumOfAlarmsForHistory, SORTING_LIMITED_FORHISTORY, 0);
        }

        private static IRegisteredTargetSetting StorageMaxNumOfAlarms 
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(STORAGE_MAXNUMALARMS); ;
            }
        }

        internal static int StorageMaxNumOfAlarmsHelp(ITargetSettings ts)
        {
            return GetOptionallyRegisteredTargetSettingsIntValue(ts, () => StorageMaxNumOfAlarms, STORAGE_MAXNUMALARMS, 0);
        }

        private static IRegisteredTargetSetting StorageMaxStorageSize
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(STORAGE_MAXSTORAGESIZE); ;
            }
        }

        internal static int StorageMaxStorageSizeHelp(ITargetSettings ts)
        {
            return GetOptionallyRegisteredTargetSettingsIntValue(ts, () => StorageMaxStorageSize, STORAGE_MAXSTORAGESIZE, 0);
        }

        /// <summary>
        /// The setting is passed as a getter so that the GetSetting lookup itself runs inside the
        /// try; an exception there or in GetIntValue leads to the fallback. A null ts returns the
        /// default, otherwise ts is read by the raw path with that default.
        /// </summary>
        private static int GetOptionallyRegisteredTargetSettingsIntValue(
            ITargetSettings ts,
            Func<IRegisteredTargetSetting> tsGetter,
            string tsPath,
            int defaultValue
            )
        {
            try
            {
                return tsGetter().GetIntValue(ts);
            }
            catch
            {
                if (null == ts)
                {
                    return defaultValue;
                }
                else
                {
                    return ts.GetIntValue(tsPath, defaultValue);
                }
            }
        }
    }
}
