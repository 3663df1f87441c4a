// Stand-in for the host platform: a complex element's initialization provider that takes the element's source position.
namespace _3S.ElreVia.VisualElem
{
    public interface IComplexElementInitializationProvider2 : IComplexElementInitializationProvider
    {
        void SetSourcePosition(long lPosition);
    }
}
