# Links between the RT Ethernet drives D1, D2 and D3 through the cyclic-link script driver (051):
# a synchronous link 5 from D1 to D2, a cyclic link 7 from D2 to D1 and D3; a second publisher of
# link 5 on D1 is refused.
m = cyclic_link_manager
devs = dict((str(d.name), d) for d in m.find_project_cylic_devices())
for d in devs.values():
    d.SetRTEthernetAddress()
m.CreateUnicastLink(devs["D1"], devs["D2"], 5, 1, 1000, 3)
m.CreateMulticastLink(devs["D2"], [devs["D1"], devs["D3"]], 7, 0, 10000, 2)
try:
    m.CreatePublisher(devs["D1"], 5, 1, 1000, 3)
except Exception as e:
    print("refused: %s" % e)
for l in m.find_project_cyclic_links():
    print("%s %s" % (l.name, [str(x.name) + " " + x.type + " M" + str(x.menu) + "." + str(x.parameter) for x in l.mappings if x.type != "Empty"]))
