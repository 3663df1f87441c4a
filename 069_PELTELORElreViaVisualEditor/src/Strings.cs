/*
 * Gives typed access to the editor's localized texts. Each property asks one shared
 * ResourceManager for the entry whose key is the literal string in that property, using the
 * Culture property. Only the manager itself is cached, so a change to Culture affects every later
 * read. The manager is created on first use from the resources embedded in this assembly under the
 * name PELTELOR.ElreVia.VisualEditor.Strings.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The texts of the visualization editor, from Strings.resx.</summary>
    internal static class Strings
    {
        /// <summary>
        /// Null until ResourceManager is first read.
        /// </summary>
        private static ResourceManager s_resourceManager;

        /// <summary>
        /// Created lazily with ??, so the resources are located only when a text is first needed.
        /// The base name must equal the embedded resource's full name, or the lookups fail with
        /// MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.VisualEditor.Strings", typeof(Strings).Assembly));

        /// <summary>
        /// Null by default, in which case ResourceManager uses the calling thread's current UI
        /// culture; when that culture lacks a key, the lookup falls back to the neutral resources.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Looked up on every read, not stored; for a key that no resource set contains, GetString
        /// returns null rather than throwing.
        /// </summary>
        internal static string AutomaticUpdateFailedDueToModificationProblem => ResourceManager.GetString("AutomaticUpdateFailedDueToModificationProblem", Culture);

        internal static string CategoryGeneral => ResourceManager.GetString("CategoryGeneral", Culture);

        internal static string ChooseTextListFile_Name => ResourceManager.GetString("ChooseTextListFile_Name", Culture);

        internal static string Diff_BackgroundColor => ResourceManager.GetString("Diff_BackgroundColor", Culture);

        internal static string Diff_FrameInterface => ResourceManager.GetString("Diff_FrameInterface", Culture);

        internal static string Diff_Hotkeys => ResourceManager.GetString("Diff_Hotkeys", Culture);

        internal static string Diff_Interface => ResourceManager.GetString("Diff_Interface", Culture);

        internal static string Diff_NamedBackgroundColor => ResourceManager.GetString("Diff_NamedBackgroundColor", Culture);

        internal static string Diff_UseBackgroundColor => ResourceManager.GetString("Diff_UseBackgroundColor", Culture);

        internal static string Diff_VisualElementList => ResourceManager.GetString("Diff_VisualElementList", Culture);

        internal static string ElementAccessRights => ResourceManager.GetString("ElementAccessRights", Culture);

        internal static string ElementId => ResourceManager.GetString("ElementId", Culture);

        internal static string ElementName => ResourceManager.GetString("ElementName", Culture);

        /// <summary>
        /// Like every property here, the text is returned as stored; any combining with other
        /// values happens in the calling code.
        /// </summary>
        internal static string ElementNotInstalled_Pattern => ResourceManager.GetString("ElementNotInstalled_Pattern", Culture);

        internal static string ElementPositionHeight => ResourceManager.GetString("ElementPositionHeight", Culture);

        internal static string ElementPositionWidth => ResourceManager.GetString("ElementPositionWidth", Culture);

        internal static string ElementPositionX => ResourceManager.GetString("ElementPositionX", Culture);

        internal static string ElementPositionY => ResourceManager.GetString("ElementPositionY", Culture);

        internal static string ElementTabOrder => ResourceManager.GetString("ElementTabOrder", Culture);

        internal static string ElementType => ResourceManager.GetString("ElementType", Culture);

        internal static string ErrorDuringVisualization => ResourceManager.GetString("ErrorDuringVisualization", Culture);

        internal static string FontNotChanged => ResourceManager.GetString("FontNotChanged", Culture);

        /// <summary>
        /// The literal key, not the property name, drives the lookup: a property can be renamed
        /// freely, while a changed literal must be matched by an entry in the resources.
        /// </summary>
        internal static string HierarchicalPropertiesColumn_DescriptionID => ResourceManager.GetString("HierarchicalPropertiesColumn_DescriptionID", Culture);

        internal static string HierarchicalPropertiesColumn_EditorType => ResourceManager.GetString("HierarchicalPropertiesColumn_EditorType", Culture);

        internal static string HierarchicalPropertiesColumn_MappingType => ResourceManager.GetString("HierarchicalPropertiesColumn_MappingType", Culture);

        internal static string HierarchicalPropertiesColumn_Property => ResourceManager.GetString("HierarchicalPropertiesColumn_Property", Culture);

        internal static string HierarchicalPropertiesColumn_TextID => ResourceManager.GetString("HierarchicalPropertiesColumn_TextID", Culture);

        internal static string HierarchicalPropertiesColumn_Value => ResourceManager.GetString("HierarchicalPropertiesColumn_Value", Culture);

        internal static string HierarchicalPropertiesColumn_Variable => ResourceManager.GetString("HierarchicalPropertiesColumn_Variable", Culture);

        internal static string HierarchicalPropertiesColumn_VariableType => ResourceManager.GetString("HierarchicalPropertiesColumn_VariableType", Culture);

        /// <summary>
        /// PropertyNode shows this text in the Description column when an entry's DescriptionId is
        /// empty.
        /// </summary>
        internal static string Hierarchical_CategoryNodeDefaultDescriptionText => ResourceManager.GetString("Hierarchical_CategoryNodeDefaultDescriptionText", Culture);

        /// <summary>
        /// PropertyNode shows this text in the Name column when an entry's TextId is empty.
        /// </summary>
        internal static string Hierarchical_CategoryNodeDefaultTextIdText => ResourceManager.GetString("Hierarchical_CategoryNodeDefaultTextIdText", Culture);

        internal static string Hierarchical_CategoryNodeDefaultValueText => ResourceManager.GetString("Hierarchical_CategoryNodeDefaultValueText", Culture);

        internal static string InvalidVisuElemReposVersion_Pattern => ResourceManager.GetString("InvalidVisuElemReposVersion_Pattern", Culture);

        internal static string NoIInitialValueProvider_Error => ResourceManager.GetString("NoIInitialValueProvider_Error", Culture);

        internal static string NodeVisuVersion => ResourceManager.GetString("NodeVisuVersion", Culture);

        internal static string NotSupportedForTargetVisuLight_Error => ResourceManager.GetString("NotSupportedForTargetVisuLight_Error", Culture);

        internal static string Options_DeviceNotAvailable => ResourceManager.GetString("Options_DeviceNotAvailable", Culture);

        internal static string Options_TooltipDevice => ResourceManager.GetString("Options_TooltipDevice", Culture);

        internal static string SingleSelectedFrameNecessary => ResourceManager.GetString("SingleSelectedFrameNecessary", Culture);

        internal static string SingleSelectedImageNecessary => ResourceManager.GetString("SingleSelectedImageNecessary", Culture);

        internal static string SizeAlgorithm_Org => ResourceManager.GetString("SizeAlgorithm_Org", Culture);

        internal static string SizeAlgorithm_RespectingLineWidths => ResourceManager.GetString("SizeAlgorithm_RespectingLineWidths", Culture);

        internal static string SizeAlgorithm_RespectingScrollbarlocation => ResourceManager.GetString("SizeAlgorithm_RespectingScrollbarlocation", Culture);

        internal static string TextListFiles_Filter_Csv => ResourceManager.GetString("TextListFiles_Filter_Csv", Culture);

        internal static string UpdateDataArray_Question => ResourceManager.GetString("UpdateDataArray_Question", Culture);

        internal static string UpdateDataArray_Question1 => ResourceManager.GetString("UpdateDataArray_Question1", Culture);

        internal static string UpdatingElementError_Pattern => ResourceManager.GetString("UpdatingElementError_Pattern", Culture);

        internal static string UpdatingElementError_Recursion => ResourceManager.GetString("UpdatingElementError_Recursion", Culture);

        internal static string UserMgmt_Default => ResourceManager.GetString("UserMgmt_Default", Culture);

        internal static string UserMgmt_IsSet_LimitedRights => ResourceManager.GetString("UserMgmt_IsSet_LimitedRights", Culture);

        internal static string VisuAutomaticIdCorrection => ResourceManager.GetString("VisuAutomaticIdCorrection", Culture);

        internal static string VisualBackground_Name => ResourceManager.GetString("VisualBackground_Name", Culture);

        internal static string VisualEditor_InternalErrorWhileCopying => ResourceManager.GetString("VisualEditor_InternalErrorWhileCopying", Culture);

        internal static string Visualization_Name => ResourceManager.GetString("Visualization_Name", Culture);

        internal static string WaitingForVisuRegistration => ResourceManager.GetString("WaitingForVisuRegistration", Culture);

        /// <summary>
        /// The font_ keys are lower case, and lookups are case-sensitive because IgnoreCase keeps
        /// its default of false, so each key must be spelled exactly as in the resources.
        /// </summary>
        internal static string font_black => ResourceManager.GetString("font_black", Culture);

        internal static string font_black_italic => ResourceManager.GetString("font_black_italic", Culture);

        internal static string font_bold => ResourceManager.GetString("font_bold", Culture);

        internal static string font_bold_italic => ResourceManager.GetString("font_bold_italic", Culture);

        internal static string font_light => ResourceManager.GetString("font_light", Culture);

        internal static string font_light_italic => ResourceManager.GetString("font_light_italic", Culture);

        internal static string font_medium => ResourceManager.GetString("font_medium", Culture);

        /// <summary>
        /// A new text needs both a resource entry and a property with the same literal key.
        /// </summary>
        internal static string font_medium_italic => ResourceManager.GetString("font_medium_italic", Culture);
    }
}
