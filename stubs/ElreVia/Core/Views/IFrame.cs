// Stand-in for the host platform: the main window: its views and its form.
using System;
using System.Drawing;
using _3S.ElreVia.Core.Objects;
using System.Windows.Forms;

namespace _3S.ElreVia.Core.Views
{
    public interface IFrame
    {
        IView ActiveView { get; set; }

        IViewFactoryManager ViewFactoryManager { get; }

        IView OpenView(Guid factoryGuid, string stInstanceData);

        IView OpenEditorView(IMetaObjectStub mos, Guid factoryGuid, string stInstanceData);

        /// <summary>The open editor views of the object.</summary>
        IEditorView[] GetEditorViews(IMetaObjectStub mos);

        void CloseView(IView view);

        Icon GetIconForObject(IMetaObjectStub mos, bool bOpen);

        event ViewEventHandler ViewOpened;

        event ViewEventHandler ViewClosed;
        Form Form { get; }

        /// <summary>The message service of the main window.</summary>
        IMessageService MessageService { get; }

        /// <summary>The open views that the factory of the guid created.</summary>
        IView[] GetViews(Guid factoryGuid);

        /// <summary>Every open view.</summary>
        IView[] GetViews();

        /// <summary>The editor view in front: the active view if it is one, else the editor view opened last.</summary>
        IEditorView EditorViewInFront { get; }

        /// <summary>Shows the context menu (its commands that are visible in a context menu) at the position in the control.</summary>
        void DisplayContextMenu(Guid contextMenuGuid, Guid[] additionalCommands, Guid[] removedCommands, Control control, Point position);

        /// <summary>The open editor views.</summary>
        IEditorView[] GetEditorViews();

        /// <summary>Shows the view's caption anew (its object was renamed or replaced).</summary>
        void UpdateCaption(IView view);

        /// <summary>The context menu of the commands that the filter lets through (the context is not used by the stand-in).</summary>
        void DisplayContextMenu(Guid contextMenuGuid, object context, ContextMenuFilterCallback filter, Control control, Point position);
    }
}
