/*
 * Offers recent server URLs in an editable combo box, with the first one preselected, and lets the
 * user type another address. OK is enabled only while the current text parses with
 * TryParseZaldetorUrl. The caller reads SelectedUrl, which trims surrounding whitespace, although
 * the check ran on the untrimmed text.
 */
using System;
using System.Windows.Forms;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    /// <summary>
    /// Lets the user choose one of the servers used recently, or type another address.
    /// </summary>
    public class ZaldetorSelectServer : Form
    {
        /// <summary>
        /// DropDown style lets the user type an address that is not in the list.
        /// </summary>
        private readonly ComboBox _servers = new ComboBox { Width = 360, DropDownStyle = ComboBoxStyle.DropDown };
        private readonly Button _ok = new Button { Text = "OK", DialogResult = DialogResult.OK };

        public ZaldetorSelectServer()
        {
            Text = "Select server";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            foreach (var url in APEnvironment.OptionsHelper.GetRecentServerUrls())
                _servers.Items.Add(url);
            // With no recent URLs the text stays empty, so OK starts disabled.
            if (_servers.Items.Count > 0)
                _servers.SelectedIndex = 0;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            buttons.Controls.AddRange(new Control[] { cancel, _ok });
            var table = new TableLayoutPanel { ColumnCount = 1, AutoSize = true, Padding = new Padding(8) };
            table.Controls.Add(new Label { Text = "Server", AutoSize = true });
            table.Controls.Add(_servers);
            table.Controls.Add(buttons);
            Controls.Add(table);
            AcceptButton = _ok;
            CancelButton = cancel;
            // This handler runs on every text change, including picking an item from the list.
            _servers.TextChanged += (s, e) => _ok.Enabled = _servers.Text.TryParseZaldetorUrl(out _);
            // SelectedIndex was set before the handler was attached, so the first check is done
            // here by hand.
            _ok.Enabled = _servers.Text.TryParseZaldetorUrl(out _);
        }

        /// <summary>The address chosen, as typed or picked.</summary>
        public string SelectedUrl => _servers.Text.Trim();
    }
}
