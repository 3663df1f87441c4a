/*
 * Gives the plug-in's localized texts, one static property per resource name, all read through one
 * shared ResourceManager for this assembly's embedded Strings resources. Each property looks its
 * text up again on every read, so setting Culture affects every later read. The two input action
 * controls use several of these texts as row labels.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>The texts of the plug-in, from Strings.resx.</summary>
	internal static class Strings
	{
		/// <summary>
		/// Created on the first read of ResourceManager and reused after that; nothing resets it.
		/// </summary>
		private static ResourceManager s_resourceManager;

		/// <summary>
		/// The base name must match the full name of the embedded Strings resources in this
		/// assembly. If it does not, the constructor still succeeds, and the first GetString call
		/// throws MissingManifestResourceException.
		/// </summary>
		internal static ResourceManager ResourceManager =>
			s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.VisualElem.Strings", typeof(Strings).Assembly));

		/// <summary>
		/// Null, the default, makes each lookup use the current thread's UI culture. A culture that
		/// is set applies to every property and falls back through its parent cultures to the
		/// neutral resources.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Each key string must be spelled exactly as in the resources. A key that is missing there
		/// makes GetString return null rather than throw, and that null then becomes the text
		/// shown.
		/// </summary>
		internal static string PropertyTree_ElementName_Name => ResourceManager.GetString("PropertyTree_ElementName_Name", Culture);

		internal static string PropertyTree_ElementName_Desc => ResourceManager.GetString("PropertyTree_ElementName_Desc", Culture);

		internal static string PropertyTree_InputConfiguration_Name => ResourceManager.GetString("PropertyTree_InputConfiguration_Name", Culture);

		internal static string PropertyTree_InputConfiguration_Desc => ResourceManager.GetString("PropertyTree_InputConfiguration_Desc", Culture);

		internal static string ChangeOfMaxNumberOfVariables_Message => ResourceManager.GetString("ChangeOfMaxNumberOfVariables_Message", Culture);

		internal static string ChangePassword => ResourceManager.GetString("ChangePassword", Culture);

		internal static string ChangeUserConfig => ResourceManager.GetString("ChangeUserConfig", Culture);

		internal static string CommandList => ResourceManager.GetString("CommandList", Culture);

		internal static string Dialog => ResourceManager.GetString("Dialog", Culture);

		internal static string DialogNotInstantiatedOnPlcPattern => ResourceManager.GetString("DialogNotInstantiatedOnPlcPattern", Culture);

		internal static string DialogToCloseNotFound_Error => ResourceManager.GetString("DialogToCloseNotFound_Error", Culture);

		internal static string DialogToOpenNotFound_Error => ResourceManager.GetString("DialogToOpenNotFound_Error", Culture);

		internal static string ElementNotInstalled_Pattern => ResourceManager.GetString("ElementNotInstalled_Pattern", Culture);

		internal static string ElementType => ResourceManager.GetString("ElementType", Culture);

		internal static string ElementType_Desc => ResourceManager.GetString("ElementType_Desc", Culture);

		internal static string EnumValueLookupFailed_Error => ResourceManager.GetString("EnumValueLookupFailed_Error", Culture);

		internal static string ErrInvalidFormat => ResourceManager.GetString("ErrInvalidFormat", Culture);

		internal static string ErrLengthNotPositive => ResourceManager.GetString("ErrLengthNotPositive", Culture);

		internal static string ErrMinNotLessThanMax => ResourceManager.GetString("ErrMinNotLessThanMax", Culture);

		internal static string ErrNoInitValue => ResourceManager.GetString("ErrNoInitValue", Culture);

		internal static string ErrTickMarkDistanceNotPositive => ResourceManager.GetString("ErrTickMarkDistanceNotPositive", Culture);

		internal static string ErrTickMarkDistanceTooLarge => ResourceManager.GetString("ErrTickMarkDistanceTooLarge", Culture);

		internal static string ErrTickMarkDistanceTooSmall => ResourceManager.GetString("ErrTickMarkDistanceTooSmall", Culture);

		internal static string ErrTickMarkSubdivisionsNotPositive => ResourceManager.GetString("ErrTickMarkSubdivisionsNotPositive", Culture);

		internal static string ErrTickMarkSubdivisionsTooMany => ResourceManager.GetString("ErrTickMarkSubdivisionsTooMany", Culture);

		internal static string ExecuteCommand_TagNotSupported_ErrorPattern => ResourceManager.GetString("ExecuteCommand_TagNotSupported_ErrorPattern", Culture);

		internal static string ExpressionPartOfInputVar => ResourceManager.GetString("ExpressionPartOfInputVar", Culture);

		/// <summary>
		/// FileTransferDirection, FileTransferType, FileTransferControlFlags_Name,
		/// FileTransferActiveVar, FileTransferSuccessfulVar and FileTransferErrorCodeVar are the
		/// row labels of FileTransferInputActionControl.
		/// </summary>
		internal static string FileTransferActiveVar => ResourceManager.GetString("FileTransferActiveVar", Culture);

		internal static string FileTransferActiveVar_TypeError => ResourceManager.GetString("FileTransferActiveVar_TypeError", Culture);

		internal static string FileTransferControlFlags_Name => ResourceManager.GetString("FileTransferControlFlags_Name", Culture);

		internal static string FileTransferDirection => ResourceManager.GetString("FileTransferDirection", Culture);

		internal static string FileTransferErrorCodeVar => ResourceManager.GetString("FileTransferErrorCodeVar", Culture);

		internal static string FileTransferErrorCodeVar_TypeError => ResourceManager.GetString("FileTransferErrorCodeVar_TypeError", Culture);

		internal static string FileTransferFileNameVar_TypeError => ResourceManager.GetString("FileTransferFileNameVar_TypeError", Culture);

		internal static string FileTransferInput_Name => ResourceManager.GetString("FileTransferInput_Name", Culture);

		internal static string FileTransferMoreThanOneConfigured_Error => ResourceManager.GetString("FileTransferMoreThanOneConfigured_Error", Culture);

		/// <summary>
		/// This text and FileTransferPlcObjName_Streaming take turns as the object-name label of
		/// FileTransferInputActionControl, depending on the selected transfer type.
		/// </summary>
		internal static string FileTransferPlcObjName_File => ResourceManager.GetString("FileTransferPlcObjName_File", Culture);

		internal static string FileTransferPlcObjName_Streaming => ResourceManager.GetString("FileTransferPlcObjName_Streaming", Culture);

		internal static string FileTransferPlcObjectNotConfigured_Error => ResourceManager.GetString("FileTransferPlcObjectNotConfigured_Error", Culture);

		internal static string FileTransferSuccessfulVar => ResourceManager.GetString("FileTransferSuccessfulVar", Culture);

		internal static string FileTransferSuccessfulVar_TypeError => ResourceManager.GetString("FileTransferSuccessfulVar_TypeError", Culture);

		internal static string FileTransferType => ResourceManager.GetString("FileTransferType", Culture);

		internal static string FrameNotFound_Error => ResourceManager.GetString("FrameNotFound_Error", Culture);

		internal static string FrameSelectionInput_Name => ResourceManager.GetString("FrameSelectionInput_Name", Culture);

		internal static string FrameSelectionInput_SwitchFirst => ResourceManager.GetString("FrameSelectionInput_SwitchFirst", Culture);

		internal static string FrameSelectionInput_SwitchLast => ResourceManager.GetString("FrameSelectionInput_SwitchLast", Culture);

		internal static string FrameSelectionInput_SwitchNext => ResourceManager.GetString("FrameSelectionInput_SwitchNext", Culture);

		internal static string FrameSelectionInput_SwitchPrev => ResourceManager.GetString("FrameSelectionInput_SwitchPrev", Culture);

		internal static string InputAction_NumpadPosNotSupported => ResourceManager.GetString("InputAction_NumpadPosNotSupported", Culture);

		internal static string InputBoxInputInconsistent_Warning => ResourceManager.GetString("InputBoxInputInconsistent_Warning", Culture);

		internal static string InputBoxInput_Name => ResourceManager.GetString("InputBoxInput_Name", Culture);

		internal static string InputCloseDialog_Description => ResourceManager.GetString("InputCloseDialog_Description", Culture);

		internal static string InputCloseDialog_Name => ResourceManager.GetString("InputCloseDialog_Name", Culture);

		internal static string InputDialog_Result => ResourceManager.GetString("InputDialog_Result", Culture);

		internal static string InputOnExpression_Error => ResourceManager.GetString("InputOnExpression_Error", Culture);

		internal static string IntervalTaskPriority_Error => ResourceManager.GetString("IntervalTaskPriority_Error", Culture);

		internal static string InvalidDialogTitleType_Error => ResourceManager.GetString("InvalidDialogTitleType_Error", Culture);

		internal static string InvalidFrameElementSelected_Warning => ResourceManager.GetString("InvalidFrameElementSelected_Warning", Culture);

		internal static string InvalidFrameSelectionConfig_Warning => ResourceManager.GetString("InvalidFrameSelectionConfig_Warning", Culture);

		internal static string InvalidResultType_Error => ResourceManager.GetString("InvalidResultType_Error", Culture);

		internal static string Login => ResourceManager.GetString("Login", Culture);

		internal static string Logout => ResourceManager.GetString("Logout", Culture);

		internal static string NavigateURL_Name => ResourceManager.GetString("NavigateURL_Name", Culture);

		internal static string NoAdditionalRuntimeBufferForNMilliseconds_Warning => ResourceManager.GetString("NoAdditionalRuntimeBufferForNMilliseconds_Warning", Culture);

		internal static string NoCorrectLibVersion_Error => ResourceManager.GetString("NoCorrectLibVersion_Error", Culture);

		internal static string NoDialogConfigured => ResourceManager.GetString("NoDialogConfigured", Culture);

		internal static string NoIVisualisationIECFrameAccess_Error => ResourceManager.GetString("NoIVisualisationIECFrameAccess_Error", Culture);

		internal static string NoInputVariableConfigured => ResourceManager.GetString("NoInputVariableConfigured", Culture);

		internal static string NoProgramConfigured_Warning => ResourceManager.GetString("NoProgramConfigured_Warning", Culture);

		internal static string NoRecipeConfigured_Warning => ResourceManager.GetString("NoRecipeConfigured_Warning", Culture);

		internal static string NoRecipeDefinitionConfigured_Warning => ResourceManager.GetString("NoRecipeDefinitionConfigured_Warning", Culture);

		internal static string NoRecipesInPlc_Warning => ResourceManager.GetString("NoRecipesInPlc_Warning", Culture);

		internal static string NoURLConfigured_Warning => ResourceManager.GetString("NoURLConfigured_Warning", Culture);

		internal static string OldLibraryVersionWithVersion_Pattern => ResourceManager.GetString("OldLibraryVersionWithVersion_Pattern", Culture);

		internal static string OldVisuProfileVersion_InputConfig => ResourceManager.GetString("OldVisuProfileVersion_InputConfig", Culture);

		internal static string PropertyTree_AnimationDuration_Desc => ResourceManager.GetString("PropertyTree_AnimationDuration_Desc", Culture);

		internal static string PropertyTree_AnimationDuration_Name => ResourceManager.GetString("PropertyTree_AnimationDuration_Name", Culture);

		internal static string PropertyTree_BringToForeground_Desc => ResourceManager.GetString("PropertyTree_BringToForeground_Desc", Culture);

		internal static string PropertyTree_BringToForeground_Name => ResourceManager.GetString("PropertyTree_BringToForeground_Name", Culture);

		internal static string Result => ResourceManager.GetString("Result", Culture);

		internal static string TraceAdditionalYAxisWithoutDescription_Error => ResourceManager.GetString("TraceAdditionalYAxisWithoutDescription_Error", Culture);

		internal static string TraceVariablesCategory => ResourceManager.GetString("TraceVariablesCategory", Culture);

		internal static string TraceYAxisDescriptionHint_Text => ResourceManager.GetString("TraceYAxisDescriptionHint_Text", Culture);

		internal static string TrendRecord_Storage_MaxValueWarning => ResourceManager.GetString("TrendRecord_Storage_MaxValueWarning", Culture);

		internal static string Trend_IntervalError => ResourceManager.GetString("Trend_IntervalError", Culture);

		internal static string Trendrecord_warning => ResourceManager.GetString("Trendrecord_warning", Culture);

		internal static string VisisbleIfInvalidVersionConstraint_Error => ResourceManager.GetString("VisisbleIfInvalidVersionConstraint_Error", Culture);

		internal static string VisuIsLogin => ResourceManager.GetString("VisuIsLogin", Culture);

		internal static string VisuUserMgmt_Description => ResourceManager.GetString("VisuUserMgmt_Description", Culture);

		internal static string VisuUserMgmt_Name => ResourceManager.GetString("VisuUserMgmt_Name", Culture);

		internal static string Warning_UserMgmtDeleted => ResourceManager.GetString("Warning_UserMgmtDeleted", Culture);
	}
}
