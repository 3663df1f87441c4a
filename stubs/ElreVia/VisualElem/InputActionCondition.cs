// Stand-in for the host platform: the condition under which an input action factory is asked whether it is available.
using System;

namespace _3S.ElreVia.VisualElem
{
    public enum InputActionCondition
    {
    }
}
