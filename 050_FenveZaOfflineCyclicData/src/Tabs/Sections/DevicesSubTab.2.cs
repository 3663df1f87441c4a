using System.Collections.ObjectModel;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Tabs.Sections;

public partial class DevicesSubTab
{
    /// <summary>
    ///     The drives the tab lists (those with a fitted Ethernet or option modules), built on first activation
    /// </summary>
    public ObservableCollection<TopLevelDeviceViewModel> FilteredDevices { get; } = new ObservableCollection<TopLevelDeviceViewModel>();
}
