// Stand-in for the host platform: a tool-box interface.
using System;

namespace _3S.ElreVia.ToolBox
{
    public interface IHasToolBoxItems2
    {
    }
}
