using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.MonitoringProviders.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.MonitoringProviders.NGA
{
	/// <summary>
	/// The memory monitoring provider for NGA
	/// </summary>
	[TypeGuid("{1818DA7E-D052-4FD6-BE96-EA165A104BDF}")]
	public class NgaMemoryMonitoringProvider : GenericMemoryMonitoringProvider
	{
		// 0 - data and code
		private const int DataAndCodeArea = 0;
		// 1 - retained
		private const int RetainArea = 1;
		// 2 - persisted
		private const int PersistentRetainArea = 2;
		// 3 - PLC registers
		private const int PlcRegisterArea = 3;
		// 4 - performance cache
		private const int PerformanceCacheArea = 4;

		/// <summary>
		/// Area 3 (PLC registers) is never listed, so it is never shown. The performance cache area
		/// is included only when the device qualifies.
		/// </summary>
		private List<int> SupportedMemoryAreas
		{
			get
			{
				var list = new List<int> { DataAndCodeArea, RetainArea, PersistentRetainArea };

				if (SupportsPerformanceCache)
				{
					list.Add(PerformanceCacheArea);
				}

				return list;
			}
		}

		private bool SupportsPerformanceCache
		{
			get
			{
				// False when the object under DeviceId is not a device. The cache is offered only
				// on MCI above 1.6 or CT development devices, and only when the device does not
				// allocate the cache automatically.
				if (_3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, DeviceId).Object is IDeviceObject device
					&& (DeviceHelper.IsMciGreaterThan1Point6(device) || DeviceHelper.IsCTDevelopmentDevice(device.DeviceIdentification)))
				{
					return !DeviceHelper.SupportsAutoCacheAllocation(device);
				}

				return false;
			}
		}

		/// <summary>
		/// Gets all memory areas defined on the device.
		/// </summary>
		/// <returns></returns>
		protected override List<IArea> GetMemoryAreas()
		{
			// Get the list of areas we want to display from the base provider
			var areas = base.GetMemoryAreas().Where((t, i) => SupportedMemoryAreas.Contains(i)).ToList();

			// Move 'cache' to the top of the list as it makes more sense for the user
			var sortedAreas = new List<IArea>();

			// The filter above keeps areas by their position in the base list. Sorting here goes
			// by Index, so both are assumed to match. Cache goes first when present.
			var cache = areas.FirstOrDefault(a => a.Index == PerformanceCacheArea);
			if (cache != default(IArea))
			{
				sortedAreas.Add(cache);
			}

			// The remaining areas keep the order the base provider returned.
			sortedAreas.AddRange(areas.Where(a => a.Index != PerformanceCacheArea));
			return sortedAreas;
		}

		/// <summary>
		/// Returns the name of a specific target-defined memory area which is shown on the web interface.
		/// </summary>
		/// <param name="memoryArea">The memory area of interest.</param>
		/// <returns></returns>
		public override string GetName(int memoryArea)
		{
			switch (memoryArea)
			{
				case DataAndCodeArea:
					return "Program + Data";

				case RetainArea:
					return "Retain";

				case PersistentRetainArea:
					return "Persist";

				case PerformanceCacheArea:
					return "Performance Cache";

				default:
					// Unknown areas fall back to the base provider's naming.
					return base.GetName(memoryArea);
			}
		}
	}
}
