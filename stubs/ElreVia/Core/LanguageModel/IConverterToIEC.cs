// Stand-in for the host platform: writes values as IEC literals.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IConverterToIEC : ILanguageModelConverter
    {
        /// <summary>A REAL or LREAL literal of the number (any numeric value).</summary>
        string GetReal(object value, TypeClass typeClass);

        string GetInteger(object value, TypeClass typeClass);

        string GetLiteralText(object value, TypeClass typeClass);

        string GetBoolean(bool bValue);

        /// <summary>A STRING literal: the text in single quotes, with $ and ' escaped as $$ and $'.</summary>
        string GetSingleByteString(string stValue);
    }
}
