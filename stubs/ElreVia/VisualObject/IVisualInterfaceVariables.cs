// Stand-in for the host platform: the variables of a visualization's interface as a list. The editor's files read the
// service's answer both as an array and as this list, so the stand-in's list is made from the array the service gives.
using System.Collections;
using System.Collections.Generic;

namespace _3S.ElreVia.VisualObject
{
    public sealed class IVisualInterfaceVariables : IEnumerable<IVisualInterfaceVariable>
    {
        private readonly IVisualInterfaceVariable[] _variables;

        private IVisualInterfaceVariables(IVisualInterfaceVariable[] variables)
        {
            _variables = variables ?? new IVisualInterfaceVariable[0];
        }

        public static implicit operator IVisualInterfaceVariables(IVisualInterfaceVariable[] variables) => new IVisualInterfaceVariables(variables);

        public IEnumerator<IVisualInterfaceVariable> GetEnumerator() => ((IEnumerable<IVisualInterfaceVariable>)_variables).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
