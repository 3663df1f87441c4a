using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using FenveZa.Comms.Discovery;
using FenveZa.CommsServer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.MachineControlStudio.NetworkScanner.Couplers
{
    /// <summary>
    /// Represents a network coupler.
    /// </summary>
    [TypeGuid("{33DABE92-6D7C-4277-B3EA-54A424350E45}")]
    public class NetworkCoupler : INetworkCoupler
    {
        #region Private Fields

        /// <summary>
        /// A list of <see cref="NetworkCouplerModule"/>.
        /// </summary>
        private List<INetworkCouplerModule> _modules;

        /// <summary>
        /// A list of Ids.
        /// </summary>
        private IEnumerable<uint> _moduleIds;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Gets the protocol.
        /// </summary>
        public Protocol Protocol { get; private set; }

        /// <summary>
        /// Gets the address.
        /// </summary>
        public CommsAddress Address { get; private set; }

        /// <summary>
        /// Gets the cache.
        /// </summary>
        public IRepositoryModuleCache Cache { get; private set; }

        /// <summary>
        /// Gets the scan status.
        /// </summary>
        public CouplerScanStatus ScanStatus { get; private set; }

        /// <summary>
        /// Gets the list of <see cref="NetworkCouplerModule"/>.
        /// </summary>
        public IEnumerable<INetworkCouplerModule> FittedModules => _modules;

        /// <summary>
        /// Gets the coupler name.
        /// </summary>
        public string CouplerName { get; private set; }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkCoupler"/> class.
        /// </summary>
        public NetworkCoupler() : base()
        {
            // Both lists start empty so that FittedModules and the module loop work even when no
            // scan runs.
            _modules = new List<INetworkCouplerModule>();
            _moduleIds = new List<uint>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkCoupler"/> class.
        /// </summary>
        /// <param name="category">A Category to search.</param>
        /// <param name="moduletype">A Module Type to search.</param>
        protected NetworkCoupler(int category, int moduletype) : this()
        {
            // The cache is built from the device repository before any module ids are resolved
            // against it.
            Cache = new RepositoryModuleCache(category, moduletype);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkCoupler"/> class.
        /// </summary>
        /// <param name="category">A Category to search.</param>
        /// <param name="moduletype">A Module Type to search.</param>
        /// <param name="protocol">A Protocol to find.</param>
        /// <param name="address">An Address to find.</param>
        public NetworkCoupler(int category, int moduletype, Protocol protocol, CommsAddress address) : this(category, moduletype)
        {
            Protocol = protocol;
            Address = address;

            // This blocks on network traffic, so it runs on a worker task when started from
            // NetworkCouplerScanner.
            _moduleIds = DiscoverModuleIds();

            BuildModulesFromIds();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkCoupler"/> class.
        /// </summary>
        /// <param name="category">A Category to search.</param>
        /// <param name="moduletype">A Module Type to search.</param>
        /// <param name="scannedDevice">A Scanned Device to parse.</param>
        public NetworkCoupler(int category, int moduletype, INetworkScanCanOpenDevice scannedDevice) : this(category, moduletype)
        {
            // Uses the module list the discovery already returned, so no further network request
            // is made.
            Protocol = scannedDevice.CommsDiscoveredCANOpenDevice.Protocol;
            Address = scannedDevice.CommsDiscoveredCANOpenDevice.Address;
            CouplerName = scannedDevice.DeviceName;
            // Only a DS401 device supplies a module list; any other device leaves FittedModules
            // empty.
            if (scannedDevice.CommsDiscoveredCANOpenDevice is DiscoveredCANOpenDevice401 d)
            {
                _moduleIds = d.ModuleList;
                BuildModulesFromIds();
            }
            else
                ScanStatus = CouplerScanStatus.NotDS401;
        }

        #endregion Public Constructors

        /// <summary>
        /// Populates this instance of <see cref="NetworkCoupler"/>.
        /// </summary>
        /// <param name="category">A Category to search.</param>
        /// <param name="moduletype">A module to search for.</param>
        /// <param name="protocol">A Protocol to find.</param>
        /// <param name="address">An Address to find.</param>
        public void PopulateCoupler(int category, int moduletype, Protocol protocol, CommsAddress address)
        {
            (_moduleIds as List<uint>)?.Clear();

            // Replaces the cache because category and moduletype may differ from the earlier ones.
            Cache = new RepositoryModuleCache(category, moduletype);

            Protocol = protocol;
            Address = address;

            _moduleIds = DiscoverModuleIds();

            BuildModulesFromIds();
        }

        #region Private Methods

        /// <summary>
        /// Discovers the <see cref="_moduleIds"/>.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{uint}"/>.</returns>
        private IEnumerable<uint> DiscoverModuleIds()
        {
            // The module list is read only after identification succeeds and reports CANopen
            // profile 401.
            if (Identify())
            {
                NetworkExplorer explorer = new NetworkExplorer();

                var nodeFound = explorer.DiscoverNode(Protocol, Address);

                if (nodeFound is DiscoveredCANOpenDevice401 CiA)
                    return CiA.ModuleList;
            }

            // Any failure gives an empty list, and ScanStatus shows the reason.
            return new List<uint>();
        }

        /// <summary>
        /// Performs identification against the <see cref="INetworkCoupler"/>.
        /// </summary>
        /// <returns>A <see cref="bool"/>.</returns>
        private bool Identify()
        {
            using (var commsUser = new BlockingCommsUser())
            {
                // If comms do not start, ScanStatus is set to CommsError.
                var commsStatus = commsUser.Go(Protocol);
                if (commsStatus == T_STATUS.Started)
                {
                    var identifyRequest = new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.PRODUCT_STRING);

                    var responseStatus = commsUser.Identify(Address, identifyRequest, out var response);

                    if (responseStatus == T_RESPONSE_STATUS.Success)
                    {
                        this.CouplerName = response.AttributeData;
                        // Only profile 401 counts as success; any other profile gives NotDS401.
                        this.ScanStatus = response.CANopenProfileId == 401 ? CouplerScanStatus.Success : CouplerScanStatus.NotDS401;
                    }
                    else
                        this.ScanStatus = CouplerScanStatus.CommsError;
                }
                else
                    this.ScanStatus = CouplerScanStatus.CommsError;
            }

            return this.ScanStatus == CouplerScanStatus.Success;
        }

        /// <summary>
        /// Builds modules from <see cref="_moduleIds"/>.
        /// </summary>
        private void BuildModulesFromIds()
        {
            // Clearing first makes rebuilding idempotent on a repopulate.
            _modules.Clear();

            // A module with no matching description in the cache is still added, with a null
            // description.
            foreach (var id in _moduleIds)
                _modules.Add(new NetworkCouplerModule(id, Cache.FindByModuleId(id)));
        }

        #endregion Private Methods
    }
}
