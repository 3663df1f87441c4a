/*
 * Provides a gateway connection with no real link behind it: connect and disconnect only flip a
 * flag, and device enumeration comes from a network scanner dialog. BeginEnumDevices records a
 * single pending request and runs the scanner on the calling thread. It then uses a task to queue
 * ProcessDiscoveredNodes onto that thread's dispatcher. ProcessDiscoveredNodes turns each
 * discovered device, its option modules and any generic-device equivalent into target descriptions
 * and reports each one through the device callback. It then marks the request complete and invokes
 * the async callback, while EndEnumDevices clears the request so another enumeration can start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Online.GwClient;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Comms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Comms.Discovery;
using FenveZa.ElreVia.Comms.Firmware;
using FenveZa.ElreVia.Comms.Properties;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.NetworkScanner;
using IChannel = _3S.ElreVia.Core.Online.GwClient.IChannel;

namespace FenveZa.ElreVia.Comms.Gateway
{
    class GatewayConnection : IGatewayConnection
    {
        /// <summary>
        /// Stored as the concrete GatewayDriver; the constructor rejects any other driver
        /// implementation with an ArgumentException.
        /// </summary>
        private GatewayDriver _driver;
        private IGatewayParams _params;

        /// <summary>
        /// The one outstanding enumeration, or null. While it is non-null, further BeginEnumDevices
        /// calls throw until EndEnumDevices clears it.
        /// </summary>
        private EnumDevicesAsyncResult _enumDevicesAsyncResult;

        /// <summary>
        /// Filled from the scanner dialog and read later on the dispatcher. It is cleared at the
        /// start of each enumeration.
        /// </summary>
        private List<INetworkScanDevice> _discoveredDevices;
        private bool _bConnected;

        public GatewayConnection(IGatewayDriver driver, IGatewayParams gwParams)
        {
            _params = gwParams;

            _driver = driver as GatewayDriver;

            if (_driver == null)
            {
                throw new ArgumentException("Invalid gateway driver");
            }          
            _discoveredDevices = new List<INetworkScanDevice>();
        }

        /// <summary>
        /// A static constructor runs before the first instance is created, so login monitoring is
        /// in place before any connection is used.
        /// </summary>
        static GatewayConnection()
        {
            // Ensures that monitoring for logins is initialised.
            CTDeviceFirmwareVersionProperty.InitLoginMonitoring();
        }        
        

        public IGatewayDriver Driver
        {
            get
            {
                lock (this)
                {
                    return _driver;
                }
            }
        }

        public IGatewayParams DriverParams
        {
            get
            {
                lock (this)
                {
                    return _params;
                }
            }
        }

        /// <summary>
        /// Connecting is immediate: the flag is set and a result marked as completed synchronously
        /// is returned, and asyncCallback is not called.
        /// </summary>
        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state)
        {
            lock (this)
            {
                _bConnected = true;
                return new ConnectAsyncResult(state) {CompletedSynchronously = true};
            }
        }

        public void EndConnect(IAsyncResult result)
        {
        }

        public bool IsConnected
        {
            get
            {
                lock (this)
                {
                    return _bConnected;
                }
            }
        }

        /// <summary>
        /// Only clears the flag; asyncCallback is not invoked here.
        /// </summary>
        public IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state)
        {
            lock (this)
            {
                _bConnected = false;
                return new DisconnectAsyncResult(state);
            }
        }

        public void EndDisconnect(IAsyncResult result)
        {
        }

        public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback,
                                             object state)
        {
            // Only one enumeration may be pending; a second call before EndEnumDevices throws
            // GWNumRequestsException.
            if (_enumDevicesAsyncResult != null)
            {
                throw new GWNumRequestsException("Cannot handle more then one enumerate devices request at a time");
            }

            _enumDevicesAsyncResult = new EnumDevicesAsyncResult(deviceCallback, asyncCallback, state);
            _discoveredDevices.Clear();

            var scanner = CoreHelper.CreateInstanceSafe<INetworkScanner>(ObjectGuids.Mcs.NetworkScanner);
            // If the dialog returns false, the list cleared above stays empty and the enumeration
            // completes without reporting any device.
            if (scanner.ShowDialog(_3S.ElreVia.Core.SystemInstances.FrameForm.Handle, ProjectLookupMode.Suppress))
            {
                // Devices are ordered by address, so they are reported in that order.
                _discoveredDevices = scanner.TopLevelDiscoveredDevices.OrderBy(dev => dev.Address).ToList();
            }
            
            // Captured on the calling thread so that ProcessDiscoveredNodes runs on this thread's
            // dispatcher rather than on the task's thread.
            var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // The task only posts to the dispatcher, so the processing happens later as a queued
            // dispatcher operation rather than inside this call.
            var tailLoaderThread = new System.Threading.Tasks.Task(() =>
                {
                    dispatcher.BeginInvoke(new Action(ProcessDiscoveredNodes));
                });

            tailLoaderThread.Start();

            return _enumDevicesAsyncResult;
        }

        private void ProcessDiscoveredNodes()
        {
            EnumDevicesAsyncResult asyncResult;

            // The pending result is read under the lock. If EndEnumDevices has already cleared it,
            // nothing is reported.
            lock (this)
            {
                asyncResult = _enumDevicesAsyncResult;
            }

            if (asyncResult != null)
            {
                // Maps raw device ids to generic device ids. When the map is null, no generic
                // equivalents are added.
                var genericDeviceMap = DeviceHelper.GenericDeviceMap;
                
                try
                {
                    var nodes = new List<NetworkNode>();
                    // A device whose details cannot be obtained is skipped, together with its
                    // option modules.
                    foreach (var discoveredNode in _discoveredDevices)
                    {
                        var details = NetworkHelper.Singleton.GetDeviceDetails(discoveredNode);
                        if (details == null)
                        {
                            continue;
                        }

                        var node = new NetworkNode(details);

                        var drive = discoveredNode as INetworkScanDrive;
                        if (drive != null)
                        {
                            foreach (var option in drive.OptionModules)
                            {
                                var optionDetails = NetworkHelper.Singleton.GetDeviceDetails(option);
                                if (optionDetails == null)
                                {
                                    continue;
                                }

                                node.AddOption(new NetworkNode(optionDetails));
                            }
                        }
                        
                        // Store off the node
                        nodes.Add(node);
                        
                        // This continue comes after the node is stored, so a missing map skips
                        // only the generic lookup.
                        if (genericDeviceMap == null)
                        {
                            continue;
                        }

                        // Search for a generic device equivalent before adding this one to 
                        // the gateway list.
                        DeviceId genericDeviceId;
                        if (genericDeviceMap.TryGetValue(details.Id.RawValue, out genericDeviceId))
                        {
                            // When an equivalent exists, a second node for the generic device is
                            // listed right after the specific one.
                            var genericNode = node.AsGeneric(genericDeviceId);
                            if (genericNode != null)
                            {
                                nodes.Add(genericNode);
                            }
                        }
                    }

                    var mgr3 = (IOnlineManager3) _3S.ElreVia.Core.SystemInstances.OnlineMgr;
                    foreach (var node in nodes)
                    {
                        // This address is also passed below as the parent address of the node's
                        // option modules.
                        var address = new DeviceAddress(node.Details.Address,
                                                        node.Details.Protocol,
                                                        node.Details.InterfaceAddress);
                        // A top-level node is described with an empty parent address. A failure
                        // for one node is logged and the loop moves on to the next.
                        try
                        {
                            // add a target description for the node
                            var description = mgr3.CreateTargetDescription2(address, new DeviceAddress(),
                                                                           node.Details.Type,
                                                                           node.Details.Id.RawValue, 0,
                                                                           node.Details.Name, node.Details.ProductType,
                                                                           node.Details.Vendor);
                            asyncResult.DeviceCallback(description, _enumDevicesAsyncResult);
                        }
                        catch (Exception ex)
                        {
                            NetworkHelper.LogMessage(
                                string.Format(CultureInfo.CurrentCulture, Resources.GatewayConnection_ErrorAddingDevice,
                                              node.Details.Address.WholeAddressAsString, ex.Message), Severity.Error, true);
                        }

                        // If this node had options then add target descriptions for them as well
                        if (node.Options != null && node.Options.Count > 0)
                        {
                            // Each option gets a description with the node's address as its
                            // parent. An option without details is skipped, and each failure is
                            // logged on its own.
                            foreach (var optionNode in node.Options)
                            {
                                if (optionNode.Details != null)
                                {
                                    try
                                    {
                                        var optionAddress = new DeviceAddress(optionNode.Details.Address,
                                                                              optionNode.Details.Protocol,
                                                                              optionNode.Details.InterfaceAddress);
                                        var optionDescription =
                                            mgr3.CreateTargetDescription2(optionAddress, address,
                                                                         optionNode.Details.Type,
                                                                         optionNode.Details.Id.RawValue, 0,
                                                                         optionNode.Details.Name,
                                                                         optionNode.Details.ProductType,
                                                                         optionNode.Details.Vendor);
                                        asyncResult.DeviceCallback(optionDescription, _enumDevicesAsyncResult);
                                    }
                                    catch (Exception ex)
                                    {
                                        NetworkHelper.LogMessage(
                                            "An error occurred adding the module " + node.Details.Address.WholeAddressAsString +
                                            " to the gateway : " + ex.Message, Severity.Error, true);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Runs even if building descriptions throws, so the caller's async callback is
                    // still told that the enumeration has ended.
                    if (asyncResult != null)
                    {
                        // when done indicate the enumeration is complete
                        asyncResult.IsCompleted = true;
                        asyncResult.AsyncCallback(asyncResult);
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the pending request is what allows the next BeginEnumDevices call.
        /// </summary>
        public void EndEnumDevices(IAsyncResult asyncResult)
        {
            _enumDevicesAsyncResult = null;
        }

        /// <summary>
        /// Each call creates a new Channel bound to this connection and the given address.
        /// </summary>
        public IChannel CreateChannel(IDeviceAddress address)
        {
            return new Channel(this, address);
        }
    }
}
