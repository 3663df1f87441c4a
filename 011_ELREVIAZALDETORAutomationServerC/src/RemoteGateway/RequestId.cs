/*
 * Immutable wrapper around an unsigned request number, with value equality and ordering. JSON
 * reads and writes it through Value and the uint constructor.
 */
using Newtonsoft.Json;
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public readonly struct RequestId : IEquatable<RequestId>, IComparable<RequestId>
    {
        public static readonly RequestId Zero = new RequestId(0x00000000U);

        [JsonConstructor]
        public RequestId(uint value)
        {
            Value = value;
        }

        /// <summary>
        /// The cast keeps the bits; in the default unchecked context -1 becomes 0xFFFFFFFF rather
        /// than throwing.
        /// </summary>
        public RequestId(int value) : this((uint)value)
        {
        }

        [JsonProperty]
        public uint Value { get; }

        public override bool Equals(object? obj) => obj is RequestId other && this.Equals(other);
        public override int GetHashCode() => this.Value.GetHashCode();

        public static bool operator ==(RequestId left, RequestId right) => left.Equals(right);
        public static bool operator !=(RequestId left, RequestId right) => !left.Equals(right);

        public bool Equals(RequestId other) => other.Value == this.Value;
        public int CompareTo(RequestId other) => Value.CompareTo(other.Value);

        /// <summary>
        /// Always eight hex digits; for example 255 prints as RequestId(0x000000FF).
        /// </summary>
        public override string ToString() => $"RequestId(0x{Value:X8})";
    }
}
