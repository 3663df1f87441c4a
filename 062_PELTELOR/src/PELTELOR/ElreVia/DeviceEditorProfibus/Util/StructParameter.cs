/*
 * Wraps a structured data element so that its named components can be read as typed wrappers and
 * written back as text.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorProfibus;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Util
{
	public class StructParameter : ParamAdapter
	{
		/// <summary>
		/// Nothing is cached here. Each Read method indexes the element by component name on every
		/// call and wraps the result, and a missing component gives a wrapper whose Exists is
		/// false.
		/// </summary>
		protected override void Wrap(IDataElement param)
		{
		}
		public NumberParameter<T> ReadNumber<T>(string component) where T : IConvertible
		{
			return new NumberParameter<T> { Parameter = Parameter[component] };
		}
		public BooleanParameter ReadBool(string component)
		{
			return new BooleanParameter { Parameter = Parameter[component] };
		}
		public StringParameter ReadString(string component)
		{
			return new StringParameter { Parameter = Parameter[component] };
		}
		public ArrayParameter<T> ReadArray<T>(string component) where T : IConvertible
		{
			return new ArrayParameter<T> { Parameter = Parameter[component] };
		}
		public StructParameter ReadStruct(string component)
		{
			return new StructParameter { Parameter = Parameter[component] };
		}
		/// <summary>
		/// Quotes the text only for string-typed components, so abc is stored as 'abc'. A missing
		/// component is ignored.
		/// </summary>
		public void Write(string component, string txt)
		{
			IDataElement dataElement = Parameter[component];
			if (dataElement != null)
			{
				TypeClass typeClass = ConvertIEC.GetTypeClass(dataElement.BaseType);
				if (typeClass == TypeClass.String)
				{
					dataElement.Value = "'" + txt + "'";
				}
				else
				{
					dataElement.Value = txt;
				}
			}
		}
		/// <summary>
		/// Writes invariant-culture text without quoting, so 1.5 is stored as "1.5" in any locale.
		/// A missing component is ignored.
		/// </summary>
		public void Write(string component, IConvertible conv)
		{
			IDataElement dataElement = Parameter[component];
			if (dataElement != null)
			{
				string value = Convert.ToString(conv, CultureInfo.InvariantCulture);
				dataElement.Value = value;
			}
		}
	}
}
