// Stand-in for the host platform: one version of the ConverterFromIEC interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IConverterFromIEC2 : IConverterFromIEC
    {
        /// <summary>The value of a literal of any type; an untyped real is read as realType.</summary>
        void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass, TypeClass realType);
    }
}
