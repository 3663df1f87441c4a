using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    /// <summary>
    /// One row that names a monitored value and shows its current reading with its units, beside
    /// the scope of the same value (written from its callers in 054 and 058): "Current Speed:
    /// 12.5 mm/s".
    /// </summary>
    public class ValuePanel : Panel
    {
        private readonly Label _nameLabel;
        private readonly Label _valueLabel;
        private readonly string _timeUnits;
        private readonly bool _percentage;
        private string _userUnits;
        private double _value;

        /// <param name="textBoxWidth">Width of the value box; 0 sizes it to its text.</param>
        /// <param name="graphicalWidth">The row's height in pixels, its extent across the docking edge.</param>
        /// <param name="borderStyle">Border of the value box.</param>
        /// <param name="userUnits">Units after the value, e.g. "mm" or "% mm".</param>
        /// <param name="timeUnits">Appended to the units, e.g. "/s"; may be empty.</param>
        /// <param name="percentage">The value is a load in percent, shown to one decimal place.</param>
        public ValuePanel(int textBoxWidth, int graphicalWidth, BorderStyle borderStyle, string userUnits, string timeUnits, bool percentage)
        {
            _userUnits = userUnits ?? string.Empty;
            _timeUnits = timeUnits ?? string.Empty;
            _percentage = percentage;
            Height = graphicalWidth;
            _valueLabel = new Label
            {
                Dock = DockStyle.Left,
                BorderStyle = borderStyle,
                TextAlign = ContentAlignment.MiddleRight,
                AutoSize = textBoxWidth == 0,
                Width = textBoxWidth
            };
            _nameLabel = new Label { Dock = DockStyle.Left, AutoSize = true, TextAlign = ContentAlignment.MiddleLeft };
            // Docked left: the control added last sits leftmost, so the name comes first.
            Controls.Add(_valueLabel);
            Controls.Add(_nameLabel);
            ShowValue();
        }

        /// <summary>The name shown before the value.</summary>
        public string ValueName
        {
            get => _nameLabel.Text;
            set => _nameLabel.Text = value;
        }

        public string UserUnits
        {
            get => _userUnits;
            set
            {
                _userUnits = value ?? string.Empty;
                ShowValue();
            }
        }

        /// <summary>The value shown.</summary>
        public double DblDisplayValue
        {
            get => _value;
            set
            {
                _value = value;
                ShowValue();
            }
        }

        public void SetLabelColour(Color colour)
        {
            _nameLabel.ForeColor = colour;
        }

        public void SetTextStyle(Font font)
        {
            _nameLabel.Font = font;
            _valueLabel.Font = font;
        }

        private void ShowValue()
        {
            string value = _percentage ? _value.ToString("0.0", CultureInfo.CurrentCulture) : _value.ToString(CultureInfo.CurrentCulture);
            _valueLabel.Text = (value + " " + _userUnits + _timeUnits).TrimEnd();
        }
    }
}
