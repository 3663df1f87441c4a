// Stand-in for the host platform: a node of the project structure (one object).
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IPSNode
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        Type ObjectType { get; }

        IPSNode ParentNode { get; }

        string GetName(bool bWithPath);

        IObject GetObject(bool bToModify);

        /// <summary>The nodes directly below this one.</summary>
        IPSNode[] GetNodes();
    }
}
