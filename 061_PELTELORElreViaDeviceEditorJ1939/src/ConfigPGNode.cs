/*
 * Adapts a configured parameter group to a tree-table row whose children are one signal node per
 * entry of its signal list. The view reads cells through GetValue by column index. Only the enable
 * column can be written back through SetValue, which sets the group's enabled flag and notifies
 * the owning select model. The child list is kept parallel to the group's signal list:
 * UpdateChildNodes rebuilds it in list order, and SwapChildren swaps both lists at the same
 * indices.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    internal class ConfigPGNode : ITreeTableNode
    {
        public ConfigPGNode(ConfigParameterGroup item, ConfigPGSelectModel model)
        {
            ItemData = item;
            _model = model;
            // The child list starts empty from its field initializer, so this first pass creates a
            // new node for every signal.
            UpdateChildNodes();
        }

        public ConfigParameterGroup ItemData { get; }

        /// <summary>
        /// Rebuilds the children in the current signal-list order and drops signals no longer
        /// listed. An existing node object is reused for any signal already present, so holders of
        /// old nodes still see the same objects. A signal appearing twice in the list would make
        /// the next rebuild throw from Dictionary.Add.
        /// </summary>
        public void UpdateChildNodes()
        {
            var dict = new Dictionary<ConfigSignal, ConfigSignalNode>();

            foreach (var node in _children)
            {
                dict.Add(node.ItemData, node);
            }
            _children.Clear();
            foreach (var signal in ItemData.SignalList)
            {
                ConfigSignalNode node;
                if (dict.TryGetValue(signal, out node) == false)
                {
                    node = new ConfigSignalNode(this, signal);
                }
                _children.Add(node);
            }
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ENABLE_ID:
                    {
                        if (_model.View.ReadOnly == true)
                        {
                            // A read-only view gets the read-only check states, which the
                            // check-state editor in this document leaves unchanged instead of
                            // toggling.
                            return (ItemData.bEnabled == true) ? SeveralCheckedStates.Enabled_ReadOnly : SeveralCheckedStates.Disabled_ReadOnly;
                        }
                        else
                        {
                            return (ItemData.bEnabled == true) ? SeveralCheckedStates.Enabled : SeveralCheckedStates.Disabled;
                        }
                    }
                case COLUMN_ID:
                    {
                        return ItemData.uiPGN.ToString();
                    }
                case COLUMN_NAME:
                    {
                        return ItemData.sName;
                    }
                case COLUMN_LENGTH:
                    {
                        // For example, a length of 8 gives "8 Bytes".
                        return ((ulong)ItemData.usLength).ToString() + " Bytes";
                    }
                case COLUMN_TYPE:
                    {
                            if (ItemData.Type == ConfigParameterGroup.PGType.BROADCAST)
                                return Strings.Broadcast;
                            else
                                return Strings.Peer2Peer;
                    }
                    default:
                    {
                        throw new ArgumentOutOfRangeException("nColumnIndex");
                    }
            }
        }

        public bool HasChildren
        {
            get
            {
                return _children.Count > 0;
            }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case ENABLE_ID:
                    {
                        // Any value other than Enabled clears the flag, including
                        // Enabled_ReadOnly; a value that is not a check state fails the cast.
                        ItemData.bEnabled = ((SeveralCheckedStates)value) == SeveralCheckedStates.Enabled;
                        break;
                    }
            }
            // The change event is raised for every column index, even ones that write nothing.
            _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
        }

        public int GetIndex(ITreeTableNode node)
        {
            if (!(node is ConfigSignalNode))
                return -1;

            // Yields -1 when the signal node is not among this group's children.
            return _children.IndexOf(node as ConfigSignalNode);
        }

        /// <summary>
        /// Swaps in the signal list and the child list together, so both keep the same order and a
        /// later UpdateChildNodes rebuilds the same sequence.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            var signal1 = ItemData.SignalList[nIndex1];
            var signal2 = ItemData.SignalList[nIndex2];
            ConfigSignalNode node1 = _children[nIndex1];
            ConfigSignalNode node2 = _children[nIndex2];

            ItemData.SignalList[nIndex1] = signal2;
            ItemData.SignalList[nIndex2] = signal1;
            _children[nIndex1] = node2;
            _children[nIndex2] = node1;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // Indices at or past the end give null; a negative index still reaches the list
            // indexer and throws.
            if (nIndex < _children.Count)
                return _children[nIndex];

            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ENABLE_ID:
                    return true;
                default:
                    return false;
            }
        }
        public ITreeTableNode Parent
        {
            // Group nodes are tree roots, so they report no parent.
            get { return null; }
        }
        private List<ConfigSignalNode> _children = new List<ConfigSignalNode>();
        private ConfigPGSelectModel _model;
        public const Int32 ENABLE_ID = 0;
        public const Int32 COLUMN_ID = 1;
        public const Int32 COLUMN_NAME = 2;
        public const Int32 COLUMN_LENGTH = 3;
        public const Int32 COLUMN_TYPE = 4;
    }
}
