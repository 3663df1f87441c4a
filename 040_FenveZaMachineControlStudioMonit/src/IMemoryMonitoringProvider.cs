namespace FenveZa.MachineControlStudio.MonitoringProviders
{
	#region Using Directives

	using System;
	using System.Collections.Generic;

	using _3S.ElreVia.Core.LanguageModel;
	#endregion

	/// <summary>
	/// An interface for monitoring providers designed to retrieve memory usage information from the target machine.
	/// </summary>
	public interface IMemoryMonitoringProvider : IMonitoringProvider
	{
		#region Public Properties

		/// <summary>
		/// This event is fired when a memory area is updated.
		/// </summary>
		event EventHandler<MemoryAreaUpdatedEventArgs> MemoryAreaUpdated;

		/// <summary>
		/// Gets a value indicating whether this monitor believes its data to be up to date.
		/// </summary>
		/// <value>A value indicating whether this monitor believes its data to be up to date.</value>
		/// <remarks>This value will be false until the monitor has received memory update events for all areas in this monitor.</remarks>
		bool IsUpToDate
		{
			// Callers should treat capacity and usage figures as provisional while this is false,
			// since some areas may not have reported yet.
			get;
		}

		/// <summary>
		/// Gets a value indicating the pack mode of the target machine.
		/// </summary>
		/// <value>A value indicating the pack mode of the target machine.</value>
		/// <remarks>This value can be -1 in the case that the pack mode cannot be determined.</remarks>
		int PackMode
		{
			// Check for -1 before using this to reason about variable alignment, because -1 means
			// the pack mode could not be found.
			get;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Gets all memory areas provided by this monitoring provider
		/// </summary>
		/// <returns>All memory areas made available by this monitoring provider.</returns>
		Dictionary<int, string> GetAllMemoryAreas();

		/// <summary>
		/// Get the total capacity for a given memory area. This is the total size of the section set aside for the memory area.
		/// </summary>
		/// <param name="memoryArea">The memory area to return capacity of.</param>
		/// <returns>The capacity of the memory area. Returns -1 if the memory area has never been set.</returns>
		int GetCapacity(int memoryArea);

		/// <summary>
		/// Get the memory a variables are using from a given area. Or the memory a variable using would use if downloaded.
		/// </summary>
		/// <param name="memoryArea">The memory area to get the usage from.</param>
		/// <returns>A dictionary keyed by by resource path that handles each segment as a dictionary of
		/// variable path according to space</returns>
		IDictionary<string, IDictionary<string, int>> GetItemizedUsage(int memoryArea);

		/// <summary>
		/// Get the memory area type.
		/// </summary>
		/// <param name="memoryArea">The memory area to retrieve the type for.</param>
		/// <returns>
		/// Returns <see cref="DataSegmentFlags"/> describing this memory area. 
		/// Returns <see cref="DataSegmentFlags.None"/> if no memory area 
		/// could be found that matched the request.
		/// </returns>
		DataSegmentFlags GetMemoryAreaType(int memoryArea);

		/// <summary>
		/// Get the name of a memory area, if it maps onto a PLC_PRG memory area.
		/// </summary>
		/// <param name="memoryArea">The memory area to retrieve.</param>
		/// <returns>The name of the memory area.</returns>
		string GetName(int memoryArea);

		/// <summary>
		/// Get the total usage for a given memory area by summing up all the usage components.
		/// </summary>
		/// <param name="memoryArea">The memory area to retrieve from.</param>
		/// <returns>The total space used by variables in the memory area. The value will be -1 if the memory area has not been set.</returns>
		int GetTotalUsage(int memoryArea);

		/// <summary>
		/// Request that this monitoring provider initialize for a given device.
		/// </summary>
		/// <param name="deviceId">The device to monitor.</param>
		/// <returns>A value indicating whether the initialization was successful.</returns>
		bool Initialize(Guid deviceId);
		#endregion
	}
}
