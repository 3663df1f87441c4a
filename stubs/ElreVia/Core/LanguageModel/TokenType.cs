// Stand-in for the host platform: the kind of a token.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum TokenType
    {
        Eof,
        Identifier,
        Operator,
        Number,
    }
}
