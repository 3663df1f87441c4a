// Stand-in for the host platform: the XY chart's configurator as the code generation asks it. A position in a chart's
// configuration is the part of the configuration in the high byte and the curve's index (or the axis's, its top bit set)
// in the low byte; the types a variable may have are the elementary ones its use needs (a flag, a number); for the
// editor, whether a position lies on its configuration pages.
using System.Collections;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem.XYChart;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5C0E8B7A-2F4D-4A61-9E3B-7D18C6A5F204}")]
    public class XYChartConfigurator : IXYChartConfigurator, _3S.ElreVia.VisualElem.IXYChartConfigurator2
    {
        public ushort CalculatePosition(EXYCodeGenPosition position, int nIndex) => (ushort)((int)position << 8 | nIndex & 0x7F);

        public ushort CalculatePositionForCurve(EXYCodeGenPosition position, int nCurve) => CalculatePosition(position, nCurve);

        public ushort CalculatePositionForAxis(EXYCodeGenPosition position, int nAxis) => (ushort)(CalculatePosition(position, nAxis) | 0x80);

        public bool GetVariableTypes(EXYCodeGenPosition position, ArrayList types)
        {
            switch (position)
            {
                case EXYCodeGenPosition.VariableUpdate:
                case EXYCodeGenPosition.VariableUpdateAutoEna:
                    types.Add(nameof(TypeClass.Bool));
                    return true;
                case EXYCodeGenPosition.VariableCursorPos:
                case EXYCodeGenPosition.VisuAxisMin:
                case EXYCodeGenPosition.VisuAxisMax:
                case EXYCodeGenPosition.VisuCurveValueVariable:
                case EXYCodeGenPosition.VisuCurveIndexMin:
                case EXYCodeGenPosition.VisuCurveIndexMax:
                    types.AddRange(new[] { nameof(TypeClass.SInt), nameof(TypeClass.Int), nameof(TypeClass.DInt), nameof(TypeClass.LInt),
                        nameof(TypeClass.USInt), nameof(TypeClass.UInt), nameof(TypeClass.UDInt), nameof(TypeClass.ULInt), nameof(TypeClass.Real),
                        nameof(TypeClass.LReal) });
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>The position of the last error the editor selected (the configuration dialog opens there); -1: none.</summary>
        public long ErrorPosition { get; private set; } = -1;

        public void SetPositionError(long nPosition) => ErrorPosition = nPosition;

        /// <summary>The curves' and axes' settings (from VisuElementVariable on) are on the configuration pages; the
        /// element's own variables (update, cursor) are properties.</summary>
        public bool IsInConfigPage(long nPosition) => (nPosition >> 8 & 0xFF) >= (long)EXYCodeGenPosition.VisuElementVariable;
    }
}
