// Stand-in for the devices of the network stand-in (StandInNetwork): the files written to a device's
// disk, kept in memory for as long as the program runs, by the device's address and the path on it.
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public static class StandInDeviceFiles
    {
        private static readonly Dictionary<string, byte[]> s_files = new Dictionary<string, byte[]>();

        private static string Key(CommsAddress address, string path) => address + "|" + path;

        public static void Write(CommsAddress address, string path, byte[] data)
        {
            lock (s_files)
                s_files[Key(address, path)] = data;
        }

        /// <summary>The file at the path on the device; null where none was written.</summary>
        public static byte[] Read(CommsAddress address, string path)
        {
            lock (s_files)
                return s_files.TryGetValue(Key(address, path), out byte[] data) ? data : null;
        }
    }
}
