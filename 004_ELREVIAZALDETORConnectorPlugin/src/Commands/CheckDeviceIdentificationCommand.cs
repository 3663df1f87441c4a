/*
 * Lets the user inspect, create or delete the identification setting of a single selected device
 * over an online connection. Enabled and CreateBatchArguments use the same selection check. The
 * command is offered, and yields arguments, only when exactly one navigator node is selected and
 * its object type is a device object. ExecuteBatch opens a shared connection under a fresh key,
 * then loops: it shows the identification dialog and applies any create or delete action through
 * IdSettingHelper. It releases the connection in finally with the same key.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELREVIA.ZALDETOR.Connector.Plugin.Forms;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LogicObject;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    [TypeGuid("{8BCFBC76-BC7E-4629-ADA3-3703D11B5C9E}")]
    public class CheckDeviceIdentificationCommand : AbstractZALDETORCommand, IStandardCommand
    {
        public override Icon SmallIcon => null;

        public bool Enabled => SelectionIsAcceptable(APEnvironment.Engine.Projects.PrimaryProject?.SelectedSVNodes);

        /// <summary>
        /// True only for a non-null array of length one whose node's ObjectType is IDeviceObject or
        /// a type assignable to it. An empty selection, several nodes or a non-device node disables
        /// the command and makes CreateBatchArguments return null.
        /// </summary>
        private static bool SelectionIsAcceptable(ISVNode[] nodes)
        {
            return nodes != null && nodes.Length == 1 && typeof(IDeviceObject).IsAssignableFrom(nodes[0].ObjectType);
        }

        public string[] CreateBatchArguments()
        {
            ISVNode[] nodes = APEnvironment.Engine.Projects.PrimaryProject?.SelectedSVNodes;
            if (SelectionIsAcceptable(nodes))
            {
                // Index 0 carries the project handle and index 1 the object GUID, both as strings;
                // ExecuteBatch reads only index 1 and parses it back into a Guid.
                return new[] { nodes[0].ProjectHandle.ToString(), nodes[0].ObjectGuid.ToString() };
            }
            return null;
        }

        public bool IsVisible(bool bContextMenu) => true;

        public void ExecuteBatch(string[] arguments)
        {
            // Exactly two arguments are required, matching the array built by
            // CreateBatchArguments.
            AssertExecuteBatchArguments(arguments, 2, 2);
            Guid deviceGuid = Guid.Parse(arguments[1]);
            IOnlineDevice12 onlineDevice = (IOnlineDevice12)APEnvironment.OnlineMgr.GetOnlineDevice(deviceGuid);
            // A new object acts as the identity of this connection share; the same instance must
            // reach SharedDisconnect in finally, so the share released is the one taken here.
            var sharedConnectKey = new object();

            try
            {
                onlineDevice.SharedConnect(sharedConnectKey);
                // This loop repeatedly shows CheckDeviceIdentificationDialog until the user cancels the dialog
                // After each user action, the new IdInfo is retrieved (if any) and displayed
                while (true)
                {
                    // Read again on every pass, so after a create or delete action the reopened
                    // dialog shows the device's new state.
                    IDInfo idInfo = IdSettingHelper.GetIdInfo(onlineDevice);
                    string caption = IdSettingHelper.FormatHumanReadable(idInfo);
                    using (var dialog = new CheckDeviceIdentificationDialog())
                    {
                        dialog.DeviceInformationText = caption;
                        // The conflict and neither-present flags come straight from the freshly
                        // read IdInfo and drive what the dialog presents.
                        dialog.HasSerialAndSettingConflict = idInfo.HasSerialAndSettingConflict;
                        dialog.HasNeither = idInfo.HasNeitherSerialNorSetting;
                        dialog.StartPosition = FormStartPosition.CenterParent;
                        dialog.ShowDialog(APEnvironment.FrameFormProxy.FrameForm);
                        if (dialog.CreateIdButtonClicked)
                        {
                            // generate device identification with ZALDETOR properties from device description
                            IdSettingHelper.SetZaldetorIdSetting(onlineDevice);
                        }
                        else if (dialog.DeleteIdButtonClicked)
                        {
                            // delete device identification property
                            IdSettingHelper.DeleteZaldetorIdSetting(onlineDevice);
                        }
                        else
                        {
                            // dialog cancelled
                            break;
                        }
                    }
                }
            }
            catch (Exception ex) when (ex is TargetMismatchException || ex is InvalidOnlineConfigException)
            {
                // Target mismatch and invalid online configuration are reported with the
                // exception's own message; every other exception goes through
                // ExceptionHelper.FormatException below.
                APEnvironment.MessageService.Error(ex.Message, "ZaldetorCmdCheckDeviceIdentification_Exception_ExecuteBatch", arguments, ex);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ExceptionHelper.FormatException(ex), "ZaldetorCmdConnect_ExecuteBatch", arguments, ex);
            }
            finally
            {
                // Runs after cancelling the dialog and after either catch, releasing the share
                // opened with the key above.
                onlineDevice.SharedDisconnect(sharedConnectKey);
            }
        }

        public override string Name => Resources.CheckDeviceIdentificationCommandName;

        public string Description => Resources.CheckDeviceIdentificationCommandDescription;
    }
}
