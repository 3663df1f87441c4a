// Stand-in for the host platform: the code generation data of an element's inputs (fourth form): the major version of
// the language model the visualization's code is generated for.
namespace _3S.ElreVia.VisualElem
{
    public interface IInputCodeGenerationData4 : IInputCodeGenerationData
    {
        int MajorLanguageModelVersion { get; }
    }
}
