// Stand-in for the host platform: an object of a project together with its place and name.
namespace _3S.ElreVia.Core.Objects
{
    public interface IMetaObject : IMetaObjectStub
    {
        IObject Object { get; }

        /// <summary>True from GetObjectToModify until the object is handed back with SetObject.</summary>
        bool IsToModify { get; }
    }
}
