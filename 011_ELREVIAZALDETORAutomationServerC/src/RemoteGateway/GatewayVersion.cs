namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    using System;

    /// <summary>
    /// Version of the RemoteGateway protocol
    /// </summary>
    public readonly struct GatewayVersion : IEquatable<GatewayVersion>, IComparable<GatewayVersion>
    {
        /// <summary>
        /// Raw value 0, so it sorts before every other version.
        /// </summary>
        public  static readonly GatewayVersion Zero            = new GatewayVersion(0, 0);
        /// <summary>
        /// Equals major 1, minor 0: the major sits in the upper 16 bits.
        /// </summary>
        public  static readonly GatewayVersion NameServiceV2   = new GatewayVersion(0x0001_0000u);
        /// <summary>
        /// Equals major 2, minor 0. Major 2, minor 5 would be 0x0002_0005.
        /// </summary>
        public  static readonly GatewayVersion NameServiceV3   = new GatewayVersion(0x0002_0000u);

        /// <summary>
        /// Gets the raw value of the object.
        /// </summary>
        public uint Value { get; }

        /// <summary>
        /// Creates a new instance of the <code>GatewayVersion</code> structure using the
        /// specified raw value.
        /// </summary>
        /// <param name="value">Value of the structure.</param>
        public GatewayVersion(uint value)
        {
            // Raw value is stored as given. Major and Minor are derived from it on read, so any
            // uint is accepted.
            Value = value;
        }

        /// <summary>
        /// Creates a new instance of the <code>GatewayVersion</code> structure using the
        /// specified <paramref name="major"/> and <paramref name="minor"/> versions.
        /// </summary>
        /// <param name="major">Major version</param>
        /// <param name="minor">Minor version</param>
        public GatewayVersion(ushort major, ushort minor = 0) : this(((uint)major << 16) | minor)
        {
        }

        /// <summary>
        /// Returns the major version of the instance, i.e. the first two bytes
        /// of the value. Returns a <see langword="ushort"/>.
        /// </summary>
        internal ushort Major => (ushort)(Value >> 16 & (uint)0xffff);


        /// <summary>
        /// Returns the minor version of the instance, i.e. the last two bytes
        /// of the value. Returns a <see langword="ushort"/>.
        /// </summary>
        internal ushort Minor => (ushort)(Value & (uint)0xffff);

        /// <summary>
        /// Return <see langword="true"/> if <paramref name="obj"/> equals the current instance,
        /// <see langword="false"/> otherwise.
        /// </summary>
        /// <param name="obj">Object to compare value to.</param>
        /// <returns><see langword="true"/>, if the object is equal, otherwise <see langword="false"/>.</returns>
        public override bool Equals(object obj)
        {
            // A boxed GatewayVersion compares by raw value. Any other type, including null, is
            // unequal.
            if (obj is GatewayVersion gatewayVersion)
                return Equals(gatewayVersion);

            return false;
        }

        /// <summary>
        /// Returns a hash code for the structure.
        /// </summary>
        /// <returns>A hash code for the object.</returns>
        public override int GetHashCode()
        {
            // Hash follows the raw value, so it stays consistent with Equals.
            return Value.GetHashCode();
        }

        /// <summary>
        /// Determines if two instances of <code>GatewayVersion</code> are equal. Two instances of type
        /// GatewayVersion are eqal if their raw values are equal.
        /// </summary>
        /// <param name="left">Left side of the comparison</param>
        /// <param name="right">Right side of the comparison</param>
        /// <returns><see langword="true"/>, iif the raw values equal</returns>
        public static bool operator ==(GatewayVersion left, GatewayVersion right)
        {
            return left.Equals(right);
        }


        /// <summary>
        /// Determines if two instances of <code>GatewayVersion</code> are not equal. Two instances of type
        /// GatewayVersion are eqal if their raw values are equal.
        /// </summary>
        /// <param name="left">Left side of the comparison</param>
        /// <param name="right">Right side of the comparison</param>
        /// <returns><see langword="true"/>, iif the raw values equal</returns>
        public static bool operator !=(GatewayVersion left, GatewayVersion right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Determines whether <paramref name="left"/> has a legacy version compared to <paramref name="right"/>.
        /// </summary>
        /// <param name="left">Left side of the comparison</param>
        /// <param name="right">Right side of the comparison</param>
        /// <returns><see langword="true"/> iif the version of left is less than the version of right.</returns>
        public static bool operator <(GatewayVersion left, GatewayVersion right)
        {
            // Since the major is in the high bits, comparing raw values orders by major first,
            // then minor. For example, 0x0001_FFFF is less than 0x0002_0000.
            return left.Value < right.Value;
        }

        /// <summary>
        /// Determines whether <paramref name="left"/> has a newer version compared to <paramref name="right"/>.
        /// </summary>
        /// <param name="left">Left side of the comparison</param>
        /// <param name="right">Right side of the comparison</param>
        /// <returns><see langword="true"/> iif the version of left is greater than the version of right.</returns>
        public static bool operator >(GatewayVersion left, GatewayVersion right)
        {
            return left.Value > right.Value;
        }

        /// <summary>
        /// Determines whether <paramref name="left"/> has a legacy version or an equal version compared to <paramref name="right"/>.
        /// </summary>
        /// <param name="left">Left side of the comparison</param>
        /// <param name="right">Right side of the comparison</param>
        /// <returns><see langword="true"/> iif the version of left is less than or equal to the version of right.</returns>
        public static bool operator <=(GatewayVersion left, GatewayVersion right)
        {
            return left.Value <= right.Value;
        }

        /// <summary>
        /// Determines whether <paramref name="left"/> has a newer version or an equal version compared to <paramref name="right"/>.
        /// </summary>
        /// <param name="left">Left side of the comparison</param>
        /// <param name="right">Right side of the comparison</param>
        /// <returns><see langword="true"/> iif the version of left is greater than or equal to the version of right.</returns>
        public static bool operator >=(GatewayVersion left, GatewayVersion right)
        {
            return left.Value >= right.Value;
        }

        /// <summary>
        /// Determines if the current instance's value is equal to the
        /// <paramref name="other"/>'s value.
        /// </summary>
        /// <param name="other">Object, which value is checked for equalness.</param>
        /// <returns><see langword="true"/>, if the both instance holds the same value <see langword="false"/> otherwise.</returns>
        public bool Equals(GatewayVersion other)
        {
            return other.Value == Value;
        }

        /// <summary>
        /// Compares the raw value of the instance with the raw value of <paramref name="other"/>.
        /// </summary>
        /// <param name="other">The other object with which this instance is to be compared.</param>
        /// <returns>Less than zero, zero or greater than zero, as the instance sorts before, equal to or after <paramref name="other"/>.</returns>
        public int CompareTo(GatewayVersion other)
        {
            // Same ordering as the operators, so sorting agrees with the less-than and
            // greater-than operators.
            return Value.CompareTo(other.Value);
        }

        public override string ToString()
        {
            // Always eight hex digits. For example, NameServiceV2 prints as
            // GatewayVersion(0x00010000).
            return $"{nameof(GatewayVersion)}(0x{Value:X8})";
        }
    }
}
