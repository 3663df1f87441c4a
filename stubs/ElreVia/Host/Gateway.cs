// Stand-in for the host platform: a gateway the user configured: its name, driver and parameters.
// It connects as the user asks; it finds no devices (no gateway runs behind it): its cache of
// devices holds those that the host's users put in it.
using System;
using System.Collections.Generic;
using System.Threading;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    public class Gateway : IGateway2
    {
        public Gateway(string name, Guid gatewayGuid, Guid driverGuid, IGatewayParams driverParameters)
        {
            Name = name;
            GatewayGuid = gatewayGuid;
            DriverGuid = driverGuid;
            DriverParameters = driverParameters;
        }

        public Guid GatewayGuid { get; }

        public string Name { get; set; }

        public Guid DriverGuid { get; set; }

        public string DriverName => _3S.ElreVia.Core.SystemInstances.OnlineMgr.GetGatewayDriver(DriverGuid)?.Name;

        public IGatewayParams DriverParameters { get; set; }

        public GatewayFlags Flags { get; set; }

        public bool IsConnected { get; private set; }

        public void Connect() => IsConnected = true;

        public void Disconnect() => IsConnected = false;

        public IGatewayDriver Driver => _3S.ElreVia.Core.SystemInstances.OnlineMgr.GetGatewayDriver(DriverGuid);

        public IAsyncResult BeginConnect(AsyncCallback callback, object state)
        {
            Connect();
            return Completed(callback, state);
        }

        public void EndConnect(IAsyncResult asyncResult)
        {
        }

        /// <summary>Completes at once: no device answers behind the stand-in's gateway.</summary>
        public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback callback, object state)
        {
            if (!IsConnected)
                throw new GWNotConnectedException("The gateway " + Name + " is not connected.");
            return Completed(callback, state);
        }

        public void EndEnumDevices(IAsyncResult asyncResult)
        {
        }

        private readonly List<ITargetDescription> _cachedDevices = new List<ITargetDescription>();

        public ITargetDescription[] GetCachedDevices() => _cachedDevices.ToArray();

        public void AddDeviceToCache(ITargetDescription targetDescription) => _cachedDevices.Add(targetDescription);

        public void RemoveDeviceFromCache(ITargetDescription targetDescription) => _cachedDevices.Remove(targetDescription);

        public void ClearDeviceCache() => _cachedDevices.Clear();

        /// <summary>Completed at once: its callers end a synchronous completion themselves (031's network scan),
        /// so the callback, which is for a completion that comes later, is not called.</summary>
        private static IAsyncResult Completed(AsyncCallback callback, object state) => new CompletedResult(state);

        private sealed class CompletedResult : IAsyncResult
        {
            public CompletedResult(object state)
            {
                AsyncState = state;
            }

            public object AsyncState { get; }

            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);

            public bool CompletedSynchronously => true;

            public bool IsCompleted => true;
        }

        /// <summary>
        /// An IP address and port (two bytes of port, four of address) resolve directly to the address of
        /// the runtime there as this gateway reaches it ("gateway host:port/ip:port"), reached through the
        /// Ethernet block driver; other addresses are not resolved (no gateway runs behind the stand-in's).
        /// </summary>
        public IAsyncResult BeginResolveBlockDriverAddress(_3S.ElreVia.Core.Online.GwClient.BlockDriverType blockDriver, byte byBlockDriverFlags, byte byAddressBitLength, byte[] byAddress,
            EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            if (byAddress == null || byAddress.Length != 6)
                throw new NotSupportedException("No gateway runs behind the stand-in's gateway " + Name + ".");
            var address = new DeviceAddress(string.Format("{0}:{1}/{2}.{3}.{4}.{5}:{6}", DriverParameters?[0] ?? Name, DriverParameters?[1] ?? 1217,
                byAddress[2], byAddress[3], byAddress[4], byAddress[5], byAddress[0] << 8 | byAddress[1]));
            var result = new CompletedResult(state);
            deviceCallback?.Invoke(new TargetDescription(address, null, 4096, 1, 0, Name, "Edge gateway") { BlockDriver = _3S.ElreVia.Core.Online.GwClient.BlockDriverType.BD_Ethernet4Router }, result);
            asyncCallback?.Invoke(result);
            return result;
        }

        public void EndResolveBlockDriverAddress(IAsyncResult asyncResult)
        {
        }
    }
}
