// Stand-in for the host platform: the result of an input action's consistency check (a message for the element).
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionConsistencyCheckResult
    {
        string Message { get; }

        Severity Severity { get; }

        long Position { get; }

        int ActionNumber { get; }
    }
}
