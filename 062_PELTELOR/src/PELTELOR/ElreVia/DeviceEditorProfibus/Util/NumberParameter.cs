/*
 * Wraps a numeric data element and parses its IEC text into T when the element is assigned.
 */
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorProfibus;
using _3S.ElreVia.DeviceObject;
using System;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Util
{
	public class NumberParameter<T> : ParamAdapter where T : IConvertible
	{
		private T _numericValue;
		private bool valid;
		public T NumericValue
		{
			get
			{
				return _numericValue;
			}
		}
		/// <summary>
		/// Null or empty text counts as valid and leaves NumericValue at default(T). Unparsable
		/// text also yields default(T).
		/// </summary>
		protected override void Wrap(IDataElement param)
		{
			if (Exists)
			{
				if (!string.IsNullOrEmpty(param.Value))
				{
					valid = ConvertIEC.TryParseNumeric<T>(param.Value, out _numericValue);
				}
				else
				{
					valid = true;
				}
			}
		}
		public static implicit operator T(NumberParameter<T> param)
		{
			return param.NumericValue;
		}
	}
}
