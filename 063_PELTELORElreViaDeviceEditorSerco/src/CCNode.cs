/*
 * Holds one row of a cross-communication tree table. A root node wraps a CrossCommunication and
 * shows its producer in columns 0–2 and its first consumer in columns 3–5. Each child node wraps
 * one further CCSetting, shown only in the consumer columns. SercosCCModel builds these nodes, and
 * the child constructor links each child into its parent's list, so the indexes from GetIndex
 * follow insertion order. Every cell is read-only, and MyCCLabelTreeTableViewRenderer reads the
 * validity and read-only flags to pick text colours.
 */
using System;
using System.Collections;
using _3S.ElreVia.Controls.Controls;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	internal class CCNode : ITreeTableNode
	{
		/// <summary>
		/// Set only on root nodes; child nodes leave it null and keep their data in _setting.
		/// </summary>
		private CrossCommunication _node;
		private SercosCCModel _model;
        /// <summary>
        /// Child nodes in insertion order; a child's position in this list is the index reported to
        /// the view.
        /// </summary>
        private ArrayList _children = new ArrayList();

        private CCNode _root;
        private CCNode _parent;
        private CCSetting _setting;

        /// <summary>
        /// These indexes must match the order of the columns added in the SercosCCModel
        /// constructor. Producer columns are 0–2 and consumer columns 3–5, and the renderer's split
        /// at 3 relies on this.
        /// </summary>
        public const int COLUMN_CONSUMER_NAME = 3;
        public const int COLUMN_CONSUMER_IDN = 4;
        public const int COLUMN_CONSUMER_FG = 5;
        public const int COLUMN_PRODUCER_NAME = 0;
        public const int COLUMN_PRODUCER_IDN = 1;
        public const int COLUMN_PRODUCER_FG = 2;

        private bool _bReadOnly = false;   
        /// <summary>
        /// Both validity flags start true, and the renderer turns cells red only once one is set to
        /// false.
        /// </summary>
        private bool _bCCProducerValid = true;
        private bool _bCCConsumerValid = true;

		public CCNode(CrossCommunication item, SercosCCModel model)
		{
            _node = item;
            _model = model;
            _root = this;
		}

        public CCNode(CCSetting item, SercosCCModel model, CCNode parent)
        {
            if (parent == null)
                _root = this;
            else parent._children.Add(this); 
            _setting = item;
            _model = model;
            _parent = parent;
        }

		public CrossCommunication ItemData
		{
            get { return _node; }
            set { _node = value; }
		}

        public CCSetting Setting
        {
            get { return _setting; }
            set { _setting = value; }
        }

		public bool ReadOnly
		{
            get { return _bReadOnly; }
			set { _bReadOnly = value; }
		}

		public bool CCProducerValid
		{
            get { return _bCCProducerValid; }
            set { _bCCProducerValid = value; }
		}

		public bool CCConsumerValid
		{
            get { return _bCCConsumerValid; }
            set { _bCCConsumerValid = value; }
		}

		public object GetValue(int nColumnIndex)
		{
            // A node without a parent is treated as a root row and reads from _node; any other
            // node reads from _setting.
            if (_parent == null)
			{
				switch (nColumnIndex)
				{
                    case COLUMN_CONSUMER_FG:
                        // A CrossCommunication with no consumers shows empty consumer cells
                        // instead of failing on index 0.
                        if (_node.Consumer.Count > 0)
                            return _node.Consumer[0].stIDNName;
                        else return string.Empty;
                    case COLUMN_CONSUMER_IDN:
                        if (_node.Consumer.Count > 0)
                            return _node.Consumer[0].IDN.ToString();
                        else return string.Empty;
                    case COLUMN_CONSUMER_NAME:
                        if (_node.Consumer.Count > 0)
                            return _node.Consumer[0].stName;
                        else return string.Empty;
                    case COLUMN_PRODUCER_FG:
                        return _node.Producer.stIDNName;
                    case COLUMN_PRODUCER_IDN:
                        return _node.Producer.IDN.ToString();
                    case COLUMN_PRODUCER_NAME:
                        return _node.Producer.stName;
					default:
						throw(new ArgumentOutOfRangeException("nColumnIndex"));
				}
			}
            else
            {
                switch (nColumnIndex)
			    {
                    case COLUMN_CONSUMER_FG:
                        return this._setting.stIDNName;
                    case COLUMN_CONSUMER_IDN:
                        return this._setting.IDN.ToString();
                    case COLUMN_CONSUMER_NAME:
                        return this._setting.stName;
                    // Child rows leave the producer columns blank, since the producer is shown
                    // once on the root row.
                    default:
                        return string.Empty;
                }
            }

		}

		public bool HasChildren
		{
			get { return this.ChildCount>0; }
		}

		public int ChildCount
		{
			get { return _children.Count; }
        }

        public virtual void RemoveChild(CCNode node)
        { 
            _children.Remove(node);
        }

		public void SetValue(int nColumnIndex, object value)
		{
			// Every column reports itself as not editable, and any attempt to write a value
			// throws.
			throw new InvalidOperationException("This cell is read-only.");
		}

		public int GetIndex(ITreeTableNode node)
		{
            return _children.IndexOf(node);
        }

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
            // An index past the end yields null instead of throwing.
            if (nIndex < _children.Count)
                return (ITreeTableNode)_children[nIndex];
            else return null;
		}

		public bool IsEditable(int nColumnIndex)
		{
            return false;
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}
	}
}
