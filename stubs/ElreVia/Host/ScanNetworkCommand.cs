// Stand-in for the host platform: Scan Network on the host's communication page: each gateway connected and asked for its devices.
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{DDEE7C46-285A-447D-A1F2-7957E324DEA5}")]
    public class ScanNetworkCommand : IStandardCommand
    {
        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public string[] BatchCommand => new[] { "online", "scannetwork" };

        public Guid Category => Guid.Empty;

        public string Name => "Scan Network";

        public string Description => "Connects each gateway and looks for the devices behind it.";

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => true;

        public bool IsVisible(bool bContextMenu) => true;

        public string[] CreateBatchArguments() => new string[0];

        public void ExecuteBatch(string[] arguments)
        {
            foreach (IGateway gateway in SystemInstances.OnlineMgr.GetGateways())
            {
                gateway.EndConnect(gateway.BeginConnect(null, null));
                gateway.EndEnumDevices(gateway.BeginEnumDevices((description, result) => gateway.AddDeviceToCache(description), null, null));
            }
        }
    }
}
