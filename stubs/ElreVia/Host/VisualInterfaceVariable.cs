// Stand-in for the host platform: one variable of a visualization's interface, as its declaration gives it.
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    public class VisualInterfaceVariable : IVisualInterfaceVariable1
    {
        public VisualInterfaceVariable(string stName, Operator variableType, string stType)
        {
            OrgName = stName;
            VariableType = variableType;
            Type = stType;
        }

        /// <summary>The name the code uses (the declared one).</summary>
        public string Name => OrgName;

        public string OrgName { get; }

        public Operator VariableType { get; }

        public string Type { get; }
    }
}
