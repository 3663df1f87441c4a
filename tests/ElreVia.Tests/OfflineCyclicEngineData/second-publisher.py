# A mistake the project validation finds: D3 publishes link id 5 as well as D1.
m = cyclic_link_manager
d3 = [d for d in m.find_project_cylic_devices() if str(d.name) == "D3"][0]
print(m.CreatePublisher(d3, 5, 1, 1000, 2).name)
