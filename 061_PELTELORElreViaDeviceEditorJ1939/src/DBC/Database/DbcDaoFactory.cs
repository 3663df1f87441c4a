/*
 * Serves a DBC file through the SQLite DAO layer. The constructor parses the file and copies its
 * parameter groups and unlinked signals into an in-memory SQLite database, and every DAO request
 * and every save is then delegated to that inner factory. This factory's own Connection stays null
 * because its OpenConnection returns null, so all data access runs over the inner factory's
 * connection. Disposing releases both factories.
 */
using System.Data;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC.NetworkImport;
using ParameterGroup = PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer.ParameterGroup;
using Signal = PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer.Signal;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.Database
{
    internal class DbcDaoFactory : DAOFactory
    {
        #region Fields

        private readonly DbcFile _file;
        private DAOFactory _inMemorySqliteDaoFactory;
        private readonly ErrorReporter _errorReporter = new ErrorReporter();

        #endregion

        protected internal DbcDaoFactory(string dbcFilePath)
        {
            _file = new DbcFile(dbcFilePath);
            // Runs during construction, so a DBC file that fails to parse makes the constructor
            // throw and no factory is returned.
            CreateInMemoryDatabase();
        }

        #region Private methodes

        private void CreateInMemoryDatabase()
        {
            // ":memory:" always selects the SQLite factory, which creates the empty schema while
            // opening.
            _inMemorySqliteDaoFactory = GetDaoFactory(":memory:");

            if (_file.Parse(_errorReporter))
            {
                // One transaction wraps both import loops, so all rows become visible together
                // when it commits after both DAOs are closed.
                using (var dbTransaction = _inMemorySqliteDaoFactory.Connection.BeginTransaction())
                {
                    var parameterGroups = _file.ParameterGroups.Values.ToList();
                    IPGDAO pgDAO = _inMemorySqliteDaoFactory.GetPgDao();
                    foreach (var parameterGroup in parameterGroups)
                    {
                        try
                        {
                            // A save that throws is skipped, and the import continues with the
                            // next parameter group.
                            pgDAO.Save(parameterGroup);
                        }
                        catch
                        {
                            // Do nothing if parameter group already exist. Should'nt have two for the in memory database.
                        }
                    }
                    pgDAO.Close();

                    // Signals from UnlinkedSignals are stored separately from the parameter
                    // groups, and failed saves are skipped in the same way.
                    var signals = _file.UnlinkedSignals;
                    ISignalDAO signalDAO = _inMemorySqliteDaoFactory.GetSignalDao();
                    foreach (var signal in signals)
                    {
                        try
                        {
                            signalDAO.Save(signal);
                        }
                        catch
                        {
                            // Do nothing if signal already exist. Should'nt have two for the in memory database.
                        }
                    }
                    signalDAO.Close();

                    dbTransaction.Commit();
                }
            }
            else
            {
                // The message names only the file, not its full path.
                throw new System.Exception(string.Format(ImportNetworkCommandStrings.InvalidDBCFile, Path.GetFileName(_file.FilePath)));
            }
        }

        #endregion

        #region Abstract methodes

        /// <summary>
        /// Gets all dao objects for <see cref="ParameterGroup"/> objects.
        /// </summary>
        /// <returns>A IPGDAO.</returns>
        public override IPGDAO GetPgDao()
        {
            return _inMemorySqliteDaoFactory.GetPgDao();
        }

        public override ISignalDAO GetSignalDao()
        {
            return _inMemorySqliteDaoFactory.GetSignalDao();
        }

        internal override IDbConnection OpenConnection()
        {
            return null;
        }

        public override bool SaveToFile(string filePath, out string error)
        {
            // Writes the imported content as a SQLite database file, not as DBC text.
            return _inMemorySqliteDaoFactory.SaveToFile(filePath, out error);
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Releases this factory's own null connection first, then disposes the inner factory and
        /// drops the reference so that a second Dispose does nothing more.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Always call base class first:
            base.Dispose(disposing);
            _inMemorySqliteDaoFactory?.Dispose();
            _inMemorySqliteDaoFactory = null;
        }

        #endregion
    }
}
