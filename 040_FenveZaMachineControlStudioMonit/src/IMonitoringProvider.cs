namespace FenveZa.MachineControlStudio.MonitoringProviders
{
	#region Using Directives

	using System;

	#endregion

	/// <summary>
	/// Specifies the online state required by a specified monitoring provider.
	/// </summary>
	public enum OnlineRequirement
	{
		/// <summary>
		/// This provider can operate even when the device is not online.
		/// </summary>
		Offline,

		/// <summary>
		/// This provider requires that a device is online before it will function.
		/// </summary>
		Online,

		/// <summary>
		/// This provider requires that a device is online before it will function. 
		/// Enhanced online mode is required for this provider to function optimally.
		/// </summary>
		OnlineEnhanced
	}

	/// <summary>
	/// An interface for getting data from the target machine.
	/// </summary>
	public interface IMonitoringProvider : IDisposable
	{
		#region Public Properties

		/// <summary>
		/// Gets the online requirements of this data collector.
		/// </summary>
		OnlineRequirement OnlineRequirement
		{
			// Callers should check this before use; a provider reporting Online or OnlineEnhanced
			// needs a connected device to function.
			get;
		}
		#endregion
	}
}
