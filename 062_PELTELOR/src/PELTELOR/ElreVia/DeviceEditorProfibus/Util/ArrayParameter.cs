/*
 * Wraps an array-valued data element and parses its text into a typed array once, when the element
 * is assigned.
 */
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorProfibus;
using _3S.ElreVia.DeviceObject;
using System;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Util
{
	public class ArrayParameter<T> : ParamAdapter where T : IConvertible
	{
		private bool _valid;
		private T[] _arrayElements;
		/// <summary>
		/// An absent element leaves ArrayElements null on a new instance, so the implicit T[]
		/// conversion yields null.
		/// </summary>
		protected override void Wrap(IDataElement param)
		{
			if (Exists)
			{
				_arrayElements = ParamUtil.CreateNumericArray<T>(param.Value, out _valid);
			}
		}
		public T[] ArrayElements
		{
			get
			{
				return _arrayElements;
			}
		}
		public static implicit operator T[] (ArrayParameter<T> param)
		{
			return param.ArrayElements;
		}
	}
}
