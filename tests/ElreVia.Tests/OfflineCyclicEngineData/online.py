# The links a drive reports online (after its SML file ran) through the script driver: D1's link
# list and the mappings of its link 5; D3 is not on the network, so its request gets no answer.
m = cyclic_link_manager
devs = dict((str(d.name), d) for d in m.find_project_cylic_devices())
links = devs["D1"].OnlineLinkInfo.GetOnlineInfo(1, None, None)
print("D1 online: rx %d tx %d ok %s" % (links.RxLinks, links.TxLinks, links.ResponseOk))
mappings = devs["D1"].OnlineLinkInfo.GetOnlineInfo(2, 5, False)
print("D1 link 5 mappings: %d ok %s" % (mappings.Mappings, mappings.ResponseOk))
devs["D3"].OnlineLinkInfo.InfoTimeout = 500
print("D3 online: ok %s" % devs["D3"].OnlineLinkInfo.GetOnlineInfo(1, None, None).ResponseOk)
