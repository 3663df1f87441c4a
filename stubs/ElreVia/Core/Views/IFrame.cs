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

        /// <summary>The editor view in front (null: none).</summary>
        IEditorView EditorViewInFront { get; }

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
    }
}
