// Stand-in for the host platform: the kind of a token.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum TokenType
    {
        Eof,
        Identifier,
        Operator,
        Number,
        /// <summary>A typed literal ("LREAL#2.5") or a string ('abc').</summary>
        Literal,
        Comment,
        /// <summary>A direct variable ("%IX1.2").</summary>
        DirectVariable,
        /// <summary>The end of the text.</summary>
        EOS = Eof,
    }
}
