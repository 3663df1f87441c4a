using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.ProjectWizards.Controls
{
    using System;

    /// <inheritdoc />
    /// <summary>
    /// Extension of the <see cref="T:System.Windows.Forms.CheckedListBox" />.
    /// </summary>
    public class EnhancedCheckedListBox : CheckedListBox
    {
        #region Constants

        /// <summary>
        /// The width of a checkbox.
        /// </summary>
        private const int CheckboxWidth = 15;

        #endregion

        #region Fields

        /// <summary>
        /// The drawn width of each item, keyed by item index.
        /// </summary>
        private Dictionary<int, int> _itemXLocations;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether AutoItemWidth is used.
        /// </summary>
        public bool AutoItemWidth { get; set; }

        #endregion

        #region Construction and Initialization

        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Windows.Forms.CheckedListBox" /> class.
        /// </summary>
        public EnhancedCheckedListBox()
        {
            // Filled only while AutoItemWidth is on, as items are drawn; click handling depends on
            // whether it holds any entries.
            _itemXLocations = new Dictionary<int, int>();
        }

        #endregion

        #region Implementation

        /// <inheritdoc />
        /// <summary>
        /// Paints the list box.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            var myForeColor = ForeColor;
            var myBackColor = BackColor;

            var myItemState = e.State;

            // A focused item always gets its focus rectangle, even when the state asks to hide it.
            if ((myItemState & DrawItemState.Focus) == DrawItemState.Focus)
            {
                myItemState = myItemState & ~DrawItemState.NoFocusRect;
            }

            // The selected flag is cleared, so a selected item is painted with normal colours
            // rather than the highlight.
            if ((myItemState & DrawItemState.Selected) == DrawItemState.Selected)
            {
                myItemState = myItemState & ~DrawItemState.Selected;
            }

            var myBounds = e.Bounds;

            if (AutoItemWidth && e.Index >= 0)
            {
                // measure text width and set auto width
                var myItemText = Items[e.Index].ToString();
                using (var g = CreateGraphics())
                {
                    // Width is the text width plus a DPI-scaled checkbox, e.g. 80 px of text at
                    // 144 DPI gives 80 + 22 = 102.
                    var myWidth = (int) g.MeasureString(myItemText, Font).Width + GetScaledCheckboxSize(g);

                    // A redraw replaces the stored width, so each index holds only its latest
                    // measurement.
                    if (_itemXLocations.ContainsKey(e.Index))
                        _itemXLocations.Remove(e.Index);
                    _itemXLocations.Add(e.Index, myWidth);

                    // Items are laid side by side: each item's left edge is the sum of the widths
                    // before it.
                    myBounds = new Rectangle(CurrentWidthUptoIndex(e.Index),
                        e.Bounds.Y, myWidth, e.Bounds.Height);
                }
            }

            // Rebuilt with the adjusted state and bounds and the control's own colours, not the
            // caller's.
            var myArgs = new DrawItemEventArgs(e.Graphics, e.Font, myBounds
                , e.Index, myItemState, myForeColor, myBackColor);
            base.OnDrawItem(myArgs);
        }

        /// <inheritdoc />
        /// <summary>
        /// Overridden to detect mouseclick on content.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // When widths are stored, a click selects by horizontal position instead of the
            // default row hit test.
            if (_itemXLocations?.Count > 0)
            {
                for (var i = 0; i < _itemXLocations.Count && i < Items.Count; i++)
                {
                    // Item i covers the range from the sum of earlier widths (exclusive) up to
                    // that sum plus its own width; a click on x = 0 matches no item.
                    var currentWidth = i == 0 ? 0 : CurrentWidthUptoIndex(i);
                    if (e.X > currentWidth && e.X <= CurrentWidthUptoIndex(i+1))
                    {
                        SelectedIndex = i;
                        return;
                    }
                }
            }
            else
            {
                // With no stored widths, the default click behaviour applies.
                base.OnMouseClick(e);
            }
        }

        /// <summary>
        /// Finds the scaled size of a checkbox.
        /// </summary>
        private static int GetScaledCheckboxSize(Graphics g)
        {
            // Scales from the 96 DPI baseline; integer division drops fractions, e.g. 15 * 120 /
            // 96 = 18.
            return CheckboxWidth * (int) g.DpiX / 96;
        }

        /// <summary>
        /// Gets the current width up to but not including a specified index.
        /// </summary>
        private int CurrentWidthUptoIndex(int index)
        {
            // An index below the given one that has not been drawn yet (e.g. the list is
            // scrolled) has no stored width and adds nothing.
            var myCurrentWidth = 0;
            for (var i = 0; i < index; i++)
            {
                _itemXLocations.TryGetValue(i, out var myWidth);
                myCurrentWidth += myWidth;
            }
            return myCurrentWidth;
        }

        #endregion
    }
}
