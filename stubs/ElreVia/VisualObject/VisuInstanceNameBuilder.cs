// Stand-in for the host platform: names the instance of a visualization (e.g. a dialog "VisuDialogs.Numpad") in the
// application's code: "__VisuInitInstance<library>__vis.inst<visualization>__vis".
namespace _3S.ElreVia.VisualObject
{
    public static class VisuInstanceNameBuilder
    {
        public static string BuildInstanceName(_3S.ElreVia.VisualElem.IInputCodeGenerationData data, string stVisualization)
        {
            int iDot = stVisualization.LastIndexOf('.');
            string stLibrary = iDot < 0 ? string.Empty : stVisualization.Substring(0, iDot).Replace(".", string.Empty);
            return "__VisuInitInstance" + stLibrary + "__vis.inst" + stVisualization.Substring(iDot + 1) + "__vis";
        }

        /// <summary>As BuildInstanceName, for the visualization as the application sees it (the stand-in's libraries add no namespace prefix).</summary>
        public static string BuildInstanceNameWithPrefix(int nProjectHandle, System.Guid gdApplication, string stVisualization) =>
            BuildInstanceName(null, stVisualization);
    }
}
