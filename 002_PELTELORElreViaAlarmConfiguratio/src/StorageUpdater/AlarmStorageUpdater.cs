/*
 * Keeps the SQLite alarm database file's schema up to date. Each IAlarmStorageUpdater makes one
 * change to a file and brings it to a schema version. The factory hands out four kinds of change:
 * one that creates tblAlarm with its latch variable columns, one per later schema version, one
 * that adds latch variable columns, and one that writes the current version into tblVersion. The
 * version steps alter tables that earlier steps create: Version4 and Version6 alter tblAlarm, and
 * Version5 alters tblLatchVarStrings from Version3. They therefore only work on a file that
 * already has those tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater
{
    /// <summary>The versions of the alarm database's schema; each one adds to the one before.</summary>
    internal enum EAlarmStorageVersions
    {
        UndefinedVersion = 0,
        Version1_Initial = 1,
        Version2_TblRootPages = 2,
        Version3_TblLatchVarStrings = 3,
        Version4_TblUtcOffset = 4,
        Version5_TblLatchVarStringsUpdate = 5,
        /// <summary>
        /// The highest value, which ALARM_STORAGE_FILE_VERSION_CURRENT takes as the current
        /// version.
        /// </summary>
        Version6_TblRemoteDevice = 6
    }

    /// <summary>The versions after which an existing database cannot be updated and a new file (name) is used.</summary>
    internal enum EAlarmStorageVersionsIncompatibleChanges
    {
        Version0_Initial = 0,
        Version1_PageSize = 1
    }

    /// <summary>One change of an alarm database file.</summary>
    internal interface IAlarmStorageUpdater
    {
        /// <summary>The schema version the change leads to; UndefinedVersion for a change that keeps it.</summary>
        EAlarmStorageVersions TargetVersion { get; }

        /// <summary>
        /// Runs the change against the file; a failing SQL statement throws.
        /// </summary>
        void PerformUpdate();
    }

    /// <summary>
    /// A change of an alarm database file made by SQL statements. The database holds the alarms
    /// (tblAlarm, one LatchVar column per latch variable) and its version (tblVersion).
    /// </summary>
    internal class AlarmStorageUpdater : IAlarmStorageUpdater
    {
        /// <summary>
        /// The version number (6) that AlarmStorageVersionUpdater writes into tblVersion.
        /// </summary>
        internal const int ALARM_STORAGE_FILE_VERSION_CURRENT = (int)EAlarmStorageVersions.Version6_TblRemoteDevice;

        private readonly string _stFileName;
        /// <summary>
        /// A factory, called only when PerformUpdate runs, so lazily built statements see their
        /// inputs only then.
        /// </summary>
        private readonly Func<IEnumerable<string>> _statements;
        /// <summary>
        /// Null leaves SQLite's page size as it is.
        /// </summary>
        private readonly int? _iPageSize;

        static AlarmStorageUpdater()
        {
            // Initialises the native SQLite provider once, before the first use of this type.
            SQLitePCL.Batteries_V2.Init();
        }

        internal AlarmStorageUpdater(string stFileName, EAlarmStorageVersions eTargetVersion, Func<IEnumerable<string>> statements, int? iPageSize = null)
        {
            _stFileName = stFileName;
            TargetVersion = eTargetVersion;
            _statements = statements;
            _iPageSize = iPageSize;
        }

        public EAlarmStorageVersions TargetVersion { get; }

        public void PerformUpdate()
        {
            // Pooling is off, so disposing the connection closes the file instead of keeping it
            // open in a pool.
            using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = _stFileName, Pooling = false }.ToString()))
            {
                connection.Open();
                if (_iPageSize.HasValue)
                    Execute(connection, null, "PRAGMA page_size = " + _iPageSize.Value);
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    foreach (string stStatement in _statements())
                        Execute(connection, transaction, stStatement);
                    // If a statement throws, Commit is never reached, and disposing the
                    // transaction rolls back all statements of this change.
                    transaction.Commit();
                }
            }
        }

        private static void Execute(SqliteConnection connection, SqliteTransaction transaction, string stStatement)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = stStatement;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Gives the same names for the initial columns and the added ones, e.g. 3 gives
        /// "LatchVar3".
        /// </summary>
        internal static string LatchVariableColumn(int iLatchVariable) => "LatchVar" + iLatchVariable;
    }

    /// <summary>Sets the version of a database file to the current one.</summary>
    internal sealed class AlarmStorageVersionUpdater : IAlarmStorageUpdater
    {
        private readonly string _stFileName;

        internal AlarmStorageVersionUpdater(string stFileName)
        {
            _stFileName = stFileName;
        }

        /// <summary>
        /// Only the stored version number changes, not the schema, so this step names no target
        /// version.
        /// </summary>
        public EAlarmStorageVersions TargetVersion => EAlarmStorageVersions.UndefinedVersion;

        public void PerformUpdate()
        {
            using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = _stFileName, Pooling = false }.ToString()))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    // Keeps exactly one row in tblVersion: the table is created if it is missing,
                    // emptied, then given the current version.
                    command.CommandText = "CREATE TABLE IF NOT EXISTS tblVersion (Version INTEGER NOT NULL); DELETE FROM tblVersion; INSERT INTO tblVersion (Version) VALUES ($version);";
                    command.Parameters.AddWithValue("$version", AlarmStorageUpdater.ALARM_STORAGE_FILE_VERSION_CURRENT);
                    command.ExecuteNonQuery();
                }
            }
        }
    }

    /// <summary>Makes the updaters of database files.</summary>
    internal sealed class AlarmStorageUpdaterFactory
    {
        /// <summary>
        /// A single shared instance; the private constructor prevents others.
        /// </summary>
        internal static AlarmStorageUpdaterFactory Instance { get; } = new AlarmStorageUpdaterFactory();

        private AlarmStorageUpdaterFactory()
        {
        }

        /// <summary>The change that leads to the version; null for a version without one.</summary>
        internal IAlarmStorageUpdater CreateInstance(EAlarmStorageVersions eTargetVersion, string stFileName)
        {
            string[] statements;
            switch (eTargetVersion)
            {
                case EAlarmStorageVersions.Version2_TblRootPages:
                    statements = new[] { "CREATE TABLE IF NOT EXISTS tblRootPages (Page INTEGER PRIMARY KEY, RootAlarm INTEGER)" };
                    break;
                case EAlarmStorageVersions.Version3_TblLatchVarStrings:
                    statements = new[] { "CREATE TABLE IF NOT EXISTS tblLatchVarStrings (AlarmRow INTEGER NOT NULL, LatchVar INTEGER NOT NULL, Value TEXT)" };
                    break;
                case EAlarmStorageVersions.Version4_TblUtcOffset:
                    statements = new[] { "ALTER TABLE tblAlarm ADD COLUMN UtcOffset INTEGER" };
                    break;
                case EAlarmStorageVersions.Version5_TblLatchVarStringsUpdate:
                    statements = new[] { "ALTER TABLE tblLatchVarStrings ADD COLUMN ValueType INTEGER" };
                    break;
                case EAlarmStorageVersions.Version6_TblRemoteDevice:
                    // Both statements run in the same transaction, so the device table and the
                    // column are added together or not at all.
                    statements = new[] { "CREATE TABLE IF NOT EXISTS tblRemoteDevice (ID INTEGER PRIMARY KEY, Name TEXT)", "ALTER TABLE tblAlarm ADD COLUMN RemoteDevice INTEGER" };
                    break;
                // UndefinedVersion, Version1_Initial (see CreateInitialInstance) and unknown
                // values have no step here.
                default:
                    return null;
            }
            return new AlarmStorageUpdater(stFileName, eTargetVersion, () => statements);
        }

        /// <summary>Adds the latch variable columns from iCountLatchVariablesCurr + 1 up to iCountLatchVariablesMax to the alarm table.</summary>
        internal IAlarmStorageUpdater CreateInstance(string stFileName, int iCountLatchVariablesCurr, int iCountLatchVariablesMax)
        {
            // Example: curr 5 and max 8 give Range(6, 3), which adds LatchVar6 to LatchVar8.
            // Math.Max keeps the count from going negative, where Range would throw; when max ≤
            // curr no statement runs and an empty transaction commits.
            return new AlarmStorageUpdater(stFileName, EAlarmStorageVersions.UndefinedVersion,
                () => Enumerable.Range(iCountLatchVariablesCurr + 1, Math.Max(0, iCountLatchVariablesMax - iCountLatchVariablesCurr))
                    .Select(i => "ALTER TABLE tblAlarm ADD COLUMN " + AlarmStorageUpdater.LatchVariableColumn(i) + " TEXT"));
        }

        internal IAlarmStorageUpdater CreateVersionUpdater(string stFileName) => new AlarmStorageVersionUpdater(stFileName);

        /// <summary>Makes a new database file of the first version with the latch variable columns (and the page size).</summary>
        internal IAlarmStorageUpdater CreateInitialInstance(string stFileName, int iCountLatchVariables, int? iPageSize)
        {
            // The CREATE TABLE has no IF NOT EXISTS, so it throws on a file that already has
            // tblAlarm. Example: 2 latch variables end the statement with ", LatchVar1 TEXT,
            // LatchVar2 TEXT)", and 0 adds no such column.
            return new AlarmStorageUpdater(stFileName, EAlarmStorageVersions.Version1_Initial,
                () => new[]
                {
                    "CREATE TABLE tblAlarm (ID INTEGER PRIMARY KEY, AlarmGroup INTEGER NOT NULL, AlarmID INTEGER NOT NULL, AlarmClass INTEGER, State INTEGER NOT NULL, Timestamp INTEGER NOT NULL"
                    + string.Concat(Enumerable.Range(1, iCountLatchVariables).Select(i => ", " + AlarmStorageUpdater.LatchVariableColumn(i) + " TEXT")) + ")"
                }, iPageSize);
        }
    }
}
