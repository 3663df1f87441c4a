// Stand-in for the host platform: an element's access rights, one IVisuAccessRightInfo for each user group.
using System.Collections;

namespace _3S.ElreVia.VisualElem
{
    public class VisuAccessRightGrid : ArrayList, IVisuAccessRightGrid6
    {
    }
}
