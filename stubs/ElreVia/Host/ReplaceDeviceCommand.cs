// Stand-in for the host platform: Update Device in batch mode: <project handle> <device type> <device id>
// <version> <object guid>: the device manager updates the device to that identification (its
// handlers may cancel it).
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{361C88A2-559E-4893-9FC5-C2FC635DCBC4}")]
    public class ReplaceDeviceCommand : IStandardCommand
    {
        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public string[] BatchCommand => new[] { "device", "update" };

        public Guid Category => Guid.Empty;

        public string Name => "Update Device";

        public string Description => "Updates the device to another device description.";

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => true;

        public bool IsVisible(bool bContextMenu) => bContextMenu;

        public string[] CreateBatchArguments() => new string[0];

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length < 5)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 5);
            if (arguments.Length > 5)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 5);
            var manager = (DeviceManager)ComponentManager.Singleton.GetSystemInstance<IDeviceManager>();
            manager.UpdateDevice(int.Parse(arguments[0]), new Guid(arguments[4]), new DeviceIdentification(int.Parse(arguments[1]), arguments[2], arguments[3]));
        }
    }
}
