// Stand-in for the host platform: File / Close Project: closes the primary project (unsaved changes are dropped: batch mode asks nothing).
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{7B7D5056-5CD3-4132-9E49-D64781BF4A7C}")]
    public class FileCloseCommand : IStandardCommand
    {
        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public string[] BatchCommand => new[] { "file", "close" };

        public Guid Category => Guid.Empty;

        public string Name => "Close Project";

        public string Description => "Closes the primary project.";

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => true;

        public bool IsVisible(bool bContextMenu) => !bContextMenu;

        public string[] CreateBatchArguments() => new string[0];

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
        }
    }
}
