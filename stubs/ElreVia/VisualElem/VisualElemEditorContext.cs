// Stand-in for the host platform: the context an element is edited in (project, object, style).
using System;

namespace _3S.ElreVia.VisualElem
{
    public class VisualElemEditorContext
    {
    }
}
