// Stand-in for the host platform: a variable of a visualization's interface.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualInterfaceVariable
    {
        string Name { get; }

        /// <summary>How the visualization uses the variable: read, written, or both.</summary>
        _3S.ElreVia.Core.LanguageModel.Operator VariableType { get; }
    }
}
