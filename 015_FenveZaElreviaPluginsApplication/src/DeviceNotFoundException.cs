using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Thrown when a device cannot be found to upload to.
    /// </summary>
    public class DeviceNotFoundException : Exception
    {
        /// <summary>
        /// The message is always empty, so callers must rely on the exception type alone rather
        /// than its text.
        /// </summary>
        public DeviceNotFoundException() : base(String.Empty)
        { }
    }

}
