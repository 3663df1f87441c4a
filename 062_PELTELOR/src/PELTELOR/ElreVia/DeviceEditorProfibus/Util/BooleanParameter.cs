/*
 * Wraps a boolean data element and parses its IEC text when the element is assigned.
 */
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorProfibus;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Util
{
	public class BooleanParameter : ParamAdapter
	{
		private bool _booleanValue;
		private bool valid;
		public bool BooleanValue
		{
			get
			{
				return _booleanValue;
			}
		}
		/// <summary>
		/// BooleanValue stays false when the element is absent or its text fails to parse.
		/// </summary>
		protected override void Wrap(IDataElement param)
		{
			if (Exists)
			{
				valid = ConvertIEC.TryParseBool(param.Value, out _booleanValue);
			}
		}
		public static implicit operator bool(BooleanParameter param)
		{
			return param.BooleanValue;
		}
	}
}
