// Stand-in for the host platform: parses the tokens of a scanner.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IParser
    {
        /// <summary>One operand (a variable, an access, a literal); null where the text is none.</summary>
        IExpression ParseOperand();

        /// <summary>The type that the text declares (e.g. "std:ARRAY[0..1] OF BYTE"); null when it is none.</summary>
        ICompiledType ParseTypeDeclaration();
    }
}
