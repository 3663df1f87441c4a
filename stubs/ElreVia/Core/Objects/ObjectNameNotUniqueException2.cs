// Stand-in for the host platform: thrown when an object's name is taken among its siblings (the version the object manager throws).
namespace _3S.ElreVia.Core.Objects
{
    public class ObjectNameNotUniqueException2 : ObjectNameNotUniqueException
    {
        public ObjectNameNotUniqueException2(string stName) : base(stName)
        {
        }
    }
}
