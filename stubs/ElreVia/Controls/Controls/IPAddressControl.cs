// Stand-in for the host platform: the IP address entry of the host's editor pages.
using System.ComponentModel;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class IPAddressControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event System.EventHandler<FieldChangedEventArgs> FieldChangedEvent;

        private readonly TextBox _text = new TextBox { Dock = DockStyle.Fill };

        public IPAddressControl()
        {
            Controls.Add(_text);
            _text.TextChanged += (s, e) => FieldChangedEvent?.Invoke(this, new FieldChangedEventArgs());
        }

        /// <summary>The address's four bytes (a text that is no address gives zeros).</summary>
        public byte[] AddressBytes
        {
            get => System.Net.IPAddress.TryParse(_text.Text, out System.Net.IPAddress address) ? address.GetAddressBytes() : new byte[4];
            set => _text.Text = new System.Net.IPAddress(value ?? new byte[4]).ToString();
        }

        public byte[] GetAddressBytes() => AddressBytes;

        public void SetAddressBytes(byte[] address) => AddressBytes = address;

        public bool ReadOnly { get => _text.ReadOnly; set => _text.ReadOnly = value; }

        /// <summary>The address as the user types it ("192.168.0.1").</summary>
        public override string Text { get => _text.Text; set => _text.Text = value; }
    }
}
