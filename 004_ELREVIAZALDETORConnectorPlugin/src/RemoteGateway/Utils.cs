/*
 * Turns gateway client error codes into typed exceptions and holds the size constants used to work
 * out how much payload fits in a TLS-framed buffer. ThrowResultException throws on every path,
 * including codes it does not list. Listed codes map to not-connected, no-more-channels, network,
 * terminated-connection or TLS exceptions. GetCustomNotConnectedText supplies the not-connected
 * message and lets the customization environment override the resource text.
 */
using System.Security.Cryptography.X509Certificates;

using Online = _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Security;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    static class Utils
    {
        internal static string GetCustomNotConnectedText()
        {
            var customizedNotConnectedText = Resources.ErrEdgeCouldNotConnectToTheDevice;
            string exceptionTextFromCmp;
            // The override wins only when the environment exists, holds the key, and the value is
            // not blank or whitespace; otherwise the resource text is kept.
            if (APEnvironment.EnvironmentForCustomizationOrNull != null && APEnvironment.EnvironmentForCustomizationOrNull.TryGetValue<string>("OnlineManager", "DeviceNotConnectedExceptionText", out exceptionTextFromCmp) && !string.IsNullOrWhiteSpace(exceptionTextFromCmp))
            {
                customizedNotConnectedText = exceptionTextFromCmp;
            }
            return customizedNotConnectedText;
        }

        /// <summary>
        /// Never returns normally, so callers can place it last on an error path.
        /// </summary>
        internal static void ThrowResultException(Online.GwClient.ERROR errResult)
        {
            switch (errResult)
            {
                case Online.GwClient.ERROR.SAGERR_ROUTER_NOT_CONNECTED:
                    throw new Online.GWNotConnectedException(Resources.ErrGwConnectionClosed);
                case Online.GwClient.ERROR.ADSERR_DEVICE_TARGET:
                case Online.GwClient.ERROR.ADSERR_DEVICE_INVALIDSTATE:
                case Online.GwClient.ERROR.ADSERR_DEVICE_NOTLOADED:
                case Online.GwClient.ERROR.ADSERR_DEVICE_NOTINITIALIZED:
                case Online.GwClient.ERROR.ADSERR_DEVICE_NOTRUNNING:
                case Online.GwClient.ERROR.ADSERR_DEVICE_NOTREADY:
                    throw new Online.DeviceNotConnectedException(GetCustomNotConnectedText());
                case Online.GwClient.ERROR.ADSERR_DEVICE_CLIENTUNKNOWN:
                    throw new Online.DeviceNoMoreChannelsException(Resources.ErrNumChannels);
                case Online.GwClient.ERROR.RTSERR_NONETWORKID:
                    throw new OnlineManager2GatewayException(Resources.ErrNetFailed, errResult);
                case Online.GwClient.ERROR.RTSERR_MSGSIZE:
                    throw new OnlineManager2GatewayException(Resources.ErrNetMsgSize, errResult);
                case Online.GwClient.ERROR.RTSERR_NOROUTE:
                    throw new OnlineManager2GatewayException(Resources.ErrNetNoRoute, errResult);
                case Online.GwClient.ERROR.ADSERR_NONETWORKID:
                    // Unlike the neighbouring cases, this one passes RtsResult.RTSERR_NONETWORKID
                    // instead of errResult, so the exception carries that code.
                    throw new OnlineManager2GatewayException(Resources.ErrNetNotConnected, RtsResult.RTSERR_NONETWORKID);
                case Online.GwClient.ERROR.RTSERR_INVALIDPKG:
                    throw new OnlineManager2GatewayException(Resources.ErrNetInvalidPkg, errResult);
                case Online.GwClient.ERROR.RTSERR_TIMEOUT:
                    throw new OnlineManager2GatewayException(Resources.ErrNetTimeout, errResult);
                case Online.GwClient.ERROR.RTSERR_INVALIDPROTOCOLID:
                    throw new OnlineManager2GatewayException(Resources.ErrNetProtocolID, errResult);
                case Online.GwClient.ERROR.CMPERR_CHECKSUM_ERROR:
                case Online.GwClient.ERROR.SAGERR_WRONG_CHECKSUM:
                    throw new Online.DeviceConnectionTerminatedException(Resources.ErrConnectionClosedChecksum);
                case Online.GwClient.ERROR.SAGERR_WRONG_SESSION:
                    throw new Online.DeviceConnectionTerminatedException(Resources.ErrConnectionClosedInvalidSession);
                case Online.GwClient.ERROR.TLSERR_CERT_INIT:
                case Online.GwClient.ERROR.TLSERR_CERT_VERIFY:
                case Online.GwClient.ERROR.TLSERR_HANDSHAKE:
                case Online.GwClient.ERROR.TLSERR_BACKEND:
                case Online.GwClient.ERROR.TLSERR_OPENSSL:
                case Online.GwClient.ERROR.TLSERR_X509_INIT:
                case Online.GwClient.ERROR.TLSERR_X509_STATUS:
                case Online.GwClient.ERROR.TLSERR_X509_VERIFY:
                    // The message names the specific TLS code, such as TLSERR_HANDSHAKE.
                    throw new TlsCommunicationException(string.Format(Resources.ErrTls_GeneralError, Enum.GetName(typeof(Online.GwClient.ERROR), errResult)));
                default:
                    // A defined code is formatted through the enum, which prints its name; an
                    // undefined value, for example one the enum lacks, is shown as its number.
                    if(Enum.IsDefined(typeof(Online.GwClient.ERROR), (int)errResult))
                    {
                        throw new Online.DeviceConnectionTerminatedException(string.Format(Resources.ErrCommunicationErrorByName, errResult));
                    }
                    else
                    {
                        throw new Online.DeviceConnectionTerminatedException(string.Format(Resources.ErrCommunicationErrorByNumber, (int)errResult));
                    }
            }
        }

        /// <summary>
        /// Subtracted once per buffer, before counting how many full TLS records fit.
        /// </summary>
        public const int CRYPT_HEADER_SIZE = 24;

        /// <summary>
        /// The size of one TLS record; each record also costs up to CMPOPENSSL_MAX_HEADER_SIZE
        /// bytes of overhead, which leaves CMPOPENSSL_MAX_PAYLOAD_SIZE for data.
        /// </summary>
        public const int CMPOPENSSL_MAX_RECORD_SIZE = 16384;
        public const int CMPOPENSSL_MAX_HEADER_SIZE = 344;
        public const int CMPOPENSSL_MAX_PAYLOAD_SIZE = (CMPOPENSSL_MAX_RECORD_SIZE - CMPOPENSSL_MAX_HEADER_SIZE); // 16040
    }
}
