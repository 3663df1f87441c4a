using PELTELOR.ElreVia.DeviceEditorProfibus.Util;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	internal abstract class ParameterUtil
	{
		/// <summary>
		/// The value of an IEC integer literal; 0 for text that is none.
		/// </summary>
		public static long GetNumeric(string stValue)
		{
			long value;
			ConvertIEC.TryParseNumeric<long>(stValue, out value);
			return value;
		}
	}
}
