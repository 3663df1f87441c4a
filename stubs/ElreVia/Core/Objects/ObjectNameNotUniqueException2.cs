// Stand-in for the host platform: the object manager's form of the name-taken error when it adds an object.
namespace _3S.ElreVia.Core.Objects
{
    public class ObjectNameNotUniqueException2 : ObjectNameNotUniqueException
    {
        public ObjectNameNotUniqueException2(string stName) : base(stName)
        {
        }
    }
}
