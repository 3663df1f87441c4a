/*
 * Base of the interface editor's context-menu commands. Subclasses give a name and an action, and
 * optionally a CanExecute check, while this class finds the target editor by searching control
 * trees and skips read-only editors.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using _3S.ElreVia.Core.Commands;

    /// <summary>
    /// The interface editor's node commands (its context menu): each acts on the interface editor the user
    /// works in (in the active view, else in the active window, else in any open window).
    /// </summary>
    public abstract class HierarchicalPropertiesEditorCommandBase : IStandardCommand
    {
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public string[] BatchCommand => null;

        public Guid Category => Guid.Empty;

        public abstract string Name { get; }

        public string Description => Name;

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled
        {
            get
            {
                // The editor is searched for again on every query, walking the control trees each
                // time.
                HierarchicalPropertiesEditor editor = FindEditor();
                return editor != null && !editor.ReadOnly && CanExecute(editor);
            }
        }

        public bool IsVisible(bool bContextMenu) => FindEditor() != null;

        public string[] CreateBatchArguments() => new string[0];

        public void ExecuteBatch(string[] arguments)
        {
            HierarchicalPropertiesEditor editor = FindEditor();
            // The editor is found afresh at execution time and skipped if it is read-only.
            if (editor != null && !editor.ReadOnly)
                Execute(editor);
        }

        protected virtual bool CanExecute(HierarchicalPropertiesEditor editor) => true;

        protected abstract void Execute(HierarchicalPropertiesEditor editor);

        private static HierarchicalPropertiesEditor FindEditor()
        {
            Control view = APEnvironment.Engine.Frame?.ActiveView?.Control;
            // Frame and ActiveView may be null; Find then returns null and the search moves on to
            // the forms.
            return Find(view) ?? Find(Form.ActiveForm) ?? Application.OpenForms.Cast<Form>().Select(Find).FirstOrDefault(e => e != null);
        }

        private static HierarchicalPropertiesEditor Find(Control control)
        {
            if (control == null)
                return null;
            if (control is HierarchicalPropertiesEditor editor)
                return editor;
            // Searches depth-first over child controls in their collection order, so with two
            // editors in one window the first in that order wins.
            return control.Controls.Cast<Control>().Select(Find).FirstOrDefault(e => e != null);
        }
    }
}
