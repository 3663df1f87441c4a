// Stand-in for the host platform: the trace configuration editor as a dialog: it shows the packet it is given (its
// name, task and variables) and closes with OK or Cancel, as the user chooses; it changes nothing in the packet.
using System;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{F5680F8B-55B1-444A-B53A-FD20037AC9B1}")]
    public class TraceConfigDialog : Form, ITraceConfigDialog4
    {
        private readonly Label _packet = new Label { Name = "_packet", Dock = DockStyle.Fill };

        public TraceConfigDialog()
        {
            Text = "Trace Configuration";
            var ok = new Button { Name = "_btnOK", Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Name = "_btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(_packet);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new System.Drawing.Size(360, 140);
        }

        /// <summary>The packet being configured.</summary>
        public ITraceMgrPacket Packet { get; private set; }

        public void Initialize(int nProjectHandle, Guid guidApplication, Guid objectGuid, ITraceMgrPacket packet, IVisualElem elem)
        {
            Packet = packet;
            _packet.Text = $"{packet.PacketName} (task: {(string.IsNullOrEmpty(packet.TaskName) ? "none" : packet.TaskName)}; variables: "
                + (packet.Variables?.Length > 0 ? string.Join(", ", packet.Variables.Select(v => v.VariableName)) : "none") + ")";
        }

        public DialogResult ShowDialogAndStorePosition(IWin32Window owner) => ShowDialog(owner);
    }
}
