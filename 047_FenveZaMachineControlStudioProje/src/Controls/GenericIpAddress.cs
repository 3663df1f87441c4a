using System;
using _3S.ElreVia.DeviceObject;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.ProjectBuilder;
using Protocol = FenveZa.CommsServer.Protocol;

namespace FenveZa.MachineControlStudio.ProjectWizards.Controls
{
    using System.Windows.Forms;

    public partial class GenericIpAddress : UserControl
    {
        public GenericIpAddress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null until the address dialog first returns a result.
        /// </summary>
        public Tuple<CommsAddress, Protocol> CommsAddressAndProtocol { get; private set; }

        public IDeviceDescription DeviceDescription { get; set; }

        /// <summary>
        /// Returns a boolean value indicating whether or not the the device
        /// is an elevator controller.
        /// </summary>
        public bool? IsElevator { get; set; }

        public int GenericIpAddressWidth
        {
            get
            {
                return Width;
            }
            set
            {
                Width = value;
                addressPanel.Width = Width;
                // Keeps the button flush with the right edge; a width of 200 puts the 33-pixel
                // button at x 167.
                setAddressButton.Location = new System.Drawing.Point(this.Width - setAddressButton.Width, -1);
            }
        }

        private void setAddressButton_Click(object sender, EventArgs e)
        {
            // If we have an IP number (and dotted fields are correct) and the protocol is auto-detect then
            // these will be passed through to the dialog.
            string name = CommsAddressAndProtocol != null ? CommsAddressAndProtocol.Item1.PrimaryAddressAsString : null;
            Protocol protocol = name != null
                                    ? (CommsAddressAndProtocol.Item2.Value == Protocol.T_PROTOCOL.PROTOCOL_AUTODETECT
                                           ? CommsAddressAndProtocol.Item2
                                           : null)
                                    : null;

            // The first argument is true when no device description is set; an unset IsElevator
            // counts as false.
            var result = ProjectWizardHelper.CreateAddress(DeviceDescription == null, DeviceDescription, name, protocol, IsElevator ?? false);

            // A null result leaves the label and the previous address untouched.
            if (result != null)
            {
                ipAddressLab.Text = result.Item1;
                CommsAddressAndProtocol = result.Item2;
            }
        }
    }
}
