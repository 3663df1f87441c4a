// Stand-in for the host platform: a visual element interface.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisuAccessRightInfo
    {
        /// <summary>What the user group may do with the element.</summary>
        VisuAccessRightType AccessRight { get; }

        /// <summary>The id of the user group; -1 where the group has none yet.</summary>
        int GroupId { get; set; }

        string GroupName { get; }
    }
}
