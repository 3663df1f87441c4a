using System;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Plugins.Common.Annotations;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
	/// <summary>
	/// Device Type Helper Class.
	/// </summary>
	public static class DeviceTypeHelper
	{
		/// <summary>
		/// Device identifiers compared as exact strings, including the space.
		/// </summary>
		private static readonly string[] IoCouplers = new string[]
		{
			"1060 2002",	// IO Coupler IOC27-(KK)01
			"1060 2004"		// IO Coupler IOC27-(SC)01
		};

		private static readonly string[] EthernetDevices = new string[]
		{
			"1060 0001",		// SmartView
			"1060 0002"			// Onboard
			,"1060 0003"		// Ethernet Option Module
		};

		/// <summary>
		/// Declared but not referenced in this class.
		/// </summary>
		private static readonly int IoCouplerType = 42002;	
		private static readonly int[] EthernetTypes = new int[]
			{
				110,
				42001
			};
		private static readonly int ModbusMasterType = 88;

		/// <summary>
		/// Determines whether [is coupler] [the specified metaobject].
		/// </summary>
		/// <param name="obj">The metaobject.</param>
		/// <returns><c>true</c> if [is coupler] [the specified metaobject]; otherwise, <c>false</c>.</returns>
		public static bool IsCoupler([CanBeNull] this IMetaObject obj)
		{
			var device = obj?.Object as IDeviceObject;
			if (device != null)
			{
				return IsCoupler(device);
			}
			return false;
		}

		/// <summary>
		/// Determines whether [is coupler] [the specified device].
		/// </summary>
		/// <param name="obj">The device.</param>
		/// <returns><c>true</c> if [is coupler] [the specified device]; otherwise, <c>false</c>.</returns>
		public static bool IsCoupler([CanBeNull] this IDeviceObject obj)
		{
			return IoCouplers.Contains(obj?.DeviceIdentification?.Id);
		}

		/// <summary>
		/// Determines whether [is ethernet] [the specified metaobject].
		/// </summary>
		/// <param name="obj">The metaobject.</param>
		/// <returns><c>true</c> if [is ethernet] [the specified metaobject]; otherwise, <c>false</c>.</returns>
		public static bool IsEthernet([CanBeNull]IMetaObject obj)
		{
			if (obj?.Object is IDeviceObject device)
			{
				return IsEthernet(device);
			}
			return false;
		}

		/// <summary>
		/// Determines whether [is onboard or SmartView ethernet] [the specified metaobject].
		/// </summary>
		/// <param name="obj">The metaobject.</param>
		/// <returns><c>true</c> if [is onboard or SmartView ethernet] [the specified metaobject]; otherwise, <c>false</c>.</returns>
		public static bool IsSIEthernet([CanBeNull]IMetaObject obj)
		{
			if (obj?.Object is IDeviceObject device)
			{
				var id = device.DeviceIdentification;
				if (id != null)
				{
					// Matches type and identifier as pairs; the same identifier under another type
					// is rejected.
					return ((id.Type == 110 && id.Id == "1060 0002")   // Onboard Ethernet
					        || (id.Type == 42001 && id.Id == "1060 0001"));   // SmartView Ethernet
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether [is ethernet] [the specified device].
		/// </summary>
		/// <param name="obj">The device.</param>
		/// <returns><c>true</c> if [is ethernet] [the specified device]; otherwise, <c>false</c>.</returns>
		public static bool IsEthernet([CanBeNull]IDeviceObject obj)
		{
			// Both the type and the identifier must be in their lists, but independently, so any
			// listed type combines with any listed identifier; a null device yields type 0 and
			// fails.
			return EthernetTypes.Contains(obj?.DeviceIdentification?.Type ?? 0) && EthernetDevices.Contains(obj?.DeviceIdentification?.Id);
		}

		/// <summary>
		/// Determines whether [is modbus master] [the specified device].
		/// </summary>
		/// <param name="obj">The device.</param>
		/// <returns><c>true</c> if [is modbus master] [the specified device]; otherwise, <c>false</c>.</returns>
		public static bool IsModbusMaster([CanBeNull] IDeviceObject obj)
		{
			return (obj?.DeviceIdentification?.Type == ModbusMasterType);
		}

		/// <summary>
		/// Determines whether [is FF MCi] [the specified device identifier].
		/// </summary>
		/// <param name="deviceId"></param>
		/// <returns><c>true</c> if [is FF MCi] [the specified device identifier]; otherwise, <c>false</c>.</returns>
		public static bool IsFFMCi(string deviceId)
		{
			return deviceId == "1060 0314";
		}

		/// <summary>
		/// Determines whether [is FF MCi] [the specified object].
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <returns><c>true</c> if [is FF MCi] [the specified object]; otherwise, <c>false</c>.</returns>
		public static bool IsFFMCi([FenveZa.ElreVia.Plugins.Common.Annotations.CanBeNull] IDeviceObject obj)
		{
			// A device whose DeviceIdentification is null makes this throw, since only obj is
			// null-checked.
			return IsFFMCi(obj?.DeviceIdentification.Id ?? string.Empty);
		}

		/// <summary>
		/// Determines whether [is FF MCi] [the specified stub].
		/// </summary>
		/// <param name="stub">The stub.</param>
		/// <returns><c>true</c> if [is FF MCi] [the specified stub]; otherwise, <c>false</c>.</returns>
		public static bool IsFFMCi([FenveZa.ElreVia.Plugins.Common.Annotations.CanBeNull] IMetaObjectStub stub)
		{
			// Loads the object read-only to inspect its device identification; a stub whose object
			// is not a device returns false.
			if (stub != null && _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid)?.Object is
			    IDeviceObject device)
			{
				return IsFFMCi(device);
			}
			return false;
		}

		/// <summary>
		/// Determines whether given device is an axis device
		/// </summary>
		/// <param name="device"></param>
		/// <returns></returns>
		public static bool IsAxisDevice(IDeviceObject device)
		{
			// Axis devices occupy the inclusive type range 45000 to 45003; DeviceIdentification
			// must not be null.
			return device != null && device.DeviceIdentification.Type >= 45000 && device.DeviceIdentification.Type <= 45003;
		}

	}
}
