using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.NetworkScanner.Couplers
{
    /// <summary>
    /// Represents a Module in a network coupler.
    /// </summary>
    public class NetworkCouplerModule : INetworkCouplerModule
    {
        #region Public Properties

        /// <summary>
        /// Gets the <see cref="IDeviceDescription"/> of the Module.
        /// </summary>
        public IDeviceDescription ModuleDescription { get; private set; }

        /// <summary>
        /// Gets the Module Id.
        /// </summary>
        public uint ModuleId { get; private set; }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkCouplerModule"/> class.
        /// </summary>
        /// <param name="module">The module Id.</param>
        /// <param name="desc">The module Device Description.</param>
        public NetworkCouplerModule(uint module, IDeviceDescription desc)
        {
            // desc may be null when the repository has no description for this module id.
            this.ModuleDescription = desc;
            this.ModuleId = module;
        }

        #endregion Public Constructors
    }
}
