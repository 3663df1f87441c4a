/*
 * A WinForms panel that stacks watch rows docked to the top and gives them list-style selection:
 * plain, Ctrl and Shift clicks, arrow, Home, End and Page keys, and a drag notification. Add wires
 * each row's mouse and focus events to handlers here. Those handlers funnel into SelectItems,
 * which sets or clears each row's Selected flag, records the range anchor, scrolls and raises
 * SelectionChanged. Shift ranges run from the anchor _lastSelectedItem to the target row in Items
 * order, while keyboard movement starts from _lastInteractedItem. After each Add or Remove, text
 * widths are measured across all rows and one shared set is applied so columns line up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Application.TraceWatchlist.Controls
{
    public class TraceWatchListView : Panel
    {

        public event EventHandler ItemDrag;
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Row that keyboard navigation moves from, set by left or right mouse down and by
        /// SelectAdjacentItems; it may still point at a removed row, which SelectAdjacentItems
        /// tolerates.
        /// </summary>
        TraceWatchListViewItem _lastInteractedItem;
        /// <summary>
        /// Anchor for Shift ranges, and the row pressed with Ctrl that a drag adds to the
        /// selection; cleared when that row is removed.
        /// </summary>
        TraceWatchListViewItem _lastSelectedItem;

        /// <summary>
        /// Set by a Shift mouse down so the matching mouse up does not collapse the new range to
        /// one row.
        /// </summary>
        bool _multiSelect;
        /// <summary>
        /// True while the panel's own MouseUp is being raised on behalf of a right-clicked row, so
        /// TraceWatchListView_MouseUp keeps the selection.
        /// </summary>
        bool _onItem;

        TraceWatchItemCollection _traceWatchItemCollection;

        public TraceWatchListView()
        {
            DoubleBuffered = true;
            // Clicks that reach the panel itself, not a row, arrive here and clear the selection.
            MouseUp += TraceWatchListView_MouseUp;
        }


        public int Count => Items.Count;

        public TraceWatchItemCollection TraceWatchItemCollection
        {
            get { return _traceWatchItemCollection; }
            set { _traceWatchItemCollection = value; }
        }

        /// <summary>
        /// Add calls BringToFront, so the newest row sits at Controls index 0; reversing gives
        /// insertion order, which with Top docking is also top-to-bottom order.
        /// </summary>
        public List<TraceWatchListViewItem> Items => Controls.OfType<TraceWatchListViewItem>().Reverse().ToList();

        /// <summary>
        /// Reversing again yields selected rows newest first, the opposite of Items.
        /// </summary>
        public List<TraceWatchListViewItem> SelectedItems => Items.Where(item => item.Selected).Reverse().ToList();
        
        void item_GotFocus(object sender, EventArgs e)
        {
            OnGotFocus(e);
        }

        /// <summary>
        /// Focus moving between rows still leaves ContainsFocus true, so LostFocus is raised only
        /// when focus leaves the list entirely.
        /// </summary>
        void item_LostFocus(object sender, EventArgs e)
        {
            if (!ContainsFocus)
            {
                OnLostFocus(e);
            }
        }

        void item_MouseDown(object sender, MouseEventArgs e)
        {
            TraceWatchListViewItem item = (TraceWatchListViewItem)sender;

            if (e.Button == MouseButtons.Left)
            {
                _lastInteractedItem = item;

                // The modifier tests use equality, so Ctrl+Shift matches neither branch and acts
                // as a plain click.
                if (ModifierKeys == Keys.Shift)
                {
                    MultiSelect(item);
                    _multiSelect = true;
                }
                else if (ModifierKeys == Keys.Control)
                {
                    _lastSelectedItem = item;
                }
                else if (ModifierKeys != Keys.Control && (SelectedItems.Count < 2 || !item.Selected))
                {
                    SelectItem(item);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                _lastInteractedItem = item;

                // A right click on a selected row keeps any multi-selection intact.
                if (!item.Selected)
                {
                    SelectItem(item);
                }
            }
        }

        void item_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Ensures a Ctrl-pressed row joins the selection, without clearing others, before
                // the drag is announced.
                if (ModifierKeys == Keys.Control && _lastSelectedItem != null && !_lastSelectedItem.Selected)
                {
                    SelectItems(new List<TraceWatchListViewItem>() { _lastSelectedItem }, true, false, true);
                }

                // Raised on every move event while the left button is held, not once per drag.
                OnItemDrag();
            }
        }

        void item_MouseUp(object sender, MouseEventArgs e)
        {
            TraceWatchListViewItem item = (TraceWatchListViewItem)sender;

            if (e.Button == MouseButtons.Left)
            {
                if (ModifierKeys == Keys.Control)
                {
                    // Toggles only this row and makes it the anchor, whether it ends up selected
                    // or not.
                    SelectItems(new List<TraceWatchListViewItem>() { item }, !item.Selected, false, true);
                }
                else
                {
                    // Finishes the plain click that MouseDown deferred: a multi-selection
                    // collapses to the clicked row, unless a Shift range was just built.
                    if (SelectedItems.Count > 1 && !_multiSelect)
                    {
                        SelectItem(item);
                    }

                    _multiSelect = false;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Must be set before OnMouseUp, because TraceWatchListView_MouseUp runs inside
                // that call and reads it.
                _onItem = true;
                OnMouseUp(WinFormsHelper.TranslateMouseEventArgs(this, sender, e));
            }
        }

        void TraceWatchListView_MouseUp(object sender, MouseEventArgs e)
        {
            if (!_onItem)
            {
                if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
                {
                    if (ModifierKeys != Keys.Shift && ModifierKeys != Keys.Control)
                    {
                        // Clears every selection; with a null list the anchor becomes the first
                        // row and the view scrolls to it.
                        SelectItems(null, false, true, true);
                    }
                }

                // Takes focus so following key presses reach ProcessCmdKey.
                Focus();
            }

            _onItem = false;
        }

        void MultiSelect(TraceWatchListViewItem recentItem)
        {
            List<TraceWatchListViewItem> items = new List<TraceWatchListViewItem>();

            // Without an anchor the range starts at Controls[0], the newest row, which is last in
            // Items.
            TraceWatchListViewItem anchorItem = _lastSelectedItem ?? Controls[0] as TraceWatchListViewItem;

            if (anchorItem == recentItem)
            {
                items.Add(recentItem);
            }
            else
            {
                bool rangeFound = false;

                // Walks top to bottom, collecting from whichever of anchor or target comes first
                // through the other. Example: rows A to E, anchor B, target D gives B, C, D;
                // target A then gives A, B.
                foreach (TraceWatchListViewItem item in Items)
                {
                    if (item == recentItem || item == anchorItem)
                    {
                        items.Add(item);

                        if (rangeFound)
                        {
                            break;
                        }

                        rangeFound = true;
                    }
                    else
                    {
                        if (rangeFound)
                        {
                            items.Add(item);
                        }
                    }
                }
            }

            // Selects exclusively but leaves _lastSelectedItem alone, so repeated Shift actions
            // keep extending from the same anchor.
            SelectItems(items, true, true, false);
        }

        private void OnItemDrag()
        {
            ItemDrag?.Invoke(this, null);
        }

        void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, null);
        }

        bool SelectItems(List<TraceWatchListViewItem> itemsToSelect, bool selected, bool exclusive, bool setLastSelected)
        {
            // Computed before any change and true when at least one requested row belongs to the
            // list, even if its Selected flag was already as asked.
            bool itemsChanged = itemsToSelect != null && itemsToSelect.Any() && itemsToSelect.Any(item => Items.Contains(item));

            SuspendLayout();

            if (exclusive)
            {
                foreach (TraceWatchListViewItem item in SelectedItems)
                {
                    item.Selected = false;
                }
            }

            if (itemsToSelect != null)
            {
                // Rows not in this panel, including null, are skipped.
                foreach (TraceWatchListViewItem item in itemsToSelect.Where(item => Controls.Contains(item)))
                {
                    item.Selected = selected;
                }

                if (setLastSelected)
                {
                    // The anchor becomes the last requested row even when it is not in the list;
                    // SelectItem with an unmatched expression passes null, so it clears the anchor
                    // and, when exclusive, the selection, and returns false.
                    _lastSelectedItem = itemsToSelect.LastOrDefault();
                }
            }
            else if (setLastSelected)
            {
                _lastSelectedItem = Items.FirstOrDefault();
            }

            if (setLastSelected && _lastSelectedItem != null)
            {
                ScrollControlIntoView(_lastSelectedItem);
            }
            // Raised on every call, whether or not any flag changed.
            OnSelectionChanged();

            ResumeLayout();

            return itemsChanged;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Down:
                // Shift variants share a case; SelectAdjacentItems reads ModifierKeys to choose
                // range or single selection.
                case Keys.Shift | Keys.Down:
                    SelectAdjacentItems(1, 0);
                    break;
                case Keys.End:
                case Keys.Shift | Keys.End:
                    // Count as the step overshoots and is clamped to the last index; Home's -Count
                    // clamps to 0.
                    SelectAdjacentItems(Count, 0);
                    break;
                case Keys.Return:
                    ToggleSelected();
                    break;
                case Keys.Home:
                case Keys.Shift | Keys.Home:
                    // The second argument is the start row when nothing was interacted with yet:
                    // first row for downward keys, last row for upward ones.
                    SelectAdjacentItems(-Count, Count - 1);
                    break;
                case Keys.PageDown:
                case Keys.Shift | Keys.PageDown:
                    SelectAdjacentItems(5, 0);
                    break;
                case Keys.PageUp:
                case Keys.Shift | Keys.PageUp:
                    SelectAdjacentItems(-5, Count - 1);
                    break;
                case Keys.Up:
                case Keys.Shift | Keys.Up:
                    SelectAdjacentItems(-1, Count - 1);
                    break;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }

            // Returning true marks the key handled so it is not processed further.
            return true;
        }

        protected void SelectAdjacentItems(int count, int defaultIndex)
        {
            if (Count == 0)
            {
                return;
            }

            int index = defaultIndex;

            if (_lastInteractedItem != null)
            {
                int currentIndex = Items.IndexOf(_lastInteractedItem);

                if (currentIndex > -1)
                {
                    // Example with 10 rows: from index 3, PageDown gives min(8, 9) = 8; from 7 it
                    // gives min(12, 9) = 9; PageUp from 3 gives max(-2, 0) = 0.
                    index = count < 0 ? Math.Max(currentIndex + count, 0) : Math.Min(currentIndex + count, Items.Count - 1);
                }
            }

            _lastInteractedItem = Items[index];

            if (ModifierKeys == Keys.Shift)
            {
                MultiSelect(_lastInteractedItem);
            }
            else
            {
                // Plain navigation selects exclusively and makes the row the new Shift anchor.
                SelectItem(Items[index]);
            }
        }

        protected void ToggleSelected()
        {
            foreach (TraceWatchListViewItem item in SelectedItems)
            {
                // Enter toggles the collapsed state of every selected row.
                item.ToggleCollapsed();
            }
        }

        public void Add(TraceWatchListViewItem item)
        {
            Controls.Add(item);
            item.Dock = DockStyle.Top;
            // Moves the row to Controls index 0, which places it below earlier Top-docked rows.
            item.BringToFront();

            item.MouseDown += item_MouseDown;
            item.MouseUp += item_MouseUp;
            item.MouseMove += item_MouseMove;
            item.LostFocus += item_LostFocus;
            item.GotFocus += item_GotFocus;

            UpdateColumnWidths();
        }

        public void Clear()
        {
            SuspendLayout();

            // Items is a fresh list, so removing controls while looping over it is allowed.
            foreach (TraceWatchListViewItem item in Items)
            {
                Remove(item);
            }
            ResumeLayout();
        }

        public void CollapseAll()
        {
            foreach (TraceWatchListViewItem item in Items)
            {
                item.IsCollapsed = true;
            }
        }

        public void ExpandAll()
        {
            foreach (TraceWatchListViewItem item in Items)
            {
                item.IsCollapsed = false;
            }
        }

        public TraceWatchItemSaveState[] GetSaveState()
        {
           return Items.Select(traceWatchItem => new TraceWatchItemSaveState(traceWatchItem)).ToArray();
        }

        public void Remove(TraceWatchListViewItem item)
        {
            // Rows not in this panel are ignored.
            if (Controls.Contains(item))
            {
                item.MouseDown -= item_MouseDown;
                item.MouseUp -= item_MouseUp;
                item.MouseMove -= item_MouseMove;
                Controls.Remove(item);

                if (_lastSelectedItem == item)
                {
                    _lastSelectedItem = null;
                }

                UpdateColumnWidths();
            }
        }

        public void SelectAll()
        {
            // The anchor becomes the last row and the view scrolls to it.
            SelectItems(Items, true, true, true);
        }

        /// <summary>
        /// Selects the specified item in the watch list.
        /// </summary>
        /// <param name="item">The item to be selected</param>
        /// <returns>True if the item is in the watch list, else false</returns>
        public bool SelectItem(TraceWatchListViewItem item)
        {
            return SelectItem(item, true);
        }

        public bool SelectItem(string expression, bool exclusive)
        {
            // Matches the first row whose expression equals the string exactly; no match passes
            // null on.
            return SelectItem(Items.FirstOrDefault(item => item.TraceWatchItem.Expression == expression), exclusive);
        }

        public bool SelectItem(TraceWatchListViewItem item, bool exclusive)
        {
            return SelectItems(new List<TraceWatchListViewItem>() { item }, true, exclusive, true);
        }

        public bool SelectItems(List<TraceWatchListViewItem> items)
        {
            return SelectItems(items, true, true, true);
        }

        public void UpdateColumnWidths()
        {
            int maxExpressionWidth = 0;
            int maxApplicationWidth = 0;
            int maxTypeWidth = 0;

            try
            {
                using (Graphics g = CreateGraphics())
                {
                    foreach (TraceWatchListViewItem item in Items)
                    {
                        // Each text is measured in its row's own font and truncated to whole
                        // pixels.
                        int width = (int)g.MeasureString(item.ExpressionName, item.Font).Width;

                        if (width > maxExpressionWidth)
                        {
                           maxExpressionWidth = width;
                        }

                        width = (int)g.MeasureString(item.ApplicationName, item.Font).Width;

                        if (width > maxApplicationWidth)
                        {
                            maxApplicationWidth = width;
                        }

                        width = (int)g.MeasureString(item.TypeName, item.Font).Width;

                        if (width > maxTypeWidth)
                        {
                            maxTypeWidth = width;
                        }
                    }
                }
            }
            catch (Exception) { }

            foreach (var item in Items)
            {
                // Every row gets the same widths so the columns align across rows.
                item.SetLabelWidths(maxExpressionWidth, maxApplicationWidth, maxTypeWidth, 40);
            }
        }
    }
}
