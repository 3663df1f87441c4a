/*
 * System UI service for edge-gateway setup. It opens and closes the configure view through its
 * factory GUID, and turns exceptions into a message-list entry plus an error dialog with a details
 * link. Once all system instances are available, it subscribes to the gateway-restart event. For
 * that event it keeps prompting the user until the device reports the edge scenario.
 */
using System;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using _3S.ElreVia.Core.Components;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	[SystemInterface("ELREVIA.ZALDETOR.Connector.Plugin.Services.ICASEdgeGatewayServiceUI")]
	[TypeGuid("{B634DCD0-C86B-4453-A17C-8780A523E7FF}")]
	class ZALDETOREdgeGatewayServiceUI : ICASEdgeGatewayServiceUI, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Read once from the factory's TypeGuid attribute, so opening and closing both address
		/// views of the same factory.
		/// </summary>
		private static readonly Guid FactoryGuid = TypeGuidAttribute.FromType(typeof(ConfigureEdgeGatewayViewFactory)).Guid;

		public void OpenConfigureEdgeGatewayView()
		{
			APEnvironment.Engine.Frame.OpenView(FactoryGuid, null);
		}

		public void CloseConfigureEdgeGatewayView()
		{
			// Closes every open view created by that factory, not just one.
			foreach (var view in APEnvironment.Engine.Frame.GetViews(FactoryGuid))
				APEnvironment.Engine.Frame.CloseView(view);
		}

        /// <summary>
        /// Builds the text from an optional prefix plus a type-specific part, and picks a message
        /// key unless the caller passed one. It then shows the text as both a list entry and an
        /// error dialog. Cancellations return early with only a list entry.
        /// </summary>
        public void HandleException(Exception ex, string messagePrefix = null, string messageKey = null, params object[] arguments)
        {
            if (ex == null)
            {
                throw new ArgumentNullException(nameof(ex));
            }

            // A faulted task wraps its failure in an AggregateException; with exactly one inner
            // exception that inner one is classified instead. With two or more, the aggregate
            // itself falls to the default case.
            if (ex is AggregateException aggregate && ex.InnerException != null && aggregate.InnerExceptions.Count == 1)
            {
                ex = ex.InnerException;
            }

            // Without caller arguments, the exception itself becomes the sole format argument for
            // the message key.
            if (arguments == null || arguments.Length == 0)
            {
                arguments = new object[]{ex};
            }

            var sb = new StringBuilder();
            // The trimmed prefix goes on its own line above the type-specific text.
            if (!string.IsNullOrWhiteSpace(messagePrefix))
            {
                sb.AppendLine(messagePrefix.Trim());
            }

            switch (ex)
            {
                // Cancellation is not an error: no dialog and no key, only a plain list entry.
                case ZALDETORUserCanceledException _:
                case CancelledByUserException _:
                    sb.Append(Resources.ConnectEdge_Error_CanceledByUser);
                    ZALDETORMessage.CreateAndAddMessage(sb.ToString());
                    return;

                // For these types the text comes from resources. A caller-supplied messageKey is
                // kept, and only a missing one is set to the fixed key for the type.
                case ZALDETORCertifiacteNotFoundException _:
                    sb.Append(Resources.ConnectEdge_Error_ZALDETORCertificateNotFound);
                    if (messageKey == null)
                    {
                        messageKey = "ConnectToEdge_Error_ZALDETORCertificateNotFound";
                    }

                    break;

                case ZALDETORConnectToEdgeGatewayException _:
                    sb.Append(Resources.ConnectEdge_Error_ConnectToEdgeGateway);
                    if (messageKey == null)
                    {
                        messageKey = "ConnectEdge_Error_ConnectToEdgeGateway";
                    }

                    break;

                case ZALDETOREdgeGetThumbprintException _:
                    sb.Append(Resources.ConnectEdge_Error_EdgeGetThumbprint);
                    if (messageKey == null)
                    {
                        messageKey = "ConnectEdge_Error_EdgeGetThumbprint";
                    }

                    break;

                case ZALDETORWriteConfigToEdgeException _:
                    sb.Append(Resources.ConnectEdge_Error_WriteConfigToEdge);
                    if (messageKey == null)
                    {
                        messageKey = "ConnectEdge_Error_WriteConfigToEdge";
                    }

                    break;
                
                // From here on the exception's own Message is shown rather than a resource text.
                case UnauthorizedAccessException _:
                    sb.Append(ex.Message);
                    if (messageKey == null)
                    {
                        messageKey = "ConnectEdge_Error_Unauthorized";
                    }

                    break;
                
                case ZALDETORDeviceNotConfigurableException _:
                    sb.Append(ex.Message);
                    if (messageKey == null)
                    {
                        messageKey = "ConnectEdge_Error_NotConfigurable";
                    }

                    break;            
                
                case ZALDETORDeviceNotSupportedException _:
                    sb.Append(ex.Message);
                    if (messageKey == null)
                    {
                        messageKey = "ConnectEdge_Error_DeviceNotSupported";
                    }

                    break;

                case TimeoutException _:
                    sb.Append(ex.Message);
                    if (messageKey == null)
                    {
                        messageKey = "ConnectEdge_Error_Timeout";
                    }

                    break;

                // Must stay after the specific ZALDETOR exception cases: they derive from ZALDETORException
                // and would otherwise be caught here with the generic message.
                case ZALDETORException zaldetorException:
                    // Uses the exception's FormattedMessage instead of Message.
                    sb.Append(zaldetorException.FormattedMessage);
                    if (messageKey == null)
                    {
                        messageKey = "ZALDETOR_Error_ZALDETORException";
                    }

                    break;
                
                default:
                    sb.Append(ex.Message);
                    if (messageKey == null)
                    {
                        messageKey = "ConnectEdge_Error_Unexpected";
                    }

                    break;
            }

            // Generic so the same local function fits both the message-list Action signature and
            // EventHandler. It captures ex after unwrapping, so the details shown are of the
            // classified exception.
            void ShowExceptionDetails<TSender>(TSender sender, EventArgs e)
            {
                APEnvironment.MessageService.Information(string.Format(Resources.ConnectToEdge_Error_ExceptionDetails, ex), "ConnectToEdge_Error_ExceptionDetails", ex);
            }

            string message = sb.ToString();
            // The message is written twice: once as an entry in the ZALDETOR message list and once as
            // an error dialog.
            ZALDETORMessage.CreateAndAddMessage(message, null, null, ZALDETORMessage.ColorFor.NormalText, Severity.Information, new Action<ZALDETORMessage, EventArgs>(ShowExceptionDetails<ZALDETORMessage>), EventArgs.Empty);

            // The dialog receives the chosen key and arguments, and its details link shows the
            // same exception text as the list entry.
            APEnvironment.MessageService.ErrorWithDetails(message, new EventHandler(ShowExceptionDetails<object>), EventArgs.Empty, messageKey, arguments);
        }
		/// <summary>
		/// Hooks the restart handler only once the framework signals that all system instances are
		/// available.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.EdgeGatewayService.GatewayRestartRequired += EdgeGatewayService_GatewayRestartRequired;
		}

		/// <summary>
		/// Loops while the device lacks the edge scenario. OK re-checks, and any other answer
		/// throws ZALDETORUserCanceledException out of the event handler to whoever raised the
		/// event. If the scenario is already present, no prompt appears.
		/// </summary>
		private void EdgeGatewayService_GatewayRestartRequired(object sender, GatewayRestartRequiredEventArgs e)
		{
			while (!APEnvironment.EdgeGatewayService.HasCmpEdgeScenario(e.Device))
			{
				if (APEnvironment.MessageService.Prompt(
					Resources.RestartTheGatewayManuallyThenClickOK, 
					PromptChoice.OKCancel, 
					PromptResult.OK,
					"restart_gw_manually") != PromptResult.OK)
				{
					throw new ZALDETORUserCanceledException(Resources.CanceledReconnectTheEdgeGateway);
				}
			}
		}
	}
}
