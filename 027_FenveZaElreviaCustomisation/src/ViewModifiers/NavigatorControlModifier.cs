/*
 * Customises the navigator control view: it hides the view's own tools, adds a search box and an
 * optional toolbar above the tree, and takes over keyboard handling in the tree. ModifyView calls
 * OnCustomizeView, which stores the view and its first pane, attaches handlers and subscribes to
 * engine and option events that OnDispose later removes. Text typed into the search box is
 * forwarded to a hidden text box inside a find dialog that is created by reflection and embedded
 * over the tree. Confirming a result selects the matching node and runs the view's perform action.
 * Most access to the view's internals goes through helpers that read, write and invoke members by
 * name, so those names are bound only at run time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LogicObject;
using _3S.ElreVia.NavigatorControl;

using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.Elrevia.Customisation;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Customisation.ViewModifiers
{
    /// <summary>
    /// One instance holds the controls of a single customised view: OnCustomizeView fills the
    /// fields below and OnDispose detaches handlers and sets them back to null.
    /// </summary>
    [TypeGuid("{D311A304-988D-49DB-A80B-DCA47618BD80}")]
    internal class NavigatorControlModifier : ViewModifierBase
    {
        private ToolStripButton _collapseAllToolStripButton;
        /// <summary>
        /// Cached assembly that contains the find dialog type, so the loaded assemblies are scanned
        /// only until the first successful lookup.
        /// </summary>
        private Assembly _currentAssembly;
        private ToolStripButton _expandAllToolStripButton;
        /// <summary>
        /// The view being customised; its Control hosts the search box, the toolbar and the
        /// embedded search form.
        /// </summary>
        private IView _internalView;
        private ToolStripButton _openToolStripButton;
        private ToolStripButton _propertiesToolStripButton;
        private SearchBox _searchBox;
        /// <summary>
        /// Embedded find dialog; it is disposed when closed and recreated on the next text change,
        /// so checks test both null and IsDisposed.
        /// </summary>
        private Form _searchForm;
        /// <summary>
        /// Hidden text box of the find dialog that receives the search box text.
        /// </summary>
        private TextBox _searchFormTextBox;
        /// <summary>
        /// Result tree of the find dialog, located by its type name in CreateSearchForm.
        /// </summary>
        private Control _searchFormTreeTableView;
        private ToolStripMenuItem _sortAscendingToolStripMenuItem;
        private ToolStripMenuItem _sortByNameToolStripMenuItem;
        private ToolStripMenuItem _sortByTypeToolStripMenuItem;
        private ToolStripMenuItem _sortDescendingToolStripMenuItem;
        private ToolStripDropDownButton _sortToolStripDropDownButton;
        private ToolStrip _toolStrip;
        /// <summary>
        /// Set while the track button is updated from the options, so its CheckedChanged handler
        /// does not write the same value back.
        /// </summary>
        private bool _trackActiveDocumentIgnoreEvent;
        private ToolStripButton _trackActiveDocumentToolStripButton;
        /// <summary>
        /// First pane of the view, typed only as Control, so its node members are reached by name.
        /// </summary>
        private Control _treeTableView;
        /// <summary>
        /// Set by Engine_Exiting; lets OnDispose ignore NullReferenceException during application
        /// shutdown.
        /// </summary>
        private bool _isExiting;

        #region PROPERTIES

        /// <summary>
        /// Each access re-reads the node collection by reflection and builds a new list, so
        /// repeated reads inside one handler each cost a lookup.
        /// </summary>
        private IList<object> SearchFormTreeTableViewNodes => GetNodes(_searchFormTreeTableView);
        private IList<object> SearchFormTreeTableViewSelectedNodes => GetNodes(_searchFormTreeTableView, true);
        private IList<object> TreeTableViewNodes => GetNodes(_treeTableView);
        private IList<object> TreeTableViewSelectedNodes => GetNodes(_treeTableView, true);
        /// <summary>
        /// Compared by reference with a selected node to detect that the selection is already at
        /// the top of the tree.
        /// </summary>
        private object TreeTableViewTopNode => _treeTableView.GetProperty<object>("TopNode");

        /// <summary>
        /// Only the navigator control view is listed as a view this modifier handles.
        /// </summary>
        public override List<Guid> SupportedViewGuids => new List<Guid> { ViewGuids.Elrevia.NavigatorControl };

        public override ViewModifyMode ViewModifyMode => ViewModifyMode.Modify;

        #endregion PROPERTIES

        #region EVENTHANDLERS

        private void _collapseAllToolStripButton_Click(object sender, EventArgs e)
        {
            _toolStrip.Focus();
            _internalView.Control.InvokeMethod("CollapseAll");
            // Collapse all also folds the top-level nodes, so the first of them is expanded again
            // to keep its children visible; an empty tree skips this step.
            if (TreeTableViewNodes.Any()) TreeTableViewNodes[0].InvokeMethod("Expand");
        }

        private void _expandAllToolStripButton_Click(object sender, EventArgs e)
        {
            _toolStrip.Focus();
            // Expands every node through the control's own method, invoked by name.
            _internalView.Control.InvokeMethod("ExpandAll");
        }

        private void _openToolStripButton_Click(object sender, EventArgs e)
        {
            _toolStrip.Focus();
            // Runs the same action as Enter in the tree, on the current selection.
            PerformAction();
        }

        private void _propertiesToolStripButton_Click(object sender, EventArgs e)
        {
            _toolStrip.Focus();
            ((ICommandManager2)SystemInstances.Engine.CommandManager).ExecuteStandardCommand(Guid.Parse("748e63e2-68e6-4364-b7dc-8c09a4891a15"), false); // StandardCommand.ObjectProperties
        }

        private void _searchBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Down arrow moves focus out of the search box: into the main tree when no search form
            // is open, or into the result tree of the open search form, and only when the target
            // has nodes.
            if (e.KeyCode == Keys.Down)
                if (_searchForm == null || _searchForm.IsDisposed)
                {
                    if (TreeTableViewNodes.Count > 0)
                    {
                        _treeTableView.Focus();
                        return;
                    }
                }
                else if (!_searchForm.IsDisposed)
                {
                    if (SearchFormTreeTableViewNodes.Count > 0) _searchFormTreeTableView.Focus();
                }
        }

        private void _searchBox_TextChanged(object sender, EventArgs e)
        {
            // A closed form is disposed, so each search after a close builds a new one; if the
            // dialog type cannot be found, _searchForm stays null and the text is not forwarded.
            if (_searchForm == null || _searchForm.IsDisposed) CreateSearchForm();
            if (_searchForm != null && _searchFormTextBox != null)
            {
                // The find dialog filters on its own text box, which is hidden, so the visible
                // search box feeds it.
                _searchFormTextBox.Text = _searchBox.Text;
                if (_searchBox.Text.Length > 0)
                {
                    _searchForm.Visible = true;
                    _searchForm.BringToFront();
                    // The toolbar is disabled while results cover the tree, because its buttons
                    // act on the hidden tree.
                    if (_toolStrip != null) _toolStrip.Enabled = false;
                }
                else
                {
                    _searchForm.Visible = false;
                    // Closing rather than only hiding raises FormClosed, whose handler detaches
                    // itself and disposes the form.
                    _searchForm.Close();
                    if (_toolStrip != null)
                    {
                        // These buttons are enabled again explicitly before the toolbar; the
                        // project-dependent state is set next by UpdateToolBarButtons on selection
                        // or project change.
                        _trackActiveDocumentToolStripButton.Enabled = true;
                        _collapseAllToolStripButton.Enabled = true;
                        _expandAllToolStripButton.Enabled = true;
                        _toolStrip.Enabled = true;
                    }
                }
            }
        }

        private void _searchForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Detached first, because the same handler is attached again to each newly created
            // form.
            _searchForm.FormClosed -= _searchForm_FormClosed;
            // Only an OK result selects anything; any other close just re-enables the toolbar and
            // disposes the form.
            if (_searchForm.DialogResult == DialogResult.OK)
                try
                {
                    // Read by name from the dialog, including non-public members, as the node the
                    // user picked.
                    var selectedSVNode = _searchForm.GetProperty<object>("SelectedObjectNode", true);
                    if (selectedSVNode != null)
                    {
                        Guid objectGuid = selectedSVNode.GetProperty<Guid>("ObjectGuid");
                        // The navigator control's private _model field maps the object GUID to its
                        // model node, whose SVNode is then made the control's selection.
                        var model = _internalView.Control.GetFieldInfo("_model", true);
                        if (model != null)
                        {
                            var pmNode = model.GetValue(_internalView.Control).InvokeMethod("GetPMNode", new object[] { objectGuid });
                            if (pmNode != null)
                            {
                                ISVNode svNode = pmNode.GetProperty<ISVNode>("SVNode");
                                if (svNode != null) _internalView.Control.SetProperty("SelectedSVNodes", new ISVNode[] { svNode });
                            }
                        }
                    }
                    // Runs even when no node could be mapped, so it then acts on whatever
                    // selection the control already had.
                    PerformAction();
                }
                finally
                {
                    // In the finally block so the search box leaves search mode even when the
                    // selection or perform action throws.
                    _searchBox.EndSearch(true);
                }
            _toolStrip.Enabled = true;
            _searchForm.Dispose();
        }

        private void _searchFormTreeTableView_KeyDown(object sender, KeyEventArgs e)
        {
            // Up or PageUp on the first result hands focus back to the search box, which is how
            // the user leaves the result list upwards.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Prior)
                if (SearchFormTreeTableViewSelectedNodes.Count == 1)
                    if (SearchFormTreeTableViewSelectedNodes[0].GetProperty<int>("Index") == 0)
                        _searchBox.Focus(true);
        }

        private void _searchFormTreeTableView_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter on a single result calls the dialog's own double-click handler by name, so it
            // behaves exactly like a double-click; Escape returns to the search box.
            if (e.KeyCode == Keys.Return && SearchFormTreeTableViewSelectedNodes.Count == 1)
                _searchForm.InvokeMethod("_resultView_DoubleClick", new object[] { sender, e }, true);
            else
            if (e.KeyCode == Keys.Escape) _searchBox.Focus(true);
        }

        private void _sortAscendingToolStripButton_Click(object sender, EventArgs e)
        {
            // Ascending and descending stay mutually exclusive, and clicking the already checked
            // item does nothing, so the view's sort handler runs only on a real change.
            if (!_sortAscendingToolStripMenuItem.Checked)
            {
                _sortAscendingToolStripMenuItem.Checked = true;
                _sortDescendingToolStripMenuItem.Checked = false;
                _internalView.InvokeMethod("OnSortAscending", new object[] { sender, e }, true);
            }
        }

        private void _sortDescendingToolStripButton_Click(object sender, EventArgs e)
        {
            if (!_sortDescendingToolStripMenuItem.Checked)
            {
                _sortAscendingToolStripMenuItem.Checked = false;
                _sortDescendingToolStripMenuItem.Checked = true;
                _internalView.InvokeMethod("OnSortDescending", new object[] { sender, e }, true);
            }
        }

        private void _sortByNameToolStripButton_Click(object sender, EventArgs e)
        {
            // Name and type sorting are kept mutually exclusive in the same way as the direction
            // items above.
            if (!_sortByNameToolStripMenuItem.Checked)
            {
                _sortByTypeToolStripMenuItem.Checked = false;
                _sortByNameToolStripMenuItem.Checked = true;
                _internalView.InvokeMethod("OnSortByName", new object[] { sender, e }, true);
            }
        }

        private void _sortByTypeToolStripButton_Click(object sender, EventArgs e)
        {
            if (!_sortByTypeToolStripMenuItem.Checked)
            {
                _sortByTypeToolStripMenuItem.Checked = true;
                _sortByNameToolStripMenuItem.Checked = false;
                _internalView.InvokeMethod("OnSortByType", new object[] { sender, e }, true);
            }
        }

        private void _sortToolStripDropDownButton_Click(object sender, EventArgs e)
        {
            _toolStrip.Focus();
        }

        private void _trackActiveDocumentToolStripButton_CheckedChanged(object sender, EventArgs e)
        {
            // Ignored when the change came from OptionsHelper_TrackActiveEditorUpdated, otherwise
            // the option would be written back while it is being reported.
            if (_trackActiveDocumentIgnoreEvent) return;
            _toolStrip.Focus();
            // Writes the shared option, which raises TrackActiveEditorUpdated for every modifier
            // instance, including this one.
            OptionsHelper.TrackActiveEditor = _trackActiveDocumentToolStripButton.Checked;
        }

        private void _treeTableView_KeyDown(object sender, KeyEventArgs e)
        {
            // Up or PageUp when the single selected node is the top node moves focus into the
            // search box instead of leaving the tree.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Prior)
                if (TreeTableViewSelectedNodes.Count == 1)
                    if (TreeTableViewSelectedNodes[0] == TreeTableViewTopNode)
                    {
                        _searchBox.Focus(true);
                        return;
                    }
            // Enter runs the perform action and stops here, skipping the letter search below.
            if (e.KeyCode == Keys.Return)
            {
                PerformAction();
                return;
            }
            string itemText = null;
            // A plain letter key jumps to the next node whose item text starts with that letter,
            // searching in tree order from the node after the selection and wrapping around.
            if (e.KeyValue >= (int)Keys.A && e.KeyValue <= (int)Keys.Z && !e.Control && !e.Alt && TreeTableViewSelectedNodes.Count == 1)
            {
                var node = GetNextNode(TreeTableViewSelectedNodes[0]);
                // The loop ends when a match is found or when the walk returns to the selected
                // node; for example, pressing M with "Main" selected and no other node starting
                // with M returns to "Main" and leaves the selection unchanged.
                while (node != TreeTableViewSelectedNodes[0])
                {
                    if (node.TryGetNestedValue<string>("Item.Text", out itemText))
                        if (itemText.ToUpperInvariant().StartsWith(e.KeyCode.ToString().ToUpperInvariant())) break;
                    node = GetNextNode(node);
                }
                if (node != TreeTableViewSelectedNodes[0])
                {
                    TreeTableViewSelectedNodes[0].SetProperty("Selected", false);
                    node.SetProperty("Selected", true);
                    // Moves the keyboard focus to the new node; the arguments are passed as given
                    // to the node's Focus method, invoked by name.
                    node.InvokeMethod("Focus", new object[] { 0, true }, false, false, true);
                }
                // Marked handled even when no match was found, so the letter never reaches the
                // tree's own handling.
                e.Handled = true;
            }
        }

        private void _treeTableView_SelectionChanged(object sender, EventArgs e)
        {
            // Open and properties depend on the project's selection, so they are refreshed on each
            // selection change.
            UpdateToolBarButtons();
        }

        private void OptionsHelper_TrackActiveEditorUpdated(object sender, EventArgs e)
        {
            _trackActiveDocumentIgnoreEvent = true;
            // Keeps the button in step with the option when another instance or code changes it.
            _trackActiveDocumentToolStripButton.Checked = OptionsHelper.TrackActiveEditor;
            _trackActiveDocumentIgnoreEvent = false;
        }

        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Switching or closing the primary project changes which buttons can be used.
            UpdateToolBarButtons();
        }

        #endregion EVENTHANDLERS

        #region METHODS

        private void CreateSearchForm()
        {
            // Searches all loaded assemblies for the find dialog by full name, ignoring case and
            // without throwing when absent.
            if (_currentAssembly is null)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly.GetType("_3S.ElreVia.NavigatorControl.FindObjectDialog", false, true) != null)
                    {
                        _currentAssembly = assembly;
                        break;
                    }
                }
            }
            if (_currentAssembly is null)
            {
                // Without the dialog type no search form exists, and _searchBox_TextChanged then
                // skips forwarding the text.
                return;
            }

            _searchForm = Activator.CreateInstance(_currentAssembly.GetType("_3S.ElreVia.NavigatorControl.FindObjectDialog", false, true)) as Form;
            if (_searchForm == null) return;
            // The dialog is initialised with the same model object the navigator control holds, so
            // both see the same nodes.
            var fieldHandle = _internalView.Control.GetFieldInfo("_model", true);
            if (fieldHandle == null) return;
            _searchForm.InvokeMethod("Initialize", new object[] { fieldHandle.GetValue(_internalView.Control), '\0' }, true);
            // A form must not be top-level to be added as a child control; it is also made
            // borderless and docked to fill the view.
            _searchForm.TopLevel = false;
            _searchForm.FormBorderStyle = FormBorderStyle.None;
            _searchForm.Dock = DockStyle.Fill;
            _searchForm.Visible = true;
            _searchForm.MinimumSize = System.Drawing.Size.Empty;
            _searchForm.FormClosed += _searchForm_FormClosed;
            // The form is left hidden; the text change handler shows it once the search text is
            // non-empty.
            _searchForm.Visible = false;
            // Of the dialog's own controls, the text box is kept but hidden, the result tree fills
            // the form and gets the key handlers, and every other control is hidden.
            foreach (Control control in _searchForm.Controls)
                if (control is TextBox)
                {
                    _searchFormTextBox = control as TextBox;
                    control.Visible = false;
                }
                else if (control.GetType().FullName == "_3S.ElreVia.Controls.Controls.TreeTableView")
                {
                    _searchFormTreeTableView = control;
                    _searchFormTreeTableView.Dock = DockStyle.Fill;
                    _searchFormTreeTableView.KeyDown += _searchFormTreeTableView_KeyDown;
                    _searchFormTreeTableView.KeyUp += _searchFormTreeTableView_KeyUp;
                }
                else
                {
                    control.Visible = false;
                }
            // Added to the view control so the results appear inside the navigator rather than as
            // a separate window.
            _internalView.Control.Controls.Add(_searchForm);
        }

        /// <summary>
        /// Returns the next node in depth-first order: the first child if there is one, otherwise
        /// the next sibling, otherwise the next sibling of the nearest ancestor that has one.
        /// </summary>
        private object GetNextNode(object node)
        {
            if (GetNodes(node).Any()) // Has child nodes
                return GetNodes(node).First();
            // For example, a childless node at index 1 among 3 siblings returns the sibling at
            // index 2; at index 2 the walk climbs to the ancestors.
            if (GetNodeIndex(node) < GetNodes(GetNodeParent(node)).Count - 1) // Has next sibling
                return GetNodes(GetNodeParent(node))[GetNodeIndex(node) + 1];
            var parent = node;
            while (true)
            {
                var grandParent = GetNodeParent(parent);
                // Once the walk reaches an ancestor that has no parent of its own, it wraps to the
                // first top-level node, which lets the letter search in _treeTableView_KeyDown
                // cycle.
                if (GetNodeParent(grandParent) == null) return TreeTableViewNodes[0]; // At top
                if (GetNodeIndex(grandParent) < GetNodes(GetNodeParent(grandParent)).Count - 1) // Has next sibling
                    return GetNodes(GetNodeParent(grandParent))[GetNodeIndex(grandParent) + 1];
                parent = grandParent;
            }
        }

        private int GetNodeIndex(object parentObject) => parentObject.GetProperty<int>("Index");

        private object GetNodeParent(object parentObject) => parentObject.GetProperty<object>("Parent");

        /// <summary>
        /// Reads either "Nodes" or "SelectedNodes" by name and copies the enumeration into a list,
        /// so the result is a snapshot and can be indexed.
        /// </summary>
        private IList<object> GetNodes(object parentObject, bool selectedNodes = false) =>
            ((IEnumerable<object>)parentObject.GetProperty<object>(selectedNodes ? "SelectedNodes" : "Nodes")).ToList();

        /// <summary>
        /// Uses the OEM view appearance delegate when the engine provides one, so the caption
        /// matches what the frame shows; otherwise the view's own caption.
        /// </summary>
        public string GetViewCaption(IView view)
        {
            try
            {
                if (SystemInstances.Engine is IEngine10 engine &&
                    engine.OEMCustomization.HasValue("Frame", "ViewAppearance"))
                {
                    var viewAppearanceDelegate =
                        engine.OEMCustomization.GetValue("Frame", "ViewAppearance") as ViewAppearanceDelegate;
                    if (viewAppearanceDelegate != null)
                    {
                        // Only the first out value, the caption text, is used; the others are
                        // discarded.
                        viewAppearanceDelegate(view, out var text, out _, out _, out _);
                        return text;
                    }
                }
            }
            catch
            {
                //as we are in optional customization code just continue in case of an exception
            }

            // Reached when no delegate is configured, it is of another type, or any step above
            // threw.
            return view.Caption;
        }

        private void PerformAction()
        {
            try
            {
                // Invokes the control's own perform action by name; a
                // SilentOperationCancelledException is a silent cancel and is swallowed, while any
                // other exception is shown as an error message.
                _internalView.Control.InvokeMethod("OnPerformAction", new object[] { EventArgs.Empty }, true, false, true);
            }
            catch (SilentOperationCancelledException)
            { }
            catch (Exception e)
            {
                SystemInstances.Engine.MessageService.Error(e.Message);
            }
        }

        /// <summary>
        /// Without a toolbar nothing is updated, since all these fields are created together with
        /// it.
        /// </summary>
        private void UpdateToolBarButtons()
        {
            if (_toolStrip != null)
            {
                var project = SystemInstances.Engine.Projects.PrimaryProject;
                // Every button needs a primary project; open and properties also need at least one
                // selected node.
                _sortToolStripDropDownButton.Enabled = project != null;
                _sortAscendingToolStripMenuItem.Enabled = project != null;
                _sortDescendingToolStripMenuItem.Enabled = project != null;
                _sortByTypeToolStripMenuItem.Enabled = project != null;
                _sortByNameToolStripMenuItem.Enabled = project != null;
                _trackActiveDocumentToolStripButton.Enabled = project != null;
                _collapseAllToolStripButton.Enabled = project != null;
                _expandAllToolStripButton.Enabled = project != null;
                _openToolStripButton.Enabled = project != null && project.SelectedSVNodes != null && project.SelectedSVNodes.Length > 0;
                _propertiesToolStripButton.Enabled = project != null && project.SelectedSVNodes != null && project.SelectedSVNodes.Length > 0;
                // The search box is hidden without a primary project, as there is nothing to
                // search.
                _searchBox.Visible = project != null;
            }
        }

        protected void OnCustomizeView(IView view, bool showToolbar)
        {
            // Same as the three-argument overload with an empty search hint, giving a default text
            // of "Search ".
            OnCustomizeView(view, showToolbar, string.Empty);
        }

        protected void OnCustomizeView(IView view, bool showToolbar, string searchString)
        {
            _internalView = view;
            // The first pane is taken as the tree table view; a missing pane stops the
            // customisation with an ArgumentException.
            _treeTableView = _internalView.Panes[0];
            if (_treeTableView == null) throw new ArgumentException("treetableview");

            // Customise tree appearance
            _treeTableView.SetProperty("BorderStyle", BorderStyle.None);
            _treeTableView.SetProperty("ShowRootLines", false);

            // Get event handlers
            var eventSelectionChanged = GetType().GetMethod("_treeTableView_SelectionChanged", BindingFlags.Instance|BindingFlags.NonPublic);
            // SelectionChanged is not reachable through the Control type, so the handler is found
            // by name and attached through reflection.
            _treeTableView.AddEventHandler(this, "SelectionChanged", eventSelectionChanged);
            // Handlers registered under "EventKeyDown" are removed before the own KeyDown handler
            // is attached, so the key handling below replaces them.
            _treeTableView.RemoveEventHandlers("EventKeyDown");

            // Add event handlers
            _treeTableView.KeyDown += _treeTableView_KeyDown;
            // The drag guard applies only when the tree's parent is named "Devices"; OnDispose
            // checks the same name to detach it.
            if (_treeTableView.Parent.Name == "Devices")
            {
                _treeTableView.QueryContinueDrag += _treeTableView_QueryContinueDrag;
            }

            // Disable fields
            _internalView.Control.SetProperty("ShowTools", false);

            // Create search field
            _searchBox = new SearchBox
            {
                DefaultText = "Search " + searchString,
                Dock = DockStyle.Top,
                EscapeControl = _treeTableView,
                Height = 21
            };
            // The default text joins "Search " with the view caption, for example "Search Devices"
            // for a view captioned Devices.
            _searchBox.KeyDown += _searchBox_KeyDown;
            _searchBox.TextChanged += _searchBox_TextChanged;
            _internalView.Control.Controls.Add(_searchBox);
            // Docked controls at the back of the z-order are laid out first; the toolbar is sent
            // to the back after this, so it ends up above the search box, with the tree below
            // both.
            _searchBox.SendToBack();

            if (showToolbar)
            {
                // Create toolbar
                _toolStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
                _internalView.Control.Controls.Add(_toolStrip);
                _sortToolStripDropDownButton = new ToolStripDropDownButton();
                _sortAscendingToolStripMenuItem = new ToolStripMenuItem();
                _sortDescendingToolStripMenuItem = new ToolStripMenuItem();
                _sortByTypeToolStripMenuItem = new ToolStripMenuItem();
                _sortByNameToolStripMenuItem = new ToolStripMenuItem();
                _trackActiveDocumentToolStripButton = new ToolStripButton();
                _collapseAllToolStripButton = new ToolStripButton();
                _expandAllToolStripButton = new ToolStripButton();
                _openToolStripButton = new ToolStripButton();
                _propertiesToolStripButton = new ToolStripButton();
                _sortToolStripDropDownButton.Image = Properties.Resources.sortascending_275;
                _sortToolStripDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
                _sortToolStripDropDownButton.DropDownItems.AddRange(new ToolStripItem[]
                {
                    _sortAscendingToolStripMenuItem,
                    _sortDescendingToolStripMenuItem,
                    new ToolStripSeparator(),
                    _sortByTypeToolStripMenuItem,
                    _sortByNameToolStripMenuItem
                });
                _sortToolStripDropDownButton.Click += _sortToolStripDropDownButton_Click;

                _sortAscendingToolStripMenuItem.Image = Properties.Resources.sortascending_275;
                // Both direction items start from the control's SortAscending value, one checked
                // and the other not; the sort-by items do the same with SortByType.
                _sortAscendingToolStripMenuItem.Checked = _internalView.Control.GetProperty<bool>("SortAscending");
                _sortAscendingToolStripMenuItem.Click += _sortAscendingToolStripButton_Click;
                _sortAscendingToolStripMenuItem.Text = "Sort ascending";

                _sortDescendingToolStripMenuItem.Image = Properties.Resources.sortdescending_276;
                _sortDescendingToolStripMenuItem.Checked = !_internalView.Control.GetProperty<bool>("SortAscending");
                _sortDescendingToolStripMenuItem.Click += _sortDescendingToolStripButton_Click;
                _sortDescendingToolStripMenuItem.Text = "Sort descending";

                _sortByTypeToolStripMenuItem.Image = Properties.Resources.sortbytype_5543;
                _sortByTypeToolStripMenuItem.Checked = _internalView.Control.GetProperty<bool>("SortByType");
                _sortByTypeToolStripMenuItem.Click += _sortByTypeToolStripButton_Click;
                _sortByTypeToolStripMenuItem.Text = "Sort by type";

                _sortByNameToolStripMenuItem.Checked = !_internalView.Control.GetProperty<bool>("SortByType");
                _sortByNameToolStripMenuItem.Click += _sortByNameToolStripButton_Click;
                _sortByNameToolStripMenuItem.Text = "Sort by name";

                _trackActiveDocumentToolStripButton.Image = Properties.Resources.arrow_sync_16xlg;
                _trackActiveDocumentToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
                _trackActiveDocumentToolStripButton.Checked = OptionsHelper.TrackActiveEditor;
                // CheckOnClick toggles the button itself; the CheckedChanged handler then stores
                // the new value in the option.
                _trackActiveDocumentToolStripButton.CheckOnClick = true;
                _trackActiveDocumentToolStripButton.CheckedChanged += _trackActiveDocumentToolStripButton_CheckedChanged;

                _collapseAllToolStripButton.Image = Properties.Resources.collapseall;
                _collapseAllToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
                _collapseAllToolStripButton.Click += _collapseAllToolStripButton_Click;

                _expandAllToolStripButton.Image = Properties.Resources.expandall;
                _expandAllToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
                _expandAllToolStripButton.Click += _expandAllToolStripButton_Click;

                _openToolStripButton.Image = Properties.Resources.arrow_open_16xlg;
                _openToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
                _openToolStripButton.Click += _openToolStripButton_Click;

                _propertiesToolStripButton.Image = Properties.Resources.properties_16xlg;
                _propertiesToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
                _propertiesToolStripButton.Click += _propertiesToolStripButton_Click;

                _toolStrip.Items.AddRange(new ToolStripItem[]
                {
                    _sortToolStripDropDownButton,
                    new ToolStripSeparator(),
                    _trackActiveDocumentToolStripButton,
                    _collapseAllToolStripButton,
                    _expandAllToolStripButton,
                    new ToolStripSeparator(),
                    _openToolStripButton,
                    _propertiesToolStripButton
                });

                _toolStrip.SendToBack();
                // Sets the initial enabled state, before any selection or project change event
                // arrives.
                UpdateToolBarButtons();
            }

            // Add static event handlers
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;
            OptionsHelper.TrackActiveEditorUpdated += OptionsHelper_TrackActiveEditorUpdated;
            SystemInstances.Engine.Exiting += Engine_Exiting;
        }

        /// <summary>
        /// Marks shutdown so OnDispose can tolerate a NullReferenceException while the engine is
        /// going away.
        /// </summary>
        private void Engine_Exiting()
        {
            _isExiting = true;
        }

        private void _treeTableView_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // The drag is only checked when the tree sits directly inside a navigator control.
            if (!((sender as Control)?.Parent is INavigatorControl originalSender)) return;

            // Cancels the drag when any selected node holds a device object for whose GUID
            // FindObjectAbove of a device object returns null.
            if (originalSender.SelectedSVNodes.Any(n => n.GetObjectToRead()?.Object is IDeviceObject && n.ObjectGuid.FindObjectAbove<IDeviceObject>() is null)) e.Action = DragAction.Cancel;
        }

        protected override void OnDispose(bool disposing)
        {
            //Unhook Static Events
            SystemInstances.Engine.Projects.PrimaryProjectSwitched -= Projects_PrimaryProjectSwitched;
            OptionsHelper.TrackActiveEditorUpdated -= OptionsHelper_TrackActiveEditorUpdated;

            //Dispose
            try
            {
                // The toolbar items exist only when the toolbar was created, so they are cleaned
                // up under the same check.
                if (_toolStrip != null)
                {
                    _sortToolStripDropDownButton.Dispose();
                    _sortToolStripDropDownButton.Click -= _sortToolStripDropDownButton_Click;
                    _sortToolStripDropDownButton = null;
                    _sortAscendingToolStripMenuItem.Dispose();
                    _sortAscendingToolStripMenuItem.Click -= _sortAscendingToolStripButton_Click;
                    _sortAscendingToolStripMenuItem = null;
                    _sortDescendingToolStripMenuItem.Dispose();
                    _sortDescendingToolStripMenuItem.Click -= _sortDescendingToolStripButton_Click;
                    _sortDescendingToolStripMenuItem = null;
                    _sortByTypeToolStripMenuItem.Dispose();
                    _sortByTypeToolStripMenuItem.Click -= _sortByTypeToolStripButton_Click;
                    _sortByTypeToolStripMenuItem = null;
                    _sortByNameToolStripMenuItem.Dispose();
                    _sortByNameToolStripMenuItem.Click -= _sortByNameToolStripButton_Click;
                    _sortByNameToolStripMenuItem = null;
                    _trackActiveDocumentToolStripButton.Dispose();
                    _trackActiveDocumentToolStripButton.CheckedChanged -= _trackActiveDocumentToolStripButton_CheckedChanged;
                    _trackActiveDocumentToolStripButton = null;
                    _collapseAllToolStripButton.Dispose();
                    _collapseAllToolStripButton.Click -= _collapseAllToolStripButton_Click;
                    _collapseAllToolStripButton = null;
                    _expandAllToolStripButton.Dispose();
                    _expandAllToolStripButton.Click -= _expandAllToolStripButton_Click;
                    _expandAllToolStripButton = null;
                    _openToolStripButton.Dispose();
                    _openToolStripButton.Click -= _openToolStripButton_Click;
                    _openToolStripButton = null;
                    _propertiesToolStripButton.Dispose();
                    _propertiesToolStripButton.Click -= _propertiesToolStripButton_Click;
                    _propertiesToolStripButton = null;
                    _toolStrip.Dispose();
                    _toolStrip = null;
                }
                if (_searchBox != null)
                {
                    _searchBox.KeyDown -= _searchBox_KeyDown;
                    _searchBox.TextChanged -= _searchBox_TextChanged;
                    _searchBox.Dispose();
                    _searchBox = null;
                }
                if (_treeTableView != null)
                {
                    _treeTableView.KeyDown -= _treeTableView_KeyDown;
                    // Mirrors the check in OnCustomizeView, so the drag handler is removed only
                    // where it was added.
                    if (_treeTableView.Parent.Name == "Devices")
                    {
                        _treeTableView.QueryContinueDrag -= _treeTableView_QueryContinueDrag;
                    }
                    _treeTableView = null;
                }
                if (_internalView != null)
                {
                    // Clearing removes every child control of the view control, including the
                    // search box, toolbar and search form added here.
                    if(_internalView.Control != null)
                        _internalView.Control.Controls.Clear();
                    _internalView = null;
                }
            }
            catch (NullReferenceException)
            {
                // During shutdown a NullReferenceException from this cleanup is swallowed; at any
                // other time it propagates.
                if (!_isExiting)
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Always detached, even when cleanup throws, so the engine keeps no reference to
                // this instance through Exiting.
                SystemInstances.Engine.Exiting -= Engine_Exiting;
            }
        }

        public override void ModifyView(IView view)
        {
            // Entry point for each view: the toolbar is always shown and the view caption becomes
            // the search box hint.
            OnCustomizeView(view, true, GetViewCaption(view));
        }

        #endregion METHODS
    }
}
