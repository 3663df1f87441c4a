# Each I/O coupler's modules scanned through the script driver, the coupler populated with them;
# then the modules each coupler has.
m = cyclic_link_manager
for d in [d for d in m.find_project_cylic_devices() if d.IsCoupler]:
    print("%s scanned: %s" % (d.name, [list(x) for x in d.ScanForModulesSync(5, True)]))
for d in [d for d in m.find_project_cylic_devices() if d.IsCoupler]:
    print("%s modules: %s" % (d.name, [(str(x.Name), list(x.Type), x.Channels) for x in d.GetCurrentIoModules()]))
