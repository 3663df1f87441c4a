using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// One kind of code that <see cref="AdditionalCodeGeneratorVisitor"/> adds to an element's initialization for
    /// the element's type nodes, as ST text.
    /// </summary>
    internal interface IAdditionalGeneration
    {
        /// <summary>The complete ST statements for the node, or null where the node needs none.</summary>
        string Generate(ITypeNode node, AdditionalCodeGeneratorVisitor visitor);
    }
}
