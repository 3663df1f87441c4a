// Stand-in for the host platform: the open editors.

namespace _3S.ElreVia.Core.Views
{
    public interface IEditorManager
    {
        /// <summary>Stores what the open editors hold into their objects.</summary>
        void SaveAllEditors(bool bSilent);

        _3S.ElreVia.Core.Objects.IEditor[] GetEditors();
    }
}
