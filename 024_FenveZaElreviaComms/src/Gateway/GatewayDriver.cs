/*
 * Describes the CT gateway driver to the online manager: its fixed Guid, display name, minimum
 * ping interval and five parameters with default values. CreateParams gets an empty parameter set
 * from the online manager and fills in each parameter's default, keyed by the id used in its
 * description. GatewayConnection requires a driver of this concrete type.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms.Properties;
using FenveZa.MachineControlStudio.Common.Guids;
using IGatewayParamDescription = _3S.ElreVia.Core.Online.IGatewayParamDescription;

namespace FenveZa.ElreVia.Comms.Gateway
{
    class GatewayDriver : IGatewayDriver2
    {
        private const int MinimumPingInterval = 5;

        /// <summary>
        /// Default values for the parameters; the string ones use "All", and the node search range
        /// defaults to 1 through 4.
        /// </summary>
        private const string DefaultProtocol = "All";
        private const int DefaultNodeSearchStartAddress = 1;
        private const int DefaultNodeSearchEndAddress = 4;
        private const string DefaultBaudRate = "All";
        private const string DefaultComPortNumber = "All";

        // Guid is shared with the application and must not be changed
        public static Guid CTGatewayDriverGuid
        {
            get { return ObjectGuids.Mcs.GatewayDriver; }
        }

        // Store off the name used for the gateway
        public static string CTGatewayName = Resources.GatewayName;

        /// <summary>
        /// Each description's id equals its array index, 0 to 4. CreateParams uses that id as the
        /// key into the parameter set.
        /// </summary>
        private readonly IGatewayParamDescription2[] _paramsDescription = new IGatewayParamDescription2[5];

        internal GatewayDriver()
        {
            _paramsDescription[0] = new GatewayParamDescription(0, Resources.Protocol, String.Empty, ParamType.String, DefaultProtocol);
            _paramsDescription[1] = new GatewayParamDescription(1, Resources.NodeSearchStartAddress, String.Empty, ParamType.Integer, DefaultNodeSearchStartAddress);
            _paramsDescription[2] = new GatewayParamDescription(2, Resources.NodeSearchEndAddress, string.Empty, ParamType.Integer, DefaultNodeSearchEndAddress);
            _paramsDescription[3] = new GatewayParamDescription(3, Resources.ComPort, String.Empty, ParamType.String, DefaultComPortNumber);
            _paramsDescription[4] = new GatewayParamDescription(4, Resources.BaudRate, String.Empty, ParamType.String, DefaultBaudRate);
        }

        /// <summary>
        /// Returns the array instance held by the driver, not a copy.
        /// </summary>
        public IGatewayParamDescription[] GetParameterDescriptions()
        {
            return _paramsDescription;
        }

        #region IGatewayDriver2 Members

        public Guid DriverGuid
        {
            get { return CTGatewayDriverGuid; }
        }

        public IDeviceAddress CreateDeviceAddress()
        {
            return new DeviceAddress();
        }

        public IDeviceAddress CreateDeviceAddress(string address)
        {
            return new DeviceAddress(address);
        }

        public IGatewayParams CreateParams()
        {
            IGatewayParams retVal = SystemInstances.OnlineMgr.CreateGatewayParams();

            // Every parameter starts at its default value, stored under the id set in the
            // constructor.
            foreach (var p in _paramsDescription)
            {
                retVal[p.Id] = p.Default;
            }
            return retVal;
        }

        public string Name
        {
            get { return Resources.GatewayName; }
        }

        public int MinPingInterval
        {
            get { return MinimumPingInterval; }
        }

        /// <summary>
        /// The driver always reports 0 here.
        /// </summary>
        public int ConnectionTimeoutSeconds
        {
            get { return 0; }
        }

        #endregion
    }
}
