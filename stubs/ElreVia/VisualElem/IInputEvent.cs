// Stand-in for the host platform: an event of an element with the input actions configured for it.
namespace _3S.ElreVia.VisualElem
{
    public interface IInputEvent
    {
        IInputAction[] Actions { get; }
    }
}
