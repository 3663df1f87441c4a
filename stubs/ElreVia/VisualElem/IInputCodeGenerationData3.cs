// Stand-in for the host platform: code generation data that tells whether the code shared by all elements (the singleton code) is generated with this element's.
namespace _3S.ElreVia.VisualElem
{
    public interface IInputCodeGenerationData3 : IInputCodeGenerationData
    {
        bool GenerateSingletonCode { get; }
    }
}
