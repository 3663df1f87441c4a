// Stand-in for the host platform: Set Active Path on the host's communication page; the stand-in has no page of its own, so no device is ever selected there.
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{9F63B399-3EA1-4E38-AFC2-A7B042BC29DF}")]
    public class SetActivePathCommand : IStandardCommand
    {
        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public string[] BatchCommand => new[] { "online", "setactivepath" };

        public Guid Category => Guid.Empty;

        public string Name => "Set Active Path";

        public string Description => "Makes the selected device the one the project device is reached through.";

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => false;

        public bool IsVisible(bool bContextMenu) => true;

        public string[] CreateBatchArguments() => new string[0];

        public void ExecuteBatch(string[] arguments)
        {
            throw new InvalidOperationException("No device is selected on the host's communication page.");
        }
    }
}
