/*
 * Converts between IEC literal text and .NET values using the language model's converters, which
 * are created once for the type from APEnvironment. Numeric parsing reads the text as an IEC
 * integer and then converts it with IConvertible.ToType. The parse methods report failure through
 * their bool result and a default out value.
 */
using System;
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorProfibus;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Util
{
	internal class ConvertIEC
	{
		private static IConverterFromIEC fromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
		private static IConverterToIEC toIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
		/// <summary>
		/// Any failure, whether the text is not an integer or the value does not fit T, returns
		/// false with default(T).
		/// </summary>
		public static bool TryParseNumeric<T>(string stIEC, out T numericValue) where T : IConvertible
		{
			try
			{
				object buffer = null;
				TypeClass class2;
				fromIEC.GetInteger(stIEC, out buffer, out class2);
				if (buffer is IConvertible)
				{
					IConvertible conv = buffer as IConvertible;
					numericValue = (T)conv.ToType(typeof(T), null);
					return true;
				}
				numericValue = default(T);
				return false;
			}
			catch
			{
				numericValue = default(T);
				return false;
			}
		}
		/// <summary>
		/// Works like the overload above but separates range failures. For example, converting 300
		/// to byte throws OverflowException in ToType, so overflow is true, while unparsable text
		/// gives overflow false.
		/// </summary>
		public static bool TryParseNumeric<T>(string stIEC, out T numericValue, out bool overflow) where T : IConvertible
		{
			try
			{
				object buffer = null;
				TypeClass class2;
				fromIEC.GetInteger(stIEC, out buffer, out class2);
				if (buffer is IConvertible)
				{
					IConvertible conv = buffer as IConvertible;
					try
					{
						numericValue = (T)conv.ToType(typeof(T), null);
						overflow = false;
						return true;
					}
					catch (OverflowException)
					{
						numericValue = default(T);
						overflow = true;
						return false;
					}
				}
				numericValue = default(T);
				overflow = false;
				return false;
			}
			catch
			{
				numericValue = default(T);
				overflow = false;
				return false;
			}
		}
		/// <summary>
		/// This form is for a target type known only at run time; numericValue is null on failure.
		/// </summary>
		public static bool TryParseNumeric(string stIEC, Type type, out object numericValue)
		{
			try
			{
				object buffer = null;
				TypeClass class2;
				fromIEC.GetInteger(stIEC, out buffer, out class2);
				if (buffer is IConvertible)
				{
					IConvertible conv = buffer as IConvertible;
					numericValue = conv.ToType(type, null);
					return true;
				}
				numericValue = null;
				return false;
			}
			catch
			{
				numericValue = null;
				return false;
			}
		}
		/// <summary>
		/// Converts any IConvertible value to targetType. Objects that are not IConvertible, and
		/// failed conversions, give null and false.
		/// </summary>
		public static bool TryConvert(object obj, Type targetType, out object objectValue)
		{
			try
			{
				if (obj is IConvertible)
				{
					IConvertible conv = obj as IConvertible;
					objectValue = conv.ToType(targetType, null);
					return true;
				}
				objectValue = null;
				return false;
			}
			catch
			{
				objectValue = null;
				return false;
			}
		}
		/// <summary>
		/// Parses the text as an IEC type declaration and returns its type class, or Unknown when
		/// parsing fails or yields no type.
		/// </summary>
		public static TypeClass GetTypeClass(string typeString)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(typeString, false, false, false, false);
			IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
			try
			{
				if (parser != null)
				{
					ICompiledType compiledType = parser.ParseTypeDeclaration();
					if (compiledType != null)
					{
						return compiledType.Class;
					}
				}
			}
			catch
			{
			}
			return TypeClass.Unknown;
		}
		/// <summary>
		/// Strips one pair of enclosing single quotes, so "'abc'" gives "abc", and the inner text
		/// is not unescaped. Unquoted or null input gives null and false.
		/// </summary>
		public static bool TryParseString(string stIEC, out string stValue)
		{
			if (stIEC != null && stIEC.StartsWith("'") && stIEC.EndsWith("'"))
			{
				stValue = stIEC.Substring(1, stIEC.Length - 2);
				return true;
			}
			stValue = null;
			return false;
		}
		/// <summary>
		/// On failure it returns false and sets bValue to false.
		/// </summary>
		public static bool TryParseBool(string stIEC, out bool bValue)
		{
			try
			{
				bValue = fromIEC.GetBoolean(stIEC);
				return true;
			}
			catch
			{
				bValue = false;
				return false;
			}
		}
		/// <summary>
		/// Strings and booleans get IEC literal form; everything else uses invariant-culture ToString.
		/// </summary>
		internal static string Format(object propertyValue, IParameter param)
		{
			// The type class comes from the parameter's base type text, which is parsed again on
			// each call.
			TypeClass typeClass = GetTypeClass(param.BaseType);
			switch (typeClass)
			{
			case TypeClass.String:
				return toIEC.GetSingleByteString(propertyValue.ToString());
			case TypeClass.Bool:
				return toIEC.GetBoolean((bool)propertyValue);
			default:
				return Convert.ToString(propertyValue, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}
}
