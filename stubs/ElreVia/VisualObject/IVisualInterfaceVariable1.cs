// Stand-in for the host platform: a variable of a visualization's interface, with its direction and its name as declared.
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualInterfaceVariable1 : IVisualInterfaceVariable
    {
        Operator VariableType { get; }

        string OrgName { get; }
    }
}
