// Stand-in for the host platform: the object tree of one project, telling of its changes.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IProjectStructure
    {
        event EventHandler<PSChangedEventArgs> Changed;

        /// <summary>The node of the object, or null.</summary>
        IPSNode FindNode(System.Guid objectGuid, bool bRecursive);

        /// <summary>The nodes at the top of the project.</summary>
        IPSNode[] GetNodes();
    }
}
