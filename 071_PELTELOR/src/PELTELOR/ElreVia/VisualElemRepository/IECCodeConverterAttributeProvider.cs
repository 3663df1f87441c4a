using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.IECCodeConverter;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	[TypeGuid("{C0708C3E-34E4-4C5B-B371-914D77360831}")]
	internal class IECCodeConverterAttributeProvider : IAttributeProvider
	{
		/// <summary>
		/// Minimal IAttribute that carries only a name.
		/// </summary>
		private class GenericAttribute : IAttribute
		{
			private string _name;

			public GenericAttribute(string name)
			{
				_name = name; 
			}

			public string Name
			{
				get
				{
					return _name;
				}
			}
		}
	
		private LList<IAttribute> _attributes = new LList<IAttribute>();
		
		public IECCodeConverterAttributeProvider() 
		{
			// The three reflected types come first, in this order, ahead of the fixed names.
			AddAttributes(typeof(ElementInterfaceAttributes));
			AddAttributes(typeof(ConverterAttributes));
			AddAttributes(typeof(Pragmas));

			_attributes.Add(new GenericAttribute("visucodeconversion_additional_pou"));
			_attributes.Add(new GenericAttribute("visucodeconversion_predefinedidentifiers"));
			_attributes.Add(new GenericAttribute("visucodeconversion_clientdata_variable"));
			_attributes.Add(new GenericAttribute("visucodeconversion_complexelement_initprovider"));
			_attributes.Add(new GenericAttribute("visucodeconversion_genericsetter_stringtarget"));
			_attributes.Add(new GenericAttribute("visucodeconversion_genericsetter_visualelement"));
			_attributes.Add(new GenericAttribute("visucodeconversion_interfaceassembly"));
			_attributes.Add(new GenericAttribute("visucodeconversion_position_variable"));
			_attributes.Add(new GenericAttribute("visucodeconversion_publicobjectfactoryinterface"));
			_attributes.Add(new GenericAttribute("visucodeconversion_creategenericdynamicarrayelementgetter"));
			_attributes.Add(new GenericAttribute("visucodeconversion_genericsetter_initializedflag"));
			_attributes.Add(new GenericAttribute("visucodeconversion_typenodecrcid"));
			_attributes.Add(new GenericAttribute("ieccodeconversion_ignoreingettersetter"));
			_attributes.Add(new GenericAttribute("ieccodeconversion_publish"));
		}

		private void AddAttributes(Type t)
		{
			// Const fields are included too, since they are public static; GetValue(null) reads
			// them without an instance.
			FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.Static);

			foreach (FieldInfo field in fields)
			{
				// Fields of other types are skipped, so a string field is the only way a name from
				// these types enters the list.
				if (field.FieldType == typeof(string))
				{
					string s = field.GetValue(null) as string;
					Debug.Assert(s != null, String.Format("Failed to get string value from {0}.{1}", t.Name, field.Name));
					_attributes.Add(new GenericAttribute(s));
				}
			}
		}


		#region IAttributeProvider Members

		public IEnumerable<IAttribute> ProvidedAttributes
		{
			get 
			{
				// Callers get the stored list itself, not a copy.
				return _attributes;
			}
		}

		#endregion
	}
}
