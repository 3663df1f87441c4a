namespace FenveZa.ElreVia.Comms
{
    using System;
    using System.Globalization;

    /// <summary>
    /// A device id as device descriptions write it: vendor and target id, each four hex digits,
    /// apart by a space ("1060 0001" is 0x10600001).
    /// </summary>
    public class DeviceId : IDeviceId
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceId"/> class.
        /// </summary>
        /// <param name="rawValue">The vendor id in the upper and the target id in the lower 16 bits.</param>
        public DeviceId(uint rawValue)
        {
            RawValue = rawValue;
        }

        /// <summary>
        /// Gets the raw value.
        /// </summary>
        public uint RawValue { get; }

        /// <summary>
        /// Gets the target id (the lower 16 bits).
        /// </summary>
        public ushort TargetId => (ushort)RawValue;

        /// <summary>The upper 16 bits of the raw value.</summary>
        public ushort VendorId => (ushort)(RawValue >> 16);

        /// <summary>
        /// Parses an id of the form "1060 0001".
        /// </summary>
        public static DeviceId Parse(string text)
        {
            if (!TryParse(text, out DeviceId id))
            {
                throw new FormatException($"'{text}' is no device id.");
            }

            return id;
        }

        /// <summary>
        /// Parses an id of the form "1060 0001".
        /// </summary>
        public static bool TryParse(string text, out DeviceId id)
        {
            id = null;
            string[] parts = text?.Split(' ');
            if (parts == null || parts.Length != 2
                || !ushort.TryParse(parts[0], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ushort vendor)
                || !ushort.TryParse(parts[1], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ushort target))
            {
                return false;
            }

            id = new DeviceId(((uint)vendor << 16) | target);
            return true;
        }

        /// <summary>
        /// The id in the form "1060 0001".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0:X4} {1:X4}", (ushort)(RawValue >> 16), TargetId);
        }
    }
}
