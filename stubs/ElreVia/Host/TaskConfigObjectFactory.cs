// Stand-in for the host platform: adds the task configuration below an application.
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{977AAA11-CA74-4883-9815-218B43EEE295}")]
    public class TaskConfigObjectFactory : IObjectFactory
    {
        public Guid Namespace => Guid.Empty;

        public string Name => "Task Configuration";

        public string Description => "The tasks of an application";

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public Control WizardPage => null;

        public Control ObjectNameControl => null;

        public string ObjectBaseName => "TaskConfiguration";

        public IObject Create() => new TaskConfigObject();

        public IObject Create(string[] stBatchArguments) => Create();

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        public Type ObjectType => typeof(TaskConfigObject);

        public Type[] EmbeddedObjectTypes => null;

        public bool AcceptsParentObject(IObject parentObject) => parentObject is IApplicationObject;
    }
}
