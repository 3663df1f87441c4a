// Stand-in for the host platform: where an input action of a hotkey is: the hotkey's id.
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionFromHotkeysDiffSnippetContext : IDiffGenericSnippetContext
    {
        long HotkeyId { get; }
    }
}
