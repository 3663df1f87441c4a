// Stand-in for the host platform: which variables of a visualization's interface are asked for.
namespace _3S.ElreVia.VisualObject
{
    public enum GetVariablesRequest
    {
        All,
        IncludeInVariables,
        /// <summary>No more than the interface's own variables.</summary>
        None,
}
}
