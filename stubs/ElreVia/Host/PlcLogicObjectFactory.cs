// Stand-in for the host platform: adds the PLC logic below a device.
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    /// <summary>
    /// Creates a bare PlcLogicObject, ignoring batch arguments, and accepts only a device object as
    /// its parent.
    /// </summary>
    [TypeGuid("{8CEEBA4E-AC7A-4FBD-9415-BFB2D98668AB}")]
    public class PlcLogicObjectFactory : IObjectFactory
    {
        public Guid Namespace => Guid.Empty;

        public string Name => "Plc Logic";

        public string Description => "The logic of a device, which holds its applications";

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public Control WizardPage => null;

        public Control ObjectNameControl => null;

        public string ObjectBaseName => "Plc Logic";

        public IObject Create() => new PlcLogicObject();

        public IObject Create(string[] stBatchArguments) => Create();

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        public Type ObjectType => typeof(PlcLogicObject);

        public Type[] EmbeddedObjectTypes => null;

        public bool AcceptsParentObject(IObject parentObject) => parentObject is IDeviceObject;
    }
}
