/*
 * Serves the visualization object's localized texts through its own lazily created ResourceManager
 * and Culture. Each property fetches its resource by a key equal to the property's name, with no
 * caching. It reads base name "PELTELOR.ElreVia.VisualObject.Strings", so it uses a different
 * resource set and a separate Culture from the repository plug-in's Strings class of the same
 * short name.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The texts of the visualization object, from Strings.resx.</summary>
    internal static class Strings
    {
        /// <summary>
        /// Stays null until ResourceManager is first read, then holds the single manager for every
        /// lookup in this class.
        /// </summary>
        private static ResourceManager s_resourceManager;

        /// <summary>
        /// typeof(Strings).Assembly names this class's own assembly, and the resources must be
        /// embedded there under this base name. If they are missing, the first GetString throws
        /// MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.VisualObject.Strings", typeof(Strings).Assembly));

        /// <summary>
        /// Null by default, which makes GetString use the current UI culture. Setting it affects
        /// only this class's texts, and a culture without its own resources falls back to the
        /// neutral ones.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// The key is the property name; if the resource lacks that entry, GetString returns null.
        /// </summary>
        internal static string Warning_VisuElems_ValueFormat_Wrongdata => ResourceManager.GetString("Warning_VisuElems_ValueFormat_Wrongdata", Culture);

        /// <summary>
        /// A separate key from the one above; this class never chooses between them.
        /// </summary>
        internal static string Warning_VisuElems_ValueFormatMismatch => ResourceManager.GetString("Warning_VisuElems_ValueFormatMismatch", Culture);

        internal static string Warning_ConstraintChecker_UnresolvedStaticImageId => ResourceManager.GetString("Warning_ConstraintChecker_UnresolvedStaticImageId", Culture);

        /// <summary>
        /// Each read performs a fresh lookup, so a Culture change shows up at the next read.
        /// </summary>
        internal static string LoginVisuElement => ResourceManager.GetString("LoginVisuElement", Culture);

        internal static string LoginVisuURLTextMissing => ResourceManager.GetString("LoginVisuURLTextMissing", Culture);

        internal static string LoginVisuVariables => ResourceManager.GetString("LoginVisuVariables", Culture);

        /// <summary>
        /// This and LoginVisuPlaceHNotAllowed are distinct entries, and both must exist in the
        /// resources.
        /// </summary>
        internal static string LoginVisuPlaceHDuplicate => ResourceManager.GetString("LoginVisuPlaceHDuplicate", Culture);

        internal static string LoginVisuPlaceHNotAllowed => ResourceManager.GetString("LoginVisuPlaceHNotAllowed", Culture);

        internal static string DuplicateElementIds_Error => ResourceManager.GetString("DuplicateElementIds_Error", Culture);

        internal static string TableArrayTypeMismatch_Error => ResourceManager.GetString("TableArrayTypeMismatch_Error", Culture);

        internal static string HistogramOnlyOneDimArrays_Error => ResourceManager.GetString("HistogramOnlyOneDimArrays_Error", Culture);

        internal static string HistogramWrongBaseType_Error => ResourceManager.GetString("HistogramWrongBaseType_Error", Culture);

        /// <summary>
        /// The long key must match the resource entry exactly, since lookups use the property name
        /// verbatim.
        /// </summary>
        internal static string RequiredRuntimeVersionForFeatureCompareAX_TLRepNum => ResourceManager.GetString("RequiredRuntimeVersionForFeatureCompareAX_TLRepNum", Culture);

        /// <summary>
        /// The XY_ERR_ texts that follow each have their own key. Every ...Type variant is a
        /// separate entry from its base text.
        /// </summary>
        internal static string XY_ERR_NoPacketContainer => ResourceManager.GetString("XY_ERR_NoPacketContainer", Culture);

        internal static string XY_ERR_NoData => ResourceManager.GetString("XY_ERR_NoData", Culture);

        internal static string XY_ERR_InvalidUpdateVariable => ResourceManager.GetString("XY_ERR_InvalidUpdateVariable", Culture);

        internal static string XY_ERR_InvalidUpdateVariableType => ResourceManager.GetString("XY_ERR_InvalidUpdateVariableType", Culture);

        internal static string XY_ERR_InvalidAutoUpdEnaVar => ResourceManager.GetString("XY_ERR_InvalidAutoUpdEnaVar", Culture);

        internal static string XY_ERR_InvalidAutoUpdEnaVarType => ResourceManager.GetString("XY_ERR_InvalidAutoUpdEnaVarType", Culture);

        internal static string XY_ERR_InvalidCursorPosVariable => ResourceManager.GetString("XY_ERR_InvalidCursorPosVariable", Culture);

        internal static string XY_ERR_InvalidCursorPosVariableType => ResourceManager.GetString("XY_ERR_InvalidCursorPosVariableType", Culture);

        /// <summary>
        /// A general type text, separate from the per-variable ...Type entries around it.
        /// </summary>
        internal static string XY_ERR_InvalidVariableType => ResourceManager.GetString("XY_ERR_InvalidVariableType", Culture);

        internal static string XY_ERR_InvalidBgVariable => ResourceManager.GetString("XY_ERR_InvalidBgVariable", Culture);

        internal static string XY_ERR_InvalidAxVariable => ResourceManager.GetString("XY_ERR_InvalidAxVariable", Culture);

        internal static string XY_ERR_InvalidAxMinVariable => ResourceManager.GetString("XY_ERR_InvalidAxMinVariable", Culture);

        internal static string XY_ERR_InvalidAxMinVariableType => ResourceManager.GetString("XY_ERR_InvalidAxMinVariableType", Culture);

        internal static string XY_ERR_InvalidAxMaxVariable => ResourceManager.GetString("XY_ERR_InvalidAxMaxVariable", Culture);

        internal static string XY_ERR_InvalidAxMaxVariableType => ResourceManager.GetString("XY_ERR_InvalidAxMaxVariableType", Culture);

        internal static string XY_ERR_InvalidCvVariable => ResourceManager.GetString("XY_ERR_InvalidCvVariable", Culture);

        internal static string XY_ERR_InvalidCurveValueVariable => ResourceManager.GetString("XY_ERR_InvalidCurveValueVariable", Culture);

        internal static string XY_ERR_InvalidCurveValueVariableType => ResourceManager.GetString("XY_ERR_InvalidCurveValueVariableType", Culture);

        internal static string XY_ERR_InvalidCvIXVariable => ResourceManager.GetString("XY_ERR_InvalidCvIXVariable", Culture);

        internal static string XY_ERR_InvalidCvIXVariableType => ResourceManager.GetString("XY_ERR_InvalidCvIXVariableType", Culture);

        internal static string XY_ERR_InvalidCvDataXVariable => ResourceManager.GetString("XY_ERR_InvalidCvDataXVariable", Culture);

        internal static string XY_ERR_InvalidCvDataXVariableType => ResourceManager.GetString("XY_ERR_InvalidCvDataXVariableType", Culture);

        internal static string XY_ERR_InvalidCvDataYVariable => ResourceManager.GetString("XY_ERR_InvalidCvDataYVariable", Culture);

        internal static string XY_ERR_InvalidCvDataYVariableType => ResourceManager.GetString("XY_ERR_InvalidCvDataYVariableType", Culture);

        /// <summary>
        /// This and the next three keys are distinct entries; none is derived from another.
        /// </summary>
        internal static string XY_ERR_NoAxes => ResourceManager.GetString("XY_ERR_NoAxes", Culture);

        internal static string XY_ERR_NoAxesX => ResourceManager.GetString("XY_ERR_NoAxesX", Culture);

        internal static string XY_ERR_NoAxesY => ResourceManager.GetString("XY_ERR_NoAxesY", Culture);

        internal static string XY_ERR_NoCurves => ResourceManager.GetString("XY_ERR_NoCurves", Culture);

        /// <summary>
        /// This and AlarmClassNotFound_Error come from two resource entries.
        /// </summary>
        internal static string AlarmGroupNotFound_Error => ResourceManager.GetString("AlarmGroupNotFound_Error", Culture);

        internal static string AlarmClassNotFound_Error => ResourceManager.GetString("AlarmClassNotFound_Error", Culture);

        internal static string AlarmbannerInPouNotSupported_Error => ResourceManager.GetString("AlarmbannerInPouNotSupported_Error", Culture);

        internal static string AlarmtableInPouNotSupported_Error => ResourceManager.GetString("AlarmtableInPouNotSupported_Error", Culture);

        internal static string AlarmConfigurationMissing_Error => ResourceManager.GetString("AlarmConfigurationMissing_Error", Culture);

        internal static string NoAlarmManagerToolkit_Error => ResourceManager.GetString("NoAlarmManagerToolkit_Error", Culture);

        /// <summary>
        /// A separate key from NoAlarmManagerToolkit_Error; this class picks neither over the
        /// other.
        /// </summary>
        internal static string NoAlarmManagerToolkit2_Error => ResourceManager.GetString("NoAlarmManagerToolkit2_Error", Culture);
    

        /// <summary>
        /// This and the following two StartVisu texts are plain lookups with no check of any
        /// visualization.
        /// </summary>
        internal static string StartVisuIsLogin => ResourceManager.GetString("StartVisuIsLogin", Culture);

        internal static string StartVisuNotExistingPattern => ResourceManager.GetString("StartVisuNotExistingPattern", Culture);

        internal static string StartVisuNotInstantiated => ResourceManager.GetString("StartVisuNotInstantiated", Culture);

        internal static string Warning_FontSetting_AutoFontSize_NotSupportedByDevice => ResourceManager.GetString("Warning_FontSetting_AutoFontSize_NotSupportedByDevice", Culture);

        internal static string Warning_SeveralMainStartHtm => ResourceManager.GetString("Warning_SeveralMainStartHtm", Culture);

        internal static string Webvisu_CreatingHtmlFiles => ResourceManager.GetString("Webvisu_CreatingHtmlFiles", Culture);

        internal static string WebVisuClientNotSupportedError => ResourceManager.GetString("WebVisuClientNotSupportedError", Culture);

        /// <summary>
        /// GetString returns the stored text unchanged, so any placeholders in a _Pattern entry are
        /// filled elsewhere.
        /// </summary>
        internal static string DuplicateInstanceName_Error_Pattern => ResourceManager.GetString("DuplicateInstanceName_Error_Pattern", Culture);

        internal static string ComplexElementInitProviderMissing_Error_Pattern => ResourceManager.GetString("ComplexElementInitProviderMissing_Error_Pattern", Culture);

        /// <summary>
        /// The key carries version text in its name and is looked up as written, with no version
        /// check here.
        /// </summary>
        internal static string InactiveAntialiasing_LT3_5_12_0_Warning => ResourceManager.GetString("InactiveAntialiasing_LT3_5_12_0_Warning", Culture);

        internal static string InconsistentUnicodeSettings => ResourceManager.GetString("InconsistentUnicodeSettings", Culture);

        /// <summary>
        /// Distinct from InconsistentUnicodeSettings; both entries must be present for either
        /// property to return text.
        /// </summary>
        internal static string InconsistentUnicodeSettings_BeforeSP14 => ResourceManager.GetString("InconsistentUnicodeSettings_BeforeSP14", Culture);

        internal static string InconsistentUseOverlaySettings => ResourceManager.GetString("InconsistentUseOverlaySettings", Culture);

        internal static string LoginVisuNotAllowed => ResourceManager.GetString("LoginVisuNotAllowed", Culture);

        /// <summary>
        /// This and the three ParameterStringOf texts after it are independent keys that share only
        /// a naming scheme.
        /// </summary>
        internal static string ParameterStringOfMissingSourceVar_Error_Pattern => ResourceManager.GetString("ParameterStringOfMissingSourceVar_Error_Pattern", Culture);

        internal static string ParameterStringOfMissingSource_Error_Pattern => ResourceManager.GetString("ParameterStringOfMissingSource_Error_Pattern", Culture);

        internal static string ParameterStringOfOnlyOnInputs_Error_Pattern => ResourceManager.GetString("ParameterStringOfOnlyOnInputs_Error_Pattern", Culture);

        internal static string ParameterStringOfOnlyOnStrings_Error_Pattern => ResourceManager.GetString("ParameterStringOfOnlyOnStrings_Error_Pattern", Culture);

        internal static string TooLongVisuPath_Warning => ResourceManager.GetString("TooLongVisuPath_Warning", Culture);

        /// <summary>
        /// A missing entry makes this property return null rather than throw.
        /// </summary>
        internal static string VisuElem_WrongGuidInAttribute => ResourceManager.GetString("VisuElem_WrongGuidInAttribute", Culture);

        internal static string VisuUserMgmt_Error_Groupname => ResourceManager.GetString("VisuUserMgmt_Error_Groupname", Culture);

        internal static string VisualManagerMissing => ResourceManager.GetString("VisualManagerMissing", Culture);

        internal static string Warning_PointingArea => ResourceManager.GetString("Warning_PointingArea", Culture);

        internal static string TableNoVariableForColumn_Error => ResourceManager.GetString("TableNoVariableForColumn_Error", Culture);

        /// <summary>
        /// This and TableNoVariableForColumn_Error are separate entries, read on every access.
        /// </summary>
        internal static string TableArrayMaxNumberOfRows_Error => ResourceManager.GetString("TableArrayMaxNumberOfRows_Error", Culture);

        internal static string Visualization_Name => ResourceManager.GetString("Visualization_Name", Culture);

        internal static string NonUniqueImageFilename_Warning => ResourceManager.GetString("NonUniqueImageFilename_Warning", Culture);

        /// <summary>
        /// Read afresh each time, so a prompt shown twice can differ if Culture changed in between.
        /// </summary>
        internal static string FontDownload_Prompt => ResourceManager.GetString("FontDownload_Prompt", Culture);

        internal static string VisuUserMgmt_Error_Runtime_NotAllowed => ResourceManager.GetString("VisuUserMgmt_Error_Runtime_NotAllowed", Culture);

        /// <summary>
        /// This and VisuUserMgmt_DownloadUser_Hint are two separate resource entries.
        /// </summary>
        internal static string VisuUserMgmt_DownloadUser_NotYet => ResourceManager.GetString("VisuUserMgmt_DownloadUser_NotYet", Culture);

        internal static string VisuUserMgmt_DownloadUser_Hint => ResourceManager.GetString("VisuUserMgmt_DownloadUser_Hint", Culture);

        /// <summary>
        /// Adding a text takes both a resource entry and a property here with the same name.
        /// </summary>
        internal static string FontDownload_LimitedRange_Warning => ResourceManager.GetString("FontDownload_LimitedRange_Warning", Culture);
    }
}
