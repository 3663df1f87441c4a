// Stand-in for the host platform: an event of an element with the input actions configured for it.
namespace _3S.ElreVia.VisualElem
{
    public interface IInputEvent
    {
        /// <summary>The event's name as it is configured (e.g. OnMouseDown).</summary>
        string EventName { get; }

        IInputAction[] Actions { get; }
    }
}
