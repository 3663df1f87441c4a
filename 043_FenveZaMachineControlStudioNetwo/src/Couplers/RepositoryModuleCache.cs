using _3S.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.MachineControlStudio.NetworkScanner.Couplers
{
    /// <summary>
    /// A Module list cache that will retrieve its initial state from the <see cref="IDeviceRepository"/>.
    /// </summary>
    public class RepositoryModuleCache : Dictionary<string, IDeviceDescription>, IRepositoryModuleCache
    {
        /// <summary>
        /// Gets the category.
        /// </summary>
        public int Category { get; private set; }

        /// <summary>
        /// Gets the module type.
        /// </summary>
        public int ModuleType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryModuleCache"/> class.
        /// This object uses the system <see cref="IDeviceRepository"/>.
        /// </summary>
        public RepositoryModuleCache(int category, int moduletype)
        {
            // Keeps, per id, only the highest-version description of the given type that lists
            // this category.
            this.Category = category;
            this.ModuleType = moduletype;

            foreach (IDeviceDescription deviceDescription in _3S.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>().GetAllDevices())
            {
                if (deviceDescription.DeviceIdentification.Type != ModuleType)
                    continue;

                if (deviceDescription.DeviceInfo is IDeviceInfo4 info4 && info4.Categories.Contains(this.Category))
                {
                    // Version.Parse throws on a malformed version string, so one bad entry stops
                    // the whole cache build.
                    var ver = Version.Parse(deviceDescription.DeviceIdentification.Version);
                    var id = deviceDescription.DeviceIdentification.Id;

                    if (ContainsKey(id))
                    {
                        // If two entries have the same version, the one seen first is kept.
                        if (Version.Parse(this[id].DeviceIdentification.Version) < ver)
                            Remove(id);
                        else
                            continue;
                    }

                    Add(id, deviceDescription);
                }
            }
        }

        /// <summary>
        /// Finds a module by its Id.
        /// </summary>
        /// <param name="module">The module Id.</param>
        /// <returns>A <see cref="IDeviceDescription"/>, else NULL.</returns>
        public IDeviceDescription FindByModuleId(uint module)
        {
            // Compares against the connector's ModuleType using Category, not the ModuleType
            // property.
            foreach (var dd in this.Values)
                foreach (IConnector con in dd.Connectors)
                    if (con.ModuleType == this.Category)
                    {
                        var hosts = con.HostParameterSet;
                        if (hosts != null)
                        {
                            // Host parameter 1000 holds the module id as hex, with or without a
                            // leading "0x". Example: "0x1A" and "1A" both give 26.
                            var param = hosts.GetParameter(1000);
                            if (param != null)
                            {
                                if (uint.TryParse(param.Value.StartsWith("0x") ? param.Value.Substring(2) : param.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out var val))
                                    if (val == module)
                                        return dd;
                            }
                        }
                    }
            // Null means no cached description carries this module id.
            return null;
        }
    }
}
