# A cyclic link 5 from the RT Ethernet module of drive A to that of drive B (module-drive.devdesc.xml), each
# module's RT Ethernet address taken from its own communication address.
m = cyclic_link_manager
devs = dict((str(d.name), d) for d in m.find_project_cylic_devices())
for d in devs.values():
    d.SetRTEthernetAddress()
m.CreateUnicastLink(devs["Eth:A"], devs["Eth:B"], 5, 0, 10000, 3)
