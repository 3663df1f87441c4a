// Stand-in for the host platform: reads IEC literals; throws on text that is none.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IConverterFromIEC
    {
        void GetInteger(string stLiteral, out object value, out TypeClass typeClass);

        void GetReal(string stLiteral, out object value, out TypeClass typeClass);
    }
}
