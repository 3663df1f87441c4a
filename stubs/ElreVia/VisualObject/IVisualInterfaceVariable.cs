// Stand-in for the host platform: a variable of a visualization's interface.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualInterfaceVariable
    {
        string Name { get; }

        /// <summary>Its kind (VAR_INPUT, VAR_OUTPUT, …).</summary>
        _3S.ElreVia.Core.LanguageModel.Operator VariableType { get; }

        /// <summary>Its type as declared.</summary>
        string Type { get; }
    }
}
