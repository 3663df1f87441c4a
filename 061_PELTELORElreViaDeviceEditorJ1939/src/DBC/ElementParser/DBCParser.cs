using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    /// <summary>
    /// Specifies the byte order of a signal
    /// </summary>
    public enum ByteOrder { Motorola = 0, Intel = 1 }

    /// <summary>
    /// Wraps an array of parameters together with their signal
    /// </summary>
    public struct DbcMessage
    {
        /// <summary>
        /// Id is the message identifier, and Length is the data length in bytes.
        /// </summary>
        public uint Id;

        public string Name;

        public uint Length;

        public string Sender;

        /// <summary>
        /// A default DbcMessage has this list null. Struct copies share the same list instance.
        /// </summary>
        public List<DbcSignal> Signals;
    }

    /// <summary>
    /// Defines the element interface for DBC file elements
    /// </summary>
    interface IDbcElementParser
    {
        void Clear();

        /// <summary>
        /// Reads from the shared reader and sends problems to the reporter.
        /// </summary>
        bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter);
    }
}
