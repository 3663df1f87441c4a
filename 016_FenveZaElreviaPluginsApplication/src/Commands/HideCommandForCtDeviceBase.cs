/*
 * Base for customized commands that are hidden while the single selected project node is a device
 * whose CT program image type is NMv2 or NMv2RAM. With nothing selected they stay visible, and
 * with several selected nodes or no primary project they are hidden. Subclasses only supply
 * OriginalCommandGuid and inherit this rule.
 */
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    public abstract class HideCommandForCtDeviceBase : CustomizedStandardCommandBase
    {
        /// <summary>
        /// Resolved from the system instances on every access rather than cached.
        /// </summary>
        private ICTDeviceInterpreter Interpreter
        {
            get { return CoreHelper.GetSystemInstance<ICTDeviceInterpreter>(); }
        }

        public override bool IsVisible(bool bContextMenu, _3S.ElreVia.Core.Commands.ICommand originalCommand)
        {
            // The base visibility check is applied first, so the rules below can only hide a
            // command, never reveal one the base already hides.
            if (!base.IsVisible(bContextMenu, originalCommand))
            {
                return false;
            }

            var project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return false;
            }

            // A missing or empty selection counts as visible, so the command still shows when
            // nothing is selected in the tree.
            var selectedSVNodes = project.SelectedSVNodes;
            if (selectedSVNodes == null || (selectedSVNodes.Length == 0))
            {
                return true;
            }

            if (selectedSVNodes.Length > 1)
            {
                return false;
            }

            // Only the metadata stub is inspected first, so the full object is read only when its
            // type is a device.
            var stub = SystemInstances.ObjectMgr.GetMetaObjectStub(
                selectedSVNodes[0].ProjectHandle, selectedSVNodes[0].ObjectGuid);
            if (typeof (IDeviceObject).IsAssignableFrom(stub.ObjectType))
            {
                var device =
                    SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object as 
                    IDeviceObject;
                if (device != null)
                {
                    var imageType = Interpreter.GetCTProgramImageType(device);
                    if ((imageType == CTProgramImageType.NMv2) || (imageType == CTProgramImageType.NMv2RAM))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
