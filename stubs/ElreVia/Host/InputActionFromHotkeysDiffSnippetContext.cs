// Stand-in for the host platform: where the project compare finds the input action of a hotkey in each of the two
// visualizations it compares: the hotkey's id.
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    public class InputActionFromHotkeysDiffSnippetContext : IInputActionFromHotkeysDiffSnippetContext
    {
        public InputActionFromHotkeysDiffSnippetContext(long hotkeyId)
        {
            HotkeyId = hotkeyId;
        }

        public long HotkeyId { get; }
    }
}
