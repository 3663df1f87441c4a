// Stand-in for the host platform: creates objects of one type for the "Add Object" dialog.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectFactory
    {
        Guid Namespace { get; }

        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        Control WizardPage { get; }

        Control ObjectNameControl { get; }

        string ObjectBaseName { get; }

        IObject Create();

        IObject Create(params string[] stBatchArguments);

        void ObjectCreated(int nProjectHandle, Guid guidObject);

        Type ObjectType { get; }

        Type[] EmbeddedObjectTypes { get; }

        bool AcceptsParentObject(IObject parentObject);
    }
}
