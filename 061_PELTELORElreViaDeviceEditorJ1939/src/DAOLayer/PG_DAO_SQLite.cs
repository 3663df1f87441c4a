/*
 * Reads and writes parameter groups through the connection held by a DAOFactory, sharing command
 * building, signal reading and inserts with SignalReader. Every query goes through the private
 * Query, which maps the six PgColumns into ParameterGroup objects without touching SignalList.
 * Callers that need the signals call LoadSignalRelations afterwards, which runs one join per
 * group. Close only sets a flag; after that, any use of Connection throws.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>
    /// Parameter groups of a SQLite database (tables PG, Signal, PG_Signal). Queries give the groups
    /// without their signals (SignalList null); LoadSignalRelations adds them, ordered by bit
    /// position.
    /// </summary>
    internal class PG_DAO_SQLite : IPGDAO
    {
        /// <summary>
        /// The order matters because Query reads these columns by position, 0 to 5.
        /// </summary>
        private const string PgColumns = "ID, PGN, Name, Description, Length, Priority";
        private readonly DAOFactory _factory;
        private readonly uint _databaseVersion;
        private bool _bClosed;

        internal PG_DAO_SQLite(DAOFactory factory, uint databaseVersion)
        {
            _factory = factory;
            _databaseVersion = databaseVersion;
        }

        private IDbConnection Connection
        {
            get
            {
                // This also throws when the factory's Connection is null, so a DAO from a factory
                // without a database fails on first use rather than at construction.
                if (_bClosed || _factory.Connection == null)
                    throw new InvalidOperationException(Strings.DatabaseNotSupported);
                return _factory.Connection;
            }
        }

        public List<ParameterGroup> GetAllPGs()
        {
            return Query("SELECT " + PgColumns + " FROM PG ORDER BY PGN");
        }

        public List<ParameterGroup> GetAllPGsByRange(uint uiPgnMin, uint uiPgnMax)
        {
            // BETWEEN includes both ends. The uint bounds are passed as long so every value fits a
            // signed 64-bit parameter.
            return Query("SELECT " + PgColumns + " FROM PG WHERE PGN BETWEEN @min AND @max ORDER BY PGN", "@min", (long)uiPgnMin, "@max", (long)uiPgnMax);
        }

        public void LoadSignalRelations(List<ParameterGroup> list)
        {
            foreach (ParameterGroup pg in list)
                LoadSignalRelations(pg);
        }

        public void LoadSignalRelations(ParameterGroup pg)
        {
            // The select ends at BitPos with no PGN column, so SignalReader is given pg.uiPGN for
            // each link's PGN. The group's _databaseId selects its relation rows.
            pg.SignalList = SignalReader.Query(Connection,
                "SELECT " + SignalReader.Columns + ", PG_Signal.ID, PG_Signal.BitPos FROM PG_Signal JOIN Signal ON Signal.ID = PG_Signal.SignalID WHERE PG_Signal.PgID = @pg ORDER BY PG_Signal.BitPos",
                pg.uiPGN, "@pg", pg._databaseId);
        }

        public ParameterGroup FindPGByPGN(uint PGN)
        {
            // When several rows share one PGN, the lowest ID wins; the result is null when none
            // matches.
            List<ParameterGroup> list = Query("SELECT " + PgColumns + " FROM PG WHERE PGN = @pgn ORDER BY ID LIMIT 1", "@pgn", (long)PGN);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// stSearchText is a LIKE pattern, matched against the name, the description and the PGN.
        /// </summary>
        public List<ParameterGroup> FindByText(string stSearchText)
        {
            return Query("SELECT " + PgColumns + " FROM PG WHERE Name LIKE @text OR Description LIKE @text OR CAST(PGN AS TEXT) LIKE @text ORDER BY PGN", "@text", stSearchText);
        }

        /// <summary>
        /// Inserts the group and its signals, each linked at its bit position.
        /// </summary>
        public void Save(ParameterGroup pg)
        {
            IDbConnection connection = Connection;
            // The group is inserted first because the PG_Signal rows below need its new row ID.
            pg._databaseId = SignalReader.Insert(connection,
                "INSERT INTO PG (PGN, Name, Description, Length, Priority) VALUES (@pgn, @name, @desc, @length, @prio)",
                "@pgn", (long)pg.uiPGN, "@name", pg.sName ?? string.Empty, "@desc", pg.sDescription ?? string.Empty, "@length", (long)pg.usLength, "@prio", (long)pg.byPriority);
            if (pg.SignalList == null)
                return;
            foreach (Signal signal in pg.SignalList)
            {
                // Every signal is inserted as a new Signal row and takes the new ID, even one read
                // from the database. A signal without Link is placed at bit 0 and keeps no
                // relation ID.
                signal._databaseId = SignalReader.InsertSignal(connection, signal);
                long relation = SignalReader.Insert(connection, "INSERT INTO PG_Signal (PgID, SignalID, BitPos) VALUES (@pg, @signal, @pos)",
                    "@pg", pg._databaseId, "@signal", signal._databaseId, "@pos", (long)(signal.Link?.usBitPos ?? 0));
                if (signal.Link != null)
                    signal.Link._databaseId = relation;
            }
        }

        public void Close()
        {
            _bClosed = true;
        }

        public bool IsClosed()
        {
            return _bClosed;
        }

        private List<ParameterGroup> Query(string stSql, params object[] parameters)
        {
            var list = new List<ParameterGroup>();
            using (IDbCommand command = SignalReader.Command(Connection, stSql, parameters))
            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // A NULL description becomes an empty string.
                    list.Add(new ParameterGroup
                    {
                        _databaseId = reader.GetInt64(0),
                        uiPGN = (uint)reader.GetInt64(1),
                        sName = reader.GetString(2),
                        sDescription = reader.IsDBNull(3) ? string.Empty : reader.GetString(3),
                        usLength = (ushort)reader.GetInt64(4),
                        byPriority = (byte)reader.GetInt64(5)
                    });
                }
            }
            return list;
        }
    }
}
