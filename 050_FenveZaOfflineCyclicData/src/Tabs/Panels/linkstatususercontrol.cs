/*
 * Code-behind for a user control that only loads its XAML layout at construction and keeps no
 * state of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.OfflineCyclicData.Tabs.Panels {
	/// <summary>
	/// Interaction logic for LinkStatusUserControl.xaml
	/// </summary>
	public partial class LinkStatusUserControl : UserControl {
		public LinkStatusUserControl() {
			this.InitializeComponent();
		}
	}
}
