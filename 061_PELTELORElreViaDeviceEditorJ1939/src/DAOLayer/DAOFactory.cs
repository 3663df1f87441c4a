using System;
using System.Data;
using System.Data.SQLite;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC.Database;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>
    /// This is the abstract class of the DAO factory. 
    ///It provides methods which depend on the underlying data storage system. 
    ///To implement a factory for a particular data storage system you will need to derive from this class.
    /// </summary>
    public abstract class DAOFactory : IDisposable
    {
        /// <summary>
        /// Storage kind picked from the path passed to GetDaoFactory.
        /// </summary>
        private enum DatabaseType { NONE, SQ_LITE, DBC };

        /// <summary>
        /// Gets all dao objects for <see cref="ParameterGroup"/> objects.
        /// </summary>
        /// <returns>A IPGDAO.</returns>
        public abstract IPGDAO GetPgDao();

        /// <summary>
        /// Gets all dao objects for <see cref="Signal"/> objects.
        /// </summary>
        /// <returns>A ISignalDAO.</returns>
        public abstract ISignalDAO GetSignalDao();

        /// <summary>
        /// Open connection to database.
        /// </summary>
        /// <returns>A new IDbConnection.</returns>
        internal abstract IDbConnection OpenConnection();

        /// <summary>
        /// Set by GetDaoFactory from OpenConnection; may be null if opening failed or the factory
        /// keeps no connection of its own.
        /// </summary>
        public IDbConnection Connection { get; internal set; }

        /// <summary>
        /// Save database.
        /// At the moment this is only supported in conjunction with SQLite database. 
        /// </summary>
        /// <returns>true if save was successful.</returns>
        public abstract bool SaveToFile(string filePath, out string error);

        /// <summary>
        /// Gets the DAO factory which creates the DAOs.
        /// </summary>
        /// <param name="sDatabasePath">Path to database.</param>
        /// <returns>A DAOFactory.</returns>
        public static DAOFactory GetDaoFactory(string sDatabasePath)
        {
            DatabaseType dbType = DatabaseType.NONE;

            // ".dbc" is tested first because "db" would also match the end of ".dbc"-like names in
            // the next branch otherwise not; any path ending in "db" counts as SQLite.
            if (sDatabasePath.EndsWith(".dbc", StringComparison.InvariantCultureIgnoreCase))
            {
                dbType = DatabaseType.DBC;
            }
            else if (sDatabasePath.EndsWith("db", StringComparison.InvariantCultureIgnoreCase) ||
                     sDatabasePath.Equals(":memory:", StringComparison.InvariantCultureIgnoreCase))
            {
                dbType = DatabaseType.SQ_LITE;
            }

            DAOFactory daoFactory;
            switch (dbType)
            {
                case DatabaseType.SQ_LITE:
                    daoFactory = new SqLiteDaoFactory(sDatabasePath);
                    break;
                case DatabaseType.DBC:
                    daoFactory = new DbcDaoFactory(sDatabasePath);
                    break;
                // Unknown extensions return null instead of throwing, so callers must check the
                // result.
                default:
                    return null;
            }

            // Connection is assigned only after construction; for SQLite a null result means the
            // file was missing, unreadable or of another schema version.
            daoFactory.Connection = daoFactory.OpenConnection();
            return daoFactory;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        protected void ReleaseUnmanagedResources()
        {
            // Close before Dispose; both are skipped when no connection exists, so repeated
            // disposal does nothing.
            Connection?.Close();
            Connection?.Dispose();
            Connection = null;
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing">To decide if call comes from Dispose or from GC</param>
        protected virtual void Dispose(bool disposing)
        {
            ReleaseUnmanagedResources();
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
