/*
 * Asks for proxy credentials in a fixed-size modal form. The caller sets ProxyUrl to label which
 * proxy is meant, shows the form, and after OK reads the user name, the password and the remember
 * flag. These values come straight from the controls, with no validation. Enter triggers OK and
 * Escape triggers Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    /// <summary>
    /// Asks for the user name and password of the proxy that stands between this machine and the
    /// server, and whether they are to be kept.
    /// </summary>
    public class ZaldetorProxyLoginDialog : Form
    {
        private readonly Label _url = new Label { AutoSize = true };
        private readonly TextBox _user = new TextBox { Width = 260 };
        /// <summary>
        /// Only the display is masked; ProxyPassword returns the plain text.
        /// </summary>
        private readonly TextBox _password = new TextBox { Width = 260, UseSystemPasswordChar = true };
        private readonly CheckBox _save = new CheckBox { Text = "Remember the proxy login", AutoSize = true };

        public ZaldetorProxyLoginDialog()
        {
            Text = "Proxy login";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The chained assignment sets both boxes to false.
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            // With GrowAndShrink the form sizes itself to the table.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            // With RightToLeft flow Cancel ends up rightmost and OK sits to its left.
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            table.Controls.Add(_url, 0, 0);
            // The proxy label spans both columns of row 0 above the labelled fields.
            table.SetColumnSpan(_url, 2);
            table.Controls.Add(new Label { Text = "User name", AutoSize = true }, 0, 1);
            table.Controls.Add(_user, 1, 1);
            table.Controls.Add(new Label { Text = "Password", AutoSize = true }, 0, 2);
            table.Controls.Add(_password, 1, 2);
            // The check box and the buttons go in column 1, aligned under the text boxes.
            table.Controls.Add(_save, 1, 3);
            table.Controls.Add(buttons, 1, 4);
            Controls.Add(table);
            // Both buttons close the form through their DialogResult; these two lines add Enter
            // and Escape.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public Uri ProxyUrl
        {
            get => _proxyUrl;
            set
            {
                _proxyUrl = value;
                // A null URL clears the label; otherwise the Uri's string form follows the prefix.
                _url.Text = value == null ? string.Empty : "Proxy: " + value;
            }
        }

        private Uri _proxyUrl;

        /// <summary>
        /// Read live from the text box and may be empty.
        /// </summary>
        public string ProxyUsername => _user.Text;

        public string ProxyPassword => _password.Text;

        public bool SaveProxyAuthentication => _save.Checked;
    }
}
