// Stand-in for the host platform: splits IEC text into tokens.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IScanner
    {
        bool AllowMultipleUnderlines { get; set; }

        TokenType GetNext(out IToken token);

        string GetIdentifier(IToken token);

        /// <summary>The token's text as it stands in the source.</summary>
        string GetTokenText(IToken token);

        Operator GetOperator(IToken token);

        /// <summary>Goes back to the given token, so that GetNext returns it again.</summary>
        void SetPosition(IToken token);

        /// <summary>Scans the text from its start.</summary>
        void Initialize(string stText);

        /// <summary>The value of a real literal token; bUnary tells of a unary operator op left over from it.</summary>
        /// <summary>The length of the next token when it is of the type (taken when bConsume), else 0.</summary>
        int Match(TokenType type, bool bConsume, out IToken token);

        /// <summary>The parts of a direct variable token: area, size and the address's numbers.</summary>
        void GetDirectVariable(IToken token, out DirectVariableLocation location, out DirectVariableSize size, out int[] components, out bool bIncomplete);

        /// <summary>The value of an integer literal token (its sign, a unary operator left over, whether it names no base).</summary>
        void GetInteger(IToken token, out ulong ulValue, out bool bHasSign, out Operator op, out bool bUndefinedBasis);

        void GetReal(IToken token, ref double dValue, ref Operator op, ref bool bUnary);

        /// <summary>The keywords of the language.</summary>
        Operator[] GetKeywords(IECLanguage language);

        string GetOperatorText(Operator op);
    }
}
