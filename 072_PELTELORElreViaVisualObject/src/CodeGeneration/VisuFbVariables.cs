namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>Names of variables of the visualization's function block that are derived from an element.</summary>
    internal static class VisuFbVariables
    {
        /// <summary>
        /// The mouse-down handling info of a group's children (one bit an element), named after the group's instance;
        /// the visualization's own elements use HandleMousedownInfoToplevel.
        /// </summary>
        internal static string HandleMouseDownNestedVariable(string stGroupInstanceName)
        {
            return "HandleMousedownInfo_" + stGroupInstanceName;
        }
    }
}
