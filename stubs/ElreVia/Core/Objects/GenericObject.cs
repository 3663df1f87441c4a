// Stand-in for the host platform: the older base of the stored objects; it clones as GenericObject2
// does. AfterDeserialize is the host's hook after it has read an object's stored fields back (the
// stand-in's archive reads no object of this base).
namespace _3S.ElreVia.Core.Objects
{
    public class GenericObject : GenericObject2
    {
        public virtual void AfterDeserialize()
        {
        }
    }
}
