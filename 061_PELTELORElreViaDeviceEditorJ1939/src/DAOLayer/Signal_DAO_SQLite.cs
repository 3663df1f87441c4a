/*
 * Reads and inserts signals through a DAOFactory connection. The file also holds SignalReader, the
 * helper both DAOs use to build parameterised commands, insert rows and map signal rows. Signal
 * queries join each signal to its PG_Signal relations and their groups, reduce the result to one
 * row per signal and hand it to SignalReader.Query. That method attaches a Signal.PGLink when the
 * row has a relation. Inserts go through SignalReader.Insert, which reads back the row ID with
 * last_insert_rowid, so the insert and the read must use the same connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>
    /// Signals of a SQLite database. A signal linked to a parameter group (PG_Signal) carries the
    /// link to its first group; a signal of no group has no link.
    /// </summary>
    internal class Signal_DAO_SQLite : ISignalDAO
    {
        /// <summary>
        /// {0} takes SignalReader.Columns, so the relation ID, bit position and PGN land at
        /// positions 12, 13 and 14, where SignalReader.Query expects them. The left joins keep
        /// signals without a relation, with NULLs in those columns.
        /// </summary>
        private const string Select = "SELECT {0}, PG_Signal.ID, PG_Signal.BitPos, PG.PGN FROM Signal LEFT JOIN PG_Signal ON PG_Signal.SignalID = Signal.ID LEFT JOIN PG ON PG.ID = PG_Signal.PgID ";
        private readonly DAOFactory _factory;
        private readonly uint _databaseVersion;
        private bool _bClosed;

        internal Signal_DAO_SQLite(DAOFactory factory, uint databaseVersion)
        {
            _factory = factory;
            _databaseVersion = databaseVersion;
        }

        private IDbConnection Connection
        {
            get
            {
                if (_bClosed || _factory.Connection == null)
                    throw new InvalidOperationException(Strings.DatabaseNotSupported);
                return _factory.Connection;
            }
        }

        private List<Signal> Query(string stWhere, params object[] parameters)
        {
            // stWhere goes between the joins and GROUP BY, so it must be empty or a WHERE clause.
            // GROUP BY gives one row per signal even when several relations link it. Passing null
            // for uiPGN makes each link take its PGN from column 14.
            return SignalReader.Query(Connection, string.Format(CultureInfo.InvariantCulture, Select, SignalReader.Columns) + stWhere + " GROUP BY Signal.ID ORDER BY Signal.SPN, Signal.ID", null, parameters);
        }

        public List<Signal> GetAllSignals()
        {
            return Query(string.Empty);
        }

        public List<Signal> FindSignalsBySPN(uint SPN)
        {
            return Query("WHERE Signal.SPN = @spn", "@spn", (long)SPN);
        }

        public List<Signal> FindSignalsByPGN(uint PGN)
        {
            // Filtering on PG.PGN keeps only signals with a relation to a group of that PGN.
            return Query("WHERE PG.PGN = @pgn", "@pgn", (long)PGN);
        }

        /// <summary>
        /// stSearchText is a LIKE pattern, matched against the name, the description and the SPN.
        /// </summary>
        public List<Signal> FindByText(string stSearchText)
        {
            return Query("WHERE Signal.Name LIKE @text OR Signal.Description LIKE @text OR CAST(Signal.SPN AS TEXT) LIKE @text", "@text", stSearchText);
        }

        /// <summary>
        /// Inserts the signal; with a link to a stored group it is linked to the group at its bit
        /// position.
        /// </summary>
        public void Save(Signal signal)
        {
            IDbConnection connection = Connection;
            signal._databaseId = SignalReader.InsertSignal(connection, signal);
            if (signal.Link == null)
                return;
            // The link names its group by PGN; among stored groups with that PGN, the one with the
            // lowest ID receives the relation.
            using (IDbCommand command = SignalReader.Command(connection, "SELECT ID FROM PG WHERE PGN = @pgn ORDER BY ID LIMIT 1", "@pgn", (long)signal.Link.uiPGN))
            {
                object pg = command.ExecuteScalar();
                // When no group has that PGN, no relation is written and Link._databaseId keeps
                // its old value.
                if (pg != null && pg != DBNull.Value)
                    signal.Link._databaseId = SignalReader.Insert(connection, "INSERT INTO PG_Signal (PgID, SignalID, BitPos) VALUES (@pg, @signal, @pos)",
                        "@pg", Convert.ToInt64(pg), "@signal", signal._databaseId, "@pos", (long)signal.Link.usBitPos);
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
    }

    /// <summary>
    /// The SQL both DAOs share: commands with parameters, signal rows, inserts.
    /// </summary>
    internal static class SignalReader
    {
        /// <summary>
        /// These are twelve columns, read by position 0 to 11 in Query. A select using them must
        /// put the relation columns directly after.
        /// </summary>
        internal const string Columns = "Signal.ID, Signal.SPN, Signal.Name, Signal.Description, Signal.Unit, Signal.BigEndian, Signal.BitLength, Signal.DataType, Signal.Min, Signal.Max, Signal.Scaling, Signal.Offset";

        /// <summary>
        /// parameters: name, value, name, value, …
        /// </summary>
        internal static IDbCommand Command(IDbConnection connection, string stSql, params object[] parameters)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandText = stSql;
            // The condition i + 1 < Length stops at the last full pair, so a trailing name without
            // a value is dropped; for example, ("@a", 1, "@b") adds only @a.
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                IDbDataParameter parameter = command.CreateParameter();
                parameter.ParameterName = (string)parameters[i];
                parameter.Value = parameters[i + 1];
                command.Parameters.Add(parameter);
            }
            return command;
        }

        internal static long Insert(IDbConnection connection, string stSql, params object[] parameters)
        {
            using (IDbCommand command = Command(connection, stSql, parameters))
                command.ExecuteNonQuery();
            // last_insert_rowid is per connection, so this command must use the same connection as
            // the insert to get its row ID.
            using (IDbCommand command = Command(connection, "SELECT last_insert_rowid()"))
                return Convert.ToInt64(command.ExecuteScalar());
        }

        internal static long InsertSignal(IDbConnection connection, Signal signal)
        {
            return Insert(connection,
                "INSERT INTO Signal (SPN, Name, Description, Unit, BigEndian, BitLength, DataType, Min, Max, Scaling, Offset) VALUES (@spn, @name, @desc, @unit, @big, @bits, @type, @min, @max, @scaling, @offset)",
                "@spn", (long)signal.uiSPN, "@name", signal.sName ?? string.Empty, "@desc", signal.sDescription ?? string.Empty, "@unit", signal.sUnit ?? string.Empty,
                "@big", signal.bBigEndian, "@bits", (long)signal.usBitSize, "@type", (long)signal.eDatatype,
                "@min", signal.dMin, "@max", signal.dMax, "@scaling", signal.dScaling, "@offset", signal.dOffset);
        }

        /// <summary>
        /// Rows of Columns, then the relation's ID and bit position (and the group's PGN, unless
        /// uiPGN gives it); a row without relation gives a signal without link.
        /// </summary>
        internal static List<Signal> Query(IDbConnection connection, string stSql, uint? uiPGN, params object[] parameters)
        {
            var list = new List<Signal>();
            using (IDbCommand command = Command(connection, stSql, parameters))
            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Convert with the invariant culture accepts a stored integer or real for the
                    // four doubles, and parses text with a dot as the decimal separator whatever
                    // the current culture.
                    var signal = new Signal
                    {
                        _databaseId = reader.GetInt64(0),
                        uiSPN = (uint)reader.GetInt64(1),
                        sName = reader.GetString(2),
                        sDescription = reader.IsDBNull(3) ? string.Empty : reader.GetString(3),
                        sUnit = reader.IsDBNull(4) ? string.Empty : reader.GetString(4),
                        bBigEndian = Convert.ToBoolean(reader.GetValue(5)),
                        usBitSize = (ushort)reader.GetInt64(6),
                        eDatatype = (J1939Datatype)reader.GetInt64(7),
                        dMin = Convert.ToDouble(reader.GetValue(8), CultureInfo.InvariantCulture),
                        dMax = Convert.ToDouble(reader.GetValue(9), CultureInfo.InvariantCulture),
                        dScaling = Convert.ToDouble(reader.GetValue(10), CultureInfo.InvariantCulture),
                        dOffset = Convert.ToDouble(reader.GetValue(11), CultureInfo.InvariantCulture)
                    };
                    // Column 12 is NULL when the left join found no relation, which leaves Link
                    // null.
                    if (!reader.IsDBNull(12))
                    {
                        // A given uiPGN is used without reading column 14, so a select that passes
                        // one need not return that column.
                        signal.Link = new Signal.PGLink
                        {
                            _databaseId = reader.GetInt64(12),
                            usBitPos = (ushort)reader.GetInt64(13),
                            uiPGN = uiPGN ?? (uint)reader.GetInt64(14)
                        };
                    }
                    list.Add(signal);
                }
            }
            return list;
        }
    }
}
