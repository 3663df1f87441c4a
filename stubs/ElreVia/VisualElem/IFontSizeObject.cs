// Stand-in for the host platform: an element's font size given by an expression.
namespace _3S.ElreVia.VisualElem
{
    public interface IFontSizeObject
    {
        string Expression { get; }

        /// <summary>The unit of the size ("pt", "px"); empty for the default.</summary>
        string Unit { get; }
    }
}
