// Stand-in for the host platform: the alarm manager of the controller's runtime, as far as the device's
// files show it: beside each alarm database (an SQLite file with an alarm table) it keeps the
// metadata file "<database>.metadata" that the alarm manager writes when the application starts:
// "<version>;<latch variables>", the database's version and its count of latch variable columns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace _3S.ElreVia.Host
{
    public static class ControllerAlarmManager
    {
        static ControllerAlarmManager()
        {
            SQLitePCL.Batteries_V2.Init();
        }

        /// <summary>After the file at the path was written: writes the metadata of an alarm database.</summary>
        public static void FileWritten(IDictionary<string, byte[]> files, string stPath)
        {
            if (!stPath.EndsWith(".sqlite", StringComparison.Ordinal))
                return;
            string stFile = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(stFile, files[stPath]);
                using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = stFile, Mode = SqliteOpenMode.ReadOnly, Pooling = false }.ToString()))
                {
                    connection.Open();
                    int iLatchVariables = Query(connection, "PRAGMA table_info(tblAlarm)").Count(column => ((string)column[1]).StartsWith("LatchVar", StringComparison.Ordinal));
                    if (iLatchVariables == 0)
                        return;
                    bool bVersioned = Query(connection, "SELECT name FROM sqlite_master WHERE name = 'tblVersion'").Any();
                    object version = (bVersioned ? Query(connection, "SELECT Version FROM tblVersion").Select(row => row[0]).FirstOrDefault() : null) ?? 1L;
                    files[stPath + ".metadata"] = System.Text.Encoding.ASCII.GetBytes(version + ";" + iLatchVariables);
                }
            }
            finally
            {
                File.Delete(stFile);
            }
        }

        private static List<object[]> Query(SqliteConnection connection, string stSql)
        {
            var rows = new List<object[]>();
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = stSql;
                using (SqliteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
            }
            return rows;
        }
    }
}
