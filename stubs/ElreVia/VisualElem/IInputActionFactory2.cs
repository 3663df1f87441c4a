// Stand-in for the host platform: an input action factory that names the type of its actions.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionFactory2 : IInputActionFactory
    {
        Type GetActionType();
    }
}
