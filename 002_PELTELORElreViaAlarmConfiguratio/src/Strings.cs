/*
 * Gives typed access to the plug-in's localized texts. Each property looks up a key equal to its
 * own name in this assembly's embedded Strings resources, using Culture. Only the resource manager
 * is cached, so a change of Culture affects every later read.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The texts of the plug-in, from Strings.resx.</summary>
    internal static class Strings
    {
        /// <summary>
        /// Created on first use and reused afterwards.
        /// </summary>
        private static ResourceManager s_resourceManager;

        /// <summary>
        /// The base name must match the embedded resource's name, or every lookup throws
        /// MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.AlarmConfigurationObjects.Strings", typeof(Strings).Assembly));

        /// <summary>
        /// Null, the default, makes lookups use the current UI culture; setting it switches every
        /// text of the plug-in at once.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null when the key has no entry in the resources.
        /// </summary>
        internal static string AlarmClassErrorDefault_Name => ResourceManager.GetString("AlarmClassErrorDefault_Name", Culture);

        internal static string AlarmClassInfoDefault_Name => ResourceManager.GetString("AlarmClassInfoDefault_Name", Culture);

        internal static string AlarmClassWarningDefault_Name => ResourceManager.GetString("AlarmClassWarningDefault_Name", Culture);

        internal static string AlarmStorageDefault_Name => ResourceManager.GetString("AlarmStorageDefault_Name", Culture);

        /// <summary>
        /// Keys are looked up case-sensitively, so property, key and resource entry must agree in
        /// case.
        /// </summary>
        internal static string AlarmClassObjectName => ResourceManager.GetString("AlarmClassObjectName", Culture);

        internal static string AlarmClassObjectDescription => ResourceManager.GetString("AlarmClassObjectDescription", Culture);

        internal static string AlarmConfigurationObjectName => ResourceManager.GetString("AlarmConfigurationObjectName", Culture);

        internal static string AlarmConfigurationObjectDescription => ResourceManager.GetString("AlarmConfigurationObjectDescription", Culture);

        internal static string AlarmConfigurationProvider => ResourceManager.GetString("AlarmConfigurationProvider", Culture);

        /// <summary>
        /// Long keys like this must be spelled identically in the resources; a typo shows only as a
        /// null text at run time.
        /// </summary>
        internal static string AlarmClassInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text => ResourceManager.GetString("AlarmClassInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text", Culture);

        internal static string AlarmClassInternalEnumInputAssistantItemProviderHtmlDocu_Text => ResourceManager.GetString("AlarmClassInternalEnumInputAssistantItemProviderHtmlDocu_Text", Culture);

        internal static string AlarmEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text => ResourceManager.GetString("AlarmEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text", Culture);

        internal static string AlarmEnumInputAssistantItemProviderHtmlDocu_Text => ResourceManager.GetString("AlarmEnumInputAssistantItemProviderHtmlDocu_Text", Culture);

        internal static string AlarmGroupEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text => ResourceManager.GetString("AlarmGroupEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text", Culture);

        internal static string AlarmGroupEnumInputAssistantItemProviderHtmlDocu_Text => ResourceManager.GetString("AlarmGroupEnumInputAssistantItemProviderHtmlDocu_Text", Culture);

        internal static string AlarmGroupInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text => ResourceManager.GetString("AlarmGroupInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text", Culture);

        internal static string AlarmGroupInternalEnumInputAssistantItemProviderHtmlDocu_Text => ResourceManager.GetString("AlarmGroupInternalEnumInputAssistantItemProviderHtmlDocu_Text", Culture);

        internal static string CommonAlarmEnumInputAssistantItemProviderHtmlDocu_Text => ResourceManager.GetString("CommonAlarmEnumInputAssistantItemProviderHtmlDocu_Text", Culture);

        internal static string AlarmEnumAdditionalUsages_Text => ResourceManager.GetString("AlarmEnumAdditionalUsages_Text", Culture);

        internal static string AlarmGroupEnumAdditionalUsages_Text => ResourceManager.GetString("AlarmGroupEnumAdditionalUsages_Text", Culture);

        /// <summary>
        /// The selection parser does not use this text; for classes it uses
        /// AlarmClassOfSelectionNotFound_Error.
        /// </summary>
        internal static string AlarmClassNotFound_Error => ResourceManager.GetString("AlarmClassNotFound_Error", Culture);

        /// <summary>
        /// Format string of DetermineAlarmGroups, where {0} receives the missing group names joined
        /// by ", ". A placeholder above {0} would make string.Format throw FormatException.
        /// </summary>
        internal static string AlarmGroupNotFound_Error => ResourceManager.GetString("AlarmGroupNotFound_Error", Culture);

        internal static string AlarmStorageObjectNotFound_Error => ResourceManager.GetString("AlarmStorageObjectNotFound_Error", Culture);

        internal static string TextListNotFound_Error => ResourceManager.GetString("TextListNotFound_Error", Culture);

        internal static string AlarmGroupInternalError_ResolutionFailed => ResourceManager.GetString("AlarmGroupInternalError_ResolutionFailed", Culture);

        /// <summary>
        /// Keys are used verbatim, including the "_0_" part.
        /// </summary>
        internal static string AlarmInternalIds_0_ResolutionFailed => ResourceManager.GetString("AlarmInternalIds_0_ResolutionFailed", Culture);

        internal static string AlarmInternalIds_0_Resolved => ResourceManager.GetString("AlarmInternalIds_0_Resolved", Culture);

        internal static string AlarmInternalIds_Ambiguity_ResolutionFailed => ResourceManager.GetString("AlarmInternalIds_Ambiguity_ResolutionFailed", Culture);

        internal static string AlarmInternalIds_Ambiguity_Resolved => ResourceManager.GetString("AlarmInternalIds_Ambiguity_Resolved", Culture);

        internal static string CancelledUpdateCompilerVersionDueToStorageProfile => ResourceManager.GetString("CancelledUpdateCompilerVersionDueToStorageProfile", Culture);

        /// <summary>
        /// Each read repeats the lookup, so the text follows the Culture current at that moment.
        /// </summary>
        internal static string DownloadAlarmStorageDownload => ResourceManager.GetString("DownloadAlarmStorageDownload", Culture);

        internal static string DownloadAlarmStorageFinish => ResourceManager.GetString("DownloadAlarmStorageFinish", Culture);

        internal static string DownloadAlarmStorageInitialize => ResourceManager.GetString("DownloadAlarmStorageInitialize", Culture);

        internal static string UploadAlarmStorageUpload => ResourceManager.GetString("UploadAlarmStorageUpload", Culture);

        internal static string UploadAlarmStorageFinish => ResourceManager.GetString("UploadAlarmStorageFinish", Culture);

        internal static string UploadAlarmStorageInitialize => ResourceManager.GetString("UploadAlarmStorageInitialize", Culture);

        internal static string ReadingFileInfo => ResourceManager.GetString("ReadingFileInfo", Culture);

        internal static string EventNoACK_Error => ResourceManager.GetString("EventNoACK_Error", Culture);

        internal static string EventNoACKorREP_Error => ResourceManager.GetString("EventNoACKorREP_Error", Culture);

        internal static string ExecuteNotSupported_Error => ResourceManager.GetString("ExecuteNotSupported_Error", Culture);

        internal static string IncompleteAlarmConfiguration_Error => ResourceManager.GetString("IncompleteAlarmConfiguration_Error", Culture);

        /// <summary>
        /// Passed to Utils.GetCompileErrorPragma when a variable notification has no variable.
        /// </summary>
        internal static string IncompleteConfiguration_Error => ResourceManager.GetString("IncompleteConfiguration_Error", Culture);

        internal static string InvalidChangeVarType_Error => ResourceManager.GetString("InvalidChangeVarType_Error", Culture);

        internal static string InvalidColumnIndex_Error => ResourceManager.GetString("InvalidColumnIndex_Error", Culture);

        internal static string InvalidLatchVarType_Error => ResourceManager.GetString("InvalidLatchVarType_Error", Culture);

        internal static string MandatoryComponentEmpty_Error => ResourceManager.GetString("MandatoryComponentEmpty_Error", Culture);

        internal static string MaxRowCountExceeded_Error => ResourceManager.GetString("MaxRowCountExceeded_Error", Culture);

        internal static string MaxRowCountTooSmall_Error => ResourceManager.GetString("MaxRowCountTooSmall_Error", Culture);

        internal static string MaxStorageSizeExceeded_Error => ResourceManager.GetString("MaxStorageSizeExceeded_Error", Culture);

        internal static string MinFileSizeTooSmall_Error => ResourceManager.GetString("MinFileSizeTooSmall_Error", Culture);

        internal static string NoAlarmClassSelected_Error => ResourceManager.GetString("NoAlarmClassSelected_Error", Culture);

        internal static string NoAlarmStorageConfigured_Error => ResourceManager.GetString("NoAlarmStorageConfigured_Error", Culture);

        internal static string NoLimitNotSupported => ResourceManager.GetString("NoLimitNotSupported", Culture);

        internal static string NoReplaceAlarmID_Error => ResourceManager.GetString("NoReplaceAlarmID_Error", Culture);

        internal static string NoReplaceBitmapId_Error => ResourceManager.GetString("NoReplaceBitmapId_Error", Culture);

        internal static string NoReplacePriority_Error => ResourceManager.GetString("NoReplacePriority_Error", Culture);

        internal static string NoTransparentColor_Error => ResourceManager.GetString("NoTransparentColor_Error", Culture);

        internal static string OnlyPreview_Warning => ResourceManager.GetString("OnlyPreview_Warning", Culture);

        internal static string PositionTextID_Text => ResourceManager.GetString("PositionTextID_Text", Culture);

        /// <summary>
        /// A lower-case key, mirrored exactly by the property name as every key here must be.
        /// </summary>
        internal static string outdatedCompilerversion => ResourceManager.GetString("outdatedCompilerversion", Culture);

        /// <summary>
        /// Format string of DetermineAlarmClasses, filled like AlarmGroupNotFound_Error but with
        /// the missing class names.
        /// </summary>
        internal static string AlarmClassOfSelectionNotFound_Error => ResourceManager.GetString("AlarmClassOfSelectionNotFound_Error", Culture);
    }
}
