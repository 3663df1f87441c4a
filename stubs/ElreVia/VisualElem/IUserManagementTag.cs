// Stand-in for the host platform: the tag of an access-rights property: the object (visualization) whose element it is.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IUserManagementTag
    {
        Guid OwnerGuid { get; }
    }
}
