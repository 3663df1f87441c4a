namespace FenveZa.MachineControlStudio.MonitoringProviders
{
	#region Using Directives

	using System;
	using System.Collections.Generic;

	#endregion

	/// <summary>
	/// An interface for monitoring providers designed to retrieve memory usage information from the
	/// target disk storage.
	/// </summary>
	public interface IStorageMonitoringProvider : IMonitoringProvider
	{
		#region Events

		/// <summary>
		/// This event is fired when a storage device usage is updated.
		/// </summary>
		event EventHandler StorageUsageUpdated;

		#endregion Events

		#region Public Methods

		/// <summary>
		/// Initialises the provider for a given device.
		/// </summary>
		/// <param name="deviceId">The device to monitor.</param>
		void Initialise (Guid deviceId);

		/// <summary>
		/// Gets the current usage of the target storage devices
		/// </summary>
		/// <returns>The local disk usage</returns>
		IEnumerable<StorageDeviceUsage> GetUsage();

		#endregion Public Methods
	}
}
