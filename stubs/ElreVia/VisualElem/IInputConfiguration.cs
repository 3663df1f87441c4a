// Stand-in for the host platform: an element's input configuration (its complex inputs and input events).
namespace _3S.ElreVia.VisualElem
{
    public interface IInputConfiguration
    {
        IInputEvent[] InputEvents { get; }
    }
}
