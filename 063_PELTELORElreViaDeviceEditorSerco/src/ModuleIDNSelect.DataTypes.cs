/*
 * Resolves IEC type names for the IDN dialog and turns list values into bytes and back. BaseType
 * normalises a type name, and GetByteSize and IsSigned both read that normalised form. CheckValues
 * runs TryParse and then InRange on each element. GetListValue first validates the whole list with
 * CheckValues, then writes each element as little-endian bytes. SetListValue reverses this by
 * grouping the bytes by element size and sign-extending signed types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// The data type helpers of the IDN dialog: the byte size and sign of an IEC type name (any case,
    /// with or without "std:"), the check of a value (or of a comma-separated list of values) against
    /// its type, and a list's elements written as the bytes of the IDN's value ("[1,0,2,0]") and back.
    /// </summary>
    public partial class ModuleIDNSelect
    {
        /// <summary>
        /// Group 1 holds the lower bound, group 2 the upper bound and group 3 the element type.
        /// Because \w+ matches only a plain name, an element type that is itself an array does not
        /// match.
        /// </summary>
        private static readonly Regex s_array = new Regex(@"^ARRAY\s*\[\s*(-?\d+)\s*\.\.\s*(-?\d+)\s*\]\s*OF\s+(\w+)$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Example: " std:'int' " becomes "INT". A null name becomes an empty string, which no type
        /// case matches.
        /// </summary>
        private static string BaseType(string stDatatype) =>
            (stDatatype ?? string.Empty).Trim().Replace("std:", "").Replace("'", "").ToUpperInvariant();

        /// <summary>The size in bytes of the type; 0 for a type that is not known.</summary>
        internal static int GetByteSize(string stDatatype)
        {
            string stType = BaseType(stDatatype);
            Match array = s_array.Match(stType);
            if (array.Success)
                return (int.Parse(array.Groups[2].Value) - int.Parse(array.Groups[1].Value) + 1) * GetByteSize(array.Groups[3].Value);
            switch (stType)
            {
                case "BOOL": case "BYTE": case "SINT": case "USINT":
                    return 1;
                case "WORD": case "INT": case "UINT":
                    return 2;
                case "DWORD": case "DINT": case "UDINT": case "REAL":
                    return 4;
                case "LWORD": case "LINT": case "ULINT": case "LREAL":
                    return 8;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// REAL and LREAL count as signed, which makes SetListValue read their bytes as signed
        /// integers.
        /// </summary>
        internal static bool IsSigned(string stDatatype)
        {
            switch (BaseType(stDatatype))
            {
                case "SINT": case "INT": case "DINT": case "LINT": case "REAL": case "LREAL":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Whether the value (each element of a list) fits the type; an empty value is no value and fits.</summary>
        internal static bool CheckValues(string stDatatype, string stValue, bool bIsList)
        {
            // Text made only of whitespace counts as empty as well and passes.
            if (string.IsNullOrEmpty(stValue) || string.IsNullOrEmpty(stValue.Trim()))
                return true;
            string stType = BaseType(stDatatype);
            Match array = s_array.Match(stType);
            if (array.Success)
            {
                // An array type is checked element by element against its element type, so its
                // value is always split as a list.
                stType = array.Groups[3].Value;
                bIsList = true;
            }
            // A value that is not a list is not split. A comma then makes the decimal parse fail,
            // because NumberStyles.Float allows no thousands separators.
            foreach (string stElement in bIsList ? stValue.Split(',') : new[] { stValue })
            {
                if (!TryParse(stType, stElement, out decimal dValue))
                    return false;
                if (!InRange(stType, dValue))
                    return false;
            }
            return true;
        }

        /// <summary>The list's elements of the element type as the bytes of the value (little endian); iElements is the number of bytes.</summary>
        internal static string GetListValue(string stListType, string stText, out int iElements)
        {
            iElements = 0;
            int iSize = GetByteSize(stListType);
            // Returns an empty text with iElements left at 0 for an unknown type, for empty text,
            // or when any element fails the check.
            if (iSize == 0 || string.IsNullOrEmpty(stText) || !CheckValues(stListType, stText, true))
                return string.Empty;
            var bytes = new List<string>();
            foreach (string stElement in stText.Split(','))
            {
                // The parse result is not checked here because CheckValues has already accepted
                // every element.
                TryParse(BaseType(stListType), stElement, out decimal dValue);
                // Truncate drops the fraction, and the cast through long gives negatives their
                // two's-complement bits. Example for INT "258,-2": 258 is 0x0102, which gives 2,1;
                // -2 gives 254,255; the result is "[2,1,254,255]" with iElements 4.
                ulong ulValue = unchecked((ulong)(long)decimal.Truncate(dValue));
                for (int i = 0; i < iSize; i++)
                    bytes.Add(((ulValue >> (8 * i)) & 0xFF).ToString(CultureInfo.InvariantCulture));
            }
            iElements = bytes.Count;
            return "[" + string.Join(",", bytes) + "]";
        }

        /// <summary>The bytes of a list's value as its elements of the element type (ulSize: the element size when the type has none).</summary>
        internal static string SetListValue(string stListType, string stValue, uint ulSize)
        {
            int iSize = GetByteSize(stListType);
            // For an unknown type, ulSize sets the element size, and it is never less than 1.
            if (iSize == 0)
                iSize = (int)Math.Max(1, ulSize);
            // The brackets are removed and empty entries dropped, so null, "" and "[]" all give no
            // bytes.
            string[] bytes = (stValue ?? string.Empty).Replace("[", "").Replace("]", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var elements = new List<string>();
            bool bSigned = IsSigned(stListType);
            // Bytes left over that do not fill a whole element are ignored; for example, 5 bytes
            // for INT give 2 elements.
            for (int i = 0; i + iSize <= bytes.Length; i += iSize)
            {
                ulong ulValue = 0;
                for (int j = 0; j < iSize; j++)
                    ulValue |= (ulong)(byte.Parse(bytes[i + j].Trim(), CultureInfo.InvariantCulture)) << (8 * j);
                // Sign extension: for INT the bytes 254,255 give 0xFFFE, whose top bit is set, and
                // 65534 - 65536 = -2. Eight-byte values skip this step because casting to long
                // already gives their two's-complement value.
                if (bSigned && iSize < 8 && (ulValue & (1UL << (8 * iSize - 1))) != 0)
                    elements.Add(((long)ulValue - (1L << (8 * iSize))).ToString(CultureInfo.InvariantCulture));
                else
                    elements.Add(bSigned ? ((long)ulValue).ToString(CultureInfo.InvariantCulture) : ulValue.ToString(CultureInfo.InvariantCulture));
            }
            // The elements are joined without brackets, in the same form that GetListValue reads.
            return string.Join(",", elements);
        }

        private static bool TryParse(string stType, string stElement, out decimal dValue)
        {
            string s = stElement.Trim();
            int nHash = s.IndexOf('#');
            // A "16#" literal has its underscores removed and is read as unsigned hex; for
            // example, "16#FF_FF" gives 65535. InRange in CheckValues still checks the result
            // against the type.
            if (nHash >= 0 && s.StartsWith("16#", StringComparison.Ordinal))
            {
                bool bOk = ulong.TryParse(s.Substring(3).Replace("_", ""), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong ulHex);
                dValue = ulHex;
                return bOk;
            }
            if (nHash >= 0)
                s = s.Substring(nHash + 1);
            if (stType == "BOOL")
            {
                // For BOOL, "true" and "false" in any case give 1 and 0. Other text falls through
                // to the decimal parse, so "1" and "0" are accepted too.
                if (bool.TryParse(s, out bool b))
                {
                    dValue = b ? 1 : 0;
                    return true;
                }
            }
            // Parsing uses the invariant culture, so the decimal separator is always '.', and an
            // exponent such as "1e3" is accepted.
            return decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
        }

        private static bool InRange(string stType, decimal dValue)
        {
            switch (stType)
            {
                case "BOOL": return dValue == 0 || dValue == 1;
                case "BYTE": case "USINT": return dValue >= 0 && dValue <= byte.MaxValue;
                case "SINT": return dValue >= sbyte.MinValue && dValue <= sbyte.MaxValue;
                case "WORD": case "UINT": return dValue >= 0 && dValue <= ushort.MaxValue;
                case "INT": return dValue >= short.MinValue && dValue <= short.MaxValue;
                case "DWORD": case "UDINT": return dValue >= 0 && dValue <= uint.MaxValue;
                case "DINT": return dValue >= int.MinValue && dValue <= int.MaxValue;
                // ulong.MaxValue converts to decimal exactly, so the upper bound is exact.
                case "LWORD": case "ULINT": return dValue >= 0 && dValue <= ulong.MaxValue;
                case "LINT": return dValue >= long.MinValue && dValue <= long.MaxValue;
                // Floating-point values are not range-checked here.
                case "REAL": case "LREAL": return true;
                // Any other type name passes only when GetByteSize gives it a size.
                default: return GetByteSize(stType) != 0;
            }
        }
    }
}
