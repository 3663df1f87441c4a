/*
 * Tracks one comms address: it works out which RTMOE monitoring scheme the device there supports,
 * then gathers requests from, and forwards responses to, the device monitors it hands out. It also
 * hands out one shared trip manager. While RtmoeVersion is Probe, only an identify request is
 * produced. ProcessResponse turns an identify response into a scheme, and a timeout sends it back
 * to Probe. RequestMonitor and ReleaseMonitor reference-count device monitors in SubMonitors and
 * the trip manager in _tripManagerCounter, so each request needs a matching release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.CommsServer;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Engine;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.ElreVia.Comms.Trips;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    class AddressMonitor : MonitorBase, IEquatable<CommsAddress>, IDisposable
    {
        private ASynchronousCommsUser _user;

        /// <summary>
        /// Single trip manager shared by every caller of RequestMonitor for this address; it is
        /// null while no caller holds it.
        /// </summary>
        private ITripManager _tripManager;

        /// <summary>
        /// Number of outstanding trip manager requests; the manager is disposed when this falls
        /// back to zero.
        /// </summary>
        private int _tripManagerCounter;

        public RtmoeVersion RtmoeVersion { get; private set; }

        public CommsAddress Address { get; private set; }

        public Protocol Protocol { get; private set; }

        public ASynchronousCommsUser CommsUser
        {
            get
            {
                // The comms user is created lazily on first use. If it does not reach OPERATING it
                // throws, and _user stays null, so the next call creates a new one and tries Go again.
                if (_user == null)
                {
                    var user = new ASynchronousCommsUser();
                    if (user.Go(Protocol) != T_STATUS.OPERATING)
                    {
                        user.Dispose();
                        throw new MonitorFailedToStartException();
                    }
                    // SetTimeouts is called on the type rather than on the new user instance.
                    ASynchronousCommsUser.SetTimeouts(CommunicationsTimeouts.Default);
                    _user = user;
                }

                return _user;
            }
        }

        /// <summary>
        /// Maps each device monitor to the number of callers holding it; lock this dictionary
        /// before touching it.
        /// </summary>
        public Dictionary<IMonitor, int> SubMonitors { get; private set; }

        public bool HasMonitors
        {
            // True while any device monitor or the trip manager is still held, so the address is
            // still in use.
            get { return SubMonitors.Any() || _tripManager != null; }
        }

        public bool LegacyDevice { get; private set; }

        /// <summary>
        /// Returns a shared monitor for the requested type, creating it on first request and
        /// counting each request. Any other TMonitor gets null.
        /// </summary>
        internal TMonitor RequestMonitor<TMonitor>(IMetaObject meta) where TMonitor : class
        {
            lock (SubMonitors)
            {
                // Attempting to request a Device Monitor?
                if (typeof(TMonitor).IsAssignableFrom(typeof(IDeviceMonitor)))
                {
                    var device = meta.Object as FenveZa.OfflineCyclicData.Devices.ILinkDevice;
                    if (device == null)
                    {
                        throw new MonitorObjectMismatchException(typeof(FenveZa.OfflineCyclicData.Devices.ILinkDevice), meta.Object.GetType());
                    }

                    // Device monitors are found by the meta object's guid. For example, two
                    // requests for one device return the same monitor with a count of 2.
                    var foundMonitor = SubMonitors.FirstOrDefault(m => m.Key.MetaObject.ObjectGuid == meta.ObjectGuid).Key;
                    if (foundMonitor != null)
                    {
                        SubMonitors[foundMonitor]++; return foundMonitor as TMonitor;
                    }
                    
                    var deviceMonitor = new DeviceMonitor(device);
                    SubMonitors.Add(deviceMonitor, 1);
                    return deviceMonitor as TMonitor;
                }
            }

            if (typeof(TMonitor).IsAssignableFrom(typeof(ITripManager)))
            {
                if (_tripManager == null)
                {
                    // An option address of -1 selects the IO trip manager; any other value selects
                    // the drive trip manager.
                    Guid managerType = ObjectGuids.Mcs.DriveTripManagerGuid;
                    if (Address.OptionAddressAsInteger == -1)
                    {
                        managerType = ObjectGuids.Mcs.IoTripManagerGuid;
                    }
                    _tripManager = ComponentManager.Singleton.CreateInstance<ITripManager>(managerType);
                    if (_tripManager == null)
                    {
                        throw new InvalidOperationException("No Trip Manager could be found");
                    }
                    // Initialise runs only for the request that creates the manager; later
                    // requests reuse it whatever meta they pass.
                    _tripManager.Initialise(meta);
                }
                _tripManagerCounter++;
                return _tripManager as TMonitor;
            }
            return null;
        }

        /// <summary>
        /// Undoes one RequestMonitor. A device monitor's entry is removed once its count reaches
        /// zero, and a monitor that is not in SubMonitors is ignored.
        /// </summary>
        internal void ReleaseMonitor<TMonitor>(TMonitor monitor)
        {
            lock (SubMonitors)
            {
                var aMonitor = monitor as IMonitor;
                if (aMonitor != null && SubMonitors.ContainsKey(aMonitor))
                {
                    SubMonitors[(aMonitor)]--;
                    if (SubMonitors[(aMonitor)] == 0)
                    {
                        SubMonitors.Remove(aMonitor);
                    }
                }
            }

            if (monitor is ITripManager && _tripManager != null)
            {
                _tripManagerCounter--;
                // The last release disposes the trip manager, so the next request builds and
                // initialises a new one.
                if (_tripManagerCounter == 0)
                {
                    ((IDisposable)_tripManager).Dispose();
                    _tripManager = null;
                }
            }
        }

        public AddressMonitor(Protocol protocol, CommsAddress address, bool legacy)
        {
            Address = address;
            Protocol = protocol;
            LegacyDevice = legacy;
            SubMonitors = new Dictionary<IMonitor, int>();
            // Starting at Probe makes the first GetRequests send only the identify request.
            RtmoeVersion = RtmoeVersion.Probe;
        }

        public bool Equals(CommsAddress other)
        {
            // The two-argument call is the static object.Equals: two null addresses are equal, and
            // one null address is unequal.
            return Equals(Address, other);
        }

        public override IMetaObject MetaObject
        {
            get
            {
                return null; // No meta object is directly associated with this monitor.
            }
        }        

        /// <summary>
        /// The scheme argument is not used; sub monitors are asked with this monitor's own
        /// RtmoeVersion. While that is Unknown the list stays empty, until a timeout resets it to
        /// Probe.
        /// </summary>
        public override IEnumerable<ECMPUserRequest> GetRequests(RtmoeVersion scheme)
        {
            if (RtmoeVersion == RtmoeVersion.Probe)
            {
                // Only an identify request required to solve rtmoe version.
                return new[] { new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.DEVICE_OPTION_VERSION) };
            }

            // Default is no requests.
            var result = new List<ECMPUserRequest>(); // Not the most efficient way, but its less trouble than other approaches.

            // Populate requests from sub monitors.
            if (RtmoeVersion != RtmoeVersion.Unknown)
            {
                foreach (var subMonitor in GetSubMonitorsSafe())
                {
                    result.AddRange(subMonitor.Key.GetRequests(RtmoeVersion));
                }
            }
            return result;
        }

        public override void ProcessResponse(object response, T_RESPONSE_STATUS status)
        {
            // Timeout is handled before the identify check, so an identify response received
            // together with a timeout status still sets the scheme.
            base.ProcessResponse(response, status);

            if (status == T_RESPONSE_STATUS.TIMEOUT)
            {
                // We need to reset RT status to NotSet to try again to identify current project/no project.
                RtmoeVersion = RtmoeVersion.Probe;
            }

            var ident = response as ECMPIdentifyResponse;
            if (ident != null)
            {
                RtmoeVersion = GetMonitoringScheme(ident);
            }

            // Pass the response on to sub monitors.
            foreach (var subMonitor in GetSubMonitorsSafe())
            {
                subMonitor.Key.ProcessResponse(response, status);
            }
        }

        /// <summary>
        /// Copies the dictionary under the lock, so callers can iterate while other threads request
        /// or release monitors.
        /// </summary>
        private IDictionary<IMonitor, int> GetSubMonitorsSafe()
        {
            lock (SubMonitors)
            {
                return new Dictionary<IMonitor, int>(SubMonitors);
            }
        }

        /// <summary>
        /// Attributes and AttributesData are paired by index. Only the DEVICE_OPTION_VERSION
        /// attribute is parsed. Version 1.0 maps to OnePointZero, 1.1 maps to OnePointOne, and 1.2
        /// or higher maps to OnePointTwo. A value below 1.2 that is not 1.0 or 1.1 leaves the loop
        /// going.
        /// </summary>
        private RtmoeVersion GetMonitoringScheme(ECMPIdentifyResponse ident)
        {
            for (int i = 0; i < ident.Attributes.Count; i++)
            {
                var ability = ident.Attributes[i];
                var data = ident.AttributesData[i];

                Version v = default(Version);

                if (ability == T_IDENTIFY_ATTRIBUTE.DEVICE_OPTION_VERSION)
                {
                    v = ParseRtmoeVersion(data);
                }

                if (v != null)
                {
                    if (v == Version.Parse("1.0"))
                    {
                        return RtmoeVersion.OnePointZero;
                    }
                    if (v == Version.Parse("1.1"))
                    {
                        return RtmoeVersion.OnePointOne;
                    }
                    if (v >= Version.Parse("1.2"))
                    {
                        return RtmoeVersion.OnePointTwo;
                    }
                }
            }

            // Reached when no attribute gives a scheme.
            if (ident.OptionID == 430 || ident.OptionID == 437 || ident.OptionID == 433)
            {
                // Display option.
                var attributeData = ident.AttributeData;
                if (attributeData == null) return RtmoeVersion.EasyModeMonitoring;
                var fw = attributeData.Split(';')
                    .FirstOrDefault(s => s.ToLowerInvariant().StartsWith("fw=v"));
                if (fw != null)
                {
                    // Remove drops the four-character prefix. For example, "fw=v2.03.1" gives
                    // parts 2, 03 and 1, which compare as 2.3 against 2.0. A non-numeric part
                    // makes int.Parse throw out of this method.
                    var parts = fw.Remove(0, 4).Split('.');
                    if (parts.Length >= 2 &&
                        Version.Parse(string.Format("{0}.{1}", int.Parse(parts[0]), int.Parse(parts[1]))) >=
                        Version.Parse("2.0"))
                    {
                        // Firmware 2.0 or later is treated as non-legacy, overriding the flag
                        // given to the constructor.
                        LegacyDevice = false;
                        return RtmoeVersion.OnePointTwo;
                    }
                }
                return RtmoeVersion.EasyModeMonitoring;
            }

            return RtmoeVersion.Unknown;
        }

        /// <summary>
        /// Returns major.minor from the first "rtmoe=v" entry, matched in any case, only when it
        /// has more than two dotted parts. "rtmoe=v1.2.0" gives 1.2; "rtmoe=v1.2" is skipped. Any
        /// exception, such as null data, yields null.
        /// </summary>
        private static Version ParseRtmoeVersion(string data)
        {
            try
            {
                var attributes = data.Split(';');
                foreach (var attribute in attributes)
                {
                    if (attribute.ToLowerInvariant().StartsWith("rtmoe=v"))
                    {
                        var vString = attribute.Substring("rtmoe=v".Length);
                        var parts = vString.Split('.');
                        if (parts.Length > 2)
                        {
                            return new Version(int.Parse(parts[0]), int.Parse(parts[1]));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Perhaps some unexpected formatting.
            }
            return null;
        }
        /// <summary>
        /// Sub monitors are only dropped from the dictionary; nothing is called on them.
        /// </summary>
        public void Dispose()
        {
            if (_user != null)
            {
                _user.Stop();
                _user.Dispose();
                _user = null;
            }

            if (_tripManager != null)
            {
                _tripManager.StopMonitoring();
                ((IDisposable)_tripManager).Dispose();
                _tripManager = null;
            }
            SubMonitors.Clear();
        }
    }
}
