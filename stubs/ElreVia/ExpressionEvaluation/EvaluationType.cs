// Stand-in for the host platform: how expressions are evaluated.
namespace _3S.ElreVia.ExpressionEvaluation
{
    public enum EvaluationType
    {
        Default,
    }
}
