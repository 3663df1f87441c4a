// Stand-in for the host platform: what the axis page of the trace configuration tells its controller.
using System;
using System.Windows.Forms;
using _3S.ElreVia.IECTextEditor;

namespace _3S.ElreVia.VisualElem.Trace.Common
{
    public interface IAxisSettingsControlViewListener
    {
        event EventHandler ConfigChanged;

        void Initialize(IAxisSettings axisSettings, EAxis eAxis, ITraceMgrPacket traceMgrPacketWorkingCopy, ETraceMgrPacketConsumer eConsumer);

        bool HasValidConfiguration(out string stErrorReason);

        void DisplayModeChanged(EAxisScaleMode eAxisScaleMode);

        void MinimumValueChanged(string stMinimumValue, string stMaximumValue);

        void MaximumValueChanged(string stMinimumValue, string stMaximumValue);

        void LengthChanged(string stLength);

        void GridChanged(bool bGrid);

        void GridColorChanged(INamedStyleColor color);

        void DescriptionChanged(bool bDescriptionAvailable);

        void DescriptionChanged(string stDescriptionText);

        void FontChanged(INamedFontDescription font);

        void FixedSpacingChanged(bool bFixedSpacing);

        void TickMarkDistanceChanged(string stDistance);

        void TickMarkSubdivisionsChanged(string stCountSubdivisions);

        void LauchInputAssistant(IWin32Window owner, EditorPosition eEditorPosition);
    }
}
