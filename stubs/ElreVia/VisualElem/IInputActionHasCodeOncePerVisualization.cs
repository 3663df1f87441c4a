// Stand-in for the host platform: an input action whose code is generated once per visualization, beside its code per element.
namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionHasCodeOncePerVisualization
    {
        string GenerateSTCodeOncePerVisu();
    }
}
