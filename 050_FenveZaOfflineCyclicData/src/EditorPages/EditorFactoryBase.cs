/*
 * Shared factory logic: GetMatch claims a connector only when both its module type and the device
 * identification match fixed values, and Create resolves the link device node below the owning
 * device object and passes its GUID and index to the subclass's CreatePage.
 */
namespace FenveZa.OfflineCyclicData.EditorPages
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using FenveZa.MachineControlStudio.Common.Helpers;
    using FenveZa.OfflineCyclicData.Devices;

    using _3S.ElreVia.DeviceEditor;
    using _3S.ElreVia.DeviceObject;

    public abstract class EditorFactoryBase : IConnectorEditorFactory
    {
        private const int RtConnectorId = 110;

        public abstract IConnectorEditor CreatePage(Guid objectGuid, int index);

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            var node = ProjectHelper.FindObjectBelow<ILinkDevice>(ProjectHelper.FindObjectAbove<IDeviceObject>(deviceObject));
            if (node == null)
            {
                throw new InvalidOperationException("Cannot find RtEthernet node for this device");
            }

            return this.CreatePage(node.MetaObject.ObjectGuid, node.MetaObject.Index);
        }

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector != null && connector.ModuleType == RtConnectorId)
            {
                // Returns 1000 only when the device type equals the same constant and its Id
                // starts with the given prefix; a null connector or identification yields -1.
                if (deviceObject?.DeviceIdentification?.Type == RtConnectorId && deviceObject.DeviceIdentification.Id.StartsWith("1060 "))
                {
                    return 1000;
                }
            }

            return -1;
        }
    }
}
