#region using

using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Comms.Discovery;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace FenveZa.MachineControlStudio.NetworkScanner.Data
{
    /// <summary>
    /// Implementation of the IDeviceDataProvider.
    /// </summary>
    class DeviceDataProvider : IDeviceDataProvider
    {
        #region Public Methods

        /// <summary>
        /// Returns the slot count.
        /// </summary>
        /// <param name="productId">The product category id of the type to be detected.</param>
        /// <param name="derivativeId">The drive family type of the drive to be detected.</param>
        /// <returns>Returns the slot count of the drive.</returns>
        public int? GetDriveSlotCount(int productId, int derivativeId)
        {
            // Returns null, which the summary above describes as "not relevant".
            return null;
        }

        /// <summary>
        /// Tries to get the drive name of the product.
        /// </summary>
        /// <param name="productId">The product category id of the type to be detected.</param>
        /// <param name="derivativeId">The drive family type of the drive to be detected.</param>
        /// <returns>The name of the drive type.</returns>
        public string GetDriveTypeName(int productId, int derivativeId)
        {
            // Collects matches whose hardware revision is above 1 as fallbacks; a match with no
            // revision or revision 1 or less is returned at once.
            List<Tuple<CTDeviceIdentification, string>> ids = new List<Tuple<CTDeviceIdentification, string>>();

            // iterate over  hal the devices known...
            foreach (var devicekv in DeviceHelper.FenveZaDrives)
            {
                CTDeviceIdentification id = DeviceHelper.DeviceInterpreter.GetCTDeviceIdentifcationInfo(devicekv.Value.DeviceInfo);
                if (id != null)
                {
                    if (id.ProductId == productId && id.DerivativeId == derivativeId)
                    {
                        if (id.HardwareRevision != null)
                        {
                            if (id.HardwareRevision > 1)
                            {
                                ids.Add(new Tuple<CTDeviceIdentification, string>(id, devicekv.Value.DeviceInfo.Name));
                                continue;
                            }
                        }

                        // The first plain match wins, even if revision-specific matches were
                        // collected before it.
                        return devicekv.Value.DeviceInfo.Name;
                    }
                }
            }

            if (ids.Count > 0)
            {
                // With only higher-revision matches, the first one is used, with its hardware
                // suffix stripped. Example: "Drive X HW V2" becomes "Drive X".
                string name = ids.First().Item2;

                // Strip the extra information so we give a uniform name similar to other devices...
                const string hwpostfix = " HW V";
                try
                {
                    var i = name.IndexOf(hwpostfix);
                    // A suffix at index 0 is not stripped, so the name never becomes empty.
                    if (i > 0)
                        name = name.Substring(0, i);
                }
                catch
                {
                }
                return name;
            }

            // An empty string means no known drive matched productId and derivativeId.
            return string.Empty;
        }

        /// <summary>
        /// Returns the slot identifier.
        /// </summary>
        /// <param name="productId">The product category id of the type to be detected.</param>
        /// <param name="derivativeId">The drive family type of the drive to be detected.</param>
        /// <returns>If the input value is an option then a value between 1 and 3 for A, B or C respectively, otherwise -1 if no slot type exists or null if this method is not relevant.</returns>
        public int? GetInternalSlotId(int productId, int derivativeId)
        {
            // Returns null, which the summary above describes as "not relevant".
            return null;
        }

        /// <summary>
        /// Gets the option type name for a programmable module.
        /// </summary>
        /// <param name="slotid">The user options slot identifier of the option, 1-4, being retrieved.</param>
        /// <param name="optionId">The product category identifier of the type to be detected.</param>
        /// <returns>The name of the option.</returns>
        public string GetOptionTypeName(int slotid, int optionId)
        {
            // iterate over  hal the devices known...
            foreach (var devicekv in DeviceHelper.FenveZaProgrammableModules)
            {
                // slotid is not used; the first module whose OptionId matches gives the name.
                CTDeviceIdentification id = DeviceHelper.DeviceInterpreter.GetCTDeviceIdentifcationInfo(devicekv.Value.DeviceInfo);
                if (id != null)
                {
                    if (id.OptionId == optionId)
                    {
                        return devicekv.Value.DeviceInfo.Name;
                    }
                }
            }

            // An empty string means no programmable module matched optionId.
            return string.Empty;
        }

        #endregion Public Methods
    }
}
