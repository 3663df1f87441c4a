// Stand-in for the host platform: the interface service, initialized with a second flag.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualInterfaceService5 : IVisualInterfaceService
    {
        void Initialize(IVisualObject visualObject, bool bFlag);
    }
}
