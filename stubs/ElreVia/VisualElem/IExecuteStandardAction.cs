// Stand-in for the host platform: a hotkey's action that runs a standard input action.
namespace _3S.ElreVia.VisualElem
{
    public interface IExecuteStandardAction
    {
        IInputAction InputAction { get; }
    }
}
