using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Extensions
{
    public static class DeviceCollectionExtension
    {
        public static List<DeviceObject.IDeviceDescription> GetMatchingChildDeviceDescriptions(this DeviceObject.IDeviceCollection repo, DeviceObject.IDeviceObject parentDevice)
        {
            List<DeviceObject.IDeviceDescription> lChildDescriptions = new List<DeviceObject.IDeviceDescription>();
            // Only interfaces at insert position 0 are used. A null or empty result gives an empty
            // list, never null.
            string[] stAllowedInterfaces = parentDevice.GetPossibleInterfacesForInsert(0);
            if (stAllowedInterfaces?.Any() == true)
            {
                // Matches keep the order in which the repository lists them.
                lChildDescriptions.AddRange(repo.Cast<DeviceObject.IDeviceDescription>().Where(devdesc => devdesc.Connectors.Cast<DeviceObject.IConnector>().Any(con =>
                  {
                      // A connector qualifies by its main interface or, for IConnector7, by any of
                      // its additional interfaces.
                      if (!stAllowedInterfaces.Contains(con.Interface))
                      {
                          var con7 = con as DeviceObject.IConnector7;
                          if (!(con is DeviceObject.IConnector7))
                              return false;
                          return con7.AdditionalInterfaces.Cast<string>().Intersect(stAllowedInterfaces.ToList()).Any();
                      }
                      return true;
                  })));
            }
            return lChildDescriptions;
        }
    }
}
