using System;

namespace FenveZa.Elrevia.Plugins.CustomMenus.Helpers
{
    /// <summary>
    ///   Contains helper methods for CustomMenus
    /// </summary>
    public class ValueHelper
    {
        /// <summary>
        /// The increment is 10^-dp. For example, dp 2 gives 0.01. A dp of 0 or less gives 1.
        /// </summary>
        public static decimal SetIncrementFromDp(int dp)
        {
            var increment = decimal.One;
            for (var i = 0; i < dp; i++)
            {
                increment = increment / new decimal(10);
            }
            return increment;
        }

        /// <summary>
        /// The value is divided by 10 dp times. For example, 1234 with dp 2 gives 12.34. A negative
        /// dp returns the value unchanged.
        /// </summary>
        public static decimal RestoreLongToDecimal(long value, int dp)
        {
            try
            {
                decimal result = value;
                if (dp == 0)
                {
                    return result;
                }

                for (var i = 0; i < dp; i++)
                {
                    result = result / new decimal(10);
                }
                return result;
            }
            catch (Exception )
            {
                throw;
            }
        }

        /// <summary>
        ///   This method is used primarily to calculate the correct Int64 value of a RealDecimal 
        /// </summary>
        /// <param name="dp">Decimal places </param>
        public static long ConvertDecimalToInt64(decimal value, int dp)
        {
            // there is no need to do anything if the number of DP is zero
            if (dp == 0) 
            {
                // The cast truncates toward zero, so 12.7 becomes 12.
                return (Int64)value;
            }

            // The value is multiplied by 10 dp times and then truncated. For example, 12.345 with
            // dp 2 gives 1234. The cast throws OverflowException when the scaled value is outside
            // the long range.
            decimal conversion = value;
            for (var i = 0; i < dp; i++)
            {
                conversion = conversion * new decimal(10);
            }

            return (Int64)conversion;
        }
    }
}
