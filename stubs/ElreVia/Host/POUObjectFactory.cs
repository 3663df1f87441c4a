// Stand-in for the host platform: adds a POU (a program in structured text) below an application.
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}")]
    public class POUObjectFactory : IObjectFactory
    {
        public Guid Namespace => Guid.Empty;

        public string Name => "POU";

        public string Description => "A program, function block or function";

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public Control WizardPage => null;

        public Control ObjectNameControl => null;

        public string ObjectBaseName => "POU";

        public IObject Create() => new POUObject { Implementation = new STImplementationObject() };

        public IObject Create(string[] stBatchArguments) => Create();

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        public Type ObjectType => typeof(POUObject);

        public Type[] EmbeddedObjectTypes => null;

        public bool AcceptsParentObject(IObject parentObject) => parentObject is IApplicationObject;
    }
}
