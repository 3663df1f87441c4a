# Arguments: the coupler device. Asks each startup-parameter provider of the plug-in cache for the parameters of the coupler's connector.
import sys
import clr
clr.AddReference("_3S.ElreVia")
clr.AddReference("FenveZa.OfflineCyclicData.Common")
from _3S.ElreVia.Core import SystemInstances
from _3S.ElreVia.Core.Components import ComponentManager
from _3S.ElreVia.DeviceObject import IDeviceObject
from FenveZa.OfflineCyclicData.StartupParameters import IStartupParameterProvider
project = SystemInstances.Engine.Projects.PrimaryProject
mgr = SystemInstances.ObjectMgr
device = None
for guid in mgr.GetAllObjects(project.Handle):
    meta = mgr.GetObjectToRead(project.Handle, guid)
    if meta.Name == sys.argv[1]:
        device = meta.Object
connector = list(device.Connectors)[0]
for guid in ComponentManager.Singleton.PlugInCache.GetTypesFast(clr.GetClrType(IStartupParameterProvider).FullName, None):
    provider = ComponentManager.Singleton.CreateInstance(guid)
    parameters = provider.GetParameters(connector)
    print("%s (ids from %d): %d" % (provider.ParameterSection, provider.FirstId, parameters.Count))
    for p in parameters.Keys:
        print("  %d %s: %s 0x%X/%d = %s" % (p.Order, p.Title, p.DataType, p.Index, p.SubIndex, p.Value.AsString if p.Value is not None else None))
