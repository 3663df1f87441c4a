// Stand-in for the host platform: an input action factory with additional availability checks.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IActionFactoryAdditional
    {
    }
}
