/*
 * Wraps one IDNITEM as a node of the IDN tree table: it supplies cell values by column and writes
 * edits back into the item. A node created without a parent is a root; it shows only its name and
 * can never be edited. A node with a parent adds itself to that parent's child list while it is
 * being constructed, so creating and attaching are one step. The model's public _bHideErrorColumns
 * flag changes what column 5 holds. IsEditable decides which cells the view may open, SetValue
 * does the checked write, and every accepted edit raises a changed event on the model.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    class IDNNode:ITreeTableNode,INode
    {
        IDNITEM _node;
        SercosModulInitConfigModel _model;
        IDNNode _root;
        IDNNode _parent;

        /// <summary>
        /// These indices follow the order in which SercosModulInitConfigModel adds columns when
        /// error columns are shown. With error columns hidden the model has only six columns, and
        /// index 5 is the comment column.
        /// </summary>
        private const int COLUMN_LINE= 0;
        private const int COLUMN_INDEX= 1;
        private const int COLUMN_NAME= 2;
        private const int COLUMN_VALUE=3;
        private const int COLUMN_LENGTH = 4;
        private const int COLUMN_COMMAND = 5;
        private const int COLUMN_CHECKABORT = 6;
        private const int COLUMN_CHECKJUMP = 7;
        private const int COLUMN_JUMPLINE = 8;
        private const int COLUMN_COMMENT = 9;

        private bool _bReadOnly = false;
        /// <summary>
        /// Holds the child nodes in display order; GetIndex, GetChild and SwapChildren all work on
        /// positions in this list.
        /// </summary>
        private ArrayList _children = new ArrayList();

        /// <summary>
        /// The node is registered with its parent here, so callers must not add it to the parent
        /// again.
        /// </summary>
        public IDNNode(IDNITEM item, SercosModulInitConfigModel model, IDNNode parent)
        {
            if (parent == null)
                _root = this;
            else
                parent._children.Add(this);

            _node = item;
            _model = model;
            _parent = parent;
        }
        public IDNNode(IDNITEM item, int iPosition, SercosModulInitConfigModel model, IDNNode parent)
        {
            if (parent == null)
                _root = this;
            else
            {
                // A negative position is clamped to 0. A position larger than the child count
                // makes ArrayList.Insert throw before any field is set.
                if (iPosition < 0)
                    iPosition = 0;
                parent._children.Insert(iPosition, this);
            }

            _node = item;
            _model = model;
            _parent = parent;
        }
        
        public IDNITEM ItemData
        {
            get
            {
                return _node;
            }
            set
            {
            }
        }

        public bool ReadOnly
        {
            get
            {
                return _bReadOnly;
            }
            set
            {
                _bReadOnly = value;
            }
        }
        
        public Object GetValue(int nColumnIndex)
        {
            IConverterToIEC cnv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Mnemonic);

            // A root node shows its item name in column 0 and empty text in every other column.
            if (_parent == null)
            {
                if (nColumnIndex == 0)
                {
                    return _node.stName;
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                switch (nColumnIndex)
                {
                    case COLUMN_LINE:
                        return _node.uiLine.ToString();
                    case COLUMN_INDEX:
                        return _node.EIDN.ToString();
                    case COLUMN_NAME:
                        return _node.stName;
                    case COLUMN_VALUE:
                        return _node.stValue;
                    // Length, the two check flags and the jump line are returned as their raw
                    // types, not as strings. The check-box renderer draws an image only when the
                    // cell value is a bool.
                    case COLUMN_LENGTH:
                        return _node.ulSize;
                    case COLUMN_CHECKABORT:
                        return _node.bAbortWhenError;
                    case COLUMN_CHECKJUMP:
                        return _node.bJumpLineWhenError;
                    case COLUMN_JUMPLINE:
                        return _node.uiJumpLine;
                    case COLUMN_COMMENT:
                        return _node.stComment;
                    case COLUMN_COMMAND:
                        // With error columns hidden, index 5 is the model's comment column, so the
                        // comment is returned instead of the command text.
                        if (_model._bHideErrorColumns)
                            return _node.stComment;
                        switch (_node.command)
                        {
                            case IDNCOMMAND.Write:
                                return strings.IDNCommandWrite;
                            case IDNCOMMAND.Read:
                                return strings.IDNCommandRdCmp;
                            case IDNCOMMAND.Execute:
                                return strings.IDNCommandExecute;
                            default :
                                return string.Empty;
                        }
                    default:
                        throw new ArgumentOutOfRangeException("nColumnIndex");
                }
            }
        }

        #region ITreeTableNode Members

        public bool HasChildren
        {
            get
            {
                return (ChildCount > 0);
            }
        }

        public int ChildCount
        {
            get
            {
                return _children.Count;
            }
        }

        public virtual void RemoveChild(IDNNode node)
        {
            _children.Remove(node);
        }

        public void SetValue(int nColumnIndex, Object value)
        {
            // SetValue does not check ReadOnly or IsEditable itself. This flag records whether any
            // column branch accepted the value.
            bool bHasChanged = false;
            if (3 == nColumnIndex)
            {
                // Square brackets are removed only for validation: "[1,2]" is checked as "1,2",
                // but the stored value keeps the text as given.
                string valueCheck = value.ToString().Replace("[", "").Replace("]", "");

                if (ModuleIDNSelect.CheckValues(_node.stDataType, valueCheck, false))
                {
                    _node.stValue = value.ToString();
                    bHasChanged = true;
                }
                else
                {
                    // A value that ModuleIDNSelect.CheckValues rejects leaves the item unchanged
                    // and raises the localized limits message.
                    throw new InvalidOperationException(strings.ValueOutsideLimits);
                }
            }
            if (9 == nColumnIndex || (_model._bHideErrorColumns && 5 == nColumnIndex))
            {
                _node.stComment = value.ToString();
                bHasChanged = true;
            }
            if (6 == nColumnIndex)
            {
                // Unboxing needs exactly a bool here, and exactly a uint for the jump line; any
                // other boxed type throws InvalidCastException.
                _node.bAbortWhenError = (bool)value;
                bHasChanged = true;
            }
            if (7 == nColumnIndex)
            {
                _node.bJumpLineWhenError = (bool)value;
                bHasChanged = true;
            }
            if (8 == nColumnIndex)
            {
                _node.uiJumpLine = (uint)value;
                bHasChanged = true;
            }
            if (bHasChanged)
            {
                // Only accepted edits raise the model's changed event.
                _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
                return;
            }

            // Columns 0 to 2 and column 4 end here, and so does column 5 while error columns are
            // shown.
            throw new InvalidOperationException("This cell is read-only.");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        /// <summary>
        /// Swaps two list entries without raising a model event; both indices must be valid, or the
        /// ArrayList indexer throws.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            IDNNode clipIDNNode = (IDNNode)this._children[nIndex1];
            this._children[nIndex1] = this._children[nIndex2];
            this._children[nIndex2] = clipIDNNode;
        }
        public ITreeTableNode GetChild(int nIndex)
        {
            // An index at or past the child count returns null; a negative index still reaches the
            // ArrayList indexer and throws.
            if (nIndex < _children.Count)
                return (ITreeTableNode)_children[nIndex];
            else
                return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            if (_parent == null)
                return false;

            if (ReadOnly)
                return false;

            // The value column is locked for Execute commands. The jump-line column opens only
            // while bJumpLineWhenError is set, so ticking the jump check box makes column 8
            // editable.
            if (3 == nColumnIndex && IDNCOMMAND.Execute != _node.command)
                return true;
            if (9 == nColumnIndex || (_model._bHideErrorColumns && 5 == nColumnIndex))
                return true;
            if (6 == nColumnIndex)
                return true;
            if (7 == nColumnIndex)
                return true;
            if (8 == nColumnIndex && _node.bJumpLineWhenError)
                return true;
            
            return false;
        }
        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        #endregion

        #region INode Members

        /// <summary>
        /// Always reports no error and ignores assignments, so MyLabelTreeTableViewRenderer never
        /// draws its red overlay for these nodes.
        /// </summary>
        public bool HasError
        {
            get
            {
                return false;
            }
            set
            {
               
            }
        }

        #endregion
    }
}
