// Stand-in for the host platform: Edit / Delete on the navigator in front: the selected objects
// (with the objects below them) are removed from the project; a module plugged into a slot is
// unplugged (DeviceManager.Unplug), the empty slot stays.
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}")]
    public class EditDeleteCommand : EditCopyCommand
    {
        public override string[] BatchCommand => new[] { "edit", "delete" };

        public override string Name => "Delete";

        public override string Description => "Deletes the selected objects.";

        public override void ExecuteBatch(string[] arguments)
        {
            foreach (ISVNode node in Selection.Where(n => SystemInstances.ObjectMgr.ExistsObject(n.ProjectHandle, n.ObjectGuid)))
            {
                if (SystemInstances.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid).Object is SlotDeviceObject slot && slot.HasDevice)
                    ((DeviceManager)ComponentManager.Singleton.GetSystemInstance<IDeviceManager>()).Unplug(node.ProjectHandle, node.ObjectGuid);
                else
                    SystemInstances.ObjectMgr.RemoveObject(node.ProjectHandle, node.ObjectGuid);
            }
        }
    }
}
