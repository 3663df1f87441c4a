// Stand-in for the host platform: the value of a literal.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILiteralValue
    {
        KindOfLiteral KindOf { get; }

        bool Bool { get; }

        long SignedLong { get; }

        ulong UnsignedLong { get; }

        double Float { get; }

        string String { get; }

        /// <summary>The value as a signed number; false where it does not fit one.</summary>
        bool GetSignedLong(out long lValue);

        /// <summary>The value as an unsigned number; false where it does not fit one.</summary>
        bool GetUnsignedLong(out ulong ulValue);
    }
}
