// Stand-in for the host platform: plugs a module into a slot in batch mode: <project handle> <slot
// object guid> <device type> <device id> <version> <name>: DevicePlugging (a handler may cancel: its
// reason is thrown), the slot takes the module's identification and connectors and its name,
// DevicePlugged.
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{3C9BACD6-CC7D-4AE7-90A6-D35FE7685028}")]
    public class PlugDeviceCommand : ICommand
    {
        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public string[] BatchCommand => new[] { "device", "plug" };

        public Guid Category => Guid.Empty;

        public string Name => "Plug Device";

        public string Description => "Plugs a device into a slot.";

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => true;

        public bool IsVisible(bool bContextMenu) => false;

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length < 6)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 6);
            int nProjectHandle = int.Parse(arguments[0]);
            var slotGuid = new Guid(arguments[1]);
            var manager = (DeviceManager)ComponentManager.Singleton.GetSystemInstance<IDeviceManager>();
            manager.PlugIntoSlot(nProjectHandle, slotGuid, new DeviceIdentification(int.Parse(arguments[2]), arguments[3], arguments[4]), arguments[5]);
        }
    }
}
