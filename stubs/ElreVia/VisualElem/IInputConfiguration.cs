// Stand-in for the host platform: the inputs of an element: its complex inputs and the events with their actions.
namespace _3S.ElreVia.VisualElem
{
    public interface IInputConfiguration
    {
        IComplexInput[] ComplexInputs { get; }

        IInputEvent[] InputEvents { get; }
    }
}
