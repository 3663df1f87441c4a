// Stand-in for the host platform: a part of a parsed ST expression; ToString gives its text.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IExpression
    {
    }
}
