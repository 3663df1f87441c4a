// Stand-in for the host platform: the tool-box items available to an editor.
using System;

namespace _3S.ElreVia.VisualObject
{
    public class ToolboxItems
    {
    }
}
