// Stand-in for the host platform: writes IEC literals: decimal integers, reals always with a
// decimal point, TRUE/FALSE; with or without the type prefix ("DINT#5").
using System;
using System.Globalization;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    public class ConverterToIEC : IConverterToIEC3
    {
        private readonly bool _bWithoutTypePrefix;

        public ConverterToIEC(bool bWithoutTypePrefix)
        {
            _bWithoutTypePrefix = bWithoutTypePrefix;
        }

        public string GetReal(object value, TypeClass typeClass)
        {
            double dValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            string s = typeClass == TypeClass.Real
                ? ((float)dValue).ToString("R", CultureInfo.InvariantCulture)
                : dValue.ToString("R", CultureInfo.InvariantCulture);
            int e = s.IndexOf('E');
            if (s.IndexOf('.') < 0 && !double.IsNaN(dValue) && !double.IsInfinity(dValue))
                s = e < 0 ? s + ".0" : s.Insert(e, ".0");
            return Prefix(typeClass) + s;
        }

        public string GetInteger(object value, TypeClass typeClass)
        {
            return Prefix(typeClass) + Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string GetLiteralText(object value, TypeClass typeClass)
        {
            switch (typeClass)
            {
                case TypeClass.Bool:
                    return Prefix(typeClass) + ((bool)value ? "TRUE" : "FALSE");
                case TypeClass.Real:
                case TypeClass.LReal:
                    return GetReal(Convert.ToDouble(value, CultureInfo.InvariantCulture), typeClass);
                default:
                    return GetInteger(value, typeClass);
            }
        }

        public string GetBoolean(bool bValue) => GetLiteralText(bValue, TypeClass.Bool);

        /// <summary>A WSTRING literal: the text in double quotes, with $, " and line ends escaped;
        /// bWithoutTypePrefix is the literal without "WSTRING#".</summary>
        public string GetDoubleByteString(string stValue, bool bWithoutTypePrefix) =>
            "\"" + (stValue ?? string.Empty).Replace("$", "$$").Replace("\"", "$\"").Replace("\r", "$R").Replace("\n", "$N").Replace("\t", "$T") + "\"";

        public string GetSingleByteString(string stValue) => "'" + stValue.Replace("$", "$$").Replace("'", "$'") + "'";

        /// <summary>The type's IEC name: the value's first name, upper case (not one of its aliases).</summary>
        private string Prefix(TypeClass typeClass) => _bWithoutTypePrefix ? "" : RiscCodeAdapter.FirstName(typeClass).ToUpperInvariant() + "#";
    }
}
