// Stand-in for the host platform: one version of an element's interface.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem15 : IVisualElem14
    {
        /// <summary>The element is the first of the selected ones.</summary>
        bool FirstSelected { get; set; }
    }
}
