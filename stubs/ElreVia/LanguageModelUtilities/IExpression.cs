// Stand-in for the host platform: a part of a parsed ST expression; ToString gives its text.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IExpression
    {
    }
}
