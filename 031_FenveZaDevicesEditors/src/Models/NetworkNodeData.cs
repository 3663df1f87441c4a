/*
 * Holds, immutably, what the tree renderer needs for one node. That is the text returned as the
 * cell's string (TreeString), the text drawn (Label), the font style, an image-list index, and
 * flags for the used-slot marker and the faded, disabled look. The constructor fixes all of these
 * values.
 */
using System.Drawing;

namespace FenveZa.Devices.Editors.Models
{
    // Additional data used to display nodes in the tree table view.
    public class NetworkNodeData
    {
        public NetworkNodeData(string stTreeString, string stLabel, FontStyle fontStyle, int nImageIndex, bool bShowUsedSlotIcon, bool bIsDisabled)
        {
            this.Label = stLabel;
            this.TreeString = stTreeString;
            this.FontStyle = fontStyle;
            this.nImageIndex = nImageIndex;
            this.bShowUsedSlotIcon = bShowUsedSlotIcon;
            this.bIsDisabled = bIsDisabled;
        }

        #region Properties

        public string Label { get; }

        public string TreeString { get; }

        public FontStyle FontStyle { get; }

	    public int nImageIndex { get; }

	    public bool bShowUsedSlotIcon { get; }
	
	    public bool bIsDisabled { get; }

        #endregion
    }
}
