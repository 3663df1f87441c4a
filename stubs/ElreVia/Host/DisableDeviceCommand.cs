// Stand-in for the host platform: "Disable Device" / "Enable Device" of the selected device (or of the
// device the selected object belongs to). In batch
// mode: <project handle> <device object guid> <true|false> (true: the device is disabled).
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{53BB412D-8007-4439-9AF9-5708DA68AA48}")]
    public class DisableDeviceCommand : IStandardCommand
    {
        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public string[] BatchCommand => new[] { "device", "disable" };

        public Guid Category => Guid.Empty;

        public string Name => "Disable Device";

        public string Description => "Disables or enables the selected device.";

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        /// <summary>The selected device, or the device of the selected object (the nearest above it).</summary>
        private static IMetaObjectStub SelectedDevice()
        {
            IMetaObjectStub stub = SystemInstances.Engine.Projects.PrimaryProject?.SelectedSVNodes is ISVNode[] nodes && nodes.Length == 1 ? nodes[0].GetMetaObjectStub() : null;
            while (stub != null && !typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                stub = stub.ParentObjectGuid == Guid.Empty ? null : SystemInstances.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);
            return stub;
        }

        public bool Enabled => SelectedDevice() != null;

        public bool IsVisible(bool bContextMenu) => true;

        /// <summary>The selected device, and the other of its states.</summary>
        public string[] CreateBatchArguments()
        {
            IMetaObjectStub stub = SelectedDevice();
            if (stub == null)
                return null;
            var device = (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
            return new[] { stub.ProjectHandle.ToString(), stub.ObjectGuid.ToString(), (!device.Disable).ToString() };
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length < 3)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 3);
            bool disable = bool.Parse(arguments[2]);
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(int.Parse(arguments[0]), new Guid(arguments[1]));
            try
            {
                ((IDeviceObject)meta.Object).Disable = disable;
            }
            finally
            {
                SystemInstances.ObjectMgr.SetObject(meta, true, null);
            }
        }
    }
}
