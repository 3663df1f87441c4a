using FenveZa.Elrevia.Comms;

namespace FenveZa.ElreVia.Comms.Online_Services
{
    /// <summary>
    /// Provides an identifier for a device, based on its identified type and version, and the short projects Product and Module ID.
    /// </summary>
    public class DeviceTypeVersion : IDeviceTypeVersion
    {
        /// <summary>
        /// Gets the device version of the device.
        /// </summary>
        public IDeviceVersion DeviceVersion { get; }

        /// <summary>
        /// Gets the project's Product ID
        /// </summary>
        public int ProductId { get; }

        /// <summary>
        /// Gets the project's Derivative Value.
        /// </summary>
        public int Derivative { get; }

        /// <summary>
        /// Gets the project's Module Id.
        /// </summary>
        public int ModuleId { get; }

        /// <summary>
        /// Creates a new instance of the <see cref="T:FenveZa.ElreVia.Comms.Online_Services.DeviceTypeVersion" /> class.
        /// </summary>
        /// <param name="version">The connected device's version.</param>
        /// <param name="prodId">The project's product id.</param>
        /// <param name="deriv">The project's Product Derivative.</param>
        /// <param name="moduleId">The project's module id.</param>
        public DeviceTypeVersion(IDeviceVersion version, int prodId, int deriv, int moduleId)
        {
            // No argument is checked, so a null version or any integer ID is stored as given.
            DeviceVersion = version;
            // ProductId, Derivative and ModuleId describe the project, while DeviceVersion
            // describes the connected device, so the identifier joins both sides.
            ProductId = prodId;
            Derivative = deriv;
            // All four values are set only here and have no setters, so the identifier cannot
            // change after construction.
            ModuleId = moduleId;
        }
    }
}
