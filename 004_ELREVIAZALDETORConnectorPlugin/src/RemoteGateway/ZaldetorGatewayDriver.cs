/*
 * Describes a remote gateway driver by five connection parameters and turns a stored parameter set
 * into the WebSocket address of one gateway on the server. Each parameter descriptor pairs an id,
 * display text and default with a validator. Parameters lists the descriptors in id order, and
 * both GetParameterDescriptions and CreateParams are built from that list. Tenant and cluster are
 * converted to ASCII host labels before they are checked. CreateUriFromParams joins them into one
 * host name and adds the gateway id as a query value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    public class ZaldetorGatewayDriver : IGatewayDriver2, ICustomClientType
    {
        /// <summary>
        /// SESS_INFO_CLIENT_TYPE_PROG_SYSTEM_VIA_ZALDETOR
        /// </summary>
        internal const uint SESS_INFO_CLIENT_TYPE_PROG_SYSTEM_VIA_ZALDETOR = 3235777701u;

        /// <summary>
        /// Lazy&lt;T&gt; without a factory calls the public parameterless constructor on the first
        /// read of Value, and in its default mode it creates the instance only once across threads.
        /// </summary>
        internal static readonly Lazy<ZaldetorGatewayDriver> LazyInstance = new Lazy<ZaldetorGatewayDriver>();

        internal static readonly Guid DriverGuid = new Guid("{54369A8F-4DA8-4CD1-8E20-4423950E5948}");
        public string Name => Resources.AutomationServerRemoteGatewayName;
        Guid IGatewayDriver.DriverGuid => DriverGuid;

        public int MinPingInterval => 10;
        public int ConnectionTimeoutSeconds => -1;

        /// <summary>
        /// UseStd3AsciiRules limits labels to letters, digits and hyphens, and AllowUnassigned =
        /// false rejects unassigned code points. GetAscii throws ArgumentException for input that
        /// breaks these rules, so the validators below fail the same way.
        /// </summary>
        internal static readonly IdnMapping PunyCoder = new IdnMapping { AllowUnassigned = false, UseStd3AsciiRules = true };

        public IGatewayParamDescription[] GetParameterDescriptions() => Parameters.ToArray();

        IDeviceAddress IGatewayDriver.CreateDeviceAddress() => CreateDeviceAddress();
        IDeviceAddress IGatewayDriver.CreateDeviceAddress(string stAddress) => CreateDeviceAddress(stAddress);

        internal static IDeviceAddress CreateDeviceAddress(string stAddress = null)
        {
            IDeviceAddress deviceAddress = APEnvironment.CreateDeviceAddress();
            if (!string.IsNullOrWhiteSpace(stAddress))
            {
                deviceAddress.SetAddress(stAddress);
            }
            return deviceAddress;
        }

        /// <summary>
        /// Every described id gets its default, so a fresh set holds the sample tenant and cluster,
        /// id 0, "My Gateway" and an empty uplink.
        /// </summary>
        public IGatewayParams CreateParams()
        {
            IGatewayParams parameters = APEnvironment.OnlineMgr.CreateGatewayParams();
            foreach (IGatewayParamDescription desc in Parameters)
            {
                parameters[desc.Id] = desc.Default;
            }

            return parameters;
        }

        private static ParamDesc<TParam> Parameter<TParam>(long id, string name, string description, TParam defaultValue, Func<object, TParam> validator)
            => new ParamDesc<TParam>(id, name, description, defaultValue, validator);

        /// <summary>
        /// The tenant must be exactly one DNS label: "MyTenant" passes, while "a.b" is rejected
        /// because of its dot. Non-ASCII input comes back in its punycode form, and a non-string
        /// fails the cast.
        /// </summary>
        private static string ValidateTenant(object obj)
        {
            string value = PunyCoder.GetAscii((string)obj);
            if (Uri.CheckHostName(value) != UriHostNameType.Dns || value.Contains('.'))
            {
                throw new ArgumentException(Resources.GatewayParameterTenantInvalidMessage, nameof(obj));
            }
            return value;
        }

        /// <summary>
        /// This is the opposite of the tenant rule: the cluster must hold at least one dot, so
        /// "c.d" passes and a lone label "c" is rejected.
        /// </summary>
        private static string ValidateCluster(object obj)
        {
            string value = PunyCoder.GetAscii((string)obj);
            if (Uri.CheckHostName(value) != UriHostNameType.Dns || !value.Contains('.'))
            {
                throw new ArgumentException(Resources.GatewayParameterClusterInvalidMessage, nameof(obj));
            }
            return value;
        }

        /// <summary>
        /// A boxed long is unboxed as it is. Any other IConvertible is converted with the invariant
        /// culture, so int 5 becomes 5L and "42" becomes 42L, while "abc" throws FormatException.
        /// </summary>
        private static long ValidateGatewayId(object obj)
        {
            if (!(obj is long) && obj is IConvertible conv)
            {
                return conv.ToInt64(CultureInfo.InvariantCulture);
            }
            return (long)obj;
        }

        private static string ValidateNodeName(object obj) => (string)obj ?? "";

        internal static readonly ParamDesc<string> ParamServerTenant = Parameter(0, Resources.GatewayParameterTenantName, Resources.GatewayParameterTenantDescription, "MyTenant", ValidateTenant);
        internal static readonly ParamDesc<string> ParamServerCluster = Parameter(1, Resources.GatewayParameterClusterName, Resources.GatewayParameterClusterDescription, "eu.automation-server.com", ValidateCluster);
        internal static readonly ParamDesc<long> ParamGatewayId = Parameter(2, Resources.GatewayParameterGatewayIdName, Resources.GatewayParameterGatewayIdDescription, 0L, ValidateGatewayId);
        internal static readonly ParamDesc<string> ParamNameOnServer = Parameter(3, Resources.GatewayParameterNameOnServerName, Resources.GatewayParameterNameOnServerDescription, "My Gateway", ValidateNodeName);
        internal static readonly ParamDesc<string> ParamUplinkEdgeGateway = Parameter(4, Resources.GatewayParameterUplinkEdgeGatewayName, Resources.GatewayParameterUplinkEdgeGatewayDescription, "", ValidateNodeName);

        /// <summary>
        /// Static fields initialize in text order, so this list must stay below the five
        /// descriptors it references, or it would hold nulls.
        /// </summary>
        internal static readonly IReadOnlyList<IGatewayParamDescription> Parameters = new IGatewayParamDescription[]
        {
            ParamServerTenant,
            ParamServerCluster,
            ParamGatewayId,
            ParamNameOnServer,
            ParamUplinkEdgeGateway,
        };

        public static Uri CreateUriFromParams(IGatewayParams driverParams)
        {
            UriBuilder builder = new UriBuilder
            {
                Scheme = "wss://",
                Host = $"{ParamServerTenant.GetValue(driverParams)}.{ParamServerCluster.GetValue(driverParams)}",
                Path = "/api/ws/gateway",
            };
            var queryToAppend = HttpUtility.ParseQueryString(builder.Query);
            queryToAppend["GatewayId"] = ParamGatewayId.GetValue(driverParams).ToString(CultureInfo.InvariantCulture);
            builder.Query = queryToAppend.ToString();
            return builder.Uri;
        }

        public uint CustomClientType => SESS_INFO_CLIENT_TYPE_PROG_SYSTEM_VIA_ZALDETOR;
    }
}
