// Stand-in for the host platform: splits IEC text into tokens.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IScanner
    {
        bool AllowMultipleUnderlines { get; set; }

        TokenType GetNext(out IToken token);

        string GetIdentifier(IToken token);

        Operator GetOperator(IToken token);

        /// <summary>Goes back to the given token, so that GetNext returns it again.</summary>
        void SetPosition(IToken token);

        /// <summary>Scans the text from its start.</summary>
        void Initialize(string stText);

        /// <summary>The value of a real literal token; bUnary tells of a unary operator op left over from it.</summary>
        void GetReal(IToken token, ref double dValue, ref Operator op, ref bool bUnary);
    }
}
