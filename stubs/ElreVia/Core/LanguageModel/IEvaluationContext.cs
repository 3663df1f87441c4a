// Stand-in for the host platform: the scope in which an expression is evaluated (an application and the signature it
// stands in).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IEvaluationContext
    {
    }
}
