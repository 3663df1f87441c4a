// Stand-in for the host platform: the device editor's page of a Modbus TCP slave (below the host's
// Modbus TCP master): the slave's unit id, its IP address and response timeout, read from its
// connector's parameters (the page keeps what is entered). An entered unit id outside the host's range (1..247) is marked as an
// error.
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class ModbusTcpSlavePage : UserControl, IConnectorEditor, IBaseDeviceEditor, IEditorPage, IEditorPageAppearance
    {
        private readonly IConnector _connector;
        private readonly Label label1 = new Label { Text = "Unit-ID [1..247]:", Location = new Point(10, 14), Width = 190 };
        private readonly TextBox _tbSlaveAddress = new TextBox { Name = "_tbSlaveAddress", Location = new Point(210, 10), Width = 80 };
        private readonly IPAddressControl _ipAddress = new IPAddressControl { Name = "_ipAddress", Location = new Point(210, 40), Size = new Size(140, 22) };
        private readonly TextBox _tbResponseTimeout = new TextBox { Name = "_tbResponseTimeout", Location = new Point(210, 70), Width = 80 };
        private readonly ErrorProvider errorProvider = new ErrorProvider();

        public ModbusTcpSlavePage(IConnector connector)
        {
            _connector = connector;
            Controls.AddRange(new Control[]
            {
                label1, _tbSlaveAddress,
                new Label { Text = "IP address:", Location = new Point(10, 44), Width = 190 }, _ipAddress,
                new Label { Text = "Response timeout (ms):", Location = new Point(10, 74), Width = 190 }, _tbResponseTimeout,
            });
            _ipAddress.Controls.Add(new TextBox { Dock = DockStyle.Fill });
            _tbSlaveAddress.TextChanged += (s, e) => CheckSlaveAddress();
            Reload();
        }

        public IEditorPage[] Pages => new IEditorPage[] { this };

        /// <summary>Reads the slave's values from its connector.</summary>
        public void Reload()
        {
            _ipAddress.Controls[0].Text = Value(9102);
            _tbSlaveAddress.Text = Value(9100);
            _tbResponseTimeout.Text = Value(9101);
            CheckSlaveAddress();
        }

        /// <summary>The page keeps what is entered on it.</summary>
        public void Save(bool bCommit)
        {
        }

        public HideParameterDelegate GetParameterFilter() => null;

        private string Value(long lParameterId) => _connector.HostParameterSet?.GetParameter(lParameterId)?.Value ?? string.Empty;

        /// <summary>The unit id must be a number from 1 to 247.</summary>
        private void CheckSlaveAddress() =>
            errorProvider.SetError(_tbSlaveAddress, int.TryParse(_tbSlaveAddress.Text, out int n) && n >= 1 && n <= 247 ? string.Empty : "The unit id must be from 1 to 247.");

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public string PageName => "Modbus TCP Slave";

        public string PageIdentifier => "ModbusTCPMasterSlavePage";

        public Control Control => this;
    }
}
