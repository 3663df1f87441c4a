// Stand-in for the host platform: the result of an input action's consistency check.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionConsistencyCheckResult
    {
    }
}
