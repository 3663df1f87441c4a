using System;
using System.Collections.Generic;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// Reads the master's tables of defaults per baud rate.
	/// </summary>
	internal static class GsdDefaultsUtility
	{
		/// <summary>
		/// The baud rate of a coded value; Invalid for a code that names none.
		/// </summary>
		internal static BaudrateType ConvertBaudrateData(BaudrateData data)
		{
			BaudrateType type;
			return Enum.TryParse(data.ToString(), out type) ? type : BaudrateType.Invalid;
		}

		/// <summary>
		/// The value of each baud rate that the table (a TBaudrateDefaults parameter) holds.
		/// </summary>
		internal static Dictionary<BaudrateType, int> GetBaudrateDefaults(IParameter parameter)
		{
			Dictionary<BaudrateType, int> defaults = new Dictionary<BaudrateType, int>();
			foreach (BaudrateType type in Enum.GetValues(typeof(BaudrateType)))
			{
				IDataElement element = type == BaudrateType.Invalid ? null : parameter[type.ToString()];
				if (element != null)
					defaults[type] = (int)ParameterUtil.GetNumeric(element.Value);
			}
			return defaults;
		}
	}
}
