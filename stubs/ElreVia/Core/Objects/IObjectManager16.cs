// Stand-in for the host platform: one version of the ObjectManager interface.
namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectManager16 : IObjectManager15
    {

        bool ExistsProject(int nProjectHandle);

        /// <summary>Loads a project file that the engine does not show (no primary project).</summary>
        int LoadProject(System.IO.Stream stream, string stPath, string stTempFolder);

        void CloseProject(int nProjectHandle);

        /// <summary>The objects whose names from the project's top down are these.</summary>
        System.Guid[] GetAllObjects(int nProjectHandle, string[] path);

        IUndoManager GetUndoManager(int nProjectHandle);

        /// <summary>True while saving the project could lose a change that is still being made.</summary>
        bool IsSaveCritical(int nProjectHandle);
    }
}
