// Stand-in for the host platform: adds an application below a device, its PLC logic or another application.
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PlcLogicObject;

namespace _3S.ElreVia.Host
{
    /// <summary>
    /// Creates plain ApplicationObject instances under a device, PLC logic or application parent;
    /// icons and controls are null, and batch arguments are ignored.
    /// </summary>
    [TypeGuid("{ECADC42E-716E-4FF3-A93C-0CD143F9743F}")]
    public class ApplicationObjectFactory : IObjectFactory
    {
        public Guid Namespace => Guid.Empty;

        public string Name => "Application";

        public string Description => "An application of a device";

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public Control WizardPage => null;

        public Control ObjectNameControl => null;

        public string ObjectBaseName => "Application";

        public IObject Create() => new ApplicationObject();

        public IObject Create(string[] stBatchArguments) => Create();

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        public Type ObjectType => typeof(ApplicationObject);

        public Type[] EmbeddedObjectTypes => null;

        public bool AcceptsParentObject(IObject parentObject) => parentObject is IDeviceObject || parentObject is IPlcLogicObject || parentObject is IApplicationObject;
    }
}
