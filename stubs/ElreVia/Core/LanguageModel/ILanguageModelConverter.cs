// Stand-in for the host platform: a converter of the language model (the converters to and from IEC literals are ones).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelConverter
    {
    }
}
