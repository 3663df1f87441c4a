using System;

namespace FenveZa.Elrevia.Customisation.OperationMonitor
{
    /// <summary>
    /// Arguments raised if a user device is added to the tree.
    /// </summary>
    public class UserDeviceAddedEventArgs : EventArgs
    {
        /// <summary>
        /// ID for the user device object added.
        /// </summary>
        public Guid DeviceObjectId { get; }
    
        /// <summary>
        /// Handle for the elrevia device
        /// </summary>
        public int Handle { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="device">ID for the user device object added.</param>
        /// <param name="handle">Handle for the elrevia device.</param>
        public UserDeviceAddedEventArgs(Guid device, int handle)
        {
            // The handle is stored unchecked, so a zero or negative value reaches subscribers
            // unchanged.
            DeviceObjectId = device;
            Handle = handle;
        }
    }
}
