namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    using System;

    /// <summary>
    /// A factory for creating active monitoring providers.
    /// </summary>
    public interface IMonitoringProviderFactory
    {
        /// <summary>
        /// Create a new instance of a task monitoring provider. Uses the supplied task ID to initialise
        /// the provider appropriately.
        /// </summary>
        /// <param name="deviceId">The ID of the device the task resides on.</param>
        /// <param name="applicationId">The ID of the application the task resides in.</param>
        /// <param name="initialize">A value indicating whether this monitoring provider should be initialized.</param>
        /// <returns>An new instance of a task monitoring provider object, or Null if the factory fails to create
        /// an appropriate monitoring provider</returns>
        IApplicationMonitoringProvider CreateApplicationMonitoringProvider(Guid deviceId, Guid applicationId, bool initialize);

        /// <summary>
        /// Create a new instance of a memory monitoring provider. Uses the supplied device ID to initialise
        /// the provider appropriately.
        /// </summary>
        /// <param name="deviceId">The ID of the device to control.</param>
        /// <param name="initialize">A value indicating whether this monitoring provider should be initialized.</param>
        /// <returns>An new instance of a task monitoring provider object, or Null if the factory fails to create
        /// an appropriate monitoring provider</returns>
        IMemoryMonitoringProvider CreateMemoryMonitoringProvider(Guid deviceId, bool initialize);

		/// <summary>
		/// Create a new instance of a storage monitoring provider. Uses the supplied device ID to initialise
		/// the provider appropriately.
		/// </summary>
		/// <param name="deviceId">The ID of the device to control.</param>
		/// <returns>An new instance of a storage monitoring provider object or Null if the factory fails to create
		/// an appropriate monitoring provider</returns>
		IStorageMonitoringProvider CreateStorageMonitoringProvider(Guid deviceId);
	}
}
