using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace FenveZa.ElreVia.Plugins.Common
{
    /// <summary>
    /// An IEC 61131-3 duration (TIME literal) such as "t#20ms" or "T#1s500us", held as its parts.
    /// Written from its callers (task intervals of 016, 018, 020, 047).
    /// </summary>
    public class IecTimeInterval
    {
        private static readonly Regex Literal = new Regex(@"^\s*(?:t|time)#((?:_?\d+(?:d|h|ms|m|s|us))+)\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex Part = new Regex(@"(\d+)(d|h|ms|m|s|us)", RegexOptions.IgnoreCase);

        public int Days { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }
        public int Seconds { get; set; }
        public int Milliseconds { get; set; }
        public int Microseconds { get; set; }

        /// <summary>
        /// The whole duration in microseconds.
        /// </summary>
        public long TotalMicroseconds()
        {
            return ((((Days * 24L + Hours) * 60 + Minutes) * 60 + Seconds) * 1000 + Milliseconds) * 1000 + Microseconds;
        }

        /// <summary>
        /// Reads a TIME literal ("t#", "T#" or "TIME#" and then parts with the units d, h, m, s, ms,
        /// us). Anything else, such as a bare number, gives false and a null interval.
        /// </summary>
        /// <summary>The interval in milliseconds.</summary>
        public decimal TotalMilliseconds() => TotalMicroseconds() / 1000M;

        public static bool TryParse(string text, out IecTimeInterval interval)
        {
            interval = null;
            Match match = text == null ? Match.Empty : Literal.Match(text);
            if (!match.Success)
                return false;

            var result = new IecTimeInterval();
            foreach (Match part in Part.Matches(match.Groups[1].Value))
            {
                if (!int.TryParse(part.Groups[1].Value, NumberStyles.None, CultureInfo.InvariantCulture, out int value))
                    return false;
                switch (part.Groups[2].Value.ToLowerInvariant())
                {
                    case "d": result.Days += value; break;
                    case "h": result.Hours += value; break;
                    case "m": result.Minutes += value; break;
                    case "s": result.Seconds += value; break;
                    case "ms": result.Milliseconds += value; break;
                    default: result.Microseconds += value; break;
                }
            }

            interval = result;
            return true;
        }

        /// <summary>
        /// The literal form, parts that are not zero from days down to microseconds: "t#1s500ms".
        /// </summary>
        public override string ToString()
        {
            var text = new StringBuilder("t#");
            Append(text, Days, "d");
            Append(text, Hours, "h");
            Append(text, Minutes, "m");
            Append(text, Seconds, "s");
            Append(text, Milliseconds, "ms");
            Append(text, Microseconds, "us");
            return text.Length > 2 ? text.ToString() : "t#0ms";
        }

        private static void Append(StringBuilder text, int value, string unit)
        {
            if (value != 0)
                text.Append(value.ToString(CultureInfo.InvariantCulture)).Append(unit);
        }

        public static bool operator >(IecTimeInterval left, IecTimeInterval right) => left.TotalMicroseconds() > right.TotalMicroseconds();

        public static bool operator <(IecTimeInterval left, IecTimeInterval right) => left.TotalMicroseconds() < right.TotalMicroseconds();

        /// <summary>
        /// How many periods of the base (in seconds) the duration lasts: t#8ms on a base of 0.004 s is 2.
        /// </summary>
        public decimal IntervalFromBase(decimal baseSeconds) => TotalMicroseconds() / (baseSeconds * 1000000M);

        /// <summary>
        /// Whether the task's interval is this duration: a TIME literal, or with the unit "µs" a number of
        /// microseconds. A task without an interval, or with one that is neither, has another.
        /// </summary>
        public bool EqualsTaskObjectInterval(_3S.ElreVia.TaskConfig.ITaskObject task)
        {
            if (task == null || string.IsNullOrEmpty(task.Interval))
                return false;
            if (task.IntervalUnit == "µs")
                return long.TryParse(task.Interval, NumberStyles.Integer, CultureInfo.InvariantCulture, out long lMicroseconds) && lMicroseconds == TotalMicroseconds();
            return TryParse(task.Interval, out IecTimeInterval other) && other.TotalMicroseconds() == TotalMicroseconds();
        }
    }
}
