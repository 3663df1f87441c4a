// Stand-in for the host platform: "Add Object", the list command of the project tree. Its subcommands are the
// object factories (with a wizard page) that the selected object takes as children, by name; a subcommand adds a
// new object of its factory, created as in batch mode, below the selected object, named after the factory.
using System;
using System.Drawing;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{A960311A-5FD0-4DB6-8368-BD1CAF82E967}")]
    public class AddObjectListCommand : ICommand, IListCommand4
    {
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public string[] BatchCommand => new[] { "object", "add" };

        public Guid Category => Guid.Empty;

        public string Name => "Add Object";

        public string Description => "Adds an object below the selected object.";

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => SystemInstances.Engine.Projects.PrimaryProject != null;

        public bool IsVisible(bool bContextMenu) => true;

        public int DefaultIndex => -1;

        public string[] Subcommands => Factories().Select(f => f.Name + "...").ToArray();

        public string[] CreateBatchArguments() => null;

        public string[] CreateBatchArguments(int nIndex) => new[] { nIndex.ToString() };

        public void ExecuteBatch(string[] arguments)
        {
            IObjectFactory factory = Factories()[int.Parse(arguments[0])];
            int nProject = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            Guid parent = Selected()?.ObjectGuid ?? Guid.Empty, guid = Guid.NewGuid();
            string stName = SystemInstances.ObjectMgr.GetUniqueName(nProject, parent, factory.Namespace, factory.ObjectBaseName, out Guid _);
            SystemInstances.ObjectMgr.AddObject(nProject, parent, guid, factory.Create(new string[0]), stName, -1);
            factory.ObjectCreated(nProject, guid);
        }

        /// <summary>The one selected node of the primary project (null: none, or more than one).</summary>
        private static ISVNode Selected() => SystemInstances.Engine.Projects.PrimaryProject?.SelectedSVNodes is ISVNode[] nodes && nodes.Length == 1 ? nodes[0] : null;

        /// <summary>The factories with a wizard page whose objects the selected object (or the project) takes, by name.</summary>
        private static IObjectFactory[] Factories()
        {
            IObject parent = Selected()?.GetObjectToRead()?.Object;
            return SystemInstances.ObjectMgr.ObjectFactoryManager.Factories
                .Where(f => f.WizardPage != null && f.AcceptsParentObject(parent) && (parent == null || parent.AcceptsChildObject(f.ObjectType)))
                .OrderBy(f => f.Name, StringComparer.CurrentCulture).ToArray();
        }
    }
}
