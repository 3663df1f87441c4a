// Stand-in for the host platform: adds a device; batch arguments: device type, device id, version
// and, for a module of a device description, its module id. A new device gets the functional children its
// description names (the object of each type, named and finished by the factory of that type), and
// its explicit connectors as objects below it.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6}")]
    public class DeviceObjectFactory : IObjectFactory
    {
        public Guid Namespace => Guid.Empty;

        public string Name => "Device";

        public string Description => "A device of the project";

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public Control WizardPage => null;

        public Control ObjectNameControl => null;

        public string ObjectBaseName => "Device";

        public IObject Create() => Create(new string[0]);

        public IObject Create(string[] stBatchArguments)
        {
            if (stBatchArguments.Length < 2)
                throw new ArgumentException("A device needs its device type and device id.");
            return new DeviceObject(int.Parse(stBatchArguments[0]), stBatchArguments[1], stBatchArguments.Length > 2 ? stBatchArguments[2] : string.Empty,
                stBatchArguments.Length > 3 ? stBatchArguments[3] : null);
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            var device = (IDeviceObject2)SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject).Object;
            foreach (Guid typeGuid in device.FunctionalChildrenTypeGuids)
            {
                var child = (IObject)ComponentManager.Singleton.CreateInstance(typeGuid);
                IObjectFactory factory = SystemInstances.ObjectMgr.ObjectFactoryManager.Factories.FirstOrDefault(f => f.ObjectType == child.GetType());
                Guid childGuid = SystemInstances.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), child, factory?.ObjectBaseName ?? child.GetType().Name, -1);
                factory?.ObjectCreated(nProjectHandle, childGuid);
            }
            // Each explicit connector stands below the device as an object of its own.
            foreach (ExplicitConnector connector in device.Connectors.OfType<ExplicitConnector>().ToList())
                SystemInstances.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), (IObject)ObjectArchive.Read(ObjectArchive.Write("Object", connector)),
                    connector.Interface.Substring(connector.Interface.LastIndexOf('.') + 1), -1);
            // Each slot that a connector of its description declares (Slot, with its count) stands below it as an empty slot.
            int nSlot = 0;
            foreach (var slot in DeviceRepository.Instance?.GetDescription(device.DeviceIdentification)?.Elements("Connector").SelectMany(c => c.Elements("Slot")) ?? Enumerable.Empty<System.Xml.Linq.XElement>())
                for (int i = 0; i < ((int?)slot.Attribute("count") ?? 1); i++)
                    SystemInstances.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), new SlotDeviceObject(), "Empty_" + ++nSlot, -1);
        }

        public Type ObjectType => typeof(DeviceObject);

        public Type[] EmbeddedObjectTypes => null;

        public bool AcceptsParentObject(IObject parentObject) => parentObject == null || parentObject is DeviceObject || parentObject is IExplicitConnector;
    }
}
