// Stand-in for the host platform: an object of a project together with its place in the project.
namespace _3S.ElreVia.Core.Objects
{
    public interface IMetaObject : IMetaObjectStub
    {
        IObject Object { get; }

        /// <summary>True while the object is open for modification (GetObjectToModify until SetObject).</summary>
        bool IsToModify { get; }
    }
}
