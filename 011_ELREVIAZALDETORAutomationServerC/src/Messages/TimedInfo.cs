/*
 * Value type pairing a text with a UTC timestamp, compared and ordered by time first and then by
 * ordinal text.
 */
using System;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Messages
{
    /// <summary>
    /// This is a immutable wrapper around string information that comes together with the timestamp on which
    /// it was received and normalized.
    /// </summary>
    public readonly struct TimedInfo: IEquatable<TimedInfo>, IComparable<TimedInfo>
    {
        /// <summary>
        /// Default value with default time and null text; the constructors produce this same value
        /// for blank text.
        /// </summary>
        public static readonly TimedInfo Empty;

        private readonly DateTime time;

        public DateTime Time => time;

        public string Information { get; }

        public TimedInfo(string information): this(DateTime.UtcNow, information)
        {
        }

        [JsonConstructor]
        public TimedInfo(DateTime time, string information)
        {
            // Blank or whitespace text becomes Empty before the time kind is checked, so a non-UTC
            // time paired with blank text does not throw.
            if (string.IsNullOrWhiteSpace(information))
            {
                this.time = default(DateTime);
                this.Information = null;
            }
            else if (time.Kind != DateTimeKind.Utc)
                throw new ArgumentOutOfRangeException(nameof(time), $"Only UTC timestamps are allowed: {time.Kind}");
            else
            {
                this.time = time;
                this.Information = information;
            }
        }

        /// <summary>
        /// Lets a string be assigned where a TimedInfo is expected, stamped with the current UTC
        /// time.
        /// </summary>
        public static implicit operator TimedInfo(string information)
        {
            return new TimedInfo(information);
        }

        public override bool Equals(object obj)
        {
            if (obj is TimedInfo timedInfo)
                return Equals(timedInfo);
            return false;
        }

        public override int GetHashCode()
        {
            // Combines the time and text hashes; values that compare equal have the same time and
            // ordinally identical text, so their hashes match.
            return time.GetHashCode() + 13 * (Information ?? "").GetHashCode();
        }

        public static bool operator ==(TimedInfo left, TimedInfo right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(TimedInfo left, TimedInfo right)
        {
            return !left.Equals(right);
        }

        public bool Equals(TimedInfo other)
        {
            // Equality is CompareTo returning zero, which keeps Equals, the operators and
            // SortedSet ordering in agreement.
            return CompareTo(other) == 0;
        }

        public int CompareTo(TimedInfo other)
        {
            var timeCmp = Time.CompareTo(other.Time);
            if (timeCmp != 0)
                return timeCmp;
            timeCmp = StringComparer.Ordinal.Compare(Information, other.Information);
            return timeCmp;
        }

        public override string ToString()
        {
            return $"{Time:yyyy-MM-dd HH:mm:ss.fff}:{Information}";
        }
    }
}
