// Stand-in for the host platform: a hotkey and what it does.
namespace _3S.ElreVia.VisualObject
{
    public interface IHotkeyInput
    {
        object InputAction { get; }
    }
}
