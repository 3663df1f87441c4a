using System;
using System.Globalization;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    /// <summary>
    /// Structure holding a gateway's channel handle.
    /// </summary>
    [JsonConverter(typeof(ChannelHandleConverter))]
    public readonly struct ChannelHandle : IEquatable<ChannelHandle>, IComparable<ChannelHandle>
    {
        /// <summary>
        /// Invalid channel handle
        /// </summary>
        public static readonly ChannelHandle Invalid = new ChannelHandle(0xFFFFFFFF);

        /// <summary>
        /// Gets the raw value of the object.
        /// </summary>
        public uint Value { get; }

        /// <summary>
        /// Creates a new instance of the <code>ChannelHandle</code> object using the
        /// specified raw value.
        /// </summary>
        /// <param name="value">Value of the object.</param>
        public ChannelHandle(uint value)
        {
            // Any uint is accepted. Only 0xFFFFFFFF matches Invalid.
            Value = value;
        }

        /// <summary>
        /// Creates a new instance of the <code>ChannelHandle</code> structure using the
        /// specified <paramref name="major"/> and <paramref name="minor"/> versions.
        /// </summary>
        /// <param name="major">Major version</param>
        /// <param name="minor">Minor version</param>
        public ChannelHandle(ushort major, ushort minor = 0) : this(((uint)major << 16) | minor)
        {
        }

        /// <summary>
        /// Return <see langword="true"/> if <paramref name="obj"/> equals the current instance,
        /// <see langword="false"/> otherwise.
        /// </summary>
        /// <param name="obj">Object to compare value to.</param>
        /// <returns><see langword="true"/>, if the object is equal, otherwise <see langword="false"/>.</returns>
        public override bool Equals(object obj)
        {
            // A boxed ChannelHandle compares by raw value. Null or any other type is unequal.
            if (obj is ChannelHandle ch)
                return Equals(ch);

            return false;
        }

        /// <summary>
        /// Returns a hash code for the object.
        /// </summary>
        /// <returns>A hash code for the object.</returns>
        public override int GetHashCode()
        {
            // Hash follows the raw value, consistent with Equals.
            return Value.GetHashCode();
        }

        /// <summary>
        /// Determines if two instances of <code>ChannelHandle</code> are equal. Two instances of type
        /// ChannelHandle are eqal if their raw values are equal.
        /// </summary>
        /// <param name="left">Left side of the comparison</param>
        /// <param name="right">Right side of the comparison</param>
        /// <returns><see langword="true"/>, iif the raw values equal</returns>
        public static bool operator ==(ChannelHandle left, ChannelHandle right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Determines if two instances of <code>ChannelHandle</code> are not equal. Two instances of type
        /// ChannelHandle are eqal if their raw values are equal.
        /// </summary>
        /// <param name="left">Left side of the comparison</param>
        /// <param name="right">Right side of the comparison</param>
        /// <returns><see langword="true"/>, iif the raw values equal</returns>
        public static bool operator !=(ChannelHandle left, ChannelHandle right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Determines if the current instance's value is equal to the
        /// <paramref name="other"/>'s value.
        /// </summary>
        /// <param name="other">Object, which value is checked for equalness.</param>
        /// <returns><see langword="true"/>, if the both instance holds the same value <see langword="false"/> otherwise.</returns>
        public bool Equals(ChannelHandle other)
        {
            return other.Value == Value;
        }

        /// <summary>
        /// Defines the sort order between <paramref name="other"/> and the instance. See return values
        /// for more information.
        /// </summary>
        /// <param name="other">The other object with which this instance is to be compared.</param>
        /// <returns>Less than zero if the instance is before <paramref name="other"/>, zero if the
        /// instance is the same as <paramref name="other"/> and greater than zero if
        /// the instance is after <paramref name="other"/>.</returns>
        public int CompareTo(ChannelHandle other)
        {
            // Unsigned comparison, so Invalid (0xFFFFFFFF) sorts after every other handle.
            return Value.CompareTo(other.Value);
        }

        /// <summary>
        /// Returns a string representation of the current instance. The returned value equals the
        /// string <code>ChannelHandle(0x{Value:X8})</code>.
        /// </summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // Eight hex digits. For example, Invalid prints as ChannelHandle(0xFFFFFFFF).
            return $"{nameof(ChannelHandle)}(0x{Value:X8})";
        }
    }

    /// <summary>
    /// Provides means to convert a channel handle to a value and reconstruct an instance
    /// from the retrieved value.
    /// </summary>
    public class ChannelHandleConverter : JsonConverter<ChannelHandle>
    {
        /// <summary>
        /// Writes a JSON representation of the <paramref name="value"/> onto the
        /// <paramref name="writer"/> using the <paramref name="serializer"/> provided.
        /// </summary>
        /// <param name="writer">Target document to write the object.</param>
        /// <param name="value">Value, which is required to be stored.</param>
        /// <param name="serializer">Serializer instance used to convert the object to a JSON document.</param>
        public override void WriteJson(JsonWriter writer, ChannelHandle value, JsonSerializer serializer)
        {
            // Written as a bare JSON number, not an object. ReadJson must accept the same form.
            writer.WriteValue(value.Value);
        }

        /// <summary>
        /// Reads the JSON representation of the object. Returns a <code>ChannelHandle</code>
        /// object.
        /// </summary>
        /// <param name="reader">The Newtonsoft.Json.JsonReader to read from.</param>
        /// <param name="objectType">Type of the object. In our case this is always ChannelHandle.</param>
        /// <param name="existingValue">The existing value of object being read.</param>
        /// <param name="hasExistingValue">Objects present valeu.</param>
        /// <param name="serializer">The calling serializer.</param>
        /// <returns>read <code>ChannelHandle</code> value.</returns>
        public override ChannelHandle ReadJson(JsonReader reader, Type objectType, ChannelHandle existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // For a JSON null token this is null.
            object value = reader.Value;
            // Numbers and numeric strings are converted with the invariant culture. Negative
            // values or values above uint.MaxValue throw OverflowException, and non-numeric
            // strings throw FormatException.
            var v = value is IConvertible convertible
                ? convertible.ToUInt32(CultureInfo.InvariantCulture)
                : (uint)(value ?? 0u);
            // A JSON null yields handle 0, not Invalid.
            return new ChannelHandle(v);
        }
    }
}
