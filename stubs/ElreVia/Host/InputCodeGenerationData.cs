// Stand-in for the host platform: the data the visualization's code generator hands an element's input action when it
// generates the action's code: the element, the source position of its input configuration, the client data variable
// and the variables declared for the action (in the visualization's code and in the element's function block), which
// the generator names ("__var<n>", "__fbvar<n>") where the action left them unnamed.
using System.Linq;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    public class InputCodeGenerationData : IInputCodeGenerationData6, IInputSpecialVariables
    {
        public InputCodeGenerationData(IVisualElem element, long lBasePosition, IVariableToDeclare[] declaredVariables, IVariableToDeclare[] declaredFbVariables)
        {
            Element = element;
            BasePosition = lBasePosition;
            DeclaredVariables = Named(declaredVariables, "__var");
            DeclaredFbVariables = Named(declaredFbVariables, "__fbvar");
        }

        private static IVariableToDeclare[] Named(IVariableToDeclare[] variables, string stPrefix)
        {
            variables = variables ?? new IVariableToDeclare[0];
            for (int i = 0; i < variables.Length; i++)
            {
                if (variables[i].VariableNames == null)
                    variables[i].VariableNames = Enumerable.Range(0, variables[i].Count).Select(n => stPrefix + i + (n == 0 ? string.Empty : "_" + n)).ToArray();
            }
            return variables;
        }

        public IVisualElem Element { get; }

        public long BasePosition { get; }

        public IVariableToDeclare[] DeclaredVariables { get; }

        public IVariableToDeclare[] DeclaredFbVariables { get; }

        public IInputSpecialVariables SpecialVariables => this;

        public string ClientDataVariable => "pClientData";

        public string ParentVisuVariable => "pParentVisu";

        /// <summary>The project of the element's visualization (the primary project).</summary>
        public int ProjectHandle => _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;

        public System.Guid OwningObject => Element.OwningObjectGuid;

        /// <summary>The major version of the language model the code is generated for (0 unless set).</summary>
        public int MajorLanguageModelVersion { get; set; }
    }
}
