/*
 * Lists the device descriptions in a collection that can be inserted under a given parent, by
 * matching their connector interfaces against the interfaces the parent accepts for argument 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Extensions
{
    public static class DeviceCollectionExtension
    {
        public static List<_3S.ElreVia.DeviceObject.IDeviceDescription> GetMatchingChildDeviceDescriptions(this _3S.ElreVia.DeviceObject.IDeviceCollection repo, _3S.ElreVia.DeviceObject.IDeviceObject parentDevice)
        {
            List<_3S.ElreVia.DeviceObject.IDeviceDescription> lChildDescriptions = new List<_3S.ElreVia.DeviceObject.IDeviceDescription>();
            string[] stAllowedInterfaces = parentDevice.GetPossibleInterfacesForInsert(0);
            if (stAllowedInterfaces?.Any() == true)
            {
                // A description qualifies when any of its connectors has an allowed Interface or,
                // for IConnector7 connectors, shares any additional interface with the allowed
                // list; a null or empty allowed list skips the scan and returns an empty list.
                lChildDescriptions.AddRange(repo.Cast<_3S.ElreVia.DeviceObject.IDeviceDescription>().Where(devdesc => devdesc.Connectors.Cast<_3S.ElreVia.DeviceObject.IConnector>().Any(con =>
                  {
                      if (!stAllowedInterfaces.Contains(con.Interface))
                      {
                          var con7 = con as _3S.ElreVia.DeviceObject.IConnector7;
                          if (!(con is _3S.ElreVia.DeviceObject.IConnector7))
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
