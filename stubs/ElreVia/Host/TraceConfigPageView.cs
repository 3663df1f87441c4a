// Stand-in for the host platform: a page of the trace configuration editor (axis, trend recording) as a plain list:
// one row a field, showing what the page's controller last told it (value, enabled/visible, error or warning).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.RuntimeStorage;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem.Trace.Common;
using _3S.ElreVia.VisualElem.Trace.Record;
using _3S.ElreVia.VisualStyles;

namespace _3S.ElreVia.Host
{
    public class TraceConfigPageView : UserControl, IAxisSettingsControlModelListener, ITrendRecordSettingsControlModelListener2
    {
        private readonly ListView _fields = new ListView { Name = "_fields", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };

        public TraceConfigPageView()
        {
            _fields.Columns.Add("Field", 200);
            _fields.Columns.Add("Shown", 260);
            Controls.Add(_fields);
            Size = new System.Drawing.Size(480, 420);
        }

        /// <summary>What the page shows for the field (null: nothing yet).</summary>
        public string GetShown(string stField) => _fields.Items.Cast<ListViewItem>().FirstOrDefault(item => item.Text == stField)?.SubItems[1].Text;

        private void Show(string stField, object value)
        {
            ListViewItem item = _fields.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == stField) ?? _fields.Items.Add(new ListViewItem(new[] { stField, string.Empty }));
            item.SubItems[1].Text = value?.ToString() ?? string.Empty;
        }

        public void SetVisible(EditorPosition eEditorPosition, bool bVisible) => Show(eEditorPosition + " visible", bVisible);

        public void SetEnabled(EditorPosition eEditorPosition, bool bEnabled) => Show(eEditorPosition + " enabled", bEnabled);

        public void InitializeVariableSelection(IInputAssistantCategory[] categories, IntelliSenseItemsProvider callback, EAxis eAxis)
            => Show("Variable categories", string.Join(", ", categories.Select(c => c.Name)));

        public void ShowMinimumValue(string stValue) => Show("Minimum", stValue);

        public void ShowMaximumValue(string stValue) => Show("Maximum", stValue);

        public void ShowAxisDescriptionHint(string stHint) => Show("Description hint", stHint);

        public void ShowDisplayMode(EAxisScaleMode eMode) => Show("Display mode", eMode);

        public void ShowRange(string stRange) => Show("Length", stRange);

        public void ShowGrid(bool bGrid) => Show("Grid", bGrid);

        public void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors) => Show("Style colours", styleColors.Count);

        public void ShowGridColor(INamedStyleColor namedStyleColor, int argbColor) => Show("Grid colour", namedStyleColor?.CanonicalName ?? System.Drawing.Color.FromArgb(argbColor).Name);

        public void ShowDescription(bool bDescription) => Show("Description available", bDescription);

        public void ShowDescription(string stDescription) => Show("Description", stDescription);

        public void ShowFixedSpacing(bool bFixedSpacing) => Show("Fixed spacing", bFixedSpacing);

        public void ShowTickMarkDistance(string stDistance) => Show("Tick mark distance", stDistance);

        public void ShowTickMarkSubdivisions(int iSubdivisions) => Show("Tick mark subdivisions", iSubdivisions);

        public void ShowStyleFonts(ICollection<IVisualizationStyleEntry> styleFonts) => Show("Style fonts", styleFonts.Count);

        public void ShowFont(INamedFontDescription font) => Show("Font", null == font ? null : font.Name + ", " + font.Size);

        public void ShowError(EditorPosition eEditorPosition, string stMessage) => Show(eEditorPosition + " error", stMessage);

        public void ShowTimeBetweenSamples(string stTime) => Show("Time between samples", stTime);

        public void ShowIntervalSettings(bool bVisible) => Show("Interval settings visible", bVisible);

        public void ShowIntervalTimeValue(uint uiTime) => Show("Interval", uiTime);

        public void ShowIntervalTimeUnit(ETimeUnits unit) => Show("Interval unit", unit);

        public void ShowIntervalTaskPriority(short iPriority) => Show("Interval task priority", iPriority);

        public void ShowMaxNumberOfVariables(byte byMaxNumberOfVariables) => Show("Maximum number of variables", byMaxNumberOfVariables);

        public void ShowStoreEveryNMilliseconds(uint uiMilliseconds) => Show("Store every n milliseconds", uiMilliseconds);

        public void ShowRadioNoLimit(bool bVisible) => Show("No limit visible", bVisible);

        public void SetEnabledInTrendStorage(EditorPositionTrendStorage ePosition, bool bEnabled) => Show(ePosition + " enabled", bEnabled);

        public void ShowWarning(EditorPosition eEditorPosition, string stMessage) => Show(eEditorPosition + " warning", stMessage);

        public void CountRecordsChanged(ulong ulCountRecords) => Show("Count of records", ulCountRecords);

        public void StorageSizeChanged(ulong ulSize) => Show("Storage size", ulSize);

        public void StorageSizeUnitChanged(StorageSizeUnit unit) => Show("Storage size unit", unit);
    }
}
