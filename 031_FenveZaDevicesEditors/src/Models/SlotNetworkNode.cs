/*
 * Represents a leaf node for a numbered slot. Its name and tree text are "Slot " plus the number,
 * so slot 3 shows "Slot 3". Renaming is ignored, the address is empty, no child is accepted, and
 * nothing is added to the property table. Its display data is always regular-weight and disabled,
 * uses image index 3, and shows no used-slot marker.
 */
using System;
using System.Collections;
using System.Drawing;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Controls.Controls;

namespace FenveZa.Devices.Editors.Models
{
	public class SlotNetworkNode : NetworkNode
	{
        /// <summary>
        /// The parent is stored in this class's own field. The base class's parent link is left
        /// unset.
        /// </summary>
        public SlotNetworkNode(ITreeTableNode parent, int slotNumber)
        {
            _parent = parent;
            _slotNumber = slotNumber;
        }

        #region Implementation
        /// <summary>
        /// These members hide the base class members rather than overriding them. They run only
        /// when the caller holds a SlotNetworkNode reference, while calls through NetworkNode or
        /// ITreeTableNode reach the base members.
        /// </summary>
        public int ChildCount => 0;

        public bool HasChildren => false;

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }


        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            return string.Empty;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("Cannot set the value of any column");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }

        public override string Name
        {
            get
            {
                return "Slot " + _slotNumber;
            }
            set
            {
                //nothing to do
            }
        }

        public override string NewName
        {
            get
            {
                return Name;
            }
            set
            {
                //nothing to do
            }
        }

        public override string GetNodeAddress()
        {
            return string.Empty;
        }

        public override string TreeString => Name;

        public override bool CanAddChildNode(NetworkNode node)
        {
            return false;
        }

        public override void FillPropertyTable(IDictionary dictionary)
        {
        }

        /// <summary>
        /// Returns null instead of a pending result, so a caller gets nothing to pass to
        /// EndUpdateOnlineState, which throws on every call.
        /// </summary>
        public override IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state)
        {
            return null;
        }

        public override OnlineState EndUpdateOnlineState(IAsyncResult asyncResult)
        {
            throw new InvalidOperationException("EndUpdateOnlineState may be called only after a previous successful BeginUpdateOnlineState.");

        }



        public override NetworkNodeData GetNodeData()
        {
            return new NetworkNodeData(TreeString, TreeString, FontStyle.Regular, 3, false, true);
        }
        #endregion

        #region Fields
        private ITreeTableNode _parent;
        private int _slotNumber;
        #endregion
    }
}
