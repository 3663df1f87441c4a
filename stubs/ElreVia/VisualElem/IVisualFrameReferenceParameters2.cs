// Stand-in for the host platform: frame reference parameters whose structured node (the tab) can be set.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualFrameReferenceParameters2 : IVisualFrameReferenceParameters
    {
        /// <summary>Sets the structured type node that holds the parameters.</summary>
        void SetNodeTab(ITypeNode node);
    }
}
