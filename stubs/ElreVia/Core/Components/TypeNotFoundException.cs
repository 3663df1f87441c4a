// Stand-in for the host platform: a type guid that no plug-in of the profile provides.

namespace _3S.ElreVia.Core.Components
{
    public class TypeNotFoundException : System.Exception
    {
        public TypeNotFoundException(string message) : base(message)
        {
        }
    }
}
