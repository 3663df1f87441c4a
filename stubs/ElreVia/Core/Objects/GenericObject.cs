// Stand-in for the host platform: the older base of the stored objects; it clones as GenericObject2
// does, and the host calls AfterDeserialize once an object's stored fields are read back.
namespace _3S.ElreVia.Core.Objects
{
    public class GenericObject : GenericObject2
    {
        public virtual void AfterDeserialize()
        {
        }
    }
}
