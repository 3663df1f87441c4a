namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// Class extends a NUD so that the user is forced
    /// to keep the minimum number of spaces in the box and
    /// any new number is overwritten.
    /// </summary>
    internal class LzNumericUpDown : NumericUpDown
    {
        /// <summary>
        /// The minimum width.
        /// </summary>
        private short _minWidth;

        /// <summary>
        /// Validates the edit text from the control.
        /// </summary>
        protected override void ValidateEditText()
        {
            // Only validate when the user has edited the text
            if (UserEdit)
            {
                // Text set in code, such as the padded text from UpdateEditText, is not parsed
                // back into Value; only user typing is.
                base.ValidateEditText();
            }
        }

        /// <summary>
        /// Override UpdateEditText to ensure leading zeros
        /// are added as required to preserve the minimum width.
        /// </summary>
        protected override void UpdateEditText()
        {
            // MinWidth zeros form a custom format that pads with leading zeros, e.g. MinWidth 3
            // and Value 7 give "007". MinWidth 0 gives an empty format string, which falls back to
            // general formatting.
            string formatting = new string('0', MinWidth);
            // Convert.ToInt32 rounds any fractional Value to the nearest integer, with halves
            // going to the even number. A Value outside the Int32 range throws OverflowException.
            Text = Convert.ToInt32(Value).ToString(formatting, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets or sets the minimum width of the edit text in the control.
        /// </summary>
        /// <value>
        /// The minimum width of the edit text.
        /// </value>
        public short MinWidth
        {
            get
            {
                return _minWidth;
            }

            set
            {
                _minWidth = value;
                // The text is refreshed at once, so a new width shows without waiting for a change
                // of value.
                UpdateEditText();
            }
        }
    }
}
