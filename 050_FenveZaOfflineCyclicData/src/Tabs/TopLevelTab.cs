/*
 * Container that keeps a set of sub tabs in one tab control and pushes shared state down to them.
 * Selection runs both ways through SelectedTab, which deactivates the old sub tab before
 * activating the new one. Network and SelectedDevice are forwarded to every sub tab, and Save,
 * Reload and Dispose are passed on to each.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Tabs
{
    /// <summary>
    /// A tab of the network editor (one a section), or the content of the modal device editor and
    /// section wizard: its sub tabs in a tab control, one selected, all sharing its network,
    /// section and selected device.
    /// </summary>
    public class TopLevelTab : UserControl, INotifyPropertyChanged, IDisposable
    {
        private readonly TabControl _tabControl;
        private readonly ContentControl _footer = new ContentControl();
        private TabInfo _info;
        private NetworkViewModel _network;
        private SectionViewModel _section;
        private SubTab _selectedTab;
        private LinkDeviceViewModel _selectedDevice;

        public TopLevelTab()
        {
            SubTabs = new ObservableCollection<SubTab>();
            _tabControl = new TabControl { ItemsSource = SubTabs };
            _tabControl.SelectionChanged += (s, e) =>
            {
                // SelectionChanged bubbles up from selectors inside the sub tabs, such as combo
                // boxes; only the tab control's own event may change the selected tab.
                if (ReferenceEquals(e.OriginalSource, _tabControl))
                {
                    SelectedTab = _tabControl.SelectedItem as SubTab;
                }
            };
            var panel = new DockPanel();
            // The footer is added before the tab control because the DockPanel's last child fills
            // the remaining space, which leaves the footer at the bottom and the tabs above it.
            DockPanel.SetDock(_footer, System.Windows.Controls.Dock.Bottom);
            panel.Children.Add(_footer);
            panel.Children.Add(_tabControl);
            Content = panel;
        }

        /// <summary>What the tab shows below its sub tabs (e.g. a dialog's buttons).</summary>
        public object Footer
        {
            get { return _footer.Content; }
            set { _footer.Content = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TabInfo Info
        {
            get { return _info; }
            protected set
            {
                _info = value;
                OnPropertyChanged("Info");
            }
        }

        public ObservableCollection<SubTab> SubTabs { get; private set; }

        public NetworkViewModel Network
        {
            get { return _network; }
            set
            {
                // Sub tabs hear of a new network only when the instance really changes; Section
                // has no such check and raises its change every time.
                if (ReferenceEquals(_network, value))
                {
                    return;
                }

                _network = value;
                foreach (var tab in SubTabs)
                {
                    tab.NetworkChanged();
                }

                OnPropertyChanged("Network");
            }
        }

        public SectionViewModel Section
        {
            get { return _section; }
            set
            {
                _section = value;
                OnPropertyChanged("Section");
            }
        }

        public SubTab SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                if (ReferenceEquals(_selectedTab, value))
                {
                    return;
                }

                // The old tab is deactivated before the new one is activated. The field is set
                // before the tab control's selection, so the SelectionChanged that this triggers
                // re-enters with the same tab and returns at the reference check above.
                _selectedTab?.Deactivate();
                _selectedTab = value;
                _tabControl.SelectedItem = value;
                _selectedTab?.Activate();
                OnPropertyChanged("SelectedTab");
            }
        }

        /// <summary>The device the sub tabs show; each sub tab gets it.</summary>
        public LinkDeviceViewModel SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                // There is no equality check here: setting the same device again still pushes it
                // to every sub tab and raises the change.
                _selectedDevice = value;
                foreach (var tab in SubTabs)
                {
                    tab.SelectedDevice = value;
                }

                OnPropertyChanged("SelectedDevice");
            }
        }

        public void AddTab(SubTab tab)
        {
            if (tab == null)
            {
                throw new ArgumentNullException("tab");
            }

            tab.Owner = this;
            SubTabs.Add(tab);
            // A tab added later gets the device already chosen; with none chosen, it keeps its
            // own.
            if (_selectedDevice != null)
            {
                tab.SelectedDevice = _selectedDevice;
            }
        }

        /// <summary>Selects the sub tab of that id; false when there is none.</summary>
        public bool SelectTab(string id)
        {
            // Ids are compared with ==, so the match is exact and case-sensitive; with duplicate
            // ids the first tab wins, and a tab without Info never matches a non-null id.
            var tab = SubTabs.FirstOrDefault(t => t.Info?.Id == id);
            if (tab == null)
            {
                return false;
            }

            SelectedTab = tab;
            return true;
        }

        public void SaveTabs()
        {
            foreach (var tab in SubTabs)
            {
                tab.Save();
            }
        }

        public void ReloadTabs()
        {
            foreach (var tab in SubTabs)
            {
                tab.Reload();
            }
        }

        public virtual void Dispose()
        {
            foreach (var tab in SubTabs)
            {
                tab.Dispose();
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
