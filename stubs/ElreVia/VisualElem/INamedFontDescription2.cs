// Stand-in for the host platform: a named font description whose colour can be set.
namespace _3S.ElreVia.VisualElem
{
    public interface INamedFontDescription2 : INamedFontDescription
    {
        void SetFontColor(object objColor);
    }
}
