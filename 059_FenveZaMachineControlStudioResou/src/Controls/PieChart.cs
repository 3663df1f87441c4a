/*
 * Shows a square ring graph with two caption lines beneath it and an optional breakdown panel of
 * legend rows under that. SetValues rebuilds the ring segments and legend rows together, while
 * setting Value or Maximum only rewrites the captions. Hovering a legend row sets the graph's
 * SelectedIndex, and the graph's SelectedIndexChanged event then highlights the row at that index,
 * so rows and segments must keep the same indices. OnLayout makes the graph square and then
 * recomputes the control height from the expansion state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.MachineControlStudio.ResourceMonitor.Properties;
using FenveZa.ElreVia.DralaTia;

namespace FenveZa.MachineControlStudio.ResourceMonitor.Controls
{
    /// <summary>
    /// A circular pie chart.
    /// </summary>
    public partial class PieChart : UserControl
    {

        /// <summary>
        /// When true, the height includes the breakdown panel; otherwise only the graph and
        /// captions are counted.
        /// </summary>
        private bool _isExpanded;
        private long _maximum;
        private int _percentageCap;
        private long _value;

        /// <summary>
        /// Holds one entry per value passed to SetValues, in dictionary order, with null for values
        /// of zero or less, so each index matches the segment index in the graph.
        /// </summary>
        private readonly List<PieChartLegendElement> _legendItems = new List<PieChartLegendElement>();
        private readonly Font _legendElementFont = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));

        public PieChart()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it reads the child controls' heights to set
            // the collapsed height.
            SetExpansion(false);

        }

        /// <summary>
        /// The maximum possible amount.
        /// </summary>
        public long Maximum
        {
            get => _maximum;
            set
            {
                // The caption and tooltip text is rebuilt only on a real change; the graph's total
                // is updated only by SetValues.
                if (_maximum != value)
                {
                    _maximum = value;
                    UpdateLabelText();
                }
            }
        }

        /// <summary>
        /// The percentage to cap the circle after.
        /// </summary>
        public int PercentageCap
        {
            get => _percentageCap;
            // The cap is only stored here and reaches the graph on the next SetValues call.
            set => _percentageCap = value;
        }

        /// <summary>
        /// The text to display in the center of the circle.
        /// </summary>
        public override string Text
        {
            get => pieChartGraphElement.Text;
            set
            {
                pieChartGraphElement.Text = value;
                // The centre text is drawn by the graph element, so it is redrawn at once.
                pieChartGraphElement.Refresh();
            }
        }

        /// <summary>
        /// The used amount.
        /// </summary>
        public long Value
        {
            get => _value;
            set
            {
                if (_value != value)
                {
                    _value = value;
                    UpdateLabelText();
                }
            }
        }

        private void LegendItem_MouseLeave(object sender, EventArgs e)
        {
            pieChartGraphElement.SelectedIndex = -1;
        }

        private void LegendItem_MouseMove(object sender, MouseEventArgs e)
        {
            // IndexOf gives -1 for a sender that is not a listed row, which clears the selection
            // just as leaving a row does.
            pieChartGraphElement.SelectedIndex = _legendItems.IndexOf(sender as PieChartLegendElement);
        }

        private void MetroImageButtonExpandCollapse_Click(object sender, EventArgs e)
        {
            ToggleExpansion();
        }

        private void PieChartGraphElement_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every row is reset first so that at most one row stays highlighted.
            foreach (PieChartLegendElement item in _legendItems)
            {
                if (item != null)
                {
                    item.IsHovering = false;
                }
            }

            // A null entry, from a value of zero or less, has no row, so nothing is highlighted
            // for that segment.
            if (sender is PieChartGraphElement && ((PieChartGraphElement)sender).SelectedIndex > -1)
            {
                PieChartLegendElement item = _legendItems[((PieChartGraphElement)sender).SelectedIndex];
                if (item != null)
                    item.IsHovering = true;
            }
        }

        private void PieChart_SizeChanged(object sender, EventArgs e)
        {
            // Relayout runs OnLayout, which squares the graph to the new width and resets the
            // height.
            PerformLayout();
        }

        private void UpdateLabelText()
        {
            // The helper is given both amounts before either is formatted, so both captions come
            // from the same helper state.
            FileSizeHelper helper = new FileSizeHelper();
            helper.AddFileSize(_value);
            helper.AddFileSize(_maximum);

            labelCaption1.Text = string.Format("{0} used", helper.FormatSympatheticSize(_value));
            labelCaption2.Text = string.Format("{0} total", helper.FormatSympatheticSize(_maximum));

            // Both labels carry both lines, which shows the full text when AutoEllipsis cuts a
            // caption short.
            string tooltip = labelCaption1.Text + "\n" + labelCaption2.Text;
            toolTip.SetToolTip(labelCaption1, tooltip);
            toolTip.SetToolTip(labelCaption2, tooltip);
        }

        private void AddTabPageUsageControl(Panel panel, Control control)
        {
            panel.Controls.Add(control);
            // In docking, the control at the front of the z-order is docked last, so each row
            // brought to the front lands below the rows added before it.
            control.BringToFront();
            control.Dock = DockStyle.Top;
        }

        private PieChartLegendElement CreateTabPageUsageListItem(Panel panel, string name, string value, int index, long progress, long maxValue)
        {
            PieChartLegendElement listItem = new PieChartLegendElement
            {
                Text = name,
                SubText = value,
                Font = _legendElementFont,
                BackColor = ColorScheme.EmptyColor,
                Height = 45,
                ProgressBarColor = ColorScheme.GetChartColor(index),
                Progress = progress,
                Maximum = maxValue,
            };
            AddTabPageUsageControl(panel, listItem);
            return listItem;
        }

        private void ToggleExpansion()
        {
            SetExpansion(!_isExpanded);
        }

        private void SetExpansion(bool isExpanded)
        {
            // The previous state is kept so the parent scrolls only when the control changes from
            // collapsed to expanded.
            bool wasExpanded = _isExpanded;
            _isExpanded = isExpanded;

            if (_isExpanded)
            {
                // For example, a graph of 250, padding 20 top and 0 bottom, a caption of 48 and a
                // breakdown of 90 give 408.
                Height = pieChartGraphElement.Height + Padding.Top + Padding.Bottom + panelCaption.Height + panelBreakdown.Height + panelBreakdown.Padding.Top;
                metroImageButtonExpandCollapse.Image = Resources.black_white_android_collapse;

                if (!wasExpanded && Parent is ScrollableControl)
                    ((ScrollableControl)Parent).ScrollControlIntoView(this);
            }
            else
            {
                // With the designer sizes this is 250 + 20 + 0 + 48 = 318.
                Height = pieChartGraphElement.Height + Padding.Top + Padding.Bottom + panelCaption.Height;
                metroImageButtonExpandCollapse.Image = Resources.black_white_android_expand;
            }

            // The parent relays out so that sibling controls move to fit the new height.
            Parent?.PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // The graph's maximum height of 250 caps this, so a width of 476 still gives a height
            // of 250.
            pieChartGraphElement.Height = pieChartGraphElement.Width;
            // Both height formulas include the graph height, so the control height is recomputed
            // after squaring.
            SetExpansion(_isExpanded);
        }

        /// <summary>
        /// Set the list and hence segment values.
        /// </summary>
        /// <param name="values">The values.</param>
        public void SetValues(Dictionary<string, long> values)
        {
            // Layout is held off while many rows are removed and added.
            SuspendLayout();

            foreach (PieChartLegendElement item in _legendItems)
            {
                if (item != null)
                {
                    // Handlers are detached before the rows are dropped from the list.
                    item.MouseMove -= LegendItem_MouseMove;
                    item.MouseLeave -= LegendItem_MouseLeave;
                }
            }
            _legendItems.Clear();
            pieChartGraphElement.Clear();

            // Clear the Usage Breakdown Panel
            foreach (Control control in panelBreakdown.Controls.Cast<Control>().ToList())
            {
                control.Dispose();
            }
            panelBreakdown.Controls.Clear();

            // Make a Total usage FileSizeHelper
            FileSizeHelper sizeHelper = new FileSizeHelper();
            // Every value is given to the helper before any row text is formatted.
            foreach (long valueSize in values.Values)
                sizeHelper.AddFileSize(valueSize);

            int index = 0;
            List<long> segments = new List<long>();
            // Percentages are measured against Maximum, not against the sum of the values. For
            // example, 512 out of a maximum of 2048 shows 25.00%. A Maximum of zero measures them
            // against the sum, as the ring does.
            float totalSize = _maximum == 0 ? values.Values.Sum() : _maximum;
            foreach (KeyValuePair<string, long> section in values)
            {
                // Values of zero or less get no row but still keep a null placeholder and a
                // segment, so the indices stay aligned; this also means no division happens when
                // both the maximum and the sum are zero.
                if (section.Value > 0)
                {
                    float percentage = (float)section.Value / totalSize * 100;
                    // Each row's progress bar is measured against Maximum.
                    PieChartLegendElement listControl = CreateTabPageUsageListItem(panelBreakdown, section.Key, string.Format("{0} ({1}%)", sizeHelper.FormatSympatheticSize(section.Value), percentage.ToString("0.00")), index, section.Value, _maximum);
                    _legendItems.Add(listControl);
                    listControl.MouseMove += LegendItem_MouseMove;
                    listControl.MouseLeave += LegendItem_MouseLeave;
                }
                else
                    _legendItems.Add(null);

                segments.Add(section.Value);
                index++;
            }

            // MaximumSize limits the separator to one pixel high, and adding it last places it
            // under the final row.
            Panel separator = new Panel
            {
                BackColor = Color.DarkGray,
                MaximumSize = new Size(0, 1),
            };
            panelBreakdown.Controls.Add(separator);
            separator.Dock = DockStyle.Top;
            separator.BringToFront();

            // The cap and total reach the graph only here, so they are set before the new segments
            // are drawn.
            pieChartGraphElement.PercentageCap = PercentageCap;
            pieChartGraphElement.TotalValue = _maximum;
            pieChartGraphElement.Segments = segments;
            pieChartGraphElement.Refresh();

            // The count includes null placeholders, so any non-empty dictionary shows the button.
            if (_legendItems.Count > 0)
            {
                metroImageButtonExpandCollapse.Visible = true;
                labelCaption1.Padding = new Padding(0);
                labelCaption2.Padding = new Padding(0);
            }
            else
            {
                metroImageButtonExpandCollapse.Visible = false;
                // The right padding of 32 matches the hidden button's width and mirrors the
                // 32-wide picture on the left, keeping the captions centred.
                labelCaption1.Padding = new Padding(0, 0, 32, 0);
                labelCaption2.Padding = new Padding(0, 0, 32, 0);
                SetExpansion(false);
            }

            ResumeLayout();
            // This reruns OnLayout so the height picks up the rebuilt breakdown panel.
            PerformLayout();
        }
    }
}
