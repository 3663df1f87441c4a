// Stand-in for the host platform: a tool-box view.
using System;

namespace _3S.ElreVia.ToolBox
{
    public interface IToolBoxView2
    {
        event EventHandler SelectedTabChanged;
    }
}
