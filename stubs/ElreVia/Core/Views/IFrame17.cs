// Stand-in for the host platform: one version of the Frame interface.
namespace _3S.ElreVia.Core.Views
{
    public interface IFrame17 : IFrame15
    {
        /// <summary>Whether the views that are opened now and then count among the frame's views.</summary>
        bool ConsiderOccasionalViews { get; set; }

        /// <summary>Raised before a view is shown; a handler may cancel it.</summary>
        event ViewCancelEventHandler ViewOpening;

        /// <summary>The open views.</summary>

        /// <summary>The open editor views, of every object.</summary>
        IEditorView[] GetEditorViews();
    }
}
