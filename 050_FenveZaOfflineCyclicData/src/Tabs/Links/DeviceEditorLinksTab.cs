using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Tabs.Links
{
    /// <summary>
    /// The "RT Ethernet" editor's tab of the device's links: the list of its links, one selected;
    /// read-only while monitoring runs.
    /// </summary>
    public class DeviceEditorLinksTab : SubTab
    {
        private readonly ListBox _links = new ListBox { DisplayMemberPath = "DisplayName" };

        public DeviceEditorLinksTab()
            : base(TabContext.Editor)
        {
            Info = new TabInfo("TAB_DeviceEditor_Links", "Links", "The links the device publishes and subscribes to.");
            _links.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Links"));
            Content = _links;
        }

        public bool ReadOnly
        {
            get { return !_links.IsEnabled; }
            set { _links.IsEnabled = !value; }
        }

        public CyclicLinkViewModel SelectedLink => _links.SelectedItem as CyclicLinkViewModel;

        /// <summary>Selects the link of that object guid among the device's links.</summary>
        public void SelectLink(Guid linkGuid)
        {
            _links.SelectedItem = SelectedDevice?.Links.FirstOrDefault(l => l.MetaObject != null && l.MetaObject.ObjectGuid == linkGuid);
        }

        protected override void OnSelectedDeviceChanged()
        {
            _links.DataContext = SelectedDevice;
        }
    }
}
