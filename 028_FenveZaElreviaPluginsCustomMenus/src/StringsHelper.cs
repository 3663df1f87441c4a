using System;
using System.Linq;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    public class StringsHelper
    {
        /// <summary>
        /// check if the given string is a reserved word, returns true if its a reserved word otherwise false
        /// </summary>
        /// <param name="text"> text to be tested</param>
        /// <returns>true if the text is reserved word else false</returns>
        public static bool IsReservedWord(string text)
        {
            // Upper-casing with the invariant culture makes the check case-insensitive and
            // independent of the user's locale, so "bool", "Bool" and "BOOL" all match. A null
            // text throws here.
            string upper = text.ToUpperInvariant();
            // Only whole-word matches count; a name that merely contains one of these words, such
            // as "BOOLVALUE", is not reserved.
            switch (upper)
            {
                    case "BOOL":
                    case "SINT":
                    case "INT":
                    case "DINT":
                    case "LINT":
                    case "USINT":
                    case "UINT":
                    case "UDINT":
                    case "ULINT":
                    case "REAL":
                    case "LREAL":
                    case "TIME":
                    case "DATE":
                    case "TOD":
                    case "TIME_OF_DAY":
                    case "DT":
                    case "DATE_AND_TIME":
                    case "STRING":
                    case "BYTE":
                    case "WORD":
                    case "DWORD":
                    case "LWORD":
                    case "WSTRING":
                    case "INTERNAL":
                    case "PD":
                    case "BIT":
                    case "LD":
                    // Single-letter "S" is reserved as well, so a one-letter name "s" is rejected.
                    case "S":
                        return true;
                    default:
                        return false;
                    
            }
        }

        /// <summary>
        /// check if the given string contains the name of a parameter read/write function
        /// </summary>
        /// <param name="str"> string to be processed </param>
        /// <returns> true if it contains such a name else false</returns>
        public static bool IsSubStringOfReadWriteFunctions(string str)
        {
            // Upper-casing makes every substring test below case-insensitive; a null str throws
            // here.
            str = str.ToUpperInvariant();

            // Any occurrence anywhere in the string counts, so "MyUserParameterX" returns true.
            if (str.Contains("USERPARAMETER"))
                return true;

            if (str.Contains("READUSER"))
                return true;

            if (str.Contains("WRITEUSER"))
                return true;

            // The tests are independent, and PARAMETERINT is not found inside PARAMETERUINT,
            // PARAMETERSINT, PARAMETERUSINT or PARAMETERDINT, so each of those needs its own
            // check.
            if (str.Contains("PARAMETERINT"))
                return true;

            if (str.Contains("PARAMETERSINT"))
                return true;

            if (str.Contains("PARAMETERUSINT"))
                return true;

            if (str.Contains("PARAMETERUINT"))
                return true;

            if (str.Contains("PARAMETERDINT"))
                return true;

            if (str.Contains("PARAMETERBOOL"))
                return true;

            if (str.Contains("PARAMETERBIT"))
                return true;

            // Reached only when none of the listed names occurs in the string.
            return false;
        }
    }
}
