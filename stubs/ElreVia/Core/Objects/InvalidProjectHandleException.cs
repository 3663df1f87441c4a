// Stand-in for the host platform: thrown for a project handle the object manager does not know.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class InvalidProjectHandleException : ArgumentException
    {
        public InvalidProjectHandleException(int nProjectHandle)
            : base("Invalid project handle: " + nProjectHandle)
        {
        }
    }
}
