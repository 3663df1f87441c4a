// Stand-in for the host platform: what the host's File commands share (a menu command named by its
// batch words "file …", shown outside context menus, always enabled).
using System;
using System.Drawing;
using _3S.ElreVia.Core.Commands;

namespace _3S.ElreVia.Host
{
    public abstract class FileCommand : IStandardCommand
    {
        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public abstract string[] BatchCommand { get; }

        public Guid Category => Guid.Empty;

        public abstract string Name { get; }

        public abstract string Description { get; }

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => true;

        public bool IsVisible(bool bContextMenu) => !bContextMenu;

        public virtual string[] CreateBatchArguments() => new string[0];

        public abstract void ExecuteBatch(string[] arguments);
    }
}
