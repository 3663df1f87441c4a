/*
 * Base of every tree-table node in the hierarchical properties editor. Each node holds the owning
 * model, an Id, a parent link and an ordered child list. AddChild, InsertChild and RemoveAt keep
 * parent links in step and raise the model's insert and remove events. Subclasses supply GetValue
 * and Update and may override SetValue, IsEditable, RemoveChild and GetIndex, whose base versions
 * refuse edits, report read-only when the model is, or find nothing. Column indexes map to logical
 * columns through the model, and text-list lookups use the model's project handle.
 */
using System;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualObject;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public abstract class HierarchicalEditorNodeBase : ITreeTableNode
    {
        /// <summary>
        /// Set by AddChild and InsertChild and cleared by RemoveAt.
        /// </summary>
        HierarchicalEditorNodeBase _parent;
        protected HierachicalPropertiesEditorModel _model;
        /// <summary>
        /// Typed as ITreeTableNode, so searches that need Id cast each entry and skip non-editor
        /// nodes.
        /// </summary>
        protected List<ITreeTableNode> _children = new List<ITreeTableNode>();

        protected HierarchicalEditorNodeBase(HierachicalPropertiesEditorModel model, long nodeId)
        {
            // Checked only in debug builds; with a null model, the first event or ReadOnly check
            // fails.
            Debug.Assert(model != null, "model != null");
            _model = model;
            Id = nodeId;
        }

        internal void AddChild(HierarchicalEditorNodeBase node)
        {
            if (node == null)
                throw new System.ArgumentNullException("node");
            node._parent = this;
            _children.Add(node);
            // Count - 1 after the add is the appended position; for example, adding a third child
            // gives index 2.
            _model.RaiseInserted(new TreeTableModelEventArgs(this, _children.Count - 1, node));
        }

        internal void InsertChild(int index, HierarchicalEditorNodeBase node)
        {
            if (node == null)
                throw new System.ArgumentNullException("node");
            node._parent = this;
            // A negative index still sets the parent link but inserts nothing and raises no event;
            // an index above Count makes List.Insert throw ArgumentOutOfRangeException.
            if (index >= 0)
            {
                _children.Insert(index, node);
                _model.RaiseInserted(new TreeTableModelEventArgs(this, index, node));
            }
        }

        internal void RemoveAt(int index)
        {
            // GetChild validates the index first, so an out-of-range index throws before anything
            // changes.
            var node = GetChild(index);
            _children.RemoveAt(index);
            var node2 = node as HierarchicalEditorNodeBase;
            if (node2 != null)
                node2._parent = null;
            // Raised after removal, with the old index and the removed node.
            _model.RaiseRemoved(new TreeTableModelEventArgs(this, index, node));
        }

        /// <summary>
        /// Remove the child with Id equal to lIdToRemove.
        /// </summary>
        /// <param name="lIdToRemove"></param>
        /// <returns>True if child removed</returns>
        public virtual bool RemoveChild(long lIdToRemove)
        {
            // The base node finds nothing; CategoryRootNode overrides this with a recursive
            // search.
            return false;
        }

        /// <summary>
        /// Id of this node
        /// </summary>
        internal long Id { get; set; }

        /// <summary>
        /// The model this node belongs to
        /// </summary>
        public HierachicalPropertiesEditorModel Model { get { return _model; } }

        /// <summary>
        /// Is this a dummy node
        /// </summary>
        public bool IsEmpty { get { return Id == -1; } }

        /// <summary>
        /// The number of children of this node
        /// </summary>
        public int ChildCount { get { return _children.Count; } }

        /// <summary>
        /// The child at the specified index
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            if (nIndex < 0 || nIndex >= _children.Count)
                throw new System.ArgumentOutOfRangeException("nIndex");
            return _children[nIndex];
        }

        public virtual int GetIndex(ITreeTableNode node)
        {
            // -1 means not found; overrides search their own children.
            return -1;
        }

        /// <summary>
        /// Weather or not this node has any child
        /// </summary>
        public bool HasChildren { get { return ChildCount > 0; } }

        /// <summary>
        /// Gets weather or not the value of the specified column is editable.
        /// This method returns true if the model is editable
        /// </summary>
        /// <param name="nColumnIndex">The index of the column</param>
        /// <returns>True if cell is editable, false otherwise</returns>
        public virtual bool IsEditable(int nColumnIndex)
        {
            return !_model.ReadOnly;
        }

        /// <summary>
        /// Returns the parent or null when there's no parent
        /// </summary>
        public ITreeTableNode Parent { get { return _parent; } }

        public HierarchicalEditorNodeBase FindChildById(long lSearchId)
        {
            // Depth-first and pre-order: a child is compared before its descendants, so when Ids
            // repeat the first in list order wins; this node itself is never compared.
            foreach (var childCandidate in _children)
            {
                var child = childCandidate as HierarchicalEditorNodeBase;
                if (child != null)
                {
                    if (child.Id == lSearchId)
                    {
                        return child;
                    }
                    var foundChild = child.FindChildById(lSearchId);
                    if (foundChild != null)
                    {
                        return foundChild;
                    }
                }
            }
            return null;
        }

        public virtual void SetValue(int nColumnIndex, object value)
        {
            // Nodes that do not override SetValue reject every edit.
            throw new System.InvalidOperationException("Tried to modify a readonly node");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            if (nIndex1 < 0 || nIndex1 >= _children.Count)
                throw new System.ArgumentOutOfRangeException("nIndex1");
            if (nIndex2 < 0 || nIndex2 >= _children.Count)
                throw new System.ArgumentOutOfRangeException("nIndex2");
            // Swaps in place without raising any model event; parent links need no change because
            // both nodes stay under this parent.
            ITreeTableNode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }

        internal int GetModelIndex()
        {
            // Position as seen from the model's sentinel root, found through its GetIndex.
            return Model.Sentinel.GetIndex(this);
        }

        internal EditorColumns GetLogicalColumn(int nColumnIndex)
        {
            return Model.GetLogicalColumn(nColumnIndex);
        }

        protected string GetTextListEntryOrDefault(string stTextListEntry, string stDefault, out bool xTextListEntryFound)
        {
            xTextListEntryFound = false;
            // Null, empty or whitespace-only keys skip the lookup and return the default with
            // found false.
            if (string.IsNullOrWhiteSpace(stTextListEntry))
                return stDefault;

            string stTextListEntryContent;
            string stLoadError;
            stTextListEntryContent = APEnvironment.CreateTextListHelper().LoadTextFromTextList(_model.ProjectHandle, stTextListEntry, out stLoadError);

            // Success is judged by an empty load error, not by the content, so an entry whose text
            // is empty still counts as found.
            if (string.IsNullOrEmpty(stLoadError))
            {
                xTextListEntryFound = true;
                return stTextListEntryContent;
            }

            // On a load error, the default is returned and found stays false.
            return stDefault;
        }

        public abstract object GetValue(int nColumnIndex);
        public abstract void Update(IHierarchicalPropertiesNodeBase input);
    }
}
