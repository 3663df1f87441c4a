// Stand-in for the host platform: the interface (the variables passed in and out) of a visualization.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualInterfaceService
    {
        void Initialize(IVisualObject visualObject);

        IVisualInterfaceVariable[] GetVariables(GetVariablesRequest request);
    }
}
