using System;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Common.CustomControls
{
    /// <summary>
    /// A numeric spinner whose value can be read rounded to the decimal places it shows (034's
    /// axis editor pages store RoundedValue).
    /// </summary>
    public class NumericUpDownEx : NumericUpDown
    {
        /// <summary>Value rounded to DecimalPlaces, half away from zero as the text shows it.</summary>
        public decimal RoundedValue => Math.Round(Value, DecimalPlaces, MidpointRounding.AwayFromZero);
    }
}
