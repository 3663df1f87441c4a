// Stand-in for the host platform: which variables of a visualization's interface are asked for.
namespace _3S.ElreVia.VisualObject
{
    public enum GetVariablesRequest
    {
        All,
        IncludeInVariables,
    }
}
