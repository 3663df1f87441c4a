/*
 * Provides a tree-table editor for a hierarchical property configuration. It rebuilds a view model
 * from the configuration supplied by a provider, and turns the model's add, modify, remove and
 * add-below notifications into undoable actions. It then re-raises those changes as public events
 * for the host. Edit commands (delete, cut, copy, paste, undo, redo, select all) and moving nodes
 * all run through the host's undo manager, mostly grouped as compound actions. A set of default
 * frame properties is kept apart from user entries: these nodes are added automatically, cannot be
 * selected by select-all, deleted or copied, and are removed again once nothing else is left at
 * root level. Call Initialize before anything else; a reload requested while the control is hidden
 * is deferred until it becomes visible.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using _3S.ElreVia.Controls.Controls;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Views;
    using _3S.ElreVia.UndoManager;
    using _3S.ElreVia.Utilities;
    using _3S.ElreVia.VisualObject;
    using ICloneable = System.ICloneable;

    /// <summary>
    /// User control that binds a TreeTableView to a HierachicalPropertiesEditorModel and keeps the
    /// configuration, the undo history and the host informed of every change made through the tree.
    /// </summary>
    [TypeGuid("{A15A6199-3510-4354-82E1-B76AAE587FFD}")]
    public class HierarchicalPropertiesEditor : UserControl, IHierarchicalPropertiesEditor
    {

        #region static

        /// <summary>
        /// Names of the default frame properties, compared against StandardPropertyNode.Text or the
        /// entry's DataEntry.Name; nodes whose name is in this list are skipped by select-all,
        /// delete and copy, and are added in bulk when the configuration is empty.
        /// </summary>
        public List<string> DefaultFrameProperties { get; set; } = new List<string>();

        #endregion

        #region events

        /// <summary>
        /// Notifies about a modification in the Hierarchical Model
        /// </summary>
        public event EventHandler<HierarchicalPropertiesNodeModifiedEventArgs> NodeModified;

        /// <summary>
        /// Notifies about an added node in the Hierarchical Model
        /// </summary>
        public event EventHandler<HierarchicalPropertiesNodeAddedEventArgs> NodeAdded;

        /// <summary>
        /// Notifies about an removed node in the Hierarchical Model
        /// </summary>
        public event EventHandler<HierarchicalPropertiesNodeRemovedEventArgs> NodeRemoved;

        #endregion

        #region Members

        /// <summary>
        /// Source of the configuration; GetConfiguration asks it for a readable or a modifiable
        /// instance, and a null result for modification is treated as read-only.
        /// </summary>
        private IHierarchicalPropertiesProvider _configProvider;
        /// <summary>
        /// Host that supplies the undo manager and may optionally support node-state storage or a
        /// base editor, which is checked with type tests throughout.
        /// </summary>
        private IHierarchicalPropertiesEditorHost _hierarchicalPropertiesEditorHost;
        /// <summary>
        /// Identifies the host's base editor object, so a deferred reload can first check that the
        /// object still exists in the project.
        /// </summary>
        private ObjectEntry _baseEditorObject;

        /// <summary>
        /// Shared with the host; every edit goes through PerformUndoAction, and DoReload clears it
        /// because the model is rebuilt.
        /// </summary>
        private IUndoManager _undoMgr;
        /// <summary>
        /// Replaced on every DoReload; its events are detached before replacement so only the
        /// current model reaches the handlers.
        /// </summary>
        private HierachicalPropertiesEditorModel _model;
        private bool _readOnly;
        /// <summary>
        /// Set when Reload is called while the control is hidden or has no handle; OnVisibleChanged
        /// consumes it.
        /// </summary>
        private bool _bReloadOnShown;

        /// <summary>
        /// Guards against saving widths that UpdateColumns sets itself, because each programmatic
        /// width change raises ColumnWidthChanged.
        /// </summary>
        private bool _bInUpdateColumnWidths;

        private IContainer components;
        private TreeTableView _ttv;
        private ErrorProvider _errorProvider;

        #endregion

        #region Constructor

        public HierarchicalPropertiesEditor()
        {
            this.InitializeComponent();
        }

        #endregion

        #region IHierarchicalPropertiesEditor Implementation

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Setting this passes the value on to the current model; DoReload recomputes it from the
        /// project, so a value set before a reload is replaced.
        /// </summary>
        public bool ReadOnly
        {
            get { return this._readOnly; }
            set 
            {
                this._readOnly = value;
                if (this._model != null)
                {
                    this._model.ReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Count of standard frame properties for the current mode, filled by
        /// LoadStandardFrameProperties alongside DefaultFrameProperties.
        /// </summary>
        public int StandardFramePropertyCount { get; set; }

        /// <summary>
        /// Needs both the provider and the model, so it runs after the model is created in
        /// DoReload; otherwise both values are reset to empty and zero.
        /// </summary>
        private void LoadStandardFrameProperties()
        {
            if (_configProvider == null || _model == null)
            {
                DefaultFrameProperties = new List<string>();
                StandardFramePropertyCount = 0;
                return;
            }

            // The two lookups differ only in their first flag, so the name list and the count can
            // describe different sets.
            DefaultFrameProperties = HierarchicalStandardPropertiesUtils.GetStandardFrameProperties(false, false, _model.EditorMode);
            StandardFramePropertyCount = HierarchicalStandardPropertiesUtils.GetStandardFrameProperties(true, false, _model.EditorMode).Count; 
        }

        /// <summary>
        /// Carries out a reload deferred by Reload once the control becomes visible. If the base
        /// editor object was closed in the meantime, the flag stays set and nothing is loaded.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Reload only when a reload was pending and the control is now visible; hiding the
            // control never triggers it.
            bool bReload = this._bReloadOnShown && this.Visible;
            if (bReload && this._hierarchicalPropertiesEditorHost != null && this._baseEditorObject != null)
            {
                // check whether the basic editor object still exists (it might happen that it has been closed in the meantime)
                bReload = APEnvironment.ObjectMgr.ExistsObject(this._baseEditorObject.ProjectHandle, this._baseEditorObject.ObjectGuid);
            }

            if (bReload)
            {
                // Same order as in Reload: rebuild the model, size the columns, then expand the
                // stored nodes, which only exist after the rebuild.
                this.DoReload();
                this.UpdateColumns(true);
                this.RestoreNodeStates();
                this._bReloadOnShown = false;
            }
        }

        /// <summary>
        /// Expands the nodes whose ids the host stored, when the host supports node states. The
        /// returned list is cleared and refilled in place with only the ids that were found and
        /// expanded, so ids of nodes that no longer exist drop out of it.
        /// </summary>
        private void RestoreNodeStates()
        {
            var editor = this._hierarchicalPropertiesEditorHost as IHierarchicalEditorHostSupportsNodeState;
            if (editor != null)
            {
                List<long> lNodeIDs = editor.GetStoredHierarcicalNodeStates();
                // The ids are copied first because the list itself is cleared and rebuilt inside
                // the loop.
                long[] rgNodeIDs = lNodeIDs.ToArray();
                lNodeIDs.Clear();

                foreach (long lNodeID in rgNodeIDs)
                {
                    // FindNodeById may return null for an id that no longer exists; GetViewNode is
                    // then expected to give null, which the check below skips.
                    TreeTableViewNode node = this._ttv.GetViewNode(this._model.FindNodeById(lNodeID));
                    if (node != null)
                    {
                        node.Expand();
                        lNodeIDs.Add(lNodeID);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the ids of every expanded node by an iterative depth-first walk with an
        /// explicit stack. Nodes inside collapsed parents are still visited, and the order is not
        /// tree order. The result is the kind of list RestoreNodeStates later reads back from the
        /// host.
        /// </summary>
        internal List<long> CollectExpandedNodes()
        {
            var expandedNodes = new List<long>();
            var nodes = new Stack<TreeTableViewNode>(this._ttv.Nodes);

            while (nodes.Count != 0)
            {
                var node = nodes.Pop();
                if (node.Expanded)
                {
                    var hierarchicalNode = node.View.GetModelNode(node) as HierarchicalEditorNodeBase;
                    if (hierarchicalNode != null)
                    {
                        expandedNodes.Add(hierarchicalNode.Id);
                    }
                }

                foreach (var child in node.Nodes)
                {
                    nodes.Push(child);
                }
            }
            return expandedNodes;
        }

        /// <summary>
        /// Description nodes always go to root level (-1), whatever is selected; OnModelEntryAdded
        /// ignores the request if the configuration already has one.
        /// </summary>
        public void AddDescriptionNode()
        {
            long nID = -1;
            this._model?.RaiseNodeAdded(NodeType.DescriptionNode, nID);
        }

        /// <summary>
        /// The request only raises the model event; the actual insertion and the undo entry are
        /// made in OnModelEntryAdded.
        /// </summary>
        public void AddNode()
        {
            // insert node on root level, if no node is selected.
            // else add the new node after the selected node on the same level
            // i.e. if you selected a child node, it will be inserted after the selected child node
            long nID = -1;
            var selectedNodes = this.SelectedNodes;
            if (selectedNodes.Length > 0)
            {
                // use first selected node
                nID = selectedNodes[0].Id;
            }

            this._model?.RaiseNodeAdded(NodeType.PropertyNode, nID);
        }

        /// <summary>
        /// Does nothing when no node is selected, since a child needs a parent; with several
        /// selected, only the first one gets the child.
        /// </summary>
        public void AddNodeAsChild()
        {
            var selectedNodes = this.SelectedNodes;
            if (selectedNodes.Length > 0)
            {
                // use first selected node
                this._model?.RaiseNodeAddedBelow(NodeType.PropertyNode, selectedNodes[0].Id);
            }
        }

        /// <summary>
        /// Same placement rule as AddNode, but creates a category node.
        /// </summary>
        public void AddCategoryNode()
        {
            // insert node on root level, if no node is selected.
            // else add the new node after the selected node on the same level
            // i.e. if you selected a child node, it will be inserted after the selected child node
            long nID = -1;
            var selectedNodes = this.SelectedNodes;
            if (selectedNodes.Length > 0)
            {
                // use first selected node
                nID = selectedNodes[0].Id;
            }

            this._model?.RaiseNodeAdded(NodeType.CategoryNode, nID);
        }

        /// <summary>
        /// Like AddNodeAsChild, but adds a category node under the first selected node.
        /// </summary>
        public void AddCategoryNodeAsChild()
        {
            var selectedNodes = this.SelectedNodes;
            if (selectedNodes.Length > 0)
            {
                // use first selected node
                this._model?.RaiseNodeAddedBelow(NodeType.CategoryNode, selectedNodes[0].Id);
            }
        }

        /// <summary>
        /// Which standard property the new node receives is decided by the add action, not here.
        /// </summary>
        public void AddStandardPropertyNode()
        {
            // insert node on root level, if no node is selected.
            // else add the new node after the selected node on the same level
            // i.e. if you selected a child node, it will be inserted after the selected child node
            long nID = -1;
            var selectedNodes = this.SelectedNodes;
            if (selectedNodes.Length > 0)
            {
                // use first selected node
                nID = selectedNodes[0].Id;
            }

            this._model?.RaiseNodeAdded(NodeType.StandardPropertyNode, nID);
        }

        /// <summary>
        /// Add all Standard Property Nodes, which were not added to the config yet, to the existing nodes.
        /// </summary>
        public void AddAllStandardPropertyNodes()
        {
            // Opened for modification so the count reflects the configuration that will be
            // changed.
            var config = this.GetConfiguration(true);
            int nAvailableProperties = 0;
            if (config != null)
            {
                // Counts the standard properties that are not yet in the configuration; for
                // example, three missing properties lead to three AddStandardPropertyNode calls.
                nAvailableProperties = HierarchicalStandardPropertiesUtils.GetAvailableStandardFrameProperties(config.Entries, this.EditorMode).Count;
            }

            if (nAvailableProperties > 0)
            {
                try
                {
                    // Grouping the adds means a single undo removes all of them; the finally block
                    // closes the group even if an add throws.
                    this._undoMgr.BeginCompoundAction(string.Empty);
                    for (int i = 0; i < nAvailableProperties; i++)
                    {
                        // Each call re-reads the current selection, so every new node is placed
                        // after the first selected node, or at root level if nothing is selected.
                        this.AddStandardPropertyNode();
                    }
                }
                finally
                {
                    this._undoMgr.EndCompoundAction();
                }
            }
        }

        /// <summary>
        /// Delete and cut need a writable editor, while copy is allowed when read-only. All three
        /// also need a selection that is not made up only of default frame properties. Undo, redo
        /// and paste need a writable editor, select all is always allowed, and anything else is
        /// refused.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Guids.EditDelete || commandGuid == Guids.EditCut || commandGuid == Guids.EditCopy)
            {
                if (!this.ReadOnly || commandGuid == Guids.EditCopy)
                {
                    // HasSelectedItems is needed because HasSelectedDefaultPropertiesOnly returns
                    // true for an empty selection.
                    return this.HasSelectedItems && !HasSelectedDefaultPropertiesOnly();
                }
            }

            if (commandGuid == Guids.EditUndo && !this.ReadOnly)
            {
                return this._undoMgr.CanUndo;
            }

            if (commandGuid == Guids.EditRedo && !this.ReadOnly)
            {
                return this._undoMgr.CanRedo;
            }

            if (commandGuid == Guids.EditSelectAll)
            {
                return true;
            }

            if (commandGuid == Guids.EditPaste && !this.ReadOnly)
            {
                return CanPaste();
            }

            return false;
        }

        /// <summary>
        /// Runs the command without checking CanExecuteStandardCommand; each branch returns so that
        /// only one command runs.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Guids.EditDelete)
            {
                this.Delete();
                return;
            }

            if (commandGuid == Guids.EditUndo)
            {
                this.Undo();
                return;
            }
            if (commandGuid == Guids.EditRedo)
            {
                this.Redo();
                return;
            }

            if (commandGuid == Guids.EditSelectAll)
            {
                this.SelectAll();
                return;
            }

            if (commandGuid == Guids.EditCopy)
            {
                CopyToClipboard();
                return;
            }

            if (commandGuid == Guids.EditCut)
            {
                // Cut is copy followed by delete; both skip default frame properties, so those
                // stay in place and are not copied.
                CopyToClipboard();
                Delete();
                return;
            }

            if (commandGuid == Guids.EditPaste)
            {
                this.PasteFromClipboard();
            }
        }

        /// <summary>
        /// Select all nodes in the TreeTableView, that are not a standard property node
        /// </summary>
        private void SelectAll()
        {
            // BeginUpdate/EndUpdate in try/finally keep the view from repainting for each
            // selection change and make sure updating is resumed.
            try
            {
                // implementation adpated from DirectoryViewModel
                this._ttv.BeginUpdate();

                // Expanding first makes every descendant visible, so it can actually be selected.
                this._ttv.ExpandAll();
                
                foreach (TreeTableViewNode ttvNode in this._ttv.Nodes)
                {
                    var standardPropertyNode = this._ttv.GetModelNode(ttvNode) as StandardPropertyNode;
                    // Only root-level nodes are checked for default frame properties; every other
                    // root node is selected together with its whole subtree.
                    if (standardPropertyNode != null && DefaultFrameProperties.Contains(standardPropertyNode.Text))
                    {
                        ttvNode.Selected = false;
                        continue;
                    }

                    ttvNode.Selected = true;
                    this.SelectRecursively(ttvNode);
                }
            }
            finally
            {
                this._ttv.EndUpdate();
            }
        }

        /// <summary>
        /// Selects every descendant of the node, depth first, without checking for default frame
        /// properties.
        /// </summary>
        private void SelectRecursively(TreeTableViewNode node)
        {
            foreach (TreeTableViewNode ttvNode in node.Nodes)
            {
                ttvNode.Selected = true;
                this.SelectRecursively(ttvNode);
            }
        }

        /// <summary>
        /// Returns null when no provider is set or the provider's result is not an
        /// IHierarchicalProperties. Pass true when the caller will modify the configuration; a null
        /// result then means it cannot be modified, and the model handlers fall back to
        /// SmartReload.
        /// </summary>
        internal IHierarchicalProperties GetConfiguration(bool bToModify)
        {
            if (this._configProvider == null)
            {
                return null;
            }

            return this._configProvider.GetHierarchicalProperties(bToModify) as IHierarchicalProperties;
        }

        /// <summary>
        /// Removes exactly the handlers AttachEventListeners adds. Because DoReload detaches before
        /// attaching, the MouseUp subscription made in InitializeComponent is replaced rather than
        /// duplicated.
        /// </summary>
        private void DetachEventListeners()
        {
            // model -> view
            if (this._model != null)
            {
                this._model.NodeModified -= this.OnModelEntryModified;
                this._model.NodeAdded -= this.OnModelEntryAdded;
                this._model.NodeRemoved -= this.OnModelEntryRemoved;
                this._model.NodeAddedBelow -= this.OnModelEntryAddedBelow;
            }

            // view -> this
            if (this._ttv != null)
            {
                this._ttv.MouseUp -= this.OnTtvMouseUp;
            }
        }

        /// <summary>
        /// Connects the current model's change events to this editor and the tree's MouseUp to the
        /// context-menu handler.
        /// </summary>
        private void AttachEventListeners()
        {
            // model -> view
            if (this._model != null)
            {
                this._model.NodeModified += this.OnModelEntryModified;
                this._model.NodeAdded += this.OnModelEntryAdded;
                this._model.NodeRemoved += this.OnModelEntryRemoved;
                this._model.NodeAddedBelow += this.OnModelEntryAddedBelow;
            }
         
            // view -> this
            if (this._ttv != null)
            {
                this._ttv.MouseUp += this.OnTtvMouseUp;
            }
        }

        /// <summary>
        /// Lets SmartReload be passed to InvokeInPrimaryThread, which takes a delegate and an
        /// argument array.
        /// </summary>
        private delegate void VoidDelegate();
        /// <summary>
        /// Carries out the action by calling Redo and only then records it, so a throwing action is
        /// not recorded. Redo's return value is passed through; add actions return the new entry's
        /// id as a long, which callers test for.
        /// </summary>
        private object PerformUndoAction(AbstractUndoAction action)
        {
            object returnValue = action.Redo();
            this._undoMgr.AddAction(action);
            return returnValue;
        }

        /// <summary>
        /// Same steps as the visible branch of Reload, but without the visibility check and without
        /// touching _bReloadOnShown.
        /// </summary>
        private void SmartReload()
        {
            // Currently we cannot perform undo/redo actions on an editor not visible on screen, therefore we
            // perform a reload when we have to to so e.g. when an item gets removed from an invisible editor.
            // We have no possibility to check the visible state here, because the editor is access via a CommandSet
            // which creates the temporary editor to execute the command on.
            this.DoReload();
            this.UpdateColumns(true);
            this.RestoreNodeStates();
        }

        /// <summary>
        /// Events from any sender other than the current model are ignored. For a modifiable
        /// configuration it records the change as an undo action and raises NodeModified with a
        /// clone of the entry holding the old data next to the current entry.
        /// </summary>
        private void OnModelEntryModified(object sender, NodeModifiedEventArgs e)
        {
            Debug.Assert(e != null, "e != null");

            if (sender.Equals(this._model))
            {
                var config = this.GetConfiguration(true);
                if (config != null)
                {
                    var node = e.TreeTableModelEventArgs.Child as HierarchicalEditorNodeBase;
                    // The undo action is registered before the old-state copy is built, so the
                    // clone below starts from the entry as it is after the change.
                    this.PerformUndoAction(new ModifyEntryUndoAction(this, node));

                    var curEntry = config.GetEntry(e.Node.Id);
                    Debug.Assert(curEntry != null);

                    // The current entry is cloned and then given e.OldDataEntry, giving a
                    // before-image next to the unchanged current entry for the event.
                    var oldEntry = (curEntry as ICloneable).Clone() as IHierarchicalPropertiesNodeBase;
                    oldEntry.DataEntry = e.OldDataEntry;
                    Debug.Assert(oldEntry != null);
                    this.NodeModified?.Invoke(sender, new HierarchicalPropertiesNodeModifiedEventArgs(new HierarchicalPropertiesNodeReference(oldEntry), new HierarchicalPropertiesNodeReference(curEntry)));
                }
                else // the configuration cannot be opened for modifying, because it is a read-only library, e.g. => reload
                {
                    // The configuration could not be opened for change, so the view is rebuilt
                    // from the stored state instead of keeping the edit.
                    APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(this.SmartReload), new object[] { }, true);
                }
            }
        }

        /// <summary>
        /// Turns the model's add request into an undoable add. Only one description node is
        /// allowed, and when the configuration is still empty the default frame properties are
        /// added first. A missing event or configuration leads to SmartReload instead.
        /// </summary>
        private void OnModelEntryAdded(object sender, NodeAddedEventArgs e)
        {
            var config = this.GetConfiguration(true);
            if (e != null && config != null)
            {
                var nodeType = e.NodeType;                

                if (nodeType == NodeType.DescriptionNode && config.Entries.OfType<IHierarchicalDescriptionNode>().Any())
                {
                    // We may have only one description node
                    return;
                }
                
                // An empty configuration means this is the first entry, so the default frame
                // properties must be created before it.
                var bAddDefaultFrameProperties = !config.Entries.Any();

                try
                {
                    if (bAddDefaultFrameProperties)
                    {
                        // The defaults and the new node share one compound action, so one undo
                        // removes both; the group is only opened and closed on this path.
                        this._undoMgr.BeginCompoundAction(string.Empty);
                        this.AddDefaultPropertyNodes(config, e.SelectedNodeId);
                    }
                    this.AddNodes(sender, new AddEntryUndoAction(this, nodeType, e.SelectedNodeId), config);
                }
                finally
                {
                    if (bAddDefaultFrameProperties)
                    {
                        this._undoMgr.EndCompoundAction();
                    }
                }
            }
            else
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(this.SmartReload), new object[] {}, true);
            }
        }

        /// <summary>
        /// Runs the add action and, when it returns a long id, raises NodeAdded for a clone of the
        /// new configuration entry and each of its children.
        /// </summary>
        private void AddNodes(object sender, AddEntryUndoAction undoAction, IHierarchicalProperties config)
        {
            object retVal = this.PerformUndoAction(undoAction);
            if (retVal is long)
            {
                long id = (long)retVal;
                var newNode = (config.GetEntry(id) as ICloneable).Clone() as IHierarchicalPropertiesNodeBase;
                this.NodeAddedRecursive(sender, newNode);
            }
        }

        /// <summary>
        /// Adds one standard property node per default frame property, all at the given position
        /// and flagged as default frame property nodes. Which property each node gets is left to
        /// the undo action. The name list is then loaded again for the current editor mode.
        /// </summary>
        private void AddDefaultPropertyNodes(IHierarchicalProperties config, long lSelectedNodeId)
        {
            int nCount = DefaultFrameProperties.Count;

            for (int i = 0; i < nCount; i++)
            {
                var action = new AddEntryUndoAction(
                    this,
                    NodeType.StandardPropertyNode,
                    lSelectedNodeId);
                action.IsDefaultFramePropertyNode = true;

                this.AddNodes(this, action, config);
            }

            DefaultFrameProperties = HierarchicalStandardPropertiesUtils.GetStandardFrameProperties(false, false, EditorMode);
        }

        /// <summary>
        /// Raises NodeAdded children first and the node itself last, using clones. For example, a
        /// category with two children raises three events: first child, second child, category.
        /// </summary>
        private void NodeAddedRecursive(object sender, IHierarchicalPropertiesNodeBase addedNode)
        {
            foreach (IHierarchicalPropertiesNodeBase node in addedNode.Children)
            {
                this.NodeAddedRecursive(sender, (node as ICloneable).Clone() as IHierarchicalPropertiesNodeBase);
            }
            this.NodeAdded?.Invoke(sender, new HierarchicalPropertiesNodeAddedEventArgs(new HierarchicalPropertiesNodeReference(addedNode)));
        }

        /// <summary>
        /// Looks up the removed node in the configuration and raises NodeRemoved for it and its
        /// subtree. This only works while the entry is still present, which is why Delete raises
        /// the model's removal before running the removal action.
        /// </summary>
        private void OnModelEntryRemoved(object sender, NodeRemovedEventArgs e)
        {
            var config = this.GetConfiguration(true);
            if (e != null && config != null)
            {
                var removedNode = (config.GetEntry(e.Node.Id) as ICloneable).Clone() as IHierarchicalPropertiesNodeBase;
                this.NodeRemovedRecursive(sender, removedNode);
            }
            else // the configuration cannot be opened for modifying, because it is a read-only library, e.g. => reload
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(this.SmartReload), new object[] { }, true);
            }
        }

        /// <summary>
        /// Same post-order walk as NodeAddedRecursive, raising NodeRemoved for clones of each child
        /// before the node itself.
        /// </summary>
        private void NodeRemovedRecursive(object sender, IHierarchicalPropertiesNodeBase removedNode)
        {
            foreach (IHierarchicalPropertiesNodeBase node in removedNode.Children)
            {
                this.NodeRemovedRecursive(sender, (node as ICloneable).Clone() as IHierarchicalPropertiesNodeBase);
            }
            this.NodeRemoved?.Invoke(sender, new HierarchicalPropertiesNodeRemovedEventArgs(new HierarchicalPropertiesNodeReference(removedNode)));
        }

        /// <summary>
        /// Handles a request to add a child under e.NewParentId. Unlike OnModelEntryAdded it adds
        /// no default frame properties and raises NodeAdded only for the new node itself, not for
        /// its children.
        /// </summary>
        private void OnModelEntryAddedBelow(object sender, NodeAddedBelowEventArgs e)
        {
            var config = this.GetConfiguration(true);
            if (e != null && config != null)
            {
                var undoAction = new AddEntryBelowUndoAction(this, e.NodeType, e.NewParentId);
                var retVal = this.PerformUndoAction(undoAction);
                if (retVal is long)
                {
                    long id = (long)retVal;
                    var newNode = (config.GetEntry(id) as ICloneable).Clone() as IHierarchicalPropertiesNodeBase;
                    this.NodeAdded?.Invoke(sender, new HierarchicalPropertiesNodeAddedEventArgs(new HierarchicalPropertiesNodeReference(newNode))); 
                }
            }
            else // the configuration cannot be opened for modifying, because it is a read-only library, e.g. => reload
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(this.SmartReload), new object[] { }, true);
            }
        }

        /// <summary>
        /// Lets undo actions make the model redraw a node after its configuration entry has
        /// changed.
        /// </summary>
        internal void RefreshNode(IHierarchicalPropertiesNodeBase updatedNode)
        {
            this._model.RefreshTTVNode(updatedNode);
        }

        /// <summary>
        /// Must be called before Reload or any command: it sets the provider, host, mode and undo
        /// manager, and records the base editor object when the host supports one. Reload runs last
        /// so the model is built from the fields set here.
        /// </summary>
        public void Initialize(IHierarchicalPropertiesProvider hierarchicalPropertiesProvider, IHierarchicalPropertiesEditorHost hierarchicalPropertiesEditorHost, HierarchicalPropertiesEditorMode editorMode)
        {
            this._configProvider = hierarchicalPropertiesProvider;
            this._hierarchicalPropertiesEditorHost = hierarchicalPropertiesEditorHost;
            this.EditorMode = editorMode;
            this._undoMgr = hierarchicalPropertiesEditorHost.UndoManager;

            var support = this._hierarchicalPropertiesEditorHost as IHierarchicalEditorHostSupportsBaseEditor;
            if (support != null)
            {
                // remember also the core editor object to get informed on closing.
                this._baseEditorObject = new ObjectEntry(support.BaseEditor.GetObjectToRead());
            }

            // Note: To ensure proper command filtering, it is required to reload the editor always on initialize,
            // because the property grid is used and commands are filtered via selection in the property grid.
            this.Reload();
        }

        /// <summary>
        /// Reloads the editor to show current (resources) project contents.
        /// </summary>
        public void Reload()
        {
            // Without a visible control and a window handle the columns cannot be sized, so the
            // reload is deferred to OnVisibleChanged.
            if (this.Visible && this.IsHandleCreated)
            {
                DoReload();
                UpdateColumns(true);
                RestoreNodeStates();
            }
            else
            {
                // editor not ready to show, reload when visibility changed!
                this._bReloadOnShown = true;
            }
        }

        /// <summary>
        /// Rebuilds the model from a read-only copy of the configuration. The undo history is
        /// cleared because the model is replaced. The model is rebuilt in this order: detach from
        /// the old model, create the new one, load the frame properties, work out read-only,
        /// attach, and finally bind it to the tree.
        /// </summary>
        private void DoReload()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                this._undoMgr.Clear();

                if (this._hierarchicalPropertiesEditorHost == null)
                {
                    // Thrown after the undo manager is cleared, so Initialize must already have
                    // run.
                    throw new InvalidOperationException("HierarchicalPropertiesEditor not yet initialized");
                }

                this.DetachEventListeners();
                this._model = new HierachicalPropertiesEditorModel(
                    this.GetConfiguration(false),
                    this._baseEditorObject,
                    this._hierarchicalPropertiesEditorHost, this.EditorMode, this._errorProvider);

                // set tooltips for standard properties
                this.LoadStandardFrameProperties();

                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                // Read-only only when a primary project exists, the model belongs to a different
                // project handle, and the editor is in POU mode; every other case makes the editor
                // writable.
                this.ReadOnly = project != null
                    && this._model.ProjectHandle != project.Handle
                    && this.EditorMode == HierarchicalPropertiesEditorMode.POU;

                this.AttachEventListeners();
                try
                {
                    // Any exception from binding the model to the view is swallowed, so the cursor
                    // is reset and the caller continues.
                    this._ttv.Model = this._model;
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Called from undo actions to remove a node from the model; the selection is left as it
        /// is.
        /// </summary>
        internal void RemoveNodeFromView(long assignedId)
        {
            this._model.Remove(assignedId);
        }

        /// <summary>
        /// Inserts the node into the model at the given id position and makes it the only selected
        /// node.
        /// </summary>
        internal void AddNodeToView(IHierarchicalPropertiesNodeBase insertedNode, long lInsertId)
        {
            this._model.AddNode(insertedNode, lInsertId);
            this.SelectNode(insertedNode);
        }

        private void SelectNode(IHierarchicalPropertiesNodeBase node)
        {
            Guard.NotNull(node, "node");

            this.SelectNode(node.Id);
        }

        /// <summary>
        /// Focuses the tree and replaces the selection with the node for this id; an unknown id
        /// leaves the selection untouched.
        /// </summary>
        private void SelectNode(long lId)
        {
            var modelNode = this._model.FindNodeById(lId);
            if (modelNode != null)
            {
                this._ttv.Focus();
                this._ttv.DeselectAll();
                this._ttv.GetViewNode(modelNode).Selected = true;
            }
        }

        /// <summary>
        /// Unlike SelectNode, this adds to the current selection and also expands the node, so
        /// several nodes can be re-selected one by one after a move or paste.
        /// </summary>
        private void AddToSelectedNodes(long lId)
        {
            var modelNode = this._model.FindNodeById(lId);
            if (modelNode != null)
            {
                this._ttv.Focus();
                var viewNode = this._ttv.GetViewNode(modelNode);
                viewNode.Selected = true;
                viewNode.Expand();
            }
        }

        /// <summary>
        /// Inserts the node under lParentId at iInsertIndex (-1 by default) and expands the parent
        /// so the new child is visible; -1 as parent means no parent node to expand.
        /// </summary>
        internal void AddNodeBelowToView(IHierarchicalPropertiesNodeBase insertedNode, long lParentId, int iInsertIndex = -1)
        {
            this._model.InsertNodeBelow(insertedNode, lParentId, iInsertIndex);
            if (lParentId != -1)
            {
                this._ttv.GetViewNode(this._model.FindNodeById(lParentId))?.Expand();
            }
            
            this.SelectNode(insertedNode);
        }

        #endregion

        #region TreeTableView Stuff

        /// <summary>
        /// Saves the current column widths as an option whenever the user resizes a column, but not
        /// while UpdateColumns is setting widths itself.
        /// </summary>
        private void OnTreeTableViewColumnWidthChanged(object sender, EventArgs e)
        {
            if (this._bInUpdateColumnWidths)
            {
                return;
            }

            int[] rgiColWidths = new int[this._ttv.Columns2.Count];
            for (int i = 0; i < rgiColWidths.Length; i++)
            {
                rgiColWidths[i] = this._ttv.Columns2[i].Width;
            }

            if (rgiColWidths.Length > 0)
            {
                OptionHelper.HierarchicalEditorColumnWidths = rgiColWidths;
            }
        }

        /// <summary>
        /// Passes false, so only the stored widths are applied again, not the built-in defaults.
        /// </summary>
        private void OnTreeTableViewSizeChanged(object sender, EventArgs e)
        {
            this.UpdateColumns(false);
        }

        /// <summary>
        /// With bInitial, built-in default widths are set first, and they depend on the mode:
        /// non-POU adds Interface and DeviceUIID, POU adds Persistent. Stored widths from the
        /// option then override them. Nothing is changed before the handle exists.
        /// </summary>
        private void UpdateColumns(bool bInitial)
        {
            this._bInUpdateColumnWidths = true;

            if (this.IsHandleCreated)
            {
                if (bInitial)
                {
                    // GetTableColumn maps each logical column to its position in the current view,
                    // because the column set differs per mode.
                    this._ttv.Columns2[this.GetTableColumn(EditorColumns.Name)].Width = 200;
                    this._ttv.Columns2[this.GetTableColumn(EditorColumns.PropertyName)].Width = 240;
                    this._ttv.Columns2[this.GetTableColumn(EditorColumns.Type)].Width = 120;
                    this._ttv.Columns2[this.GetTableColumn(EditorColumns.Default)].Width = 150;
                    this._ttv.Columns2[this.GetTableColumn(EditorColumns.Current)].Width = 150;
                    this._ttv.Columns2[this.GetTableColumn(EditorColumns.InitString)].Width = 100;

                    if (this.EditorMode != HierarchicalPropertiesEditorMode.POU)
                    {
                        this._ttv.Columns2[this.GetTableColumn(EditorColumns.Interface)].Width = 120;
                        this._ttv.Columns2[this.GetTableColumn(EditorColumns.DeviceUIID)].Width = 170;
                    }
                    else // POU
                    {
                        this._ttv.Columns2[this.GetTableColumn(EditorColumns.Persistent)].Width = 170;
                    }
                }

                this.LoadColumnWidths();
            }

            this._bInUpdateColumnWidths = false;
        }

        /// <summary>
        /// Applies stored widths only when their count matches the current column count. For
        /// example, widths saved in a mode with a different column set are ignored, and the
        /// defaults remain.
        /// </summary>
        private void LoadColumnWidths()
        {
            int[] rgiColWidths = OptionHelper.HierarchicalEditorColumnWidths;
            if (rgiColWidths.Length > 0 && rgiColWidths.Length == this._ttv.Columns2.Count)
            {
                for (int i = 0; i < this._ttv.Columns2.Count; i++)
                {
                    this._ttv.Columns2[i].Width = rgiColWidths[i];
                }
            }
        }

        private int GetTableColumn(EditorColumns column)
        {
            return this._model.ColumnCalculator.GetColumnIndex(column);
        }

        #endregion TreeTableView Stuff

        #region move up/down

        public void MoveSelectedNodesUp()
        {
            this.MoveSelectedNodes(true);
        }

        public void MoveSelectedNodesDown()
        {
            this.MoveSelectedNodes(false);
        }

        /// <summary>
        /// Moves the selected nodes up/down
        /// </summary>
        /// <param name="xMoveUp">true, if nodes should be moved up</param>
        private void MoveSelectedNodes(bool xMoveUp)
        {
            // A configuration that cannot be opened for change makes the move a no-op, without
            // falling back to a reload.
            var config = this.GetConfiguration(true);
            if (config == null)
            {
                return;
            }

            try
            {
                // begin update
                this.Cursor = Cursors.WaitCursor;
                this._ttv.BeginUpdate();

                // Only nodes that may move are kept. For moving up they are kept in selection
                // order, for moving down in reverse order. When the selection lists nodes top to
                // bottom, the lower node then moves first: nodes at indexes 2 and 3 moving down
                // become 3 then 2, so they do not pass each other.
                var selectedNodes = new List<HierarchicalPropertyAndLocation>();
                foreach (var node in this.SelectedNodes)
                {
                    if (xMoveUp)
                    {
                        // check if move up is allowed
                        if (this.CanMoveUp(node))
                        {
                            selectedNodes.Add(node);
                        }
                    }
                    else
                    {
                        // check if move down is allowed
                        if (this.CanMoveDown(node))
                        {
                            selectedNodes.Insert(0, node);
                        }
                    }
                }

                if (selectedNodes.Count == 0)
                {
                    // Returning here skips BeginCompoundAction; the finally block only ends a
                    // compound action that is actually open.
                    return;
                }

                this._undoMgr.BeginCompoundAction(xMoveUp ? "MoveNodesUp" : "MoveNodesDown");

                // All selected ids are kept, including nodes that could not move, so the whole
                // original selection is restored afterwards.
                var selectedIDs = Fun.Map<HierarchicalPropertyAndLocation, long>((HierarchicalPropertyAndLocation n) => { return n.Id; }, this.SelectedNodes);

                // move down the nodes one after another
                foreach (var node in selectedNodes)
                {
                    // Each node is moved by its own undo action using its parent id and current
                    // index, all inside one compound action so one undo reverts the whole move.
                    this.PerformUndoAction(new MoveNodeUndoAction(this, node.Id, node.ParentID, node.Index, xMoveUp));
                }

                this._ttv.DeselectAll();
                foreach (var nodeID in selectedIDs)
                {
                    this.AddToSelectedNodes(nodeID);
                }
            }
            finally
            {
                if (this._undoMgr.InCompoundAction)
                {
                    this._undoMgr.EndCompoundAction();
                }

                // end update
                this._ttv.EndUpdate();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Nodes whose parent is also selected are skipped, because they move with their parent.
        /// The result is false for an empty selection or when any remaining node cannot move up.
        /// </summary>
        internal bool CanMoveUp()
        {
            var selectedNodes = this.SelectedNodes;
            foreach (var node in selectedNodes)
            {
                if (!Fun.Exists(selectedNodes, (nd) => { return nd.Id == node.ParentID; }))
                {
                    if (!this.CanMoveUp(node))
                    {
                        return false;
                    }
                }
            }

            return selectedNodes.Length > 0;
        }

        /// <summary>
        /// Index 0 cannot move up. At root level, the node right after a leading description node
        /// (index 1) cannot either, so nothing is ever moved above the description node.
        /// </summary>
        private bool CanMoveUp(HierarchicalPropertyAndLocation node)
        {
            if (node == null)
            {
                return false;
            }

            // first node is description node => ignore allMoveUp
            if (node.Index == 1)
            {
                if (this._model.Sentinel.GetChild(0) is DescriptionNode)
                {
                    if (this._model.Sentinel.GetChild(1) == node.Node)
                    {
                        return false;
                    }
                }
            }

            return node.Index > 0;
        }

        /// <summary>
        /// Same rule as CanMoveUp, applied with CanMoveDown to each selected node whose parent is
        /// not also selected.
        /// </summary>
        internal bool CanMoveDown()
        {
            HierarchicalPropertyAndLocation[] selectedNodes = this.SelectedNodes;
            foreach (var node in selectedNodes)
            {
                if (!Fun.Exists(selectedNodes, (nd) => { return nd.Id == node.ParentID; }))
                {
                    if (!this.CanMoveDown(node))
                    {
                        return false;
                    }
                }
            }

            return selectedNodes.Length > 0;
        }

        /// <summary>
        /// A node is movable down while its index is below the last sibling index. For example,
        /// under a parent with three children, index 2 cannot move. The root-level count comes from
        /// the tree model's sentinel.
        /// </summary>
        private bool CanMoveDown(HierarchicalPropertyAndLocation node)
        {
            if (node == null || node.Index == -1)
            {
                return false;
            }

            var config = this.GetConfiguration(false);

            // search parent node
            if (node.ParentID != -1)
            {
                var parent = config.GetEntry(node.ParentID);
                return node.Index < Fun.Count(parent.Children) - 1;
            }

            return node.Index < this._ttv.Model.Sentinel.ChildCount - 1;
        }

        #endregion move up/down

        #region delete node

        /// <summary>
        /// Removes the selected nodes, except default frame properties, as one compound action. It
        /// then removes the default frame properties too if nothing else is left.
        /// </summary>
        private void Delete()
        {
            var config = this.GetConfiguration(true);
            if (config == null)
            {
                return;
            }

            try
            {
                // begin update
                this._ttv.BeginUpdate();

                this._undoMgr.BeginCompoundAction(string.Empty);

                var itemsToDel = new List<HierarchicalPropertyAndLocation>();
                foreach (var node in this.SelectedNodes)
                {
                    var standardPropertyNode = node.Node as StandardPropertyNode;
                    if (standardPropertyNode == null || !this.DefaultFrameProperties.Contains(standardPropertyNode.Text))
                    {
                        // The model's removal is raised before the removal action runs, so
                        // OnModelEntryRemoved can still read the entry from the configuration.
                        this._model.RaiseNodeRemoved(node.Node);
                        itemsToDel.Add(node);
                    }
                }
            
                // One removal action covers all collected nodes; it runs even when the list is
                // empty.
                this.PerformUndoAction(new RemoveEntryUndoAction(this, itemsToDel.ToArray()));

                this.CheckRemoveDefaultFrameProperties();
            }
            finally
            {
                this._undoMgr.EndCompoundAction();

                this._ttv.EndUpdate();
            }
        }

        /// <summary>
        /// in case no nodes are left, remove default frame properties
        /// </summary>
        private void CheckRemoveDefaultFrameProperties()
        {
            // in case no nodes are left, remove default frame properties
            if (this._ttv.Nodes.Count <= DefaultFrameProperties.Count)
            {
                // The root nodes are copied into an array before anything is removed from the
                // view.
                var allNodes = new TreeTableViewNode[this._ttv.Nodes.Count];
                this._ttv.Nodes.CopyTo(allNodes, 0);

                var itemNodesToDel = new List<HierarchicalPropertyAndLocation>();
                foreach (var node in allNodes)
                {
                    var nodeObject = this._ttv.GetModelNode(node) as HierarchicalEditorNodeBase;
                    if (nodeObject != null)
                    {
                        var propertyNode = nodeObject as StandardPropertyNode;
                        if (propertyNode != null)
                        {
                            if (this.DefaultFrameProperties.Contains(propertyNode.Text))
                            {
                                itemNodesToDel.Add(new HierarchicalPropertyAndLocation(nodeObject));
                            }
                        }
                    }
                }

                var itemsToDel = itemNodesToDel.ToArray();
                foreach (var node in itemsToDel)
                {
                    this._model.RaiseNodeRemoved(node.Node);
                }

                this.PerformUndoAction(new RemoveEntryUndoAction(this, itemsToDel));
            }
        }

        #endregion delete node

        #region Node Handling

        public bool HasSelectedItems
        {
            get { return this._ttv.SelectedNodes.Count != 0; }
        }

        /// <summary>
        /// Builds a fresh array on every read, wrapping each selected view node whose model node is
        /// a HierarchicalEditorNodeBase; other selected nodes are left out.
        /// </summary>
        public HierarchicalPropertyAndLocation[] SelectedNodes
        {
            get
            {
                var selectedTreeTableNodes = new TreeTableViewNode[this._ttv.SelectedNodes.Count];
                this._ttv.SelectedNodes.CopyTo(selectedTreeTableNodes, 0);

                var selectedNodes = new List<HierarchicalPropertyAndLocation>();
                foreach (var node in selectedTreeTableNodes)
                {
                    var nodeObject = this._ttv.GetModelNode(node) as HierarchicalEditorNodeBase;
                    if (nodeObject != null)
                    {
                        selectedNodes.Add(new HierarchicalPropertyAndLocation(nodeObject));
                    }
                }

                return selectedNodes.ToArray();
            }
        }

        public HierarchicalPropertiesEditorMode EditorMode { get; set; }

        /// <summary>
        /// Checks if selected tree table view nodes exist of default frame properties only
        /// </summary>
        /// <returns>true if all selected nodes are default frame properties</returns>
        public bool HasSelectedDefaultPropertiesOnly()
        {
            foreach (TreeTableViewNode node in this._ttv.SelectedNodes)
            {
                var standardPropertyNode = this._ttv.GetModelNode(node) as StandardPropertyNode;

                if (standardPropertyNode == null || !this.DefaultFrameProperties.Contains(standardPropertyNode.Text))
                {
                    return false;
                }
            }

            return true;
        }

        #region undo/redo

        /// <summary>
        /// Undo and redo are refused when the configuration cannot be opened for change, even if
        /// the undo manager has entries.
        /// </summary>
        private void Undo()
        {
            var config = this.GetConfiguration(true);

            if (!this._undoMgr.CanUndo || config == null)
            {
                return;
            }

            try
            {
                this._ttv.BeginUpdate();
                this._undoMgr.Undo();
            }
            finally
            {
                // end update
                this._ttv.EndUpdate();
            }
        }

        private void Redo()
        {
            var config = this.GetConfiguration(true);

            if (!this._undoMgr.CanRedo || config == null)
            {
                return;
            }

            try
            {
                this._ttv.BeginUpdate();
                this._undoMgr.Redo();
            }
            finally
            {
                // end update
                this._ttv.EndUpdate();
            }
        }

        #endregion undo/redo

        #region clipboard

        /// <summary>
        /// Paste is possible only when the clipboard holds data in this editor's own format, and
        /// either no node is focused or the focused node is a category root.
        /// </summary>
        private bool CanPaste()
        {
            // if editor is empty, new nodes are pasted below the last node level
            // if editor isn't empty, nodes
            //      are pasted on root level, if no node is selected
            //      are pasted under a category node
            //      are pasted under categories only category/standard properties nodes
            // if any standard property is already available in the nodes, the standard property will
            // not be pasted

            // get currently selected node, function sets index to -1 if no item is selected
            TreeTableViewNode focusedNode = this._ttv.GetFocusedNode(out int iFocusedColumn);

            IDataObject data = Clipboard.GetDataObject();
            return (data?.GetData("HierarchicalClipboardData") as byte[]) != null &&
                (focusedNode == null || this._ttv.GetModelNode(this._ttv.GetFocusedNode(out iFocusedColumn)) is CategoryRootNode);
        }

        /// <summary>
        /// Copies the selected topmost nodes, whose entries carry their children, into the
        /// clipboard as a binary archive. Default frame properties are left out, and children whose
        /// parent is also selected are skipped so they are not copied twice.
        /// </summary>
        private void CopyToClipboard()
        {
            IHierarchicalProperties config = this.GetConfiguration(false);
            if (config == null)
            {
                return;
            }

            try
            {
                this.Cursor = Cursors.WaitCursor;

                List<IHierarchicalPropertiesNodeBase> nodes = new List<IHierarchicalPropertiesNodeBase>();
                HierarchicalPropertyAndLocation[] selectedNodes = this.SelectedNodes;
                foreach (HierarchicalPropertyAndLocation selNode in selectedNodes)
                {
                    // Only pick up nodes without parent or if its parent is not contained in selectedNodes as well.
                    if (selNode.ParentID == -1 || !Fun.Exists(selectedNodes, (HierarchicalPropertyAndLocation n) => { return n.Id == selNode.ParentID; }))
                    {
                        IHierarchicalPropertiesNodeBase newNode = config.GetEntry(selNode.Id);
                        if (newNode != null)
                        {
                            var standardEntryNode = newNode as IHierarchicalStandardPropertyNode;
                            if (standardEntryNode == null || !this.DefaultFrameProperties.Contains(standardEntryNode.DataEntry.Name))
                            {
                                nodes.Add(newNode);
                            }
                        }
                    }
                }

                var clipData = new HierarchicalClipboardData(nodes.ToArray());

                IArchiveWriter archive = APEnvironment.CreateBinaryArchiveWriter();
                Debug.Assert(archive != null);

                ChunkedMemoryStream stream = new ChunkedMemoryStream();
                // The archive is written into the chunked stream in Unicode, and the stream is
                // closed before its bytes are taken.
                archive.Initialize(stream, Encoding.Unicode);
                archive.Save(clipData);
                stream.Close();
                byte[] rgData = stream.ToArray();

                // Passing true asks Windows Forms to keep the data on the clipboard after the
                // application exits.
                Clipboard.SetDataObject(new DataObject("HierarchicalClipboardData", rgData), true);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Reads the archive back from the clipboard and pastes it when the configuration can be
        /// opened for change. The finally block ends the compound action that FilterAndPasteNodes
        /// opens, even if pasting throws.
        /// </summary>
        private void PasteFromClipboard()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                IDataObject data = Clipboard.GetDataObject();
                byte[] rgClipData = (data == null) ? null : data.GetData("HierarchicalClipboardData") as byte[];
                IHierarchicalProperties config = this.GetConfiguration(true);
                if (rgClipData != null && config != null)
                {
                    ChunkedMemoryStream stream = new ChunkedMemoryStream(rgClipData);
                    IArchiveReader archive = APEnvironment.CreateBinaryArchiveReader();
                    Debug.Assert(archive != null);
                    archive.Initialize(stream);
                    HierarchicalClipboardData clipData = archive.Load() as HierarchicalClipboardData;
                    if (clipData != null && clipData.Nodes != null)
                    {
                        this.FilterAndPasteNodes(config, clipData.Nodes);
                    }
                }
            }
            finally
            {
                if (this._undoMgr.InCompoundAction)
                {
                    this._undoMgr.EndCompoundAction();
                }

                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Filters the clipboard nodes for the focused target and pastes what is left as one
        /// "Paste" compound action. If the configuration holds fewer entries than there are default
        /// frame properties, those are added first. For example, with three defaults and an empty
        /// configuration, 0 &lt; 3 adds them.
        /// </summary>
        private void FilterAndPasteNodes(IHierarchicalProperties config, IHierarchicalPropertiesNodeBase[] nodesToInsert)
        {
            this._ttv.BeginUpdate();
            using (TreeTableView.UpdateHandleImpl updateHandle = this._ttv.UpdateHandle)
            {
                // get currently selected node, function sets index to -1 if no item is selected
                TreeTableViewNode focusedNode = this._ttv.GetFocusedNode(out int iFocusedColumn);

                // filter out nodes that mustn't be pasted
                this.FilterNodesToInsert(config, focusedNode, ref nodesToInsert, out long lInsertIndex);

                if (nodesToInsert.Length > 0)
                {
                    this._undoMgr.BeginCompoundAction("Paste");

                    if (config.Entries.Count() < this.DefaultFrameProperties.Count)
                    {
                        this.AddDefaultPropertyNodes(config, lInsertIndex);
                    }

                    this.PasteNodes(nodesToInsert, focusedNode, lInsertIndex);
                }
            }
        }

        /// <summary>
        /// Drops description nodes if one already exists, and standard properties whose name is
        /// already in the configuration. When a category root is focused, standard properties are
        /// dropped too. lInsertIndex becomes the focused node's id, or stays -1 with no focus.
        /// </summary>
        private void FilterNodesToInsert(IHierarchicalProperties config,
            TreeTableViewNode focusedNode,
            ref IHierarchicalPropertiesNodeBase[] nodesToInsert,
            out long lInsertIndex)
        {
            lInsertIndex = -1;

            // description nodes can only be inserted if the property set doesn't contain any, yet
            if (config.Entries.OfType<IHierarchicalDescriptionNode>().Any())
            {
                nodesToInsert = nodesToInsert.Where(n => !(n is IHierarchicalDescriptionNode)).ToArray();
            }

            // prevent pasting standard property nodes already existing in the config
            List<IHierarchicalPropertiesNodeBase> listNodesToInsert = nodesToInsert.ToList();
            for (int i = 0; i < listNodesToInsert.Count; i++)
            {
                if (listNodesToInsert[i] is IHierarchicalStandardPropertyNode paramClipData)
                {
                    foreach (IHierarchicalPropertiesNodeBase newNode in config.StandardPropertyEntries)
                    {
                        if (newNode.DataEntry.Name.Equals(paramClipData.DataEntry.Name))
                        {
                            listNodesToInsert.RemoveAt(i);
                            // Stepping the index back after RemoveAt keeps the loop from skipping
                            // the element that moves into the freed slot.
                            i--;
                            break;
                        }
                    }
                }
            }
            nodesToInsert = listNodesToInsert.ToArray();

            // check if category nodes should be added to category node
            if (focusedNode != null)
            {
                // prevent pasting standard property nodes into category nodes
                if (this._ttv.GetModelNode(focusedNode) is CategoryRootNode)
                {
                    nodesToInsert = nodesToInsert.Where(n => !(n is IHierarchicalStandardPropertyNode)).ToArray();
                }

                // set target we want to add clipboard nodes behind
                lInsertIndex = (this._ttv.GetModelNode(focusedNode) as HierarchicalEditorNodeBase).Id;
            }
        }

        /// <summary>
        /// Adds description nodes at root level (-1). With no focused node, the other nodes are
        /// added after lInsertIndex; with a focused category, they are added as its children. Every
        /// node that gets a new id raises NodeAdded for its subtree with a null sender, and the new
        /// ids are then added to the selection.
        /// </summary>
        private void PasteNodes(IHierarchicalPropertiesNodeBase[] nodesToInsert,
            TreeTableViewNode focusedNode,
            long lInsertIndex)
        {
            var insertIDs = new List<long>();
            Debug.Assert(focusedNode == null || this._ttv.GetModelNode(focusedNode) is CategoryRootNode);
            
            foreach (var paramClipData in nodesToInsert)
            {
                AbstractUndoAction undoAction;

                if (paramClipData is IHierarchicalDescriptionNode)
                {
                    undoAction = new AddEntryUndoAction(this, paramClipData, -1);
                }
                else if (focusedNode == null) // add node on property level
                {
                    undoAction = new AddEntryUndoAction(this, paramClipData, lInsertIndex);
                }
                else // add nodes to property level
                {
                    undoAction = new AddEntryBelowUndoAction(this, paramClipData, lInsertIndex);
                }

                var insertedNode = this.PerformUndoAction(undoAction);
                if (insertedNode is long)
                {
                    long id = (long)insertedNode;
                    insertIDs.Add(id);

                    // The events describe the clipboard copy of the node, not the entry that now
                    // exists in the configuration.
                    this.NodeAddedRecursive(null, paramClipData);
                }
            }

            // add to selection the new nodes which have been inserted
            foreach (long nodeID in insertIDs)
            {
                // Adds to the current selection rather than replacing it, and expands each
                // inserted node.
                this.AddToSelectedNodes(nodeID);
            }
        }

        #endregion clipboard

        #endregion

        /// <summary>
        /// Opens the context menu on right-click, but only when there is no host or the host
        /// supports a base editor. ContextMenuFilterCallback limits which commands appear.
        /// </summary>
        private void OnTtvMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && sender is TreeTableView)
            {
                // check if we are on core editor (extended editors do not work well...)
                if (this._hierarchicalPropertiesEditorHost == null || this._hierarchicalPropertiesEditorHost is IHierarchicalEditorHostSupportsBaseEditor)
                {
                    APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, this.ContextMenuFilterCallback, this._ttv, new Point(e.X, e.Y));
                }
            }
        }

        /// <summary>
        /// Allows the standard edit commands except undo and redo, plus the editor's own add, move
        /// and standard property commands, which are identified by their type GUIDs.
        /// </summary>
        private bool ContextMenuFilterCallback(Guid gdCommand)
        {
            return gdCommand == Guids.EditCopy
                || gdCommand == Guids.EditCut
                || gdCommand == Guids.EditPaste
                || gdCommand == Guids.EditDelete
                || gdCommand == Guids.EditSelectAll
                || gdCommand == TypeGuidAttribute.FromType(typeof(AddNodeHierarchicalPropertiesEditorCommand)).Guid
                || gdCommand == TypeGuidAttribute.FromType(typeof(AddChildNodeHierarchicalPropertiesEditorCommand)).Guid
                || gdCommand == TypeGuidAttribute.FromType(typeof(AddCategoryNodeHierarchicalPropertiesEditorCommand)).Guid
                || gdCommand == TypeGuidAttribute.FromType(typeof(AddCategoryNodeAsChildHierarchicalPropertiesEditorCommand)).Guid
                || gdCommand == TypeGuidAttribute.FromType(typeof(MoveSelectedNodeUpHierarchicalPropertiesEditorCommand)).Guid
                || gdCommand == TypeGuidAttribute.FromType(typeof(MoveSelectedNodeDownHierarchicalPropertiesEditorCommand)).Guid
                || gdCommand == TypeGuidAttribute.FromType(typeof(AddStandardPropertyNodeHierarchicalPropertiesEditorCommand)).Guid;
        }

        /// <summary>
        /// Moves the caret to a position built by GetSelection. The position is split into a source
        /// position, which locates node and column, and a short offset within the cell. Positions
        /// that do not belong to this editor, unknown nodes and negative column indexes are
        /// ignored.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            PositionHelper.SplitPosition(nPosition, out long nSourcePosition, out short nPropertiesPosition);

            IVisualSourcePosition11 pos = APEnvironment.CreateVisualSourcePosition();
            pos.Position = nSourcePosition;

            if (!pos.HierarchicalPropertyEditorPosition)
            {
                return;
            }

            try
            {
                this._ttv.BeginUpdate();

                // find the properties node for position
                HierarchicalEditorNodeBase node = this._model.FindNodeById(pos.HierarchicalPropertyNodeId);
                if (node != null && pos.HierarchicalPropertyColumnIdx >= 0)
                {
                    // select the properties node
                    this._ttv.Focus();
                    this._ttv.DeselectAll();
                    TreeTableViewNode ttvNode = this._ttv.GetViewNode(node);
                    ttvNode.Selected = true;

                    // put into edit mode ...
                    int iLogical = this._model.ColumnCalculator.GetColumnIndex((EditorColumns)pos.HierarchicalPropertyColumnIdx);
                    ttvNode.Focus(iLogical);
                    this._ttv.SetEditPositionOffset(ttvNode, iLogical, ControlPositionHelper.CombinePosition(nPropertiesPosition, nLength), false);
                }
            }
            finally
            {
                this._ttv.EndUpdate();
            }
        }

        /// <summary>
        /// Encodes the current edit caret as a position: node id and logical column go into a
        /// source position, combined with the edit offset. When not editing an editable cell, the
        /// result is -1 with length 0. A zero length is replaced by the length of the cell's text.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            TreeTableViewNode currentNode = this._ttv.GetFocusedNode(out int iCurrentLogical);
            HierarchicalEditorNodeBase hierarchicalNode = this._ttv.GetModelNode(currentNode) as HierarchicalEditorNodeBase;

            // not editing => no position
            if (currentNode == null || !currentNode.IsEditing(iCurrentLogical) || hierarchicalNode == null || !hierarchicalNode.IsEditable(iCurrentLogical))
            {
                nPosition = -1;
                nLength = 0;
                return;
            }

            //position of hierarchical property editor itself
            IVisualSourcePosition11 pos = APEnvironment.CreateVisualSourcePosition();
            pos.HierarchicalPropertyEditorPosition = true;
            pos.HierarchicalPropertyColumnIdx = (int)this._model.GetLogicalColumn(iCurrentLogical);
            pos.HierarchicalPropertyNodeId = hierarchicalNode.Id;


            int nPropertyEditPosition;
            ControlPositionHelper.SplitPosition(this._ttv.GetEditPositionOffset(currentNode, iCurrentLogical), out nPropertyEditPosition, out nLength);
            nPosition = PositionHelper.CombinePosition(pos.Position, (short)nPropertyEditPosition);

            if (nLength == 0)
            {
                if (iCurrentLogical >= 0 && iCurrentLogical < currentNode.CellValues.Count)
                {
                    nLength = currentNode.CellValues[iCurrentLogical].ToString().Length;
                }
            }
        }

        /// <summary>
        /// Listeners are detached on every call, even when disposing is false, so the model no
        /// longer refers back to this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            this.DetachEventListeners();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tree view and error provider and wires the column-width, size and mouse
        /// handlers; AttachEventListeners later replaces the MouseUp subscription made here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HierarchicalPropertiesEditor));
            this._ttv = new TreeTableView();
            this._errorProvider = new ErrorProvider(this.components);
            ((ISupportInitialize)this._errorProvider).BeginInit();
            this.SuspendLayout();
            // 
            // _ttv
            // 
            this._ttv.AllowColumnReorder = false;
            this._ttv.AutoRestoreSelection = false;
            this._ttv.BackColor = SystemColors.Window;
            this._ttv.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._ttv, "_ttv");
            this._ttv.DoNotShrinkColumnsAutomatically = true;
            this._ttv.ForceFocusOnClick = true;
            this._ttv.GridLines = false;
            this._ttv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttv.HideSelection = false;
            this._ttv.ImmediateEdit = true;
            this._ttv.Indent = 20;
            this._ttv.KeepColumnWidthsAdjusted = false;
            this._ttv.Model = null;
            this._ttv.MultiSelect = true;
            this._ttv.Name = "_ttv";
            this._ttv.NoSearchStrings = false;
            this._ttv.OnlyWhenFocused = false;
            this._ttv.OpenEditOnDblClk = true;
            this._ttv.ReadOnly = false;
            this._ttv.Scrollable = true;
            this._ttv.ShowLines = true;
            this._ttv.ShowPlusMinus = true;
            this._ttv.ShowRootLines = true;
            this._ttv.ToggleOnDblClk = false;
            this._ttv.ColumnWidthChanged += this.OnTreeTableViewColumnWidthChanged;
            this._ttv.SizeChanged += this.OnTreeTableViewSizeChanged;
            this._ttv.MouseUp += this.OnTtvMouseUp;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // HierarchicalPropertiesEditor
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this._ttv);
            this.Name = "HierarchicalPropertiesEditor";
            resources.ApplyResources(this, "$this");
            ((ISupportInitialize)this._errorProvider).EndInit();
            this.ResumeLayout(false);
        }
    }
}
