// Stand-in for the host platform: an object of a project together with its place in the project.
namespace _3S.ElreVia.Core.Objects
{
    public interface IMetaObject : IMetaObjectStub
    {
        IObject Object { get; }

        /// <summary>True between GetObjectToModify and SetObject.</summary>
        bool IsToModify { get; }

        /// <summary>Attaches the property to the object; one of the same type guid is replaced.</summary>
        void AddProperty(IObjectProperty property);
    }
}
