// Stand-in for the host platform: Edit Gateway on the host's communication page; the stand-in has no page of its own, so no gateway is ever selected there.
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{284B1A83-0ED5-48BA-9B3D-12D1616D2F5D}")]
    public class EditGatewayCommand : IStandardCommand
    {
        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public string[] BatchCommand => new[] { "online", "editgateway" };

        public Guid Category => Guid.Empty;

        public string Name => "Edit Gateway...";

        public string Description => "Edits the selected gateway.";

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => false;

        public bool IsVisible(bool bContextMenu) => true;

        public string[] CreateBatchArguments() => new string[0];

        public void ExecuteBatch(string[] arguments)
        {
            throw new InvalidOperationException("No gateway is selected on the host's communication page.");
        }
    }
}
