using System;
using System.Linq;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
    /// <summary>
    /// Helper class for converting a file's size to a string 
    /// </summary>
    public class FileSizeHelper
    {
        private int _minMagnitude;
        private int _maxMagnitude;
        private int _maxDifference;

        /// <summary>
        /// Create instance using a 10 step difference
        /// </summary>
        public FileSizeHelper()
            : this(10)
        {
        }

        /// <summary>
        /// Create instance with a specific magnitude difference for size comparison
        /// </summary>
        /// <param name="maxMagnitudeDifference">The maximum magnitude difference - must be at least '2' (Bytes, Kilobytes)</param>
        public FileSizeHelper(int maxMagnitudeDifference)
        {
            // A negative value is made positive and anything below 2 is raised to 2. For example,
            // -1 becomes 2 and 5 stays 5.
            _maxDifference = Math.Max(Math.Abs(maxMagnitudeDifference), 2);
            Reset();
        }


        /// <summary>
        /// Reset the collected list of file sizes
        /// </summary>
        public void Reset()
        {
            // The min and max start at opposite extremes so that the first AddFileSize sets both.
            // Until a size is added, the magnitude values are meaningless.
            _minMagnitude = Int32.MaxValue;
            _maxMagnitude = Int32.MinValue;
        }

        /// <summary>
        /// Add a file size to the list of file sizes for sympathetic string representations.
        /// </summary>
        /// <param name="size">A file size</param>
        public void AddFileSize(long size)
        {
            // The magnitude is the bit length of the size. For example, 1500 needs 11 bits, so its
            // magnitude is 11, which maps to KB because 11 is at least 10.
            int magnitude = 64 - BinaryHelper.CountLeadingZeros(size);
            _minMagnitude = Math.Min(magnitude, _minMagnitude);
            _maxMagnitude = Math.Max(magnitude, _maxMagnitude);
        }

        /// <summary>
        /// Format a file size in a similar format to the other file sizes that have been added to this instance
        /// </summary>
        /// <param name="value">A file size</param>
        public string FormatSympatheticSize(long value)
        {
            int specificMagnitude = 64 - BinaryHelper.CountLeadingZeros(value);
            // The magnitude used is the midpoint of all added magnitudes. With 3 bytes (magnitude
            // 2) and 5 MB (magnitude 23), the midpoint is 12, which gives KB.
            int avgMagnitude = (_maxMagnitude + _minMagnitude) / 2;

            // A value whose magnitude is more than _maxDifference away from the midpoint falls
            // back to its own best unit rather than the shared one.
            if (Math.Abs(avgMagnitude - specificMagnitude) > _maxDifference)
            {
                return FormatFileSize(value);
            }

            return FormatFileSize(value, UnitsFromValuePow2(avgMagnitude));
        }

        public string FormatLargestSize(long fileSize)
        {
            Units units = UnitsFromValuePow2(_maxMagnitude);
            return FormatFileSize(fileSize, units);
        }

        public string FormatSmallestSize(long fileSize)
        {
            Units units = UnitsFromValuePow2(_minMagnitude);
            return FormatFileSize(fileSize, units);
        }

        /// <summary>
        /// formats the given size (presumed in bytes) to the closest reasonable unit
        /// </summary>
        /// <param name="value">The size in bytes</param>
        public static string FormatFileSize(long value)
        {
            // Math.Abs is used so that negative sizes choose their unit by size. The loop stops at
            // index 1 because bytes are the fallback.
            int magnitude = 64 - BinaryHelper.CountLeadingZeros(Math.Abs(value));
            for (int index = _units.Length - 1; index > 0; --index)
            {
                if (magnitude >= _units[index].UnitPow2)
                {
                    return FormatFileSize(value, _units[index].Id);
                }
            }

            // else bytes
            return FormatFileSize(value, Units.Bytes);
        }

        /// <summary>
        /// formats the given size (presumed in bytes) to the specified unit
        /// </summary>
        public static string FormatFileSize(long value, Units overrideUnits)
        {
            if (overrideUnits == Units.Bytes)
            {
                // Only exactly 1 gets the singular form. Zero and every other value use the plural
                // "bytes" format.
                if (value == 1) // handle 'byte' case
                {
                    return "1 byte";
                }

                var szSize = String.Format("{0}", value);
                return _units[0].FormatSize(szSize);
            }

            UnitInfo info = _units[(int)overrideUnits];
            double finalValue = (double)value / (double)info.Unit;
            string formatted = null;
            // Any result below 0.1 in the chosen unit, including zero and negative values, is
            // shown as "< 0.1". For example, 50 bytes in KB is about 0.049.
            if (finalValue < 0.1)
            {
                formatted = "< 0.1";
            }
            else
            {
                // This keeps one decimal place. For example, 1536 in KB is 1.5, shown as "1.5 KB".
                formatted = String.Format("{0:F1}", finalValue);
            }
            return info.FormatSize(formatted);
        }

        public static Units UnitsFromValue(long value)
        {
            return UnitsFromValuePow2(64 - BinaryHelper.CountLeadingZeros(Math.Abs(value)));
        }

        /// <summary>
        /// This walks from the largest unit down and returns the first unit whose power of two is
        /// at or below the given value. For example, 35 gives GB because 35 is at least 30.
        /// </summary>
        public static Units UnitsFromValuePow2(int fileSizePow2)
        {
            for (int index = _units.Length - 1; index > 0; --index)
            {
                if (fileSizePow2 >= _units[index].UnitPow2)
                {
                    return _units[index].Id;
                }
            }
            return Units.Bytes;
        }

        class UnitInfo
        {
            private Units _id;
            private int _unitPow2;
            private string _format;

            public UnitInfo(Units id, int sizePow2, string format)
            {
                _id = id;
                _unitPow2 = sizePow2;
                _format = format;
            }

            public Units Id
            {
                get { return _id; }
            }

            public int UnitPow2
            {
                get { return _unitPow2; }
            }

            public long Unit
            {
                // This is the unit size in bytes. For example, a power of 20 gives 1048576.
                get { return 1L << _unitPow2; }
            }

            public string FormatSize(object size)
            {
                return String.Format(_format, size);
            }

            public override string ToString()
            {
                return String.Format("{0} : {1}", _id, FormatSize("X"));
            }
        }

        /// <summary>
        /// The enum order must match the order of the _units array, because FormatFileSize indexes
        /// the array by the enum value.
        /// </summary>
        public enum Units
        {
            Bytes,
            Kilobytes,
            Megabytes,
            Gigabytes,
            Terabytes,
            Petabytes,
            Exabytes,
        }

        /// <summary>
        /// Entries are in ascending power order with bytes at index 0; both lookup loops depend on
        /// this order.
        /// </summary>
        static readonly UnitInfo[] _units = new UnitInfo[]
         {
            new UnitInfo(Units.Bytes    , 0,  "{0} bytes"),
            new UnitInfo(Units.Kilobytes, 10, "{0} KB"),
            new UnitInfo(Units.Megabytes, 20, "{0} MB"),
            new UnitInfo(Units.Gigabytes, 30, "{0} GB"),
            new UnitInfo(Units.Terabytes, 40, "{0} TB"),
            new UnitInfo(Units.Petabytes, 50, "{0} PB"),
            new UnitInfo(Units.Exabytes,  60, "{0} EB")
         };
    }
}
