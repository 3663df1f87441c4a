/*
 * Watches device logins and reports a device's serial number and ID setting as ZALDETOR messages.
 * Once all system instances exist it hooks AfterDeviceLogin. For the primary project, and only if
 * that project is connected to the ZALDETOR workflow, each event walks from the event's object up
 * to its device, connects to it if needed, reads its ID info and adds one message per finding,
 * skipping texts already shown. A conflict message carries a handler that, after a Yes prompt,
 * deletes the ID setting and removes that message. Both paths share the static _selfConnect flag
 * so that login events caused by their own connects are ignored.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    [SystemInterface("{31C5EBC6-58B4-4B9C-AFE1-28CB23503DDE}")]
    [TypeGuid("{31C5EBC6-58B4-4B9C-AFE1-28CB23503DDE}")]
    public class ZALDETORLoginEventWatcher: ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Set just before the plugin's own SharedConnect, so that an AfterDeviceLogin raised by
        /// that connect is skipped; each finally resets it to false.
        /// </summary>
        private static bool _selfConnect;

        public void OnAllSystemInstancesAvailable()
        {
            // Hooked once all system instances are available; nothing in this class detaches it.
            APEnvironment.OnlineMgr.AfterDeviceLogin += CheckSerialFileOnAfterDeviceLogin;
        }

        private void CheckSerialFileOnAfterDeviceLogin(object sender, OnlineEventArgs e) 
        {
            if (_selfConnect) {
                //avoid recursive loop
                return;
            }

            IDInfo info;
            // A fresh object serves as this call's token for SharedConnect and the matching
            // SharedDisconnect.
            var semaphoreObject = new object();
            var connected = false;
            IOnlineDevice5 onlineDevice = null;
            // Stays -1 when there is no primary project, and that value is what the exception
            // message receives.
            var projectHandle = -1;
            IMetaObjectStub deviceMos = null;
            try {
                var project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project == null) 
                {
                    return;
                }

                projectHandle = project.Handle;
                if (!APEnvironment.ZaldetorWorkflowService.IsProjectConnected(projectHandle)) {
                    return;
                }

                var guid = e.GuidObject;
                // Returns null when no ancestor is a device; the following deviceMos.ObjectGuid
                // then throws and ends up in the catch.
                deviceMos = GetDeviceMosForObjectGuid(projectHandle, guid);
                // A device that does not implement IOnlineDevice5 makes this cast throw, and that
                // is reported like any other failure.
                onlineDevice = (IOnlineDevice5)APEnvironment.OnlineMgr.GetOnlineDevice(deviceMos.ObjectGuid);

                // Connects only when the device is not yet connected, and records this in
                // connected so the finally block disconnects only a connection this method opened.
                if (!onlineDevice.IsConnected) {
                    _selfConnect = true;
                    onlineDevice.SharedConnect(semaphoreObject);
                    connected = true;
                }

                info = IdSettingHelper.GetIdInfo(onlineDevice);

                var deviceIdentification = info.TargetIdent.NodeName;

                if (info.HasSerialNumber) 
                {
                    var msg = string.Format(Resources.DeviceHasSerialNumberLogMessage, deviceIdentification, info.SerialNumber);
                    // Repeated logins build the same text for the same device and value, so this
                    // check keeps a single copy of each message.
                    if (!MessageAlreadyExists(msg))
                    {
                        ZALDETORMessage.CreateAndAddMessage(msg, projectHandle, deviceMos.ObjectGuid);
                    }
                }

                if (info.HasIDSetting)
                {
                    var msg = string.Format(Resources.DeviceHasIdSettingLogMessage, deviceIdentification, info.IdentificationSettingContents);
                    if (!MessageAlreadyExists(msg))
                    {
                        ZALDETORMessage.CreateAndAddMessage(msg, projectHandle, deviceMos.ObjectGuid);
                    }
                }

                if (info.HasSerialAndSettingConflict) {
                    var msg = string.Format(Resources.DeviceHasSerialAndIdConflictWarningMessage, deviceIdentification);
                    if (!MessageAlreadyExists(msg))
                    {
                        // The handler captures deviceMos and info from this login, so the deletion
                        // prompt later works with these values.
                        ZALDETORMessage.CreateAndAddMessage(msg, projectHandle, deviceMos.ObjectGuid,
                            colorFor: ZALDETORMessage.ColorFor.NormalText, severity: Severity.Warning, handler:
                            (message) =>
                            {
                                OfferIdSettingFileForDeletion(deviceMos, info, message);
                            });
                    }
                }

            } 
            catch (Exception ex) 
            {
                // Any failure, including a missing project device, is reported as a ZALDETOR message
                // rather than thrown into the online manager's event.
                ZALDETORMessage.CreateAndAddExceptionMessage(Resources.CheckingSerialNumberOrIdSetting, ex, projectHandle,
                    deviceMos?.ObjectGuid ?? Guid.Empty);
                Trace.WriteLine(ex);
            } 
            finally
            {
                // Disconnect errors are swallowed so that execution always reaches the reset of
                // _selfConnect below.
                if (connected && onlineDevice != null && onlineDevice.IsConnected) {
                    try {
                        onlineDevice.SharedDisconnect(semaphoreObject);
                    } catch {
                        // ignored
                    }
                }

                _selfConnect = false;
            }
        }

        /// <summary>
        /// Compares exact text against every message in the ZALDETOR category, whatever project or
        /// device it belongs to.
        /// </summary>
        private static bool MessageAlreadyExists(string messageText)
        {
            foreach (var msg in APEnvironment.MessageStorage.GetMessages(ZALDETORMessageCategory.INSTANCE)) {
                if (msg.Text == messageText)
                {
                    return true;
                }
            }

            return false;
        }

        private static void OfferIdSettingFileForDeletion(IMetaObjectStub deviceMos, IDInfo info, IMessage msg) 
        {
            var semaphoreObject = new object();
            var connected = false;
            var message = string.Format(Resources.OfferIdSettingForDeletionMessage, info.TargetIdent.NodeName, info.SerialNumber, info.HasIDSetting);
            // The default is No, and anything other than an explicit Yes leaves the device
            // untouched.
            if (APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.No,
                    "ZALDETOR:" + nameof(OfferIdSettingFileForDeletion), deviceMos, info) != PromptResult.Yes)
            {
                return;
            }
            IOnlineDevice5 device = null;
            try 
            {
                // The device is looked up and connected again here, because the check that raised
                // this message may have closed its own connection long before the user answers.
                device = (IOnlineDevice5) APEnvironment.OnlineMgr.GetOnlineDevice(deviceMos.ObjectGuid);
                if (!device.IsConnected) {
                    _selfConnect = true;
                    device.SharedConnect(semaphoreObject);
                    connected = true;
                }

                IdSettingHelper.DeleteZaldetorIdSetting(device);
                ZALDETORMessage.CreateAndAddMessage(Resources.RemovedObsoleteIdSetting, deviceMos.ProjectHandle, deviceMos.ObjectGuid);

                // Removes only the conflict message whose handler ran, matched by reference, after
                // the confirmation message has been added.
                APEnvironment.MessageStorage?.RemoveMessages(ZALDETORMessageCategory.INSTANCE, candidate=>ReferenceEquals(candidate,msg));
            } 
            catch (Exception ex) {
                // Failures are shown to the user as an error instead of being thrown back into the
                // message handler, and in that case the conflict message stays.
                APEnvironment.MessageService.Error(
                    ex.Message,
                    "ZALDETOR:" + nameof(OfferIdSettingFileForDeletion), deviceMos, info, ex);
            } 
            finally 
            {
                if (connected && device != null && device.IsConnected) 
                {
                    try 
                    {
                        device.SharedDisconnect(semaphoreObject);
                    } 
                    catch 
                    {
                        // ignored
                    }
                }

                _selfConnect = false;
            }

        }

        /// <summary>
        /// Walks up the parent chain recursively: it returns the object if its type implements
        /// IDeviceObject, otherwise checks its parent, and so on; an object with an empty parent
        /// Guid ends the walk with null.
        /// </summary>
        private static IMetaObjectStub GetDeviceMosForObjectGuid(int handle, Guid appGuid)
        {
            var currentMos = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, appGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(currentMos.ObjectType)) {
                return currentMos;
            }

            if (currentMos.ParentObjectGuid == Guid.Empty)
            {
                return null;
            }
            return GetDeviceMosForObjectGuid(handle, currentMos.ParentObjectGuid);
        }
    }
}
