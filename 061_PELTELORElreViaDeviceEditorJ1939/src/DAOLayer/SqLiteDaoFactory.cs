/*
 * Provides the SQLite-backed DAO factory. It opens a pooled connection to a database file or to an
 * in-memory database, then hands out parameter-group and signal DAOs that are bound to itself and
 * to the schema version it found. A file must already exist and must carry the expected version in
 * its Properties table, otherwise opening yields null. An in-memory database starts empty, so the
 * whole schema is created while opening. SaveToFile copies the live database to a file through the
 * SQLite backup API, which is how in-memory content can be persisted.
 */
using System;
using System.Data;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    internal sealed class SqLiteDaoFactory : DAOFactory
    {
        #region Private data

        /// <summary>
        /// Schema version that CreateDatabaseScheme writes, and the only version OpenConnection
        /// accepts for an existing file.
        /// </summary>
        private static readonly uint s_newestDatabaseVersion = 1;

        private readonly string _sDatabasePath;
        
        /// <summary>
        /// Starts at the newest version so that an in-memory database, which never reads its
        /// version back, still passes that version to the DAOs; for files ReadDatabaseVersion
        /// overwrites it.
        /// </summary>
        private uint _databaseVersion = s_newestDatabaseVersion;
        #endregion

        #region Constructors

        internal SqLiteDaoFactory(string sDatabasePath)
        {
            _sDatabasePath = sDatabasePath;
        }

        #endregion

        /// <summary>
        /// Builds every table and index and records the version inside one transaction, so a
        /// failure in any statement leaves nothing committed. PG_Signal ties a signal to a
        /// parameter group through their ID columns and stores the signal's bit position within
        /// that group.
        /// </summary>
        private static void CreateDatabaseScheme(IDbConnection connection)
        {
            using (var trans = connection.BeginTransaction())
            {
                using (var command = connection.CreateCommand())
                {
                    // VERSION = 1

                    // PG
                    command.CommandText = "CREATE TABLE \"PG\" (";
                    command.CommandText +=
                        "\"ID\" INTEGER NOT NULL,\"PGN\" INTEGER NOT NULL,\"Name\" TEXT NOT NULL,\"Description\" TEXT,\"Length\" INTEGER NOT NULL,\"Priority\" INTEGER NOT NULL DEFAULT 3,\"TransmissionRate\" TEXT,\"Spec\" TEXT,";
                    command.CommandText += "PRIMARY KEY(\"ID\" AUTOINCREMENT))";
                    command.ExecuteNonQuery();
                }

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE INDEX \"PGN_Index\" ON \"PG\" (\"PGN\")";
                    command.ExecuteNonQuery();
                }


                // Signal
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE TABLE \"Signal\" (";
                    command.CommandText +=
                        "\"ID\" INTEGER NOT NULL,\"SPN\" INTEGER NOT NULL,\"Name\" TEXT NOT NULL,\"Description\" TEXT,\"Unit\" TEXT,\"BigEndian\"";
                    command.CommandText += "\tBOOL NOT NULL DEFAULT FALSE,\"BitLength\"";
                    command.CommandText +=
                        "\tINTEGER NOT NULL,\"DataType\" INTEGER NOT NULL,\"Min\" NUMERIC NOT NULL,\"Max\" NUMERIC NOT NULL,\"Scaling\" NUMERIC NOT NULL,\"Offset\" NUMERIC NOT NULL,\"Spec\" TEXT,";
                    command.CommandText += "PRIMARY KEY(\"ID\" AUTOINCREMENT))";

                    command.ExecuteNonQuery();
                }

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE INDEX \"SPN_Index\" ON \"Signal\" (\"SPN\")";
                    command.ExecuteNonQuery();
                }

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE TABLE \"PG_Signal\" (";
                    command.CommandText +=
                        "\"ID\" INTEGER NOT NULL,\"PgID\" INTEGER NOT NULL,\"SignalID\" INTEGER NOT NULL,\"BitPos\" INTEGER NOT NULL,";
                    command.CommandText +=
                        "FOREIGN KEY(\"SignalID\") REFERENCES \"Signal\"(\"ID\"),FOREIGN KEY(\"PgID\") REFERENCES \"PG\"(\"ID\"),";
                    command.CommandText += "PRIMARY KEY(\"ID\" AUTOINCREMENT))";
                    command.ExecuteNonQuery();
                }

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE TABLE \"Properties\" (";
                    command.CommandText += "\"Key\" TEXT NOT NULL,\"Value\" TEXT,";
                    command.CommandText += "PRIMARY KEY(\"Key\"))";
                    command.ExecuteNonQuery();
                }

                using (var command = connection.CreateCommand())
                {
                    // The Properties.Value column has TEXT affinity, so SQLite stores the number 1
                    // as the text '1', which ReadDatabaseVersion later reads back with GetString
                    // and uint.Parse.
                    command.CommandText = $"INSERT INTO Properties (Key, Value) VALUES(\"Version\", {s_newestDatabaseVersion})";
                    command.ExecuteNonQuery();
                }

                trans.Commit();
            }
        }
        #region Abstract methodes

        internal override IDbConnection OpenConnection()
        {
            IDbConnection result = new SQLiteConnection();

            try
            {
                var cnBuilder = SQLiteFactory.Instance.CreateConnectionStringBuilder() as SQLiteConnectionStringBuilder;
                if (cnBuilder != null)
                {
                    cnBuilder.DataSource = _sDatabasePath;
                    cnBuilder.Pooling = true;
                    // A missing file makes Open throw instead of creating an empty database, and
                    // the catch below turns that into a null result.
                    cnBuilder.FailIfMissing = true;
                    result.ConnectionString = cnBuilder.ConnectionString;
                    result.Open();
                    if (result.State == ConnectionState.Open)
                    {
                        // Set before ReadDatabaseVersion because that method queries through
                        // Connection, not through result.
                        Connection = result; 
                        if (_sDatabasePath.Equals(":memory:", StringComparison.InvariantCultureIgnoreCase))
                        {                            
                            CreateDatabaseScheme(result);
                        }
                        else
                        {
                            _databaseVersion = ReadDatabaseVersion();
                            // A file without a readable version yields 0, which never equals 1, so
                            // such a database is closed and null is returned; GetDaoFactory then
                            // stores that null in Connection.
                            if (_databaseVersion != s_newestDatabaseVersion)
                            {
                                result.Close();
                                result.Dispose();
                                result = null;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure while building the connection string, opening the connection or
                // creating the schema is swallowed, and the caller only sees a null connection.
                result?.Dispose();
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Returns the Version value from Properties, or 0 when the table or row is missing or the
        /// text is not an unsigned number. With no row, Read returns false and GetString throws,
        /// which the catch maps to 0.
        /// </summary>
        private uint ReadDatabaseVersion()
        {
            try
            {
                using (var command = Connection.CreateCommand())
                {
                    command.CommandText = "SELECT Value FROM Properties WHERE Key=\"Version\"";
                    using (var reader = command.ExecuteReader())
                    {
                        reader.Read();
                        return uint.Parse(reader.GetString(0));
                    }
                }
            }
            catch
            {
                // Database version flag does not exist.
                return 0;
            }
        }

        public override bool SaveToFile(string filePath, out string error)
        {
            bool result = false;
            error = string.Empty;
            try
            {
                // Only a SQLite connection can be backed up; for any other connection, or a null
                // one, the error text is set and false is returned.
                var dataBase = Connection as SQLiteConnection;
                if (dataBase != null)
                {
                    var cnBuilder = SQLiteFactory.Instance.CreateConnectionStringBuilder() as SQLiteConnectionStringBuilder;
                    cnBuilder.DataSource = filePath;
                    using (var dataBaseExport = new SQLiteConnection(cnBuilder.ConnectionString))
                    {
                        dataBaseExport.Open();
                        // Copies the whole main database into the target's main database in one
                        // step: -1 pages means all pages, with no progress callback and no retry
                        // delay.
                        dataBase.BackupDatabase(dataBaseExport, "main", "main", -1, null, 0);
                        dataBaseExport.Close();
                        result = true;
                    }
                }
                else
                {
                    error = Strings.DatabaseNotSupported;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, such as an unwritable path, is reported through error while
                // result stays false.
                error = ex.Message;
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Gets all dao objects for <see cref="ParameterGroup"/> objects.
        /// </summary>
        /// <returns>A IPGDAO.</returns>
        public override IPGDAO GetPgDao()
        {
            // Each call creates a new DAO that shares this factory and its version.
            return new PG_DAO_SQLite(this, _databaseVersion);
        }

        /// <summary>
        /// Gets all dao objects for <see cref="Signal"/> objects.
        /// </summary>
        /// <returns>A ISignalDAO.</returns>
        public override ISignalDAO GetSignalDao()
        {
            return new Signal_DAO_SQLite(this, _databaseVersion);
        }
    }
}
