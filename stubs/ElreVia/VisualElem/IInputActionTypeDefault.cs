// Stand-in for the host platform: an input action that tells whether it is configured as the element type's default action.
namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionTypeDefault
    {
        bool ActionTypeIsDefault { get; }
    }
}
