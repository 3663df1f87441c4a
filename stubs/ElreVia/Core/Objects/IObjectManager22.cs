// Stand-in for the host platform: one version of the ObjectManager interface.
namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectManager22 : IObjectManager16
    {
        /// <summary>Raised before an object (and what is below it) is removed.</summary>
        event ObjectRemovingEventHandler ObjectRemoving2;

        /// <summary>The project's profile asks for the versions of the running plug-ins from now on.</summary>
        void ForceUpgradeStorageProfile(int nProjectHandle);

        /// <summary>Whether the project has finished loading (projects load at once here); bLoadSuccessful: it is there.</summary>
        bool IsLoadProjectFinished(int nProjectHandle, out bool bLoadSuccessful);

        /// <summary>Removes the object whatever its parent allows.</summary>
        void RemoveObjectWithoutParentCheck(int nProjectHandle, System.Guid objectGuid);
    }
}
