/*
 * Represents one signal as a read-only leaf row under its parameter-group node. It shows the SPN,
 * name and bit size in the same five columns the group rows use.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    using System;
    using _3S.ElreVia.Controls.Controls;

    internal class ConfigSignalNode : ITreeTableNode
    {
        public ConfigSignalNode(ConfigPGNode pg, ConfigSignal signal)
        {
            _pg = pg;
            ItemData = signal;
        }

        public ConfigSignal ItemData { get; }

        public int ChildCount
        {
            get { return 0; }
        }
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        /// <summary>
        /// Leaf nodes have no children, so the index is always 0 whatever node is passed.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ENABLE_ID:
                    {
                        // Returns a plain false rather than a check state; the PG-only checkbox
                        // renderer leaves this cell undrawn for signal rows.
                        return false;
                    }
                case COLUMN_ID:
                    {
                        return ItemData.uiSPN.ToString();
                    }
                case COLUMN_NAME:
                    {
                        return ItemData.sName;
                    }
                    case COLUMN_LENGTH:
                        {
                            // A 16-bit signal, for example, shows "16 Bits".
                            return ((ulong)ItemData.usBitSize).ToString() + " Bits";
                        }
                    case COLUMN_TYPE:
                    {
                        return string.Empty;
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
                return false;
            }
        }
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            // Returns the owning group node passed to the constructor, which lets the view walk
            // from a signal up to its group.
            get { return _pg; }
        }

        /// <summary>
        /// Signal rows have no editable column, so writes are ignored and no change event is
        /// raised.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        private ConfigPGNode _pg;
        public const Int32 ENABLE_ID = 0;
        public const Int32 COLUMN_ID = 1;
        public const Int32 COLUMN_NAME = 2;
        public const Int32 COLUMN_LENGTH = 3;
        public const Int32 COLUMN_TYPE = 4;
    }
}
