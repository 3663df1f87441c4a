/*
 * Adds a context-menu command that opens the module scanning dialog for a selected RTMoE IO
 * coupler. Every check starts from SelectedDeviceObject, which reads the primary project's
 * selection again on each access, so visibility, enablement and execution all follow the current
 * selection rather than a cached one. IsCouplerSelected narrows this to a device whose
 * identification type equals the coupler constant.
 */
using System;
using System.Drawing;
using System.Windows.Interop;
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.BririNia.Modules.Scanning;
using FenveZa.MachineControlStudio.Common.Guids;

using Forms = System.Windows.Forms;

namespace FenveZa.BririNia.Commands
{
    [TypeGuid("{420CA7A9-3DB6-47C7-87F4-E8903A67AD9B}")]
    internal class ScanForModulesCommand : IStandardCommand
    {
        private const int RtMoeIoCouplerDeviceType = 42002;

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public bool IsVisible(bool bContextMenu)
        {
            // The command appears only in the context menu, and only when the single selected node
            // is a coupler.
            return IsCouplerSelected && bContextMenu;
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (SelectedDeviceObject != null && IsCouplerSelected)
            {
                var window = new ModuleScanningWindow(SelectedDeviceObject.MetaObject);
                // Setting the owner to the main frame window's handle ties the WPF dialog to the
                // host window, so ShowDialog is modal over it.
                var wih = new WindowInteropHelper(window) { Owner = SystemInstances.FrameForm.Handle };
                window.ShowDialog();
            }
        }

        public Guid Category => CommandCategoryGuids.Mcs.FenveZaCommandCategory;

        public string Name => "Scan for modules..";

        public string Description => "Scan for modules attached to the coupler and update the project.";

        public string ToolTipText => Description;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => IsCouplerSelected;

        public string[] BatchCommand => CreateBatchArguments();

        public string[] CreateBatchArguments()
        {
            // No batch arguments are produced, and ExecuteBatch ignores whatever arguments it
            // receives.
            return new string[0];
        }

        private static IDeviceObject SelectedDeviceObject
        {
            get
            {
                var project = SystemInstances.Engine.Projects.PrimaryProject;
                var nodes = project?.SelectedSVNodes;

                // Both zero and several selected nodes yield null, so the command is offered only
                // when exactly one node is selected.
                if (nodes == null || nodes.Length != 1)
                {
                    return null;
                }
                Guid guid = nodes[0].ObjectGuid;

                if (guid == Guid.Empty)
                {
                    return null;
                }

                var objInfo = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, guid);
                return objInfo.Object as IDeviceObject;
            }
        }

        private static bool IsCouplerSelected => SelectedDeviceObject != null && SelectedDeviceObject.DeviceIdentification != null && SelectedDeviceObject.DeviceIdentification.Type == RtMoeIoCouplerDeviceType;
    }
}
