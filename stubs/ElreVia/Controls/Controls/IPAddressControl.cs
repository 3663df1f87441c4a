// Stand-in for the host platform: the IP address entry of the host's editor pages.
using System.ComponentModel;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class IPAddressControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
