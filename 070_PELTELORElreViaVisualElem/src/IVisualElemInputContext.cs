using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Supplies the names of library types and functions that generated code refers to.
	/// </summary>
	public interface ILibraryIdentifiers
	{
		string IVisualisationDialog { get; }

		string IDialogManager { get; }

		string IDialogManagerSupportsCallingElement { get; }

		string IFrameManager { get; }

		string VisuStructClientData { get; }

		string VisuManagerItf { get; }

		string Visu_InternCommandParameters { get; }

		string Visu_FctInvalidateAll { get; }

		string Visu_FctSetByteFlag { get; }

		string Visu_InputFlags { get; }

		string InternCommandManagerInst { get; }

		string Visu_StateFlags { get; }

		string Visu_DialogResult { get; }

		string EditBoxSuccess { get; }

		string Visu_FctSetLrealEditBoxInputMax { get; }

		string Visu_FctSetLrealEditBoxInputMin { get; }

		string Visu_FctLogoutUser { get; }

		string VisuStructSimpleRectangle { get; }

		string VisuHandleInputEditboxOrDialog1 { get; }

		string VisuHandleInputEditboxOrDialog2 { get; }

		string VisuHandleInputEditboxOrDialog4 { get; }

		ILibraryInputTagIdentifiers InputTagIdentifiers { get; }

		ILibraryVersionVariables VersionIdentifiers { get; }

		// The names the visualization's code generation (072) calls or declares.
		string Visu_FctGetMaximalElementsInList { get; }

		string Visu_FctCallFrameSetPathElementInfo { get; }

		string Visu_FctForwardElementInfoCall { get; }

		string AddtionalClientDataManagerInst { get; }

		string Visu_Vf_SetFullRepaint { get; }

		string Visu_StructElementInfo { get; }

		string Visu_PRG_bFirstCall { get; }

		string Visu_HandleOnlineChangeForClients { get; }

		string Visu_FctResourcesExitHelp { get; }

		string Visu_FctDrawBackgroundAndStaticElements { get; }

		string Visu_FctDrawBackgroundAndStaticElements2 { get; }

		string Visu_FctAssignElemNumbers { get; }

		string Visu_Dbf_NoBgColor { get; }

		string Visu_Dbf_Fixed { get; }

		string VisuStructPoint { get; }

		string VisuStructBackgroundAndStaticElementDrawing { get; }

		string VisuFctCalculateSurroundingSimpleRectOfElemArray { get; }

		string DynamicTextTranslatorInstRef { get; }

		/// <summary>The standard function that gives a string's length (no library's: the same in every version).</summary>
		string StandardLen { get; }

		/// <summary>The value of a pointer or an interface that refers to nothing.</summary>
		string Null { get; }

		ILibraryVisuClientObjectIdentifiers VisuClientObjectIdentifiers { get; }

		string Visu_FbComplexElementCallBase { get; }

		ILibraryInterfaceIdentifiers Interfaces { get; }

		string Visu_FctGetVisuType { get; }

		string StandardConcat { get; }

		string Visu_FctActivateDataSourcesVar { get; }

		string Visu_FctActivateDataServerVar { get; }

		string Visu_FctGetMaximalElements { get; }

		ILibraryAlarmTableIdentifiers AlarmTableIdentifiers { get; }

		ILibraryElementInfoIdentifiers ElementInfoIdentifiers { get; }

		/// <summary>The type of a table cell's text variables (one a row of a column).</summary>
		string VisuFbAnalyzeTextVars { get; }

		ILibraryTableIdentifiers TableIdentifiers { get; }
	}

	public interface ILibraryInputTagIdentifiers
	{
		string ExecuteApplicationOnClient { get; }

		string ExecuteApplicationOnPlc { get; }

		string SelectRecipeDefinition { get; }

		string SelectRecipe { get; }

		string ReadRecipe { get; }

		string WriteRecipe { get; }

		string LoadRecipe { get; }

		string SaveRecipe { get; }

		string CreateRecipe { get; }

		string DeleteRecipe { get; }

		string SaveRecipeAs { get; }

		string LoadRecipeFrom { get; }

		string Print { get; }

		string NavigateURL { get; }
	}

	/// <summary>
	/// Each property gives the identifier for one library version, for version checks.
	/// </summary>
	public interface ILibraryVersionVariables
	{
		string VisuElemBase_3_1_2_0 { get; }

		string VisuElemBase_3_1_3_0 { get; }

		string VisuElemBase_3_2_0_0 { get; }

		string VisuElemFct_3_0_2_1 { get; }

		string VisuElemBase_3_3_0_20 { get; }

		string VisuElemBase_3_5_4_0 { get; }

		string VisuElemBase_3_5_6_0 { get; }

		string VisuElemBase_3_5_8_0 { get; }

		string VisuInputs_3_3_2_0 { get; }
	}

	/// <summary>
	/// The names of the library's types of the client objects of a visualization (an element's state per client) and
	/// their manager.
	/// </summary>
	public interface ILibraryVisuClientObjectIdentifiers
	{
		string VisuClientObject { get; }

		string VisuClientObjectMgr { get; }
	}

	/// <summary>
	/// The names of the library's interfaces that generated code implements or refers to.
	/// </summary>
	public interface ILibraryInterfaceIdentifiers
	{
		string IComplexElementCall { get; }

		string IVisualization { get; }

		string IVisualElement { get; }

		string IVisualizationDialog { get; }
	}

	/// <summary>
	/// The names of the alarm library's types, functions and version variables that an alarm table's generated code refers to.
	/// </summary>
	public interface ILibraryAlarmTableIdentifiers
	{
		string Alarm { get; }

		string IAlarmClass { get; }

		string IAlarmMetaObjectStub3 { get; }

		string IAlarmMetaObjectStub5 { get; }

		string IGeneratedCodeCallback { get; }

		string ValueTypeBundle { get; }

		string VisuFbAlarmMetaObjectStub { get; }

		string VisuFbElemAlarmTabularElement { get; }

		string VisuFctGetAlarmStorageErrorCode { get; }

		string VisuFctGetStringApproxMeasurer { get; }

		string VisuFctSetFontInformation { get; }

		string VisuStructAlarmTableElementCallParam3 { get; }

		string _ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_7_0_ { get; }
	}

	/// <summary>
	/// The names of the library's constants of the ElementInfo protocol of a visualization: the infos a caller requests
	/// (the cases of the generated ElementInfo method) and the results it answers.
	/// </summary>
	public interface ILibraryElementInfoIdentifiers
	{
		string ResultOk { get; }

		string ResultServiceUnknown { get; }

		string ResultServiceParam { get; }

		string MaxSubElemCount { get; }

		string SetFramePath { get; }

		string NestedEditElement { get; }

		string SetDialogFlags { get; }

		string SetDialogInterfaceValues { get; }

		string IsDialogOpaque { get; }

		string DialogStructDefaultInit { get; }

		string GetDialogMemorySize { get; }

		string MouseDownHandlingInfo { get; }

		string DataSourcesConfiguration { get; }

		string DataServerConfiguration { get; }

		string VisuVisibility { get; }
	}

	/// <summary>
	/// The names of the library's types that a table's generated code refers to.
	/// </summary>
	public interface ILibraryTableIdentifiers
	{
		string VisuFbElemTable { get; }

		string VisuStructElementCallParam { get; }
	}
}
