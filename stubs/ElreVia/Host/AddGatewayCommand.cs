// Stand-in for the host platform: Add Gateway on the host's communication page: a gateway of the standard driver, named by the argument.
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6FE816A8-5B43-48B0-9020-5061D0A97647}")]
    public class AddGatewayCommand : IStandardCommand
    {
        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public string[] BatchCommand => new[] { "online", "addgateway" };

        public Guid Category => Guid.Empty;

        public string Name => "Add Gateway...";

        public string Description => "Adds a gateway of the host's standard driver (named by the argument).";

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => true;

        public bool IsVisible(bool bContextMenu) => true;

        public string[] CreateBatchArguments() => new string[0];

        public void ExecuteBatch(string[] arguments)
        {
            SystemInstances.OnlineMgr.AddGateway(arguments.Length > 0 ? arguments[0] : "Gateway", new StandardGatewayDriver().DriverGuid, new GatewayParams());
        }
    }
}
