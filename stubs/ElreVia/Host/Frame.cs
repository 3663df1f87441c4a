// Stand-in for the host platform: the frame: shows each view in a window of its own (editors on the
// left, tool views on the right) and keeps the open views and the active one; the main window's status
// bar shows the operation that runs. The editors of an object close when it goes. Tool views are
// opened by their factory's type guid, once each. A view that asks for it is told when its window is
// shown or hidden.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}")]
    public class Frame : IFrame17, IViewFactoryManager
    {
        private readonly List<(IView View, Form Form, Guid Factory)> _open = new List<(IView, Form, Guid)>();

        private Form _form;

        private IView _activeView;

        /// <summary>The editors of an object close when it is removed, those of a project when it closes.</summary>
        public Frame()
        {
            SystemInstances.ObjectMgr.ObjectRemoved += (s, e) => CloseEditors(v => v.ProjectHandle == e.MetaObject.ProjectHandle && v.ObjectGuid == e.MetaObject.ObjectGuid);
            ((ObjectManager)SystemInstances.ObjectMgr).ProjectClosed += (s, e) => CloseEditors(v => v.ProjectHandle == e.ProjectHandle);
        }

        private void CloseEditors(Func<IEditorView, bool> predicate)
        {
            foreach (IEditorView view in OpenViews.OfType<IEditorView>().Where(predicate).ToList())
                Close(view);
        }

        /// <summary>The view the user works in; a change raises ActiveViewChanged.</summary>
        public IView ActiveView
        {
            get => _activeView;
            set
            {
                if (_activeView == value)
                    return;
                _activeView = value;
                ActiveViewChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The host's message service.</summary>
        public _3S.ElreVia.Core.IMessageService MessageService => _3S.ElreVia.Core.SystemInstances.Engine.MessageService;

        /// <summary>The main window itself, with its status bar; the views show in windows of their own.</summary>
        public Form Form
        {
            get
            {
                if (_form == null)
                {
                    _form = new Form { Text = "Machine Control Studio" };
                    _form.Controls.Add(StatusBar);
                }
                return _form;
            }
        }

        /// <summary>The main window's status bar: the status text, the progress of the operation that runs, and its Cancel
        /// (shown while one runs).</summary>
        public StatusStrip StatusBar { get; } = new StatusStrip { Items = { new ToolStripStatusLabel("Ready") { Spring = true, TextAlign = ContentAlignment.MiddleLeft },
            new ToolStripProgressBar(), new ToolStripStatusLabel("Cancel") { Visible = false } } };

        /// <summary>Shows the operation that runs (its text; a maximum above 0: its progress, and its Cancel); null: "Ready".</summary>
        public void ShowStatus(string stText, int nValue, int nMaximum)
        {
            var progress = (ToolStripProgressBar)StatusBar.Items[1];
            progress.Maximum = Math.Max(nMaximum, 1);
            progress.Value = Math.Min(Math.Max(nValue, 0), progress.Maximum);
            StatusBar.Items[2].Visible = nMaximum > 0;
            StatusBar.Items[0].Text = stText ?? "Ready";
        }

        public IViewFactoryManager ViewFactoryManager => this;

        /// <summary>The first editor factory of the plug-ins that accepts the object type, of the list as the plug-ins' selectors leave it.</summary>
        public Guid GetDefaultEditorViewFactory(Type objectType, Type[] embeddedObjectTypes)
        {
            var cache = ComponentManager.Singleton.PlugInCache;
            List<Guid> factories = cache.GetTypesFast(typeof(IEditorViewFactory).FullName)
                .Where(g => CreateLoadable(g) is IEditorViewFactory f && f.AcceptsObjectType(objectType, embeddedObjectTypes ?? Type.EmptyTypes)).ToList();
            foreach (Guid selector in cache.GetTypesFast(typeof(ICustomizedEditorViewFactorySelector).FullName))
                (CreateLoadable(selector) as ICustomizedEditorViewFactorySelector)?.EditEditorViewFactoryList(factories, objectType, embeddedObjectTypes ?? Type.EmptyTypes);
            return factories.FirstOrDefault();
        }

        /// <summary>A new component of the type; null (reported) for one whose code does not load here
        /// (a factory that sets up WPF: WPF is not in Mono), so the others are still found.</summary>
        public static object CreateLoadable(Guid typeGuid)
        {
            try
            {
                return ComponentManager.Singleton.CreateInstance(typeGuid);
            }
            catch (Exception e) when (e is TypeInitializationException || e.InnerException is TypeInitializationException || e is System.IO.FileNotFoundException || e is TypeLoadException)
            {
                Console.Error.WriteLine($"{typeGuid:B} does not load here: {(e.InnerException ?? e).Message}");
                return null;
            }
        }

        public IView OpenEditorView(IMetaObjectStub mos, Guid factoryGuid, string stInstanceData)
        {
            var factory = ComponentManager.Singleton.CreateInstance(factoryGuid) as IEditorViewFactory
                ?? throw new ArgumentException("No editor factory with type guid " + factoryGuid.ToString("B"));
            IEditorView view = factory.Create();
            view.SetObject(mos.ProjectHandle, mos.ObjectGuid);
            Show(view, factoryGuid, true);
            return view;
        }

        /// <summary>The icon of the object's factory-less type: the host stand-in keeps none.</summary>
        public Icon GetIconForObject(IMetaObjectStub mos, bool bOpen) => null;

        public IEnumerable<IView> OpenViews => _open.Select(o => o.View).ToList();

        public IEditorView[] GetEditorViews(IMetaObjectStub mos) =>
            OpenViews.OfType<IEditorView>().Where(v => v.ProjectHandle == mos.ProjectHandle && v.ObjectGuid == mos.ObjectGuid).ToArray();

        public IEditorView[] GetEditorViews() => OpenViews.OfType<IEditorView>().ToArray();

        public IEditorView EditorViewInFront => ActiveView as IEditorView ?? OpenViews.OfType<IEditorView>().LastOrDefault();

        public void CloseView(IView view) => Close(view);

        public event EventHandler ActiveViewChanged;

        public event ViewEventHandler ViewOpened;

        public event ViewEventHandler ViewClosed;

        public IView OpenView(Guid factoryGuid, string stInstanceData)
        {
            var open = _open.FirstOrDefault(o => o.Factory == factoryGuid && factoryGuid != Guid.Empty);
            if (open.View != null)
                return open.View;
            var factory = ComponentManager.Singleton.CreateInstance(factoryGuid) as IViewFactory
                ?? throw new ArgumentException("No view factory with type guid " + factoryGuid.ToString("B"));
            IView view = factory.Create();
            Show(view, factoryGuid, false);
            return view;
        }

        /// <summary>Shows a view in a window of its own; an activated view becomes the active view before it is shown.</summary>
        public Form Show(IView view, Guid factoryGuid, bool bActivate)
        {
            var opening = new ViewCancelEventArgs(view);
            ViewOpening?.Invoke(this, opening);
            if (opening.Cancel)
                return null;
            // Editors on the left, tool views stacked on the right.
            int tools = _open.Count(o => !(o.View is IEditorView));
            var form = view is IEditorView
                ? new Form { Text = view.Caption, StartPosition = FormStartPosition.Manual, Bounds = new System.Drawing.Rectangle(0, 0, 900, 700), ShowInTaskbar = false }
                : new Form { Text = view.Caption, StartPosition = FormStartPosition.Manual, Bounds = new System.Drawing.Rectangle(900, 350 * tools, 300, 350), ShowInTaskbar = false };
            view.Control.Dock = DockStyle.Fill;
            form.Controls.Add(view.Control);
            _open.Add((view, form, factoryGuid));
            if (bActivate)
                ActiveView = view;
            // An editor that opens reads its object.
            (view as IEditorView)?.Reload();
            if (view is INotifyOnVisibilityChanged notified)
                form.VisibleChanged += (s, e) => notified.OnVisibilityChanged(form.Visible);
            form.Show();
            Application.DoEvents();
            ViewOpened?.Invoke(this, new ViewEventArgs(view));
            return form;
        }

        public void Close(IView view)
        {
            var open = _open.FirstOrDefault(o => o.View == view);
            if (open.View == null)
                return;
            _open.Remove(open);
            if (ActiveView == view)
                ActiveView = null;
            ViewClosed?.Invoke(this, new ViewEventArgs(view));
            open.Form.Close();
            open.Form.Dispose();
        }

        /// <summary>An object was handed back: every editor of it but the one that changed it reads it anew.</summary>
        public void ObjectChanged(IMetaObjectStub meta, object editor)
        {
            foreach (IEditorView view in OpenViews.OfType<IEditorView>().ToList())
                if (view.ProjectHandle == meta.ProjectHandle && view.ObjectGuid == meta.ObjectGuid && view.Editor != editor)
                    view.Reload();
        }

        public Form GetForm(IView view) => _open.FirstOrDefault(o => o.View == view).Form;

        public bool ConsiderOccasionalViews { get; set; } = true;

        public event ViewCancelEventHandler ViewOpening;

        public IView[] GetViews() => OpenViews.ToArray();

        public IView[] GetViews(Guid factoryGuid) => _open.Where(o => o.Factory == factoryGuid).Select(o => o.View).ToArray();

        public ViewVisibility GetVisibility(IView view)
        {
            var form = GetForm(view);
            return form == null ? ViewVisibility.Closed : form.Visible ? ViewVisibility.Shown : ViewVisibility.Hidden;
        }

        public void DisplayContextMenu(Guid contextMenuGuid, Guid[] additionalCommands, Guid[] removedCommands, Control control, Point position)
        {
            var menu = new ContextMenuStrip();
            var cache = ComponentManager.Singleton.PlugInCache;
            foreach (Guid guid in cache.GetTypesFast(typeof(_3S.ElreVia.Core.Commands.ICommand).FullName).Concat(additionalCommands ?? new Guid[0]).Except(removedCommands ?? new Guid[0]).Distinct())
            {
                if (ComponentManager.Singleton.CreateInstance(guid) is _3S.ElreVia.Core.Commands.ICommand command && command.IsVisible(true))
                    menu.Items.Add(command.Name, null, (s, e) => ((ICommandManager2)SystemInstances.Engine.CommandManager).ExecuteStandardCommand(guid, true));
            }
            menu.Show(control, position);
        }

        /// <summary>The frame shows no progress of its own: lengthy operations run through the engine.</summary>
        public bool LengthyOperationIsActive => false;

        public void RaiseActiveViewChanged() => ActiveViewChanged?.Invoke(this, EventArgs.Empty);

        public void UpdateCaption(IView view)
        {
            Form form = GetForm(view);
            if (form != null)
                form.Text = view.Caption;
        }

        public void DisplayContextMenu(Guid contextMenuGuid, object context, ContextMenuFilterCallback filter, Control control, Point position)
        {
            var cache = ComponentManager.Singleton.PlugInCache;
            Guid[] removed = cache.GetTypesFast(typeof(_3S.ElreVia.Core.Commands.ICommand).FullName).Where(g => filter != null && !filter(g)).ToArray();
            DisplayContextMenu(contextMenuGuid, null, removed, control, position);
        }
    }
}
