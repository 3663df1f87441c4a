// Stand-in for the host platform: adds a task below a task configuration.
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.TaskConfig;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{EBBE0F73-C9FF-42E3-9DF9-113EF094F267}")]
    public class TaskObjectFactory : IObjectFactory
    {
        public Guid Namespace => Guid.Empty;

        public string Name => "Task";

        public string Description => "A task of an application";

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        private TextBox _name;

        /// <summary>The wizard page of the "Add Object" dialog: the box for the task's name.</summary>
        public Control WizardPage => ObjectNameControl;

        public Control ObjectNameControl => _name ?? (_name = new TextBox { Text = ObjectBaseName });

        public string ObjectBaseName => "Task";

        public IObject Create() => new TaskObject();

        public IObject Create(string[] stBatchArguments) => Create();

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        public Type ObjectType => typeof(TaskObject);

        public Type[] EmbeddedObjectTypes => null;

        public bool AcceptsParentObject(IObject parentObject) => parentObject is ITaskConfigObject;
    }
}
