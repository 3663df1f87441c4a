// Stand-in for the host platform: one token of a scanner.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IToken
    {
        TokenType Type { get; }
    }
}
