/*
 * Wraps a host toggle command, identified by a literal GUID, and forwards every member to it
 * unchanged except IsVisible. IsVisible first requires the host's own visibility and a primary
 * project. It then shows the command when nothing is selected and hides it when more than one node
 * is selected. For a single node it walks from that node up through its parents and hides the
 * command if any of them is a device whose program image type is DriveUserProgram or
 * NextGenApplicationsModule.
 */
using FenveZa.MachineControlStudio.Common;
using System;
using System.Drawing;

// using _3S.ElreVia.Commands; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    [TypeGuid("{D9851FED-2065-4816-A0E9-57A696959FD3}")]
    internal class OnlineConfigurationMode : ICustomizedToggleCommand
    {
        public Guid OriginalCommandGuid => new Guid("{e4e9aa66-6467-45be-a112-9086f990f4bc}");

        /// <summary>
        /// Fetched from the system instances on each access, not cached.
        /// </summary>
        private ICTDeviceInterpreter Interpreter { get { return CoreHelper.GetSystemInstance<ICTDeviceInterpreter>(); } }

        /// <summary>
        /// Apart from IsVisible, each member passes the call straight to the host command, so name,
        /// icons, enabled and checked state, batch commands and execution behave as the host
        /// defines them.
        /// </summary>
        public void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }

        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        public string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        public string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        public string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        public Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        public Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        public bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        public bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            if (!originalCommand.IsVisible(bContextMenu))
            {
                return false;
            }

            var primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
            {
                return false;
            }

            // hide for application and device
            var selectedNodes = primaryProject.SelectedSVNodes;
            
            // no selection => visible
            if (selectedNodes == null || selectedNodes.Length ==0)    
            {
                // No selected node, whether the array is null or empty, leaves the command
                // visible.
                return true;
            }

            // multiple selection => not visible
            if (selectedNodes.Length > 1)
            {
                // Two or more selected nodes hide the command, whatever they are.
                return false;
            }

            // get the metaobject
            int projectHandle = selectedNodes[0].ProjectHandle;
            // The stub gives the type and parent information; the full object is read only when
            // the stub's type is a device.
            IMetaObjectStub metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle,selectedNodes[0].ObjectGuid);

            // The loop climbs from the selected object through each parent until an empty parent
            // GUID or a null stub ends it; for example, an object selected below a
            // DriveUserProgram device hides the command even though that object is not a device.
            while (metaObject != null)
            {
                // if the object is a device and is AP, AP_OLD then hide command
                if (typeof (IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    IDeviceObject deviceObject =
                        SystemInstances.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid).Object
                            as IDeviceObject;

                    if (deviceObject != null)
                    {
                        CTProgramImageType imageType = Interpreter.GetCTProgramImageType(deviceObject);
                        // Only these two image types hide the command; a device of any other type
                        // lets the walk continue to its parents.
                        if (imageType == CTProgramImageType.DriveUserProgram || imageType == CTProgramImageType.NextGenApplicationsModule)
                        {
                            return false;
                        }
                    }
                }

                // get parent
                if (metaObject.ParentObjectGuid == Guid.Empty)
                {
                    // An empty parent GUID marks the top of the tree and ends the loop.
                    metaObject = null;
                }
                else
                {
                    metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, metaObject.ParentObjectGuid);
                }
            }

            // Reached when no device on the path has one of the hiding image types.
            return true;
        }

        public string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        /// <summary>
        /// Execution is not filtered: IsVisible only affects display, and a batch call runs the
        /// host command directly.
        /// </summary>
        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
        }

        public bool GetRadioCheck(IToggleCommand originalCommand)
        {
            return originalCommand.RadioCheck;
        }

        public bool GetChecked(IToggleCommand originalCommand)
        {
            return originalCommand.Checked;
        }

        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IToggleCommand originalCommand)
        {
            return originalCommand.CreateBatchArguments();
        }
    }
}
