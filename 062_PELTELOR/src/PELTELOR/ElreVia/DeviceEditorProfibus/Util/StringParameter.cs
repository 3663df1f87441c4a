/*
 * Wraps a string data element and exposes its text without the IEC quotes.
 */
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorProfibus;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Util
{
	public class StringParameter : ParamAdapter
	{
		private bool _valid;
		private string _stStringValue;
		public string StringValue
		{
			get
			{
				return _stStringValue;
			}
		}
		/// <summary>
		/// StringValue is null when the element is absent or its value is not enclosed in single
		/// quotes.
		/// </summary>
		protected override void Wrap(IDataElement param)
		{
			if (Exists)
			{
				_valid = ConvertIEC.TryParseString(param.Value, out _stStringValue);
			}
		}
		public static implicit operator string(StringParameter param)
		{
			return param.StringValue;
		}
	}
}
