// Stand-in for the host platform: creates the objects of one kind for the "Add Object" dialog and
// for batch commands.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectFactory
    {
        Control WizardPage { get; }

        Control ObjectNameControl { get; }

        void ObjectCreated(int nProjectHandle, Guid guidObject);

        IObject Create();

        IObject Create(string[] stBatchArguments);

        Type[] EmbeddedObjectTypes { get; }

        Guid Namespace { get; }

        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        string ObjectBaseName { get; }

        Type ObjectType { get; }

        bool AcceptsParentObject(IObject parentObject);
    }
}
