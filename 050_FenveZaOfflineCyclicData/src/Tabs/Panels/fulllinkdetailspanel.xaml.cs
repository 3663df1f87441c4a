/*
 * Code-behind whose constructor only loads the control's XAML-defined layout; it adds no
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;
namespace FenveZa.OfflineCyclicData.Tabs.Panels {
	/// <summary>
	/// Interaction logic for FullLinkDetailsPanel.xaml
	/// </summary>
	public partial class FullLinkDetailsPanel : UserControl {
		public FullLinkDetailsPanel() {
			this.InitializeComponent();
		}
	}
}
