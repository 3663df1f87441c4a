// Stand-in for the host platform: an object of a project, as the object manager holds it.
namespace _3S.ElreVia.Core.Objects
{
    public interface IObject
    {
        IMetaObject MetaObject { get; set; }

        /// <summary>0 when the object may sit below this parent with these children.</summary>
        int CheckRelationships(IObject parentObject, params IObject[] childObjects);
    }
}
