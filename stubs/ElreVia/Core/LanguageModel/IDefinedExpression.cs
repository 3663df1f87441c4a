// Stand-in for the host platform: the pragma condition "defined (...)".
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IDefinedExpression : IExpression
    {
    }
}
