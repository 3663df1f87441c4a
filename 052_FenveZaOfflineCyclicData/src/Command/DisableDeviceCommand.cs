/*
 * Extends the standard disable-device command for link devices, using a batch argument to set the
 * Enabled flag of the link device under the single selected device. ExecuteBatch first changes and
 * returns that link device. It then saves and commits any open editor that matches the project
 * handle and object guid given in the arguments. The base batch execution runs last.
 * GetBatchCommand uses the same selection check to decide whether the base batch command is
 * produced.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Devices;
using System;

namespace FenveZa.OfflineCyclicData.Command
{
    [TypeGuid("{B4ADD77C-A025-4B77-9AF9-FA47D5C8CCB7}")]
    public class DisableDeviceCommand: MachineControlStudio.Common.CustomizedStandardCommandBase
    {
        /// <summary>
        /// True only when GetSelectedLinkDevice finds a link device. GetBatchCommand uses it.
        /// </summary>
        private bool IsLinkDeviceSelected
        {
            get
            {
                return this.GetSelectedLinkDevice() != null;
            }
        }

        public override Guid OriginalCommandGuid => CommandGuids.Elrevia.DisableDeviceCommand;

        /// <summary>
        /// Returns null unless the primary project is an IProject6 with exactly one selected node
        /// that has a meta object stub. From that stub it climbs to the enclosing device object,
        /// then searches below it for a link device.
        /// </summary>
        private ILinkDevice GetSelectedLinkDevice()
        {
            IProject6 project = SystemInstances.Engine.Projects.PrimaryProject as IProject6;
            if (project != null)
            {
                ISVNode[] selectedSVNodes = project.SelectedSVNodes;
                if (selectedSVNodes == null || selectedSVNodes.Length != 1)
                {
                    return null;
                }
                IMetaObjectStub metaObjectStub = selectedSVNodes[0].GetMetaObjectStub();
                if (metaObjectStub != null)
                {
                    IDeviceObject deviceObject = metaObjectStub.FindObjectAbove<IDeviceObject>();
                    if (deviceObject != null)
                    {
                        return (ILinkDevice)deviceObject.FindObjectBelow<ILinkDevice>();
                    }
                }
            }
            return null;
        }

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            IMetaObject metaObject = null;
            bool commandFailed = false;
            try
            {
                if (arguments == null)
                {
                    throw new ArgumentNullException("arguments");
                }
                // Three arguments are used: argument 0 is a project handle, 1 is an object guid
                // and 2 is the disable flag.
                if (arguments.Length != 3)
                {
                    throw new BatchTooManyArgumentsException(null, arguments.Length, 0);
                }
                ILinkDevice linkDevice = GetSelectedLinkDevice();
                if (linkDevice != null)
                {
                    metaObject = SystemInstances.ObjectMgr.GetObjectToModify(linkDevice.MetaObject);
                    ILinkDevice linkDeviceToModify = metaObject.Object as ILinkDevice;
                    if (linkDeviceToModify != null)
                    {
                        // The flag means "disable", so it is inverted: "True" sets Enabled to
                        // false. Text that bool.Parse rejects throws, and the catch below handles
                        // it.
                        linkDeviceToModify.Enabled = !bool.Parse(arguments[2]);
                    }
                }
            }
            catch
            {
                // Any exception here, including the argument checks, only marks failure. The
                // editor step and the base call still run.
                commandFailed = true;
            }
            finally
            {
                if (metaObject != null)
                {
                    // The object is handed back with !commandFailed. Navigator nodes are refreshed
                    // only on success.
                    if (metaObject.IsToModify)
                    {
                        SystemInstances.ObjectMgr.SetObject(metaObject, !commandFailed, null);
                    }
                    if (!commandFailed)
                    {
                        MachineControlStudio.Common.Helpers.UserInterfaceHelper.UpdateNavigatorNodes(new[] { metaObject.ObjectGuid });
                    }
                }
            }
            // Runs even if the first stage failed, provided argument 0 parses as an int and
            // argument 1 as a Guid.
            if (arguments != null && arguments.Length >= 2 && int.TryParse(arguments[0], out int projectHandle) && System.Guid.TryParse(arguments[1], out System.Guid objectGuid))
            {
                bool modifyRequired = false;
                try
                {
                    // Looks for an open editor showing that object in that project. Only a device
                    // with identification type 110 and an id starting with "1060" has its editor
                    // saved. Exceptions are swallowed, and modifyRequired keeps any value set
                    // before the throw.
                    if (SystemInstances.Engine.Frame is IFrame17 frame)
                    {
                        foreach (var view in frame.GetEditorViews())
                        {
                            if (view.ProjectHandle == projectHandle && view.Editor.ObjectGuid == objectGuid)
                            {
                                var dev = view.Editor.GetObjectToRead()?.Object as IDeviceObject;
                                if (dev?.DeviceIdentification != null && dev.DeviceIdentification.Type == 110 && dev.DeviceIdentification.Id.StartsWith("1060"))
                                {
                                    modifyRequired = true;
                                    view.Editor.Save(true);
                                    break;
                                }
                            }
                        }
                    }
                }
                catch { }
                if (modifyRequired)
                {
                    IMetaObject metaObjectToCommit = null;
                    try
                    {
                        // Takes the object for modification and returns it at once with true. The
                        // check skips SetObject when no modifiable object was obtained.
                        metaObjectToCommit = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
                    }
                    finally
                    {
                        if (metaObjectToCommit != null && metaObjectToCommit.IsToModify)
                            SystemInstances.ObjectMgr.SetObject(metaObjectToCommit, true, null);
                    }
                }
            }
            base.ExecuteBatch(arguments, originalCommand);
        }

        /// <summary>
        /// Returns null while a link device is selected, and the base batch command otherwise.
        /// </summary>
        public override string[] GetBatchCommand(ICommand originalCommand)
        {
            if (!this.IsLinkDeviceSelected)
            {
                return base.GetBatchCommand(originalCommand);
            }
            return null;
        }
    }
}
