// Stand-in for the host platform: an element's input configuration (its complex inputs and input events with their actions).
namespace _3S.ElreVia.VisualElem
{
    public interface IInputConfiguration
    {
        IComplexInput[] ComplexInputs { get; }

        IInputEvent[] InputEvents { get; }

        /// <summary>Whether the element has the standard input handling (its tooltip shown) instead of configured inputs.</summary>
        bool StandardInputhandling { get; }
    }
}
