/*
 * Reads a device's list of logical profile numbers from the host parameter set of its first child
 * connector, giving null when there is no child connector or the parameter is absent.
 */
namespace PELTELOR.ElreVia.DeviceEditorSoftMotion {
	using System;
	using System.Collections.Generic;
	using _3S.ElreVia.DeviceObject;

	internal class CANSupportedLogicalProfiles
	{
		public readonly IList<ushort> profiles;

		public CANSupportedLogicalProfiles(IEnumerable<ushort> profs)
		{
			// Copies the sequence into a list so callers can index it by channel number.
			profiles = new List<ushort>(profs);
		}

		public static CANSupportedLogicalProfiles FromDevice(IDeviceObject dev)
		{
			foreach (IConnector conn in dev.Connectors)
			{
				if (conn.ConnectorRole == ConnectorRole.Child)
				{
					return FromDevice(conn.HostParameterSet);
				}
			}
			return null;
		}

		private static CANSupportedLogicalProfiles FromDevice(IParameterSet ps)
		{
			if (ps.Contains(SMConstants.CAN_PARAMETER_LOGICAL_PROFILES))
			{
				return new CANSupportedLogicalProfiles(
					ETCMailboxCapabilites.ParseUShortList(
						((IDataElement)ps.GetParameter(SMConstants.CAN_PARAMETER_LOGICAL_PROFILES)).Value));
			}
			else
			{
				return null;
			}
		}
	}
}
