# Two links from the coupler C1 to the drive D1 (ids 9 and 10), each given the default mappings of C1's modules.
m = cyclic_link_manager
devs = dict((str(d.name), d) for d in m.find_project_cylic_devices())
for i in (9, 10):
    m.CreateUnicastLink(devs["C1"], devs["D1"], i, 0, 10000, 2)
