/*
 * Adds an expression to a trace watch list view, which HelperMethods.FindTargetTraceWatchListView
 * picks. The expression comes from the selected entry of an ordinary watch list or from the
 * selection in the editor in front. IsVisible decides whether the context-menu entry appears by
 * running the checks ExecuteBatch later repeats: GetSelection must give a selection, and there
 * must be a primary project, an existing object and an online editor with an instance path.
 * ExecuteBatch takes no arguments and fails without a frame form. In the editor path, each
 * selection item is added in turn, and the whole expression is added when there are no items or
 * one of them throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Engine;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.OnlineUI;
using _3S.ElreVia.WatchList;
using JetBrains.Annotations;

using FenveZa.Application.TraceWatchlist.Properties;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Application.TraceWatchlist.Commands
{
    [TypeGuid("{6C631AC3-2319-426A-AF0A-881ECFDBE1A7}")]
    public partial class AddTraceWatchCommand : IStandardCommand
    {
        public string[] BatchCommand
        {
            // A new two-part batch path is built on every read: the shared first component plus
            // this command's own second component.
            get { return new[] { Resources.AddEditTraceWatchCommand_Batch1, Resources.AddTraceWatchCommand_Batch2 }; }
        }

        public Guid Category
        {
            get { return FenveZa.MachineControlStudio.Common.Guids.CommandCategoryGuids.Elrevia.OnlineCommandCategory; }
        }

        public string Description
        {
            get { return Resources.AddAdvancedWatchCommandDescription; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Resources.AddAdvancedWatchCommandName; }
        }

        public Icon SmallIcon
        {
            // The bitmap resource is converted to an icon on every read of the property, and
            // LargeIcon reuses the same result.
            get { return Resources.AddTraceWatchSmall.ToIcon(); }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// Collects the trimmed text of every selected row, but only when the view's first
        /// TreeTableView has a ListView as its active control; blank rows are skipped. For example,
        /// rows "a" and " b " give ["a","b"] with multiItemSelection true. With no TreeTableView,
        /// the result is an empty list and false.
        /// </summary>
        private IEnumerable<string> GetViewSelectedItems(IEditorView view, out bool multiItemSelection)
        {
            var variableNames = new List<string>();

            var tableView = view.Control.GetControls<TreeTableView>().FirstOrDefault();
            if (tableView != null)
            {
                if (tableView.ActiveControl is ListView lv)
                {
                    foreach (var lvi in lv.SelectedItems)
                    {
                        if (lvi is ListViewItem item &&
                            !string.IsNullOrWhiteSpace(item.Text))
                        {
                            variableNames.Add(item.Text.Trim());
                        }
                    }
                }
            }

            multiItemSelection = variableNames.Count() > 1;
            return variableNames;
        }

        public void AddedToUI()
        {
        }

        /// <summary>
        /// Returns an empty argument list, because ExecuteBatch rejects any argument.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Arguments.
            #region argument checks
            // ReSharper disable RedundantIfElseBlock
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // The command takes exactly zero arguments, so any count reports a mismatch against 0.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            // Without a frame form there is no interactive UI to read a selection from, so batch
            // use fails here.
            if (SystemInstances.FrameForm == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            // ReSharper restore RedundantIfElseBlock
            #endregion

            var targetView = HelperMethods.FindTargetTraceWatchListView();
            // With no trace watch list to receive the expression, the command ends quietly.
            if (targetView == null)
            {
                return;
            }

            var activeView = SystemInstances.Engine.Frame.ActiveView;

            // Watch List
            if (activeView is IWatchListView4 && !(activeView is TraceWatchView))
            {
                // Only a plain watch list counts here; a TraceWatchView is excluded, so a trace
                // list never feeds itself. The multi-line flag is read but not used.
                var expression = ((IWatchListView4)SystemInstances.Engine.Frame.ActiveView).GetSelectedExpression(false, out var multiLines);
                HelperMethods.AddToWatch(expression, targetView);
            }

            // Inside of an Editor.
            else
            {
                // GetSelection supplies the expression, object GUID, compile context, offset and
                // item list; this method does not use the offset.
                GetSelection(out var expression, out var objectGuid, out var compileContext, out var offset, out var items);

                var currentProject = SystemInstances.Engine.Projects.PrimaryProject;
                // Each guard from here on ends the command without feedback when the project,
                // object, online state or selection is not usable.
                if (currentProject == null)
                {
                    return;
                }

                if (!SystemInstances.ObjectMgr.ExistsObject(currentProject.Handle, objectGuid))
                {
                    return;
                }

                var onlineObject = SystemInstances.Engine.Frame.EditorViewInFront as IHasOnlineMode;
                if (onlineObject == null)
                {
                    return;
                }
                var onlineState = onlineObject.OnlineState;
                // A null instance path means the editor has no online instance, so there is
                // nothing to watch.
                if (onlineState.InstancePath == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(expression) || objectGuid == Guid.Empty || compileContext == null)
                {
                    return;
                }

                bool useItems = items.Any();
                bool exceptionOccurred = false;
                if (useItems)
                {
                    // If one item throws, the items added before it stay in the list. For example,
                    // with items [a, b, c] where b fails, a is kept and then the full expression
                    // is added as well.
                    try
                    {
                        foreach (var item in items)
                        {
                            HelperMethods.AddToWatch(onlineState, compileContext, currentProject.Handle, objectGuid, item, targetView);
                        }
                    }
                    catch
                    {
                        exceptionOccurred = true;
                    }
                }
                if (!useItems || exceptionOccurred)
                {
                    // Runs when there are no separate items or any item failed, and adds the whole
                    // selected expression as one watch.
                    HelperMethods.AddToWatch(onlineState, compileContext, currentProject.Handle, objectGuid, expression, targetView);
                }
            }
        }

        /// <summary>
        /// Shown only in context menus of a running UI. Inside a plain watch list, the entry
        /// appears if that list has a selected expression. Inside an editor, it needs the same
        /// selection, project, object and online checks that ExecuteBatch uses.
        /// </summary>
        public bool IsVisible(bool contextMenu)
        {
            // If we are opening a toolbar - break.
            if (!contextMenu)
            {
                return false;
            }

            // If we are not running UI - break.
            if (CoreHelper.IsRunningNoUi())
            {
                return false;
            }

            // If we are inside a Watch List - break.
            if (SystemInstances.Engine.Frame.ActiveView is IWatchListView4 && !(SystemInstances.Engine.Frame.ActiveView is TraceWatchView))
            {
                var selectedExpression = ((IWatchListView4)SystemInstances.Engine.Frame.ActiveView).GetSelectedExpression(false, out var multiLines);
                // A non-empty selected expression in an ordinary watch list is enough; the editor
                // checks below are skipped.
                return !string.IsNullOrEmpty(selectedExpression);
            }

            // The Editor in front is not active at the time this ContextMenu is created.
            if (SystemInstances.Engine.Frame.EditorViewInFront == null ||
                !Equals(SystemInstances.Engine.Frame.ActiveView, SystemInstances.Engine.Frame.EditorViewInFront))
            {
                // The editor in front must also be the active view; otherwise the selection would
                // belong to some other window.
                return false;
            }

            // Any exception from reading the selection or looking up objects hides the menu entry
            // instead of escaping from the visibility check.
            try
            {
                GetSelection(out var expression, out var objectGuid, out var compileContext, out var offset, out var items);

                // No selection.
                if (string.IsNullOrEmpty(expression) || objectGuid == Guid.Empty || compileContext == null)
                {
                    return false;
                }

                // No project
                var currentProject = SystemInstances.Engine.Projects.PrimaryProject;
                if (currentProject == null)
                {
                    return false;
                }

                // Object not found.
                if (!SystemInstances.ObjectMgr.ExistsObject(currentProject.Handle, objectGuid))
                {
                    return false;
                }

                // Not online.
                var onlineObject = SystemInstances.Engine.Frame.EditorViewInFront as IHasOnlineMode;
                // The entry is visible only when the editor in front is online and has an instance
                // path.
                return onlineObject != null && onlineObject.OnlineState.InstancePath != null;
            }
            catch
            {
                return false;
            }
        }

        public void RemovedFromUI()
        {
        }
    }
}
