// Stand-in for the host platform: one version of the ObjectManager interface.
namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectManager8 : IObjectManager5
    {
        /// <summary>Ends a GetObjectToModify and announces the object as modified when the flag is set.</summary>
        void SetObject(IMetaObject metaObject, bool updateBackReferences);
    }
}
