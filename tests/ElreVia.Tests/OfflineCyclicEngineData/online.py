# The links a drive reports online (after its SML file ran) through the script driver: D1's link
# list and the mappings of its published link 5, and the monitor of that link; D3 is not on the
# network, so its request gets no answer.
import clr
clr.AddReference("FenveZa.OfflineCyclicData.Common")
from System import TimeSpan
from System.Threading import Thread
from FenveZa.OfflineCyclicData import CyclicSysInstances
from FenveZa.OfflineCyclicData.Links import LinkDirection
from FenveZa.OfflineCyclicData.Monitoring import IDeviceMonitor
m = cyclic_link_manager
devs = dict((str(d.name), d) for d in m.find_project_cylic_devices())
links = devs["D1"].OnlineLinkInfo.GetOnlineInfo(1, None, None)
print("D1 online: rx %d tx %d ok %s" % (links.RxLinks, links.TxLinks, links.ResponseOk))
mappings = devs["D1"].OnlineLinkInfo.GetOnlineInfo(2, 5, True)
print("D1 link 5 mappings: %d ok %s" % (mappings.Mappings, mappings.ResponseOk))
devs["D3"].OnlineLinkInfo.InfoTimeout = 500
print("D3 online: ok %s" % devs["D3"].OnlineLinkInfo.GetOnlineInfo(1, None, None).ResponseOk)
manager = CyclicSysInstances.MonitorManager
device = manager.RequestMonitor[IDeviceMonitor](devs["D1"].GetLinkDevice().MetaObject)
link = device.GetLinkMonitor(5, LinkDirection.Publish)
link.TransportAddress.IsVisible = True
manager.StartMonitoring(TimeSpan.FromMilliseconds(100))
Thread.Sleep(1000)
manager.StopMonitoring()
print("D1 link 5 monitor: %s, transport address %s" % (link.CommsState, link.TransportAddress.Value))
manager.ReleaseMonitor(device.ProjectDevice.MetaObject, device)
