// Stand-in for the host platform: a library in a library manager's hierarchy.
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.LibManObject
{
    public interface ILibManNode
    {
        Guid Id { get; }

        /// <summary>The node this one repeats (an indirect dependency); null for the first.</summary>
        ILibManNode RecursionNode { get; }

        IManagedLibrary ManagedLibrary { get; }

        IEnumerable<ILibManNode> ChildNodes { get; }

        ILibManNode ParentNode { get; }
    }
}
