// Stand-in for the host platform: the provider of the diff of a hotkey's input action.
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionFromHotkeysDiffSnippetProvider : IDiffGenericSnippetProvider
    {
        void Initialize(object hotkeysProvider);
    }
}
