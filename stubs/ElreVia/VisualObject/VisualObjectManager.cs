// Stand-in for the host platform: the visualization manager singleton.
using System;

namespace _3S.ElreVia.VisualObject
{
    public class VisualObjectManager
    {
    }
}
