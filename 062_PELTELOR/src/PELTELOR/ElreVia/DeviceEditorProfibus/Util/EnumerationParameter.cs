/*
 * Wraps an enumeration data element and lists its values, each paired with its numeric value as T.
 */
using System;
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorProfibus;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Util
{
	public class EnumerationParameter<T> : ParamAdapter where T : IConvertible
	{
		public ExtEnumerationValue<T>[] EnumValues
		{
			get
			{
				return _enums;
			}
		}
		/// <summary>
		/// Builds one slot per enumeration value, in source order. A slot stays null when its value
		/// text does not parse as T, so EnumValues can hold nulls. An absent or non-enumeration
		/// element keeps the empty array from the field initializer.
		/// </summary>
		protected override void Wrap(IDataElement param)
		{
			if (Exists && param.IsEnumeration)
			{
				IEnumerationDataElement enumerationDataElement = param as IEnumerationDataElement;
				if (enumerationDataElement != null)
				{
					IEnumerationValue[] enumerationValues = enumerationDataElement.EnumerationValues;
					_enums = new ExtEnumerationValue<T>[enumerationValues.Length];
					for (int i = 0; i < enumerationValues.Length; i++)
					{
						T numericValue;
						if (ConvertIEC.TryParseNumeric<T>(enumerationDataElement.GetValueForEnumeration(enumerationValues[i]), out numericValue))
						{
							_enums[i] = new ExtEnumerationValue<T>(enumerationValues[i], numericValue);
						}
					}
				}
			}
		}
		private ExtEnumerationValue<T>[] _enums = new ExtEnumerationValue<T>[0];
	}
}
