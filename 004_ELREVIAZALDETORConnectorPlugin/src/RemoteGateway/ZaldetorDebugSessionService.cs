/*
 * Keeps one ZALDETOR message per gateway URL and PLC id that shows whether a remote debug session
 * is active and whether app sync applies. Gateway notifications and channel-established events are
 * moved to the primary thread. There each handler compares the event with the stored state for its
 * key, removes the old message and adds a rebuilt one that points back at the same state object.
 * Clicking that message asks the user to start or close a session and sends the request over a
 * pooled gateway connection. Before an application download routed through the ZALDETOR gateway
 * driver, a session is requested synchronously. Nothing happens until
 * OnAllSystemInstancesAvailable wires up the handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.Messages;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Online;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    /// <summary>
    /// Plugin service that keeps one status message per gateway and PLC for remote debug sessions,
    /// and starts a session before a download that goes through the ZALDETOR gateway.
    /// </summary>
    [SystemInterface("ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway.ZaldetorDebugSessionService")]
    [TypeGuid("{4C6FAFA3-F4C8-415B-A3AE-48623B362566}")]
    public class ZaldetorDebugSessionService : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Per-key record that is also passed to each message as its details data. Handlers change
        /// this one object in place, so a click on the message reads the values current at click
        /// time, not those from when the message was made.
        /// </summary>
        private class DebugSessionState
        {
            internal readonly Uri GatewayUrl;
            internal readonly long PlcId;
            /// <summary>
            /// Only ProcessChannelEstablishedMessage sets this. The notification handlers and the
            /// dialog read its Response.SyncAppInfos, so until a channel-established event arrives
            /// for the key, app sync counts as off.
            /// </summary>
            internal GatewayChannelEstablishedEventArgs LastEvent;
            /// <summary>
            /// Null means no session is known to be active; a closed notification resets it to
            /// null.
            /// </summary>
            internal DebugSession ActiveSession;
            /// <summary>
            /// Kept so the shown message can be found by reference and removed before a replacement
            /// is added, which keeps one message per key.
            /// </summary>
            internal ZALDETORMessage CurrentMessage;

            public DebugSessionState(Uri gatewayUrl, long plcId)
            {
                GatewayUrl = gatewayUrl;
                PlcId = plcId;
            }
        }

        /// <summary>
        /// Static, so every instance of the service shares it. Tuple equality compares the Uri and
        /// the long by value, so events for the same gateway URL and PLC id reach the same record.
        /// </summary>
        private static readonly Dictionary<Tuple<Uri, long>, DebugSessionState> _stateKeeper = new Dictionary<Tuple<Uri, long>, DebugSessionState>();

        #region Init

        /// <summary>
        /// Wires the download hook, the two gateway events and the message-clear event.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.OnlineMgr.BeforeApplicationDownload += OnlineMgrOnBeforeApplicationDownload;
            APEnvironment.ServerWebSocketConnectionPool.GatewayChannelEstablished += ServerWebSocketConnectionPoolOnGatewayChannelEstablished;
            APEnvironment.ServerWebSocketConnectionPool.GatewayNotificationArrived += ServerWebSocketConnectionPoolOnGatewayNotificationArrived;
            APEnvironment.MessageStorage.MessagesCleared += MessageStorageOnMessagesCleared;
        }

        /// <summary>
        /// When the user clears ZALDETOR messages the records are dropped as well, so the next event for
        /// each PLC creates a fresh message instead of trying to remove one that is already gone.
        /// </summary>
        private void MessageStorageOnMessagesCleared(IMessageCategory category)
        {
            // Messages cleared in other categories leave the records untouched.
            if (category is ZALDETORMessageCategory)
            {
                _stateKeeper.Clear();
            }
        }
        #endregion

        #region Events

        private void ServerWebSocketConnectionPoolOnGatewayNotificationArrived(object sender, GatewayNotificationEventArgs e)
        {
            // The active and closed notifications are handled on the primary thread, where the
            // dictionary and message storage are changed.
            if (e.Notification is DebugSessionActiveNotification notification)
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new Action(() => DebugSessionActivatedNotification(e, notification)), null, true);
            }
            else if (e.Notification is DebugSessionClosedNotification sessionClosed)
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new Action(() => DebugSessionFinishedNotification(e, sessionClosed)), null, true);
            }

            // This is a separate check, not an else branch. A close-channel notification is
            // reported as an error right away on the raising thread, under its own message key.
            if (e.Notification is CloseChannelNotification)
            {
                APEnvironment.MessageService.Error(Properties.Resources.ErrorDebugConnectionClosedMissingPermission,
                    "Debug_connection_closed_missing_permission");
            }
        }

        private void ServerWebSocketConnectionPoolOnGatewayChannelEstablished(object sender, GatewayChannelEstablishedEventArgs e)
        {
            // Marshalled like the notifications, so all changes to the records run on the same
            // thread.
            APEnvironment.Engine.InvokeInPrimaryThread(new Action(() => ProcessChannelEstablishedMessage(e)), null, true);
        }
        #endregion


        #region Process messages

        private void DebugSessionActivatedNotification(GatewayNotificationEventArgs e, DebugSessionActiveNotification notification)
        {
            try
            {
                var session = notification.Session;
                var key = Tuple.Create(e.GatewayUrl, notification.PlcId);
                if (_stateKeeper.TryGetValue(key, out DebugSessionState existingState))
                {
                    // If the stored session has the same start as the incoming one, the message
                    // already shows it and nothing is rebuilt.
                    if (existingState.ActiveSession?.Start == session.Start)
                    {
                        return;
                    }

                    // The old message is removed before a new one is added, so the key never shows
                    // two messages.
                    APEnvironment.MessageStorage.RemoveMessages(ZALDETORMessageCategory.INSTANCE, m => m == existingState.CurrentMessage);

                    existingState.ActiveSession = session;
                    // The app-sync flag comes from the last channel-established event; with no
                    // such event it is false.
                    var message = FormatSessionMessage(notification.PlcId, session, existingState.LastEvent?.Response?.SyncAppInfos == true);
                    var curMessage = ZALDETORMessage.CreateAndAddMessage(message,
                        colorFor: ZALDETORMessage.ColorFor.NormalText, detailsData: existingState, handler: ShowSessionDetailsDialog);
                    existingState.CurrentMessage = curMessage;
                }
                else
                {
                    // The first sighting of this key came from a notification, so LastEvent stays
                    // null and app sync is treated as off.
                    var state = new DebugSessionState(e.GatewayUrl, notification.PlcId)
                    {
                        ActiveSession = session
                    };
                    var message = FormatSessionMessage(notification.PlcId, session, false);
                    var curMessage = ZALDETORMessage.CreateAndAddMessage(message,
                        colorFor: ZALDETORMessage.ColorFor.NormalText, detailsData: state, handler: ShowSessionDetailsDialog);
                    state.CurrentMessage = curMessage;
                    _stateKeeper[key] = state;
                }

            }
            catch (Exception ex)
            {
                APEnvironment.EdgeGatewayServiceUI.HandleException(ex);
            }
        }

        private void DebugSessionFinishedNotification(GatewayNotificationEventArgs e, DebugSessionClosedNotification notification)
        {
            try
            {
                var key = Tuple.Create(e.GatewayUrl, notification.PlcId);
                // A closed notification for a key with no record is ignored; no message is
                // created.
                if (_stateKeeper.TryGetValue(key, out var existingState))
                {
                    // The message already shows no session, so rebuilding it would change nothing.
                    if (existingState.ActiveSession == null)
                    {
                        return;
                    }

                    APEnvironment.MessageStorage.RemoveMessages(ZALDETORMessageCategory.INSTANCE, m => m == existingState.CurrentMessage);

                    existingState.ActiveSession = null;
                    var message = FormatSessionMessage(notification.PlcId, null, existingState.LastEvent?.Response?.SyncAppInfos == true);
                    var curMessage = ZALDETORMessage.CreateAndAddMessage(message,
                        colorFor: ZALDETORMessage.ColorFor.NormalText, detailsData: existingState, handler: ShowSessionDetailsDialog);
                    existingState.CurrentMessage = curMessage;
                }
            }
            catch (Exception ex)
            {
                APEnvironment.EdgeGatewayServiceUI.HandleException(ex);
            }
        }

        private void ProcessChannelEstablishedMessage(GatewayChannelEstablishedEventArgs e)
        {
            try
            {
                var syncAppInfos = e.Response.SyncAppInfos;
                var key = Tuple.Create(e.GatewayUrl, e.PlcId);
                if (_stateKeeper.TryGetValue(key, out DebugSessionState existingState))
                {
                    var eventToCompare = existingState.LastEvent;
                    // Returns early only when both the session start and the sync flag match the
                    // stored event. The test uses LastEvent, not ActiveSession, so changes made by
                    // notifications since then are not part of it.
                    if (eventToCompare?.Response?.DebugSession?.Start == e.Response.DebugSession?.Start &&
                        eventToCompare?.Response?.SyncAppInfos == syncAppInfos)
                    {
                        return;
                    }

                    APEnvironment.MessageStorage.RemoveMessages(ZALDETORMessageCategory.INSTANCE, m => m == existingState.CurrentMessage);

                    // Both fields are replaced from the response; ActiveSession becomes null if
                    // the response carries no session.
                    existingState.LastEvent = e;
                    existingState.ActiveSession = e.Response.DebugSession;
                    var message = FormatSessionMessage(e.PlcId, existingState.ActiveSession, syncAppInfos);
                    var curMessage = ZALDETORMessage.CreateAndAddMessage(message,
                        colorFor: ZALDETORMessage.ColorFor.NormalText, detailsData: existingState, handler: ShowSessionDetailsDialog);
                    existingState.CurrentMessage = curMessage;
                }
                else
                {
                    // FIRST MESSAGE
                    var session = e.Response.DebugSession;
                    // The first event for this key creates the record and its message; the record
                    // is stored only after the message exists.
                    var message = FormatSessionMessage(e.PlcId, session, syncAppInfos);
                    var state = new DebugSessionState(e.GatewayUrl, e.PlcId)
                    {
                        LastEvent = e,
                        ActiveSession = e.Response.DebugSession
                    };

                    var curMessage = ZALDETORMessage.CreateAndAddMessage(message,
                        colorFor: ZALDETORMessage.ColorFor.NormalText, detailsData: state, handler: ShowSessionDetailsDialog);
                    state.CurrentMessage = curMessage;
                    _stateKeeper[key] = state;
                }
            }
            catch (Exception ex)
            {
                APEnvironment.EdgeGatewayServiceUI.HandleException(ex);
            }
        }

        /// <summary>
        /// Builds the message text. The PLC id part is always there. With a session, the start
        /// information and local start time follow, plus a suspended note if sync is on. With no
        /// session and sync on, the enabled note follows. With no session and sync off, only the id
        /// part remains.
        /// </summary>
        private static string FormatSessionMessage(long plcId, DebugSession session, bool syncAppInfos)
        {
            var message = new StringBuilder();
            message.AppendFormat(string.Format(Properties.Resources.DebugSessionMessagePlcId,
                plcId));
            if (session != null)
            {
                message.AppendFormat(string.Format(Properties.Resources.DebugSessionMessageActiveSince,
                    session.Start.Information, session.Start.Time.ToLocalTime()));
                if (syncAppInfos)
                {
                    message.AppendFormat(Properties.Resources.DebugSessionMessageAppSyncSuspended);
                }
            }
            else if (syncAppInfos)
            {
                message.Append(Properties.Resources.DebugSessionMessageAppSyncEnabled);
            }

            return message.ToString();
        }

        /// <summary>
        /// Click handler for the message. Because it is async void, no caller can see its
        /// exceptions, so every failure, including a failed cast of either argument, is caught and
        /// passed to HandleException.
        /// </summary>
        private async void ShowSessionDetailsDialog(IMessage message, object data)
        {
            try
            {
                var msg = (ZALDETORMessage)message;
                var established = (DebugSessionState)data;
                Trace.Assert(msg != null, "no message");
                Trace.Assert(established != null, "No data!");

                // The current session decides the action: none leads to a prompt to start one, an
                // active one to a prompt to close it.
                var session = established.ActiveSession;
                if (session == null)
                {
                    // The prompt defaults to No, and its details link opens the PLC page for this
                    // record.
                    var proceed = APEnvironment.MessageService.PromptWithDetails(
                        string.Format(
                            Properties.Resources.SessionDetailsEnableDebugSessionPrompt,
                            established?.PlcId),
                        PromptChoice.YesNo,
                        PromptResult.No,
                        detailsClickHandler: (s, e) => OpenPlcOnServer(established.GatewayUrl, established.PlcId),
                        detailsClickArgs: EventArgs.Empty, stMessageKey: "ZaldetorEnableDebugSessionPrompt", messageArguments: new object[] { message, established });

                    if (proceed == PromptResult.Yes)
                    {
                        // The pooled connection is disposed once the single request has been sent.
                        using (var newConnection =
                            await APEnvironment.ServerWebSocketConnectionPool.GetOrCreateConnectionAsync(
                                established.GatewayUrl,
                                ZaldetorGatewayConnection.DefaultConnectionTimeout,
                                ZaldetorGatewayConnection.DefaultIdleTimeout))
                        {
                            var request = new TriggerDebugSessionRequest()
                            {
                                PlcId = established.PlcId
                            };
                            var response = await newConnection.SendRequestAsync<SimpleResponse>(request);

                            // A failure raised here ends in the catch below. The message itself is
                            // not changed here; it is rebuilt only when the gateway's
                            // notifications arrive.
                            ExceptionHelper.CheckAndThrowException(response);
                        }
                    }
                }
                else
                {
                    var warning = string.Format(
                        Properties.Resources.SessionDetailsDisableDebugSessionPrompt,
                        established?.PlcId,
                        session.Start.Information,
                        session.Start.Time.ToLocalTime());

                    // The overwrite warning is added only when the last channel event reported app
                    // sync as on.
                    if (established?.LastEvent?.Response?.SyncAppInfos == true)
                    {
                        warning = warning + Environment.NewLine + Properties.Resources.SessionDetailsAppSyncOverwriteWarning;
                    }

                    var proceed = APEnvironment.MessageService.PromptWithDetails(
                        warning,
                        PromptChoice.YesNo,
                        PromptResult.No,
                        detailsClickHandler: (s, e) => OpenPlcOnServer(established.GatewayUrl, established.PlcId),
                        detailsClickArgs: EventArgs.Empty, stMessageKey: "ZaldetorEnableDebugSessionPrompt", messageArguments: new object[] { message, established });

                    if (proceed == PromptResult.Yes)
                    {
                        using (var newConnection =
                            await APEnvironment.ServerWebSocketConnectionPool.GetOrCreateConnectionAsync(
                                established.GatewayUrl,
                                ZaldetorGatewayConnection.DefaultConnectionTimeout,
                                ZaldetorGatewayConnection.DefaultIdleTimeout))
                        {
                            var request = new CloseDebugSessionRequest()
                            {
                                PlcId = established.PlcId
                            };

                            var response = await newConnection.SendRequestAsync<SimpleResponse>(request);
                            // Besides OK, an inactive-session result is accepted, so closing a
                            // session that has already ended is not reported as an error.
                            if (response.RtsResult != RtsResult.OK &&
                                response.RtsResult != RtsResult.ERR_DEBUG_SESSION_INACTIVE) // session was closed because of some other reason
                            {
                                ExceptionHelper.CheckAndThrowException(response);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                APEnvironment.EdgeGatewayServiceUI.HandleException(e);
            }
        }

        private void OpenPlcOnServer(Uri gatewayUrl, long plcId)
        {
            // Only the host of the gateway URL is kept, and the scheme is always https. The PLC id
            // is formatted with the invariant culture, so id 42 gives a path ending in
            // /plc-list/42.
            var pageUrl = "https://" + gatewayUrl.Host + "/ui/home/plc-list/" + plcId.ToString(CultureInfo.InvariantCulture);
            UriHelper.OpenInBrowser(pageUrl);
        }

        #endregion

        #region Online use


        /// <summary>
        /// Before a download through the ZALDETOR gateway, ask the gateway to open a debug session. Any
        /// other route returns early and leaves the download untouched.
        /// </summary>
        private void OnlineMgrOnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            try
            {
                // Downloads are left alone when there is no primary project or the project is not
                // connected to ZALDETOR.
                var project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project == null ||
                    !APEnvironment.ZaldetorWorkflowService.IsProjectConnected(project.Handle))
                {
                    return;
                }
                var application = APEnvironment.OnlineMgr.GetApplication(e.ObjectGuid);
                // A device that does not implement IOnlineDevice19 cannot report its gateway, so
                // it is skipped.
                if (!(application.OnlineDevice is IOnlineDevice19 onlineDevice))
                {
                    return;
                }

                var gatewayGuid = onlineDevice.GetGatewayInUse();
                // An empty GUID means no gateway is in use for this device.
                if (gatewayGuid == Guid.Empty)
                {
                    return;
                }

                var gateway = APEnvironment.OnlineMgr.GetGateway(gatewayGuid);
                // Only downloads routed through the ZALDETOR driver trigger a session.
                if (gateway.DriverGuid != ZaldetorGatewayDriver.DriverGuid)
                {
                    return;
                }

                // The gateway URL is built from the driver parameters. The PLC id is then parsed
                // from the device address in use.
                var gatewayUrl = ZaldetorGatewayDriver.CreateUriFromParams(gateway.DriverParameters);
                var deviceUri = onlineDevice.GetDeviceAddressInUse().ToString();
                var plcId = NodeIdAddressHelper.ParseNodeIdBasedAddress(deviceUri);
                using (var deviceConnection = APEnvironment.ServerWebSocketConnectionPool
                    .GetOrCreateConnectionAsync(gatewayUrl, ZaldetorGatewayConnection.DefaultConnectionTimeout, ZaldetorGatewayConnection.DefaultIdleTimeout)
                    // execute in our own message loop because we would block the thread anyway at this moment
                    .AwaitMessageLoop())
                {
                    var request = new TriggerDebugSessionRequest()
                    {
                        PlcId = plcId
                    };

                    // The response is awaited but not checked, and e.Cancel is never set, so the
                    // download goes ahead whatever the gateway answers.
                    deviceConnection.SendRequestAsync<SimpleResponse>(request).AwaitMessageLoop();
                    // ignore result
                }
            }
            catch (Exception ex)
            {
                // Failures become a ZALDETOR message instead of stopping the download.
                ZALDETORMessage.CreateAndAddExceptionMessage(nameof(ZaldetorDebugSessionService), ex);
            }
        }
        #endregion
    }
}
