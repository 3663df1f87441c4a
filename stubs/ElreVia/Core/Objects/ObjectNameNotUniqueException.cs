// Stand-in for the host platform: thrown when an object's name is taken among its siblings.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectNameNotUniqueException : Exception
    {
        public ObjectNameNotUniqueException(string stName) : base("The name '" + stName + "' is already used.")
        {
        }
    }
}
