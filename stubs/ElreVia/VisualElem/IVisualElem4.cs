// Stand-in for the host platform: one version of an element's interface: an element whose input configuration follows a given description tree.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem4 : IVisualElem3
    {
        IInputConfiguration GetInputConfiguration(ITypeNodeTree tntAccording);
        /// <summary>A pasted or new element takes the language model guids of its own generated code anew.</summary>
        void UpdateElementSpecificLanguageModelGuids();
    }
}
