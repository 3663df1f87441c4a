// Stand-in for the host platform: what runs a button's action for an element (the element's own executers extend it).
namespace _3S.ElreVia.VisualElem
{
    public interface IButtonActionExecuterBase
    {
    }
}
