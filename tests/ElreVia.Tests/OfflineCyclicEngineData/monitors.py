# The script driver's link monitor: monitors for every link device and link, polled, then released;
# each device's values as its monitor read them from the module behind the drive (D3 is not on the network).
import clr
clr.AddReference("FenveZa.OfflineCyclicData.Common")
from System import TimeSpan
from System.Threading import Thread
from FenveZa.OfflineCyclicData import CyclicSysInstances
from FenveZa.OfflineCyclicData.Monitoring import IDeviceMonitor
manager = CyclicSysInstances.MonitorManager
ScriptLinkMonitor.CreateMonitors()
monitors = [(str(d.name), manager.RequestMonitor[IDeviceMonitor](d.GetLinkDevice().MetaObject)) for d in cyclic_link_manager.find_project_cylic_devices()]
for name, m in monitors:
    m.NetworkStatus.IsVisible = m.MessagePerSec.IsVisible = m.Operational.IsVisible = True
print("monitoring %s" % manager.StartMonitoring(TimeSpan.FromMilliseconds(100)))
Thread.Sleep(1000)
manager.StopMonitoring()
for name, m in monitors:
    print("%s: %s, network %s, %s messages/s, operational %s (%s)" % (name, m.CommsState, m.NetworkStatus.Value, m.MessagePerSec.Value, m.Operational.Value, m.Operational.Status))
    manager.ReleaseMonitor(m.ProjectDevice.MetaObject, m)
ScriptLinkMonitor.ReleaseMonitors()
print("monitors released")
