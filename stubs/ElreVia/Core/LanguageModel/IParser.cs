// Stand-in for the host platform: parses the tokens of a scanner.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IParser
    {
    }
}
