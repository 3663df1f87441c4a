// Stand-in for the host platform: reads IEC literals.
using System;

// Stand-in for the host platform: reads IEC literals; throws on text that is none.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IConverterFromIEC
    {
        /// <summary>The duration of a TIME literal (e.g. "T#1m30s", "TIME#250ms"); anything else throws FormatException.</summary>
        TimeSpan GetDuration(string stLiteral);
        void GetInteger(string stLiteral, out object value, out TypeClass typeClass);

        void GetReal(string stLiteral, out object value, out TypeClass typeClass);

        /// <summary>TRUE or FALSE (any case, typed or not); anything else throws FormatException.</summary>
        bool GetBoolean(string stLiteral);

        /// <summary>The text of a WSTRING literal (\"…\", with $ escapes).</summary>
        string GetDoubleByteString(string stLiteral);
    }
}
