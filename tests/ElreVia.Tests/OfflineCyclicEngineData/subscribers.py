# D3 subscribes to D1's link 5 through the script driver (a second subscription is refused), then all
# of D3's links are removed; last, the link configuration is downloaded. Written to the file given, else printed.
import sys
out = open(sys.argv[1], "w") if len(sys.argv) > 1 else sys.stdout
m = cyclic_link_manager
devs = dict((str(d.name), d) for d in m.find_project_cylic_devices())
pub = [l for l in m.find_project_cyclic_links() if str(l.name) == "Publish_Sync_ID5"][0]
m.CreateSubscriber(devs["D3"], pub)
out.write("D3 links: %s\n" % sorted(str(l.name) for l in devs["D3"].links))
try:
    m.CreateSubscriber(devs["D3"], pub)
except Exception as e:
    out.write("refused: %s\n" % e)
m.RemoveDeviceLinks(devs["D3"])
out.write("D3 links after removing: %d\n" % devs["D3"].LinksCount)
out.write(m.DownloadLinkConfiguration(True).splitlines()[0] + "\n")
if out is not sys.stdout:
    out.close()
