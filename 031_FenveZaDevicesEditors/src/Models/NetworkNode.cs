/*
 * Serves as the abstract base for nodes of a tree table. Each node owns an ordered child list and
 * a parent link, and it exposes its display data through GetNodeData, which GetValue returns for
 * column 0. AddChild, RemoveChild, ClearChildren and SetChild keep each child's parent link in
 * step with the list. Subclasses supply the name, the address, which children are allowed, what
 * goes into the property table, and the asynchronous online-state check. No cell can be set, and
 * the online state starts as DontKnow.
 */
using System;
using System.Collections;
using _3S.ElreVia.Controls.Controls;
using System.Collections.Generic;
using _3S.ElreVia;

namespace FenveZa.Devices.Editors.Models
{
    // Base class for all network nodes.
    public abstract class NetworkNode : ITreeTableNode
    {		
        #region Constructor(s)

		protected NetworkNode()
        {
        }
        #endregion

        #region Properties
        public bool IsDisabled { get; set; }

        public virtual NodeResolverInfo ResolverInfo
        {
            get 
            {
                return _nodeResolverInfo;
            }
            set
            {
                _nodeResolverInfo = value;
            }

        }
        #endregion

        /// <summary>
        /// Computes the address of a node, includes the addresses of all its predecessors.
        /// </summary>
        public abstract string GetNodeAddress();

        public abstract string Name { get; set; }
        public abstract string NewName { get; set; }
        protected NetworkNodeCollection _children = new NetworkNodeCollection();
        protected NodeResolverInfo _nodeResolverInfo = new NodeResolverInfo();

        public abstract string TreeString { get; }

        /// <summary>
        /// CanAddChildNode is checked first, so a rejected node throws ArgumentException before its
        /// Parent changes. The result of the collection's Add is returned unchanged.
        /// </summary>
        public virtual int AddChild(NetworkNode node)
        {
            if (!CanAddChildNode(node))
            {
                throw new ArgumentException("Cannot add this node");
            }
            node.Parent = this;
            return _children.Add(node);
        }

        /// <summary>
        /// Parent is cleared even when the node was not in the list.
        /// </summary>
        public virtual void RemoveChild(NetworkNode node)
        {
            _children.Remove(node);
            node.Parent = null;
        }

        /// <summary>
        /// Every child is detached before the list is emptied, so no former child still points at
        /// this node.
        /// </summary>
        public virtual void ClearChildren()
        {
            foreach (NetworkNode child in _children)
            {
                child.Parent = null;
            }
            _children.Clear();
        }

        /// <summary>
        /// A new array is built on each read, so changing the returned array never changes the
        /// node's own list.
        /// </summary>
        public NetworkNode[] Children
        {
            get
            {
                NetworkNode[] childNodes = new NetworkNode[_children.Count];
                int i = 0;
                foreach (NetworkNode entry in _children)
                {
                    childNodes[i++] = entry;
                }
                return childNodes;
            }
        }

        /// <summary>
        /// Determines whether a node is child node.
        /// </summary>
        /// <param name="node">Node to check for child node relationship.</param>
        /// <returns><c>true</c> if child node; otherwise <c>false</c>.</returns>
        public bool HasChildNode(NetworkNode node)
        {
            return _children.Contains(node);
        }

        #region ITreeTableView Members

        #region Properties
        public abstract bool CanAddChildNode(NetworkNode node);

        public OnlineState OnlineState
        {
            get
            {
                return _onlineState;
            }
            set
            {
                _onlineState = value;
            }
        }
        #endregion

        /// <summary>
        /// Stays DontKnow until something assigns OnlineState.
        /// </summary>
        protected OnlineState _onlineState = OnlineState.DontKnow;

        #endregion

        #region ITreeTableNode Members

        public abstract void FillPropertyTable(IDictionary dictionary);

        public bool HasChildren => _children.Count > 0;

        public int ChildCount => _children.Count;

        /// <summary>
        /// Only column 0 has content. For example, GetValue(0) returns GetNodeData() and
        /// GetValue(2) returns null.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return GetNodeData();
            }
            else
            {
                return null;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("Cannot set the value of any column");
        }

        #endregion

        #region ITreeNode Members

        /// <summary>
        /// Compares by reference against each GetChild(i) for i from 0 to ChildCount-1. A result of
        /// -1 means the node is not a direct child.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            for (int i = 0; i < ChildCount; ++i)
            {
                if (node == GetChild(i))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Exchanges the two entries in place. Parent links are untouched because both children
        /// stay under this node.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            NetworkNode temp = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = temp;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        /// <summary>
        /// Only the new child is linked to this node. The child it replaces keeps its old Parent
        /// value.
        /// </summary>
        public void SetChild(int nIndex, NetworkNode child)
        {
            child.Parent = this;
            _children[nIndex] = child;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return m;
            }
            set
            {
                m = value;
            }
        }

        #endregion

        #region ITreeTableNodeEditModus Members

        /// <summary>
        /// Subclasses start the online check here, and EndUpdateOnlineState finishes it from the
        /// IAsyncResult returned.
        /// </summary>
        public abstract IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state);

        public abstract OnlineState EndUpdateOnlineState(IAsyncResult asyncResult);

        #endregion

        protected ITreeTableNode m;

        #region Public methods

        public abstract NetworkNodeData GetNodeData();
        #endregion
    }
}
