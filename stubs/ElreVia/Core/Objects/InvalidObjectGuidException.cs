// Stand-in for the host platform: thrown when no object of the project has the guid.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class InvalidObjectGuidException : Exception
    {
        public InvalidObjectGuidException(Guid guid) : base("No object with guid " + guid.ToString("B"))
        {
        }
    }
}
