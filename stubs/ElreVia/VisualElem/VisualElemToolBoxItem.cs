// Stand-in for the host platform: a tool-box item that creates a visual element.
using System;

namespace _3S.ElreVia.VisualElem
{
    public class VisualElemToolBoxItem
    {
    }
}
