# The script driver's link monitor: monitors for every link device and link, polled, then released.
import clr
clr.AddReference("FenveZa.OfflineCyclicData.Common")
from System import TimeSpan
from FenveZa.OfflineCyclicData import CyclicSysInstances
ScriptLinkMonitor.CreateMonitors()
print("monitoring %s" % CyclicSysInstances.MonitorManager.StartMonitoring(TimeSpan.FromMilliseconds(100)))
CyclicSysInstances.MonitorManager.StopMonitoring()
ScriptLinkMonitor.ReleaseMonitors()
print("monitors released")
