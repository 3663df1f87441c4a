// Stand-in for the host platform: a visual element interface.
using System;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.VisualElem
{
    public interface IAvailableTargetConstraintsProvider : IAvailableTargetProvider
    {
    }
}
