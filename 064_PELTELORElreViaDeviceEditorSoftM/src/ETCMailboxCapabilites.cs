/*
 * Reads EtherCAT mailbox capabilities from the mailbox-capabilities parameter on the host
 * parameter set of a device's first child connector. Each protocol flag, the channel count and the
 * profile list come from sub-elements, using false, 0 or an empty list when a sub-element is
 * missing. Null results when there is no child connector or no such parameter. ParseUShortList
 * turns the bracketed text form into numbers and is shared with the CAN profile reader.
 */
namespace PELTELOR.ElreVia.DeviceEditorSoftMotion {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using _3S.ElreVia.DeviceObject;

	internal class ETCMailboxCapabilites
	{
		public readonly bool bHasCoE;
		public readonly bool bHasSoE;
		public readonly bool bHasAoE;
		public readonly bool bHasFoE;
		public readonly bool bHasEoE;
		public readonly bool bHasVoE;
		public readonly ushort usNbrChannels;
		public readonly IEnumerable<ushort> profiles;

		public ETCMailboxCapabilites(bool bCoE, bool bSoE, bool bAoE, bool bFoE, bool bEoE, bool bVoE, ushort usChannels, IEnumerable<ushort> profs)
		{
			bHasCoE = bCoE;
			bHasSoE = bSoE;
			bHasAoE = bAoE;
			bHasFoE = bFoE;
			bHasEoE = bEoE;
			bHasVoE = bVoE;
			usNbrChannels = usChannels;
			profiles = profs;
		}

		public static ETCMailboxCapabilites FromDevice(IDeviceObject dev)
		{
			// Only the first child connector is consulted; later ones are ignored.
			foreach (IConnector conn in dev.Connectors)
			{
				if (conn.ConnectorRole == ConnectorRole.Child)
				{
					return FromDevice(conn.HostParameterSet);
				}
			}
			return null;
		}

		private static ETCMailboxCapabilites FromDevice(IParameterSet ps)
		{
			if (ps.Contains(SMConstants.ETC_PARAMETER_MAILBOXCAPABILITIES))
			{
				IParameter p = ps.GetParameter(SMConstants.ETC_PARAMETER_MAILBOXCAPABILITIES);
				return new ETCMailboxCapabilites(
					Bool(p, SMConstants.ETC_PARAMETER_MAILBOXCAPABILITIES_HAS_COE, false),
					Bool(p, SMConstants.ETC_PARAMETER_MAILBOXCAPABILITIES_HAS_SOE, false),
					Bool(p, SMConstants.ETC_PARAMETER_MAILBOXCAPABILITIES_HAS_AOE, false),
					Bool(p, SMConstants.ETC_PARAMETER_MAILBOXCAPABILITIES_HAS_FOE, false),
					Bool(p, SMConstants.ETC_PARAMETER_MAILBOXCAPABILITIES_HAS_EOE, false),
					Bool(p, SMConstants.ETC_PARAMETER_MAILBOXCAPABILITIES_HAS_VOE, false),
					UShort(p, SMConstants.ETC_PARAMETER_MAILBOXCAPABILITIES_NBR_CHANNELS, 0),
					AUShort(p, SMConstants.ETC_PARAMETER_MAILBOXCAPABILITIES_NBR_PROFILES));
			}
			return null;
		}

		private static bool Bool(IParameter p, string stSubElem, bool bDefault)
		{
			IDataElement elem = p[stSubElem];
			if (elem != null)
			{
				return ParamAccessor.ToBool(elem.Value);
			}
			else
			{
				return bDefault;
			}
		}

		private static ushort UShort(IParameter p, string stSubElem, ushort usDefault)
		{
			IDataElement elem = p[stSubElem];
			if (elem != null)
			{
				return (ushort)ParamAccessor.ToLong(elem.Value);
			}
			else
			{
				return usDefault;
			}
		}

		private static IEnumerable<ushort> AUShort(IParameter p, string stSubElem)
		{
			IDataElement elem = p[stSubElem];
			if (elem != null)
			{
				return ParseUShortList(elem.Value);
			}
			else
			{
				return new ushort[] { };
			}
		}

		public static IEnumerable<ushort> ParseUShortList(string stList)
		{
			// Accepts text like "[402, 401]": trimmed, bracketed and comma-separated, with
			// whitespace around items tolerated by the integer number style.
			string stTrimmed = stList.Trim();
			if (stTrimmed.Length < 2 || stTrimmed[0] != '[' || stTrimmed[stTrimmed.Length - 1] != ']')
			{
				// Text without enclosing brackets yields an empty list rather than an error.
				return new ushort[] { };
			}
			string[] items = stTrimmed.Substring(1, stTrimmed.Length - 2).Split(',');
			IList<ushort> result = new List<ushort>(items.Length);
			foreach (string s in items)
			{
				ushort usTmp;
				if (!ushort.TryParse(s, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out usTmp))
				{
					// One unparsable item discards the whole list; "[]" also ends here, because
					// its single empty item fails to parse, giving an empty list.
					return new ushort[] { };
				}
				result.Add(usTmp);
			}
			return result;
		}
	}
}
