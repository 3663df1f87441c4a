using System.Diagnostics;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The element's inputs that are no events (type nodes with the attribute Input) write to the variable that the
    /// element is configured with: the element's instance gets the variable's address at initialization.
    /// </summary>
    internal class InputTypeNodeInitialisationGenerator : IAdditionalGeneration
    {
        internal const string ATTRIBUTE_INPUT = "Input";

        public string Generate(ITypeNode node, AdditionalCodeGeneratorVisitor visitor)
        {
            Debug.Assert(node != null, "node != null");
            Debug.Assert(visitor != null, "visitor != null");
            var basicNode = node as IBasicTypeNode;
            if (basicNode == null || node.Attributes == null || !node.Attributes.HasAttribute(ATTRIBUTE_INPUT))
                return null;
            string stVariable = basicNode.Value as string;
            if (string.IsNullOrWhiteSpace(stVariable))
                return null;
            return string.Format("{0}.{1} := ADR({2});\r\n", visitor.ElementInstance, node.CompletePath, stVariable.Trim());
        }
    }
}
