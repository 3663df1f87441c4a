// Stand-in for the host platform: a constraint that a target sets on visual elements.
using System;

namespace _3S.ElreVia.VisualElem
{
    public class VisualElemTargetConstraint
    {
    }
}
