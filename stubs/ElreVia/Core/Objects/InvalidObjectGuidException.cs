// Stand-in for the host platform: thrown for an object guid that a project does not hold.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class InvalidObjectGuidException : ArgumentException
    {
        public InvalidObjectGuidException(Guid objectGuid)
            : base("Invalid object guid: " + objectGuid.ToString("B"))
        {
        }
    }
}
