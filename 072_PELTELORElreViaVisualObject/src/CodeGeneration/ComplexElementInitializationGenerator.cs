using System.Diagnostics;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The type node of a complex element that names its initialization provider (attribute
    /// ComplexElementInitProvider) is the member through which the element calls its init function block: it
    /// gets the element's init instance, the n-th such node of the element the n-th instance. As in
    /// <see cref="ComplexElementInitialization_Base"/>, the nodes below such a node belong to it.
    /// </summary>
    internal class ComplexElementInitializationGenerator : IAdditionalGeneration
    {
        private int _iNextInstance;

        public string Generate(ITypeNode node, AdditionalCodeGeneratorVisitor visitor)
        {
            Debug.Assert(node != null, "node != null");
            Debug.Assert(visitor != null, "visitor != null");
            if (!NamesProvider(node))
                return null;
            for (ITypeNode parent = node.Parent; parent != null; parent = parent.Parent)
            {
                if (NamesProvider(parent))
                    return null;
            }
            string[] instances = visitor.DynamicInstances.GetComplexInitInstances(visitor.Element);
            if (instances == null || _iNextInstance >= instances.Length)
                return null;
            return string.Format("{0}.{1} := {2};\r\n", visitor.ElementInstance, node.CompletePath, instances[_iNextInstance++]);
        }

        private static bool NamesProvider(ITypeNode node)
        {
            return node.Attributes != null && node.Attributes.HasAttribute(ComplexElementInitialization_Base.ATTRIBUTE_PROVIDER);
        }
    }
}
