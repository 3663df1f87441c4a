using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The texts of the visualization object, from Strings.resx.</summary>
    internal static class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager =>
            s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.VisualObject.Strings", typeof(Strings).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string Warning_VisuElems_ValueFormat_Wrongdata => ResourceManager.GetString("Warning_VisuElems_ValueFormat_Wrongdata", Culture);

        internal static string Warning_VisuElems_ValueFormatMismatch => ResourceManager.GetString("Warning_VisuElems_ValueFormatMismatch", Culture);

        internal static string Warning_ConstraintChecker_UnresolvedStaticImageId => ResourceManager.GetString("Warning_ConstraintChecker_UnresolvedStaticImageId", Culture);

        internal static string LoginVisuElement => ResourceManager.GetString("LoginVisuElement", Culture);

        internal static string LoginVisuURLTextMissing => ResourceManager.GetString("LoginVisuURLTextMissing", Culture);

        internal static string LoginVisuVariables => ResourceManager.GetString("LoginVisuVariables", Culture);

        internal static string LoginVisuPlaceHDuplicate => ResourceManager.GetString("LoginVisuPlaceHDuplicate", Culture);

        internal static string LoginVisuPlaceHNotAllowed => ResourceManager.GetString("LoginVisuPlaceHNotAllowed", Culture);

        internal static string TableArrayTypeMismatch_Error => ResourceManager.GetString("TableArrayTypeMismatch_Error", Culture);

        internal static string HistogramOnlyOneDimArrays_Error => ResourceManager.GetString("HistogramOnlyOneDimArrays_Error", Culture);

        internal static string HistogramWrongBaseType_Error => ResourceManager.GetString("HistogramWrongBaseType_Error", Culture);
    }
}
