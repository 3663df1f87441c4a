/*
 * Wraps a range-typed data element and exposes its limits as T.
 */
using System;
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorProfibus;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Util
{
	public class RangeParameter<T> : ParamAdapter where T : IConvertible
	{
		private T min;
		private T max;
		public T Minimum
		{
			get
			{
				return min;
			}
		}
		public T Maximum
		{
			get
			{
				return max;
			}
		}
		/// <summary>
		/// Minimum and Maximum stay default(T) when the element is absent or not a range type, and
		/// a limit that fails to parse also yields default(T).
		/// </summary>
		protected override void Wrap(IDataElement param)
		{
			if (Exists && Parameter.IsRangeType)
			{
				ConvertIEC.TryParseNumeric<T>(Parameter.MinValue, out min);
				ConvertIEC.TryParseNumeric<T>(Parameter.MaxValue, out max);
			}
		}
	}
}
