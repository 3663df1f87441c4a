namespace FenveZa.OfflineCyclicData.Python.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using FenveZa.OfflineCyclicData.Devices;
    using FenveZa.OfflineCyclicData.Utils;
    using FenveZa.OfflineCyclicData.Python.Links;
    using FenveZa.OfflineCyclicData.Python.Monitoring;
    using FenveZa.OfflineCyclicDataInterfaces.Python.Devices;
    using FenveZa.OfflineCyclicDataInterfaces.Python.Links;
    using FenveZa.OfflineCyclicDataInterfaces.Python.Monitoring;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.ScriptEngine;
    using _3S.ElreVia.Core.Objects;

    /// <summary>
    /// Base class for script access for device
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("bc6e06be-0a98-4148-ae69-72683735ef83")]
    public abstract class ScriptBaseDevice : IScriptDevice
    {
        /// <summary>
        /// The link device
        /// </summary>
        /// <remarks>the wrapped link device</remarks>
        private ILinkDevice _device;

        /// <summary>
        /// the executor
        /// </summary>
        /// <remarks>the executor for this script</remarks>
        private IScriptExecutor4 _executor;

        /// <summary>
        /// The online link info
        /// </summary>
        private IScriptOnlineCyclicLinkInfo _onlineLinkInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptBaseDevice" /> class.
        /// </summary>
        /// <param name="executor">The executor.</param>
        /// <param name="device">The device.</param>
        /// <exception cref="System.Data.NoNullAllowedException">Thrown when the executor is not an IScriptExecutor4.</exception>
        public ScriptBaseDevice(IScriptExecutor executor, ILinkDevice device)
        {
            this._device = device;
            // Only IScriptExecutor4 is accepted. The cast fails fast in the constructor instead of
            // at first use.
            this._executor = executor as IScriptExecutor4;
            if (this._executor == null)
            {
                throw new System.Data.NoNullAllowedException("IScriptExecutor4 is required for the python script engine");
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public object name { get { return this._device.FullDevicePathName; } }

        /// <summary>
        /// Gets the CRC.
        /// </summary>
        /// <value>
        /// The CRC.
        /// </value>
        public object crc { get { return this._device.GenerateDeviceCrc32(); } }

        /// <summary>
        /// Gets the links.
        /// </summary>
        /// <value>
        /// The links.
        /// </value>
        public object links 
        { 
            get
            {
                List<IScriptCyclicLink> links = new List<IScriptCyclicLink>();
                // The wrappers are rebuilt on each read, so links added or removed since the last
                // read show up.
                foreach (FenveZa.OfflineCyclicData.Links.ICyclicLink lin in CyclicLinkHelper.GetLinks(this._device))
                {
                    links.Add(new ScriptCyclicLink(this._executor, lin));
                }

                return links;
            }
        }

        /// <summary>
        /// Gets the links count.
        /// </summary>
        /// <value>The link's count</value>
        public int LinksCount { get { return CyclicLinkHelper.GetLinks(this._device).Count(); } }

        /// <summary>
        /// Gets the online link information.
        /// </summary>
        /// <value>The online link information.</value>
        public object OnlineLinkInfo
        { 
            get 
            {
                // The online info object is created once and then reused for later reads on this
                // device.
                if (this._onlineLinkInfo != null)
                {
                    return this._onlineLinkInfo;
                }

                // The online info is made with a fixed 10000 value and the device's own address.
                this._onlineLinkInfo = new ScriptOnlineCyclicLinkInfo(this._executor, this, 10000, this._device.Address);

                return this._onlineLinkInfo;
            }
        }

        /// <summary>
        /// Gets the link device.
        /// </summary>
        /// <returns>the linkdevice</returns>
        public ILinkDevice GetLinkDevice()
        {
            return this._device;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is coupler.
        /// </summary>
        public virtual bool IsCoupler { get { return false; } }

        /// <summary>
        /// Populates the RtInterfaceAddress if not provided.
        /// </summary>
        public void SetRTEthernetAddress()
        {
            //only when no address has been given
            if (this._device.RtInterfaceAddress == null || this._device.RtInterfaceAddress.Equals(IPAddress.Any))
            {
                // The address is taken from the nearest device object above this link device in
                // the project tree.
                var parentD = ProjectHelper.FindObjectAbove<IDeviceObject>(((IObject)this._device).MetaObject.ObjectGuid);
                //Get IPAddress  
                IDeviceAddress address = parentD?.CommunicationSettings.Address;
                IPAddress ipAddress;
                // An address that does not parse as an IP address leaves RtInterfaceAddress
                // unchanged.
                if (address != null && IPAddress.TryParse(ConvertToBasicIPAddress(address.ToString()), out ipAddress))//assign the address only if its a valid IP address
                {
                    this._device.RtInterfaceAddress = ipAddress;
                }
            }
        }

        /// <summary>
        /// Converting IP Address(Channel number) to Basic IP Address by Removing the Channel number of IPAddress
        /// </summary>
        /// <param name="iDeviceAddressStr">The device address as a string.</param>
        /// <returns>The address without the channel number.</returns>
        private string ConvertToBasicIPAddress(string iDeviceAddressStr)
        {
            // Addresses without a ")" are passed through unchanged.
            if (!iDeviceAddressStr.Contains(")"))
                return iDeviceAddressStr;

            int pos = iDeviceAddressStr.IndexOf(')');
            string stringWithoutEnd = iDeviceAddressStr.Remove(pos, (iDeviceAddressStr.Length - pos));
            stringWithoutEnd = stringWithoutEnd.Trim('(');  //Finally Remove the "(" character from the front of the String
            return stringWithoutEnd;
        }
    }
}
