/*
 * Declares two plain value-type structs that group the fields describing trend control elements:
 * their instance names, their Fb names and a group name.
 */
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
    /// <summary>
    /// Being a struct, each assignment copies all fields, so changing a field on a copy leaves the
    /// original unchanged.
    /// </summary>
    internal struct TrendControlElementGenerationInfo
    {
        internal TrendControlElement m_ControlElement;
        internal AttachedElementLocation m_location;
        internal string m_stInstanceName;
        internal VisualElementDescription m_visuElement;
        internal bool m_bInsert;
    }

    /// <summary>
    /// Holds one instance name and one Fb name for each of three elements, plus a single group
    /// name.
    /// </summary>
    internal struct TrendControlElements
    {
        internal string m_stDateRangeSelectorInstanceName;
        internal string m_stTimeSelectorInstanceName;
        internal string m_stLegendDisplayerInstanceName;

        internal string m_stDateRangeSelectorFbName;
        internal string m_stTimeSelectorFbName;
        internal string m_stLegendDisplayerFbName;
        internal string m_stZmGroupName;
    }
}
