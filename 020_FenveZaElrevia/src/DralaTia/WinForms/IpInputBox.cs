/*
 * Lets the user enter an IPv4 address in four octet text boxes and reads or writes it as a whole.
 * Key handlers on each box pass only digits and control keys, and move focus onward on '.' or when
 * a box is full. Focus handlers fill a blank box with 0, cap it at 255 and raise IPChanged when
 * its text differs from what it held on gaining focus. Reads join and parse the trimmed parts, and
 * the decimal form puts the first box in the most significant byte.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    public partial class IpInputBox : UserControl
    {
        public event EventHandler IPChanged;

        /// <summary>
        /// Gets the ip Address provided in the input box.
        /// </summary>
        /// <value>The IP Address provided by the input box.</value>
        public IPAddress InputIPAddress
        {
            get
            {
                // Leading zeros are trimmed first, so "010" is parsed as 10. An empty box leaves
                // an empty part such as "1..2.3", which fails to parse and gives null.
                if (IPAddress.TryParse($"{TrimPart(this.p1.Text)}.{TrimPart(this.p2.Text)}.{TrimPart(this.p3.Text)}.{TrimPart(this.p4.Text)}", out var result))
                {
                    return result;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the decimal equivelent of the current address.
        /// </summary>
        /// <value>The get decimal address.</value>
        public decimal GetDecimalAddress
        {
            get { return IPAddressToDecimal(); }
        }

        /// <summary>
        /// Sets the contents of the control from a decimal value.
        /// </summary>
        /// <param name="dIPAddress">The Decimal Version of the Ip Address.</param>
        public void SetCtrlIpFromDecimal(decimal dIPAddress)
        {
            // The decimal is rounded to a whole number by Convert.ToInt64, and IPAddress(long)
            // throws for values outside 0 to 4294967295.
            var ipAddress = new IPAddress(Convert.ToInt64(dIPAddress));
            var bytes = new byte[4];
            bytes = ipAddress.GetAddressBytes();
            // GetAddressBytes returns the long's low byte first, so on a little-endian machine
            // reversing puts the high byte in p1: 3232235777 (0xC0A80101) ends up as 192, 168, 1,
            // 1.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            p1.Text = (bytes[0]).ToString();
            p2.Text = (bytes[1]).ToString();
            p3.Text = (bytes[2]).ToString();
            p4.Text = (bytes[3]).ToString();
        }

        protected virtual void OnIPChanged(EventArgs e) => this.IPChanged?.Invoke(this, e);

        /// <summary>
        /// Initializes a new instance of the <see cref="IpInputBox" /> class.
        /// </summary>
        public IpInputBox()
        {
            // InitializeComponent must run first, since it creates the four boxes this loop wires
            // up.
            this.InitializeComponent();
            // apply these events to the nested inputs, not the controller.
            foreach (var textBox in this.Controls.OfType<TextBox>())
            {
                textBox.KeyPress += this.InputBoxPart_KeyPress;
                textBox.GotFocus += this.InputBoxPart_GotFocus;
                textBox.LostFocus += this.InputBoxPart_LostFocus;
                textBox.KeyUp += this.InputBoxPart_KeyUp;
                textBox.Enter += this.InputBoxPart_Enter;
            }
        }

        /// <summary>
        /// Holds the text of whichever box most recently got focus. It is shared by all four boxes
        /// and compared on LostFocus to decide whether IPChanged is raised.
        /// </summary>
        private string tempInputPartValue;

        // Works with OnIPChanged(EventArgs e)
        private void InputBoxPart_GotFocus(object sender, EventArgs e)
        {
            if (sender is TextBox tb)
            {
                this.tempInputPartValue = tb.Text;
            }
        }

        private void InputBoxPart_LostFocus(object sender, EventArgs e)
        {
            if (sender is TextBox tb)
            {
                if (string.IsNullOrWhiteSpace(tb.Text))
                {
                    tb.Text = "0";
                }

                if (int.TryParse(tb.Text, out int temp))
                {
                    if (temp > 255)
                    {
                        tb.Text = "255";
                    }

                    if (temp < 0)
                    {
                        tb.Text = "0";
                    }
                }

                // The comparison uses the corrected text, so typing 300 into a box that held 255
                // restores 255 and raises no event.
                if (tb.Text != this.tempInputPartValue)
                {
                    this.OnIPChanged(EventArgs.Empty);
                }
            }
        }

        private void InputBoxPart_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Digits and control keys such as Backspace pass through, '.' moves to the next part,
            // and every other key is swallowed.
            if ((char.IsControl(e.KeyChar) == false)
            && (char.IsDigit(e.KeyChar) == false))
            {
                if (e.KeyChar == '.')
                {
                    if (sender is TextBox tb)
                    {
                        this.SelectNextAddressPart(tb);
                        e.Handled = true;
                        return;
                    }
                }

                e.Handled = true;
            }
        }

        // Fixes onscreen keypad issue with keydown not keypress.
        private void InputBoxPart_KeyUp(object sender, KeyEventArgs e)
        {
            if ((sender is TextBox tb) && (tb.TextLength == tb.MaxLength))
            {
                // Keys.D0 to Keys.D9 share their codes with the characters '0' to '9', so the cast
                // catches top-row digits; keypad digits are checked separately.
                if (char.IsDigit((char)e.KeyCode) || this.IsNumPadDigit(e.KeyCode))
                {
                    this.SelectNextAddressPart(tb);
                }
            }
        }

        private bool IsNumPadDigit(Keys key)
        {
            try
            {
                int nVirtKey = (int)key;

                // 96 to 105 are the codes of Keys.NumPad0 to Keys.NumPad9.
                if ((nVirtKey >= 96) && (nVirtKey <= 105))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        private void SelectNextAddressPart(Control tb)
        {
            // Focus moves only when the next control in tab order is another part box, so after p4
            // it stays put.
            if (tb.Parent?.GetNextControl(tb, true) is TextBox)
            {
                tb.Parent.SelectNextControl(tb, true, false, false, false);
            }
        }

        #region Helper Functions

        private void InputBoxPart_Enter(object sender, EventArgs e)
        {
            if (sender is TextBox tb)
            {
                // BeginInvoke defers SelectAll until the current message handling has finished, so
                // it runs after the focus change completes.
                tb.BeginInvoke((Action)(() => tb.SelectAll()));
            }
        }

        private static string TrimPart(string part)
        {
            string trimmed = part.TrimStart('0');
            return (part.Length > 0 && trimmed.Length == 0) ? "0" : trimmed;
        }

        private decimal IPAddressToDecimal()
        {
            if (this.InputIPAddress != null)
            {
                double lngIP = 0;
                string[] strAryTemp = this.InputIPAddress.ToString().Split('.');
                for (int i = strAryTemp.Length - 1; i >= 0; i--)
                {
                    lngIP += (int.Parse(strAryTemp[i]) % 256) * Math.Pow(256, (3 - i));
                }

                return Convert.ToDecimal(lngIP);
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }
}
