// Stand-in for the host platform: the check of the elements of a login visualization (which element types it supports).
namespace _3S.ElreVia.VisualElem
{
    public interface IElementsForLoginVisu
    {
        bool IsSupportedElementByTypeName(string typeName);
    }
}
