// Strings of the part (plain resource class; the texts are in DbcErrorStrings.resx).
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC
{
    internal static class DbcErrorStrings
    {
        /// <summary>
        /// The manager is created on the first use of ResourceManager and kept for later lookups.
        /// </summary>
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager => s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceEditorJ1939.DBC.DbcErrorStrings", typeof(DbcErrorStrings).Assembly));

        /// <summary>
        /// While this is null, lookups use the thread's current UI culture. Setting it makes every
        /// later string read in that culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property looks its text up by the same key on every read, so a change of Culture
        /// applies to the next read.
        /// </summary>
        internal static string DmMessageSkipped => ResourceManager.GetString("DmMessageSkipped", Culture);

        internal static string ErrorParsingSignal => ResourceManager.GetString("ErrorParsingSignal", Culture);

        internal static string ErrorParsingSignalWithName => ResourceManager.GetString("ErrorParsingSignalWithName", Culture);

        internal static string InvalidByteOrder => ResourceManager.GetString("InvalidByteOrder", Culture);

        internal static string MultiplexorSignalSkipped => ResourceManager.GetString("MultiplexorSignalSkipped", Culture);

        internal static string StackSpecificPgSkipped => ResourceManager.GetString("StackSpecificPgSkipped", Culture);

        internal static string UnexpectedEndOfFile => ResourceManager.GetString("UnexpectedEndOfFile", Culture);
    }
}
