# With "own": a link 9 from the coupler C1 to the drive D1 whose first mapping belongs to C1's module
# "Analog slice" (named after it); then the mappings' names that are not the defaults.
import sys
import clr
clr.AddReference("_3S.ElreVia")
from _3S.ElreVia.Core import SystemInstances
m = cyclic_link_manager
if len(sys.argv) > 1 and sys.argv[1] == "own":
    devs = dict((str(d.name), d) for d in m.find_project_cylic_devices())
    link = m.CreateUnicastLink(devs["C1"], devs["D1"], 9, 0, 10000, 2).GetCyclicLink()
    project = SystemInstances.Engine.Projects.PrimaryProject
    mgr = SystemInstances.ObjectMgr
    module = [s for s in [mgr.GetMetaObjectStub(project.Handle, g) for g in mgr.GetAllObjects(project.Handle)] if s.Name == "Analog slice"][0]
    meta = mgr.GetObjectToModify(project.Handle, link.MetaObject.ObjectGuid)
    mapping = list(meta.Object.Mappings)[0]
    mapping.Owner = module.ObjectGuid
    mapping.Name = "Analog slice.Input1"
    mgr.SetObject(meta, True, None)
for l in m.find_project_cyclic_links():
    print("%s mappings: %s" % (l.name, [str(x.name) for x in l.mappings if not str(x.name).startswith("Mapping")]))
