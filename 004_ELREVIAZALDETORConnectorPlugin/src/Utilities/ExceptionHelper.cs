/*
 * Turns gateway and communication failures into exceptions and user-facing text.
 * CheckAndThrowException maps the result code of a gateway response to a specific exception type.
 * It prefers the server's own error message and falls back to a localized resource text when that
 * message is blank. FormatException goes the other way and reduces a caught exception to a message
 * string, with ZALDETOR exceptions and cancellations getting their own text.
 */
using System;
using System.Linq;
using _3S.ElreVia.Core.Online;
using GwClient = _3S.ElreVia.Core.Online.GwClient;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
#pragma warning disable RCS1263
    /// <summary>
    /// Gateway exception that keeps the numeric result code alongside the message.
    /// </summary>
    public class OnlineManager2GatewayException: GWException
    {
        public RtsResult RtsResult { get; }

        public OnlineManager2GatewayException(string message, RtsResult result = RtsResult.Rts_UnspecificFailure) : base(message)
        {
            RtsResult = result;
        }
        /// <summary>
        /// Converts the client error code to RtsResult by a plain numeric cast.
        /// </summary>
        public OnlineManager2GatewayException(string message, GwClient.ERROR result) : this(message, (RtsResult) result )
        {
        }

    }
#pragma warning restore RCS1263

	public static class ExceptionHelper
    {
        /// <summary>
        /// Checks run in this order: a ZALDETOR exception, direct or as the sole inner one; a
        /// user-canceled exception, direct or as InnerException; the joined messages of an
        /// AggregateException; and last, the full ToString output with stack trace.
        /// </summary>
        internal static string FormatException(Exception ex)
        {
            var aggregateException = ex as AggregateException;
            // A ZALDETORException is used directly, or when it is the only inner exception of an
            // AggregateException. If there are several inner exceptions, the message list below is
            // used instead.
            var zaldetorEx = ex as ZALDETORException ?? (aggregateException != null && aggregateException.InnerExceptions.Count == 1
                ? aggregateException.InnerExceptions[0] as ZALDETORException
                : null);
            if (zaldetorEx != null)
                return zaldetorEx.FormattedMessage;

            // Only one level of InnerException is examined.
            var exUserCanceled = ex as ZALDETORUserCanceledException ?? ex.InnerException as ZALDETORUserCanceledException;
            if (exUserCanceled != null)
                return exUserCanceled.Message;

            // Each inner message goes on its own line, so an aggregate with two inner errors gives
            // two lines.
            if (aggregateException != null)
                return string.Join(Environment.NewLine, aggregateException.InnerExceptions.Select(e => e.Message));

            return ex.ToString();
        }

        internal static void CheckAndThrowException(this AbstractAnyResponse response)
        {
            // Blank or whitespace-only server messages become null, so the ?? fallbacks below pick
            // the resource text instead.
            String msg = (String.IsNullOrWhiteSpace(response.ErrorMessage)
                ? null: response.ErrorMessage);
            // Success returns silently and every other code throws, so a call that returns means
            // the response succeeded.
            switch (response.RtsResult)
            {
                case RtsResult.Rts_Success:
                    return;

                case RtsResult.Rts_Unknown_Device:            // 456 - Only relevant for ONLINE command "BrowseSubDevices".
                    throw new GWNotConnectedException(Resources.ErrEdgeGatewayNotConnectedToTheServer);
                case RtsResult.Rts_NoAccess:
                    throw new OnlineManager2GatewayException(
                        string.Format(Resources.ErrMissingPermission, msg),response.RtsResult);
                // These device-unreachable codes all collapse into one not-connected exception,
                // whose text ignores the server message.
                case RtsResult.Rts_NoResponse:                  // 385 - Device is not responding.
                case RtsResult.Rts_NotAvailable:                // 386 - The device is not connected to the gateway.
                case RtsResult.Rts_AnswerMissing:               // 392 - No answer from device/gateway.
                case RtsResult.Rts_DeviceLocked:                // 418 - The device password is invalid or missing.
                case RtsResult.Rts_Gateway_NotConnected:        // 417 - The gateway is not connected to the device.
                case RtsResult.Rts_Locked:                      // 424 - Report memory lock in an other application.
                case RtsResult.Rts_ConnectionNotAvailableRedis: // 2567 - MDM connection does not exist
                    throw new DeviceNotConnectedException(RemoteGateway.Utils.GetCustomNotConnectedText());

                case RtsResult.Rts_NoChannelsAvailable: // 391 - No more router channels.
                    throw new DeviceNoMoreChannelsException(msg ?? Resources.ErrNumChannels);

                case RtsResult.Rts_ErrNet_Failed:
                    throw new OnlineManager2GatewayException(msg ?? Resources.ErrNetFailed, response.RtsResult);

                case RtsResult.Rts_ErrNet_MsgSize:
                    throw new OnlineManager2GatewayException(msg ?? Resources.ErrNetMsgSize, response.RtsResult);

                case RtsResult.Rts_ErrNet_NoRoute:
                    throw new OnlineManager2GatewayException(msg ??
                                                  Resources.ErrNetNoRoute, response.RtsResult);

                case RtsResult.Rts_ErrNet_Connect: // 257
                    // A connect failure is reported as gateway-not-connected rather than as the
                    // result-carrying gateway exception used for the other network codes.
                    throw new GWNotConnectedException(msg
                                                      ?? Resources.CouldNotConnectToEdgeGatewayServiceUnavailableErrorMessage);

                case RtsResult.Rts_ErrNet_Invalid_Pkg:
                    throw new OnlineManager2GatewayException(msg ?? Resources.ErrNetInvalidPkg, response.RtsResult);
                
                case RtsResult.Rts_ErrNet_Timeout:
                    throw new OnlineManager2GatewayException(msg ?? Resources.ErrNetTimeout, response.RtsResult);

                case RtsResult.Rts_ErrCom_ProtocolID:
                    throw new OnlineManager2GatewayException(msg ?? Resources.ErrNetProtocolID, response.RtsResult);
                
                case RtsResult.Rts_Errcom_ChecksumError:
                case RtsResult.Rts_ErrCom_Aborted:
                    // Checksum errors and aborts share one terminated-connection exception and
                    // fallback text.
                    throw new DeviceConnectionTerminatedException(msg
                                   ?? Resources.ErrConnectionClosedChecksum);

                case RtsResult.Rts_Errcom_Session_Closed:
                    throw new DeviceConnectionTerminatedException(msg
                                   ?? Resources.ErrConnectionClosedInvalidSession);

                case RtsResult.Rts_ErrCom_TLS_CertificateAllowsNoSigning:
                case RtsResult.Rts_ErrCom_TLS_CertificateAllowsNoKeyEncipherment:
                case RtsResult.Rts_ErrCom_TLS_UnsupportedCertificatePublicKey:
                case RtsResult.Rts_ErrCom_TLS_CompressionNowAllowed:
                case RtsResult.Rts_ErrCom_TLS_MacComputationFailed:
                case RtsResult.Rts_ErrCom_TLS_RecordLayerVersionMismatch:
                case RtsResult.Rts_ErrCom_TLS_SignatureError:
                case RtsResult.Rts_ErrCom_TLS_SignatureBufferol:
                    // The server message or resource text is used as a format string, and its
                    // placeholder receives the name of the code in the client error enum.
                    throw new _3S.ElreVia.Core.Security.TlsCommunicationException(
                    string.Format(msg
                                  ?? Resources.ErrTls_GeneralError,
                        Enum.GetName(typeof(GwClient.ERROR), (GwClient.ERROR) response.RtsResult)));

                case RtsResult.Rts_TooOldForMaintenanceApi:
                    // The server message is appended directly after the resource text; a null
                    // message adds nothing.
                    throw new Services.ZALDETORDeviceNotSupportedException(Resources.EdgeGatewayTooOldForRemoteConnectionsErrorMessage+ msg);
 
                default:
                    // Without a server message, a code defined in RtsResult is shown by its name
                    // and any other value by its integer.
                    msg = msg ?? (Enum.IsDefined(typeof(RtsResult), response.RtsResult) ?
                               String.Format(Resources.ErrCommunicationErrorByName, response.RtsResult)
                               : String.Format(Resources.ErrCommunicationErrorByNumber, (int)response.RtsResult));
                    throw new OnlineManager2GatewayException(msg, response.RtsResult);
            }
        }
    }
}
