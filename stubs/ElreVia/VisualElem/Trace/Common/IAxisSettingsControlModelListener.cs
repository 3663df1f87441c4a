// Stand-in for the host platform: the axis page of the trace configuration as its controller fills it.
using System.Collections.Generic;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.VisualStyles;

namespace _3S.ElreVia.VisualElem.Trace.Common
{
    public interface IAxisSettingsControlModelListener
    {
        void SetVisible(EditorPosition eEditorPosition, bool bVisible);

        void SetEnabled(EditorPosition eEditorPosition, bool bEnabled);

        void InitializeVariableSelection(IInputAssistantCategory[] categories, IntelliSenseItemsProvider callback, EAxis eAxis);

        void ShowMinimumValue(string stValue);

        void ShowMaximumValue(string stValue);

        void ShowAxisDescriptionHint(string stHint);

        void ShowDisplayMode(EAxisScaleMode eMode);

        void ShowRange(string stRange);

        void ShowGrid(bool bGrid);

        void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors);

        void ShowGridColor(INamedStyleColor namedStyleColor, int argbColor);

        void ShowDescription(bool bDescription);

        void ShowDescription(string stDescription);

        void ShowFixedSpacing(bool bFixedSpacing);

        void ShowTickMarkDistance(string stDistance);

        void ShowTickMarkSubdivisions(int iSubdivisions);

        void ShowStyleFonts(ICollection<IVisualizationStyleEntry> styleFonts);

        void ShowFont(INamedFontDescription font);

        void ShowError(EditorPosition eEditorPosition, string stMessage);
    }
}
