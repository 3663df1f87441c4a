// Stand-in for the host platform: an object of the project tree.
namespace _3S.ElreVia.Core.Objects
{
    public interface IObject
    {
        /// <summary>Set by the object manager when the object is added to a project.</summary>
        IMetaObject MetaObject { get; set; }
    }
}
