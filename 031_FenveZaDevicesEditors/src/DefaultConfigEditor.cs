using System;
using System.Globalization;
using System.Windows.Forms;
using _3S.ElreVia.Core.Online;

namespace FenveZa.Devices.Editors
{
    /// <summary>
    /// The editor of a gateway's parameters for a driver that brings none of its own: one row for
    /// each parameter the driver describes, its value edited as text in the parameters given.
    /// </summary>
    internal class DefaultConfigEditor : IGatewayConfigEditor
    {
        private readonly TableLayoutPanel _panel = new TableLayoutPanel { ColumnCount = 2, AutoScroll = true };
        private IGatewayDriver _driver;
        private IGatewayParams _params;

        public void Initialize(IGatewayDriver driver, Label noteLabel)
        {
            _driver = driver;
            noteLabel.Text = driver.GetParameterDescriptions().Length == 0 ? driver.Name + ": no settings." : driver.Name;
        }

        public Control Control => _panel;

        public IGatewayParams Params
        {
            get => _params;
            set
            {
                _params = value;
                _panel.Controls.Clear();
                foreach (IGatewayParamDescription description in _driver.GetParameterDescriptions())
                {
                    long id = description.Id;
                    var text = new TextBox { Name = description.Name, Text = Convert.ToString(_params[id] ?? description.Default, CultureInfo.InvariantCulture) };
                    text.TextChanged += (sender, e) => _params[id] = Convert.ChangeType(text.Text, (description.Default ?? string.Empty).GetType(), CultureInfo.InvariantCulture);
                    _panel.Controls.Add(new Label { Text = description.Name, AutoSize = true });
                    _panel.Controls.Add(text);
                }
            }
        }
    }
}
