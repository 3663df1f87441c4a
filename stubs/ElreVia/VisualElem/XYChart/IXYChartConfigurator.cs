// Stand-in for the host platform: the XY chart's configurator as the code generation asks it (positions in the chart's configuration, the types a variable may have there).
using System.Collections;

namespace _3S.ElreVia.VisualElem.XYChart
{
    public interface IXYChartConfigurator
    {
        ushort CalculatePosition(EXYCodeGenPosition position, int nIndex);

        ushort CalculatePositionForCurve(EXYCodeGenPosition position, int nCurve);

        ushort CalculatePositionForAxis(EXYCodeGenPosition position, int nAxis);

        /// <summary>Adds the names of the types (TypeClass) a variable may have at the position; false where any type goes.</summary>
        bool GetVariableTypes(EXYCodeGenPosition position, ArrayList types);
    }
}
