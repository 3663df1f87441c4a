/*
 * Stores the settings of a visualization input action that asks for a file or streaming transfer
 * between the PLC and the visualization. These settings are a direction, a transfer type, a PLC
 * object name, control flags and three optional feedback variable expressions. Load and Save copy
 * them to and from a FileTransferInputActionControl editor. GenerateSTCode hands them to a
 * provider factory that builds the structured-text call. Find/replace, rename, variable-removal
 * refactoring and content lookup all pick a text setting by the PositionId held in the low six
 * bits of a position. Consistency checks report an error when a second file transfer action shares
 * an action list, or when no PLC object name is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia;
// using _3S.ElreVia.Compiler; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Controls;
using _3S.ElreVia.Core;
// using _3S.ElreVia.Core.Ast37; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.FbQualifier; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
// using _3S.ElreVia.Core.Target; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Core.TargetSettings;
// using _3S.ElreVia.CoreClasses.ImplementationObject._Internal; (host namespace that nothing here uses; the stand-in has no type in it)
// using _3S.ElreVia.Engine; (host namespace that nothing here uses; the stand-in has no type in it)
// using _3S.ElreVia.Engine._Internal; (host namespace that nothing here uses; the stand-in has no type in it)
// using _3S.ElreVia.Engine.Parsing; (host namespace that nothing here uses; the stand-in has no type in it)
// using _3S.ElreVia.Engine.Variables; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.LanguageModelUtilities;
// using _3S.ElreVia.ObjectManagement; (host namespace that nothing here uses; the stand-in has no type in it)
// using _3S.ElreVia.Projects; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using _3S.ElreVia.VisuGenerated;
using Task = System.Threading.Tasks.Task;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.Input
{
	[TypeGuid("{31D6D51F-18CA-4C58-BC0D-28FFD7335811}"), StorageVersion("3.5.11.0")]
	public class FileTransferInputAction : GenericObject2,
		IInputAction
		, IInputAction2
		, IFindReplace
		, IInputActionSupportsRefactoring
		, IInputActionSupportsGenericRefactoring
		, IInputActionHasDeclaration4
		, IInputActionSupportsConsistencyCheck2
		, IInputActionSupportsConsistencyCheck
		, IIntegratedVisuInputAction
		, IInputActionSupportsGetContentString
	{
		// DO NOT RENAME THIS MEMBER! It is needed for serialization
		[DefaultSerialization("TransferDirection")]
		[StorageVersion("3.5.11.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		private int _transferDirection { get; set; }

		// DO NOT RENAME THIS MEMBER! It is needed for serialization
		[DefaultSerialization("TransferType")]
		[StorageVersion("3.5.11.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		private int _transferType { get; set; }

		// DO NOT RENAME THIS MEMBER! It is needed for serialization
		[DefaultSerialization("PlcObjectName")]
		[StorageVersion("3.5.11.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		internal string PlcObjectName { get; set; }

		/// <summary>
		/// Unlike the other settings, this one has a later StorageVersion and
		/// StorageDefaultValue(null). When it is null or empty, code generation writes 0 for it.
		/// </summary>
		[DefaultSerialization("ControlFlags")]
		[StorageVersion("3.5.12.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		internal string ControlFlags { get; set; }

		// DO NOT RENAME THIS MEMBER! It is needed for serialization
		[DefaultSerialization("TransferActiveVar")]
		[StorageVersion("3.5.11.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		internal string TransferActiveVar { get; set; }

		// DO NOT RENAME THIS MEMBER! It is needed for serialization
		[DefaultSerialization("TransferSuccessfulVar")]
		[StorageVersion("3.5.11.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		internal string TransferSuccessfulVar { get; set; }

		// DO NOT RENAME THIS MEMBER! It is needed for serialization
		[DefaultSerialization("ErrorCodeVar")]
		[StorageVersion("3.5.11.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		internal string ErrorCodeVar { get; set; }

		/// <summary>
		/// Builds a one-line summary with localized labels. The label shown before PlcObjectName
		/// switches between the file and streaming wording by TransferType. Empty settings appear
		/// as blank values after their labels.
		/// </summary>
		public override string ToString()
		{
			// direction-tag name transfertype-tag name plc-object-name controlflags actie succes errorcode
			return $"{Strings.FileTransferDirection}: {TransferDirection}, {Strings.FileTransferType}: {TransferType}, {(TransferType == TransferType.FileTransfer? Strings.FileTransferPlcObjName_File : Strings.FileTransferPlcObjName_Streaming)}: {PlcObjectName}, {Strings.FileTransferControlFlags_Name}: {ControlFlags}, {Strings.FileTransferActiveVar}: {TransferActiveVar}, {Strings.FileTransferSuccessfulVar}: {TransferSuccessfulVar}, {Strings.FileTransferErrorCodeVar}: {ErrorCodeVar}";
		}

		private static readonly string[] _iecTransferDirectionTags =
		{
			"VisuElems.VisuEnumFileTransferDirection.PLC_TO_VISU",
			"VisuElems.VisuEnumFileTransferDirection.VISU_TO_PLC",
		};

		/// <summary>
		/// Exposes the stored int as the enum. The cast is unchecked, so a stored number outside
		/// the enum's members comes back as an unnamed enum value instead of failing.
		/// </summary>
		internal TransferDirection TransferDirection
		{
			get { return (TransferDirection)_transferDirection; }
			set { _transferDirection = (int)value; }
		}

		/// <summary>
		/// Same unchecked int-to-enum mapping as TransferDirection, over the _transferType field.
		/// </summary>
		internal TransferType TransferType
		{
			get { return (TransferType)_transferType; }
			set { _transferType = (int)value; }
		}

		/// <summary>
		/// Short form of Load for callers that only have the element. It throws on a null element,
		/// then takes the project handle from the primary project and the owning object guid from
		/// the element.
		/// </summary>
		public void Load(Control control, IVisualElem elem)
		{
			if (elem == null)
			{
				throw new ArgumentNullException(nameof(elem));
			}

			Load(control, APEnvironment.Engine.Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
		}

		/// <summary>
		/// One factory per action. Each GenerateSTCode call passes it every stored setting together
		/// with the caller's generation data.
		/// </summary>
		private readonly FileTransferInputActionLanguageModelProviderFactory _languageModelProviderFactory = new FileTransferInputActionLanguageModelProviderFactory();

		/// <summary>
		/// Creates a provider from the current settings and the generation data, and returns the
		/// text its Provide builds. No other state of this object changes.
		/// </summary>
		public string GenerateSTCode(IInputCodeGenerationData data)
		{
			return _languageModelProviderFactory.Create(TransferType, TransferDirection, data, PlcObjectName, ControlFlags, TransferActiveVar, TransferSuccessfulVar, ErrorCodeVar).Provide();
		}

		/// <summary>
		/// True only when the active profile implements IVisualizationProfile3, its language model
		/// version is at least 2.0, and the general property support option is on. When it is
		/// false, GetFbVariablesToDeclare returns null. The provider base class makes the same
		/// test, so both sides agree on whether declared FB variables exist.
		/// </summary>
		private static bool PropertySupportActive()
		{
			var profile = APEnvironment.VisualProfileMgr.ActiveProfile as IVisualizationProfile3;
			return profile != null && profile.ProfileInfo2.LanguageModelVersionInfo.GE(2, 0) && OptionHelper.GeneralPropertySupport;
		}

		/// <summary>
		/// Copies every setting from the editor back into this object. It throws
		/// ArgumentNullException for a null control and ArgumentException for a control of any
		/// other type.
		/// </summary>
		public void Save(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException(nameof(control));
			}

			FileTransferInputActionControl actionControl = control as FileTransferInputActionControl;
			if (actionControl == null)
			{
				throw new ArgumentException(nameof(control));
			}

			TransferDirection = actionControl.TransferDirection;
			TransferType = actionControl.TransferType;
			PlcObjectName = actionControl.PlcObjectName;
			ControlFlags = actionControl.ControlFlags;
			TransferActiveVar = actionControl.TransferActiveVar;
			TransferSuccessfulVar = actionControl.TransferSuccessfulVar;
			ErrorCodeVar = actionControl.ErrorCodeVar;
		}

		public string LocalizedName => Strings.FileTransferInput_Name;

		public bool RequiresElementInstance => VisualizationProfileVersions.GE_V35_11;

		/// <summary>
		/// Sets up the editor's IntelliSense for the given project and owning object first, then
		/// copies each setting into the control. The argument checks match those of Save.
		/// </summary>
		public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
		{
			if (control == null)
			{
				throw new ArgumentNullException(nameof(control));
			}

			FileTransferInputActionControl actionControl = control as FileTransferInputActionControl;
			if (actionControl == null)
			{
				throw new ArgumentException(nameof(control));
			}

			actionControl.InitializeIntellisense(nProjectHandle, gdOwningObject);
			actionControl.TransferDirection = TransferDirection;
			actionControl.TransferType = TransferType;
			actionControl.PlcObjectName = PlcObjectName;
			actionControl.ControlFlags = ControlFlags;
			actionControl.TransferActiveVar = TransferActiveVar;
			actionControl.TransferSuccessfulVar = TransferSuccessfulVar;
			actionControl.ErrorCodeVar = ErrorCodeVar;
		}

		#region IFindReplace implementation
		/// <summary>
		/// Offers the five text settings to find/replace as separate blocks, each tagged with its
		/// setting's PositionId. Replace and GetContentString later recover that id from a
		/// position. TransferDirection and TransferType are not searchable.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			List<SearchableTextBlock> list = new List<SearchableTextBlock>();
			list.Add(new SearchableTextBlock() { Text = this.PlcObjectName, PositionIds = new long[] {-1, (int)PositionId.PlcObjectName }, PositionOffsets = new int [] { 0, 0 } });
			list.Add(new SearchableTextBlock() { Text = this.TransferActiveVar, PositionIds = new long[] { -1, (int)PositionId.TransferActiveVar }, PositionOffsets = new int[] { 0, 0 } });
			list.Add(new SearchableTextBlock() { Text = this.TransferSuccessfulVar, PositionIds = new long[] { -1, (int)PositionId.TransferSuccesfulVar }, PositionOffsets = new int[] { 0, 0 } });
			list.Add(new SearchableTextBlock() { Text = this.ErrorCodeVar, PositionIds = new long[] { -1, (int)PositionId.ErrorCodeVar }, PositionOffsets = new int[] { 0, 0 } });
			list.Add(new SearchableTextBlock() { Text = this.ControlFlags, PositionIds = new long[] {-1, (int)PositionId.ControlFlags }, PositionOffsets = new int[] { 0, 0 } });
			return list.ToArray();
		}
		/// <summary>
		/// Splits the position into a base and a sub-position and takes the PositionId from the
		/// base's low six bits (mask 0x3F, values 0 to 63). It then replaces nLength characters at
		/// the sub-position in the matching setting. A position with any other id leaves every
		/// setting unchanged.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long nBasePosition;
			short nSubPosition;
			PositionHelper.SplitPosition(nPosition, out nBasePosition, out nSubPosition);
			var nPositionId = (PositionId) (int) (nBasePosition & 0x3F);
			switch (nPositionId)
			{
				case PositionId.PlcObjectName:
					PlcObjectName = DoReplace(nSubPosition, nLength, stReplacement, PlcObjectName);
					break;
				case PositionId.TransferActiveVar:
					TransferActiveVar = DoReplace(nSubPosition, nLength, stReplacement, TransferActiveVar);
					break;
				case PositionId.TransferSuccesfulVar:
					TransferSuccessfulVar = DoReplace(nSubPosition, nLength, stReplacement, TransferSuccessfulVar);
					break;
				case PositionId.ErrorCodeVar:
					ErrorCodeVar = DoReplace(nSubPosition, nLength, stReplacement, ErrorCodeVar);
					break;
				case PositionId.ControlFlags:
					ControlFlags = DoReplace(nSubPosition, nLength, stReplacement, ControlFlags);
					break;
			}
		}

		/// <summary>
		/// Removes, then inserts at the same offset. Example: target 'MyVar.x', offset 2, length 3
		/// and replacement 'Other' first give 'My.x', then 'MyOther.x'.
		/// </summary>
		private static string DoReplace(short nPositionOffset, int nLength, string stReplacement, string stTarget)
		{
			stTarget = stTarget.Remove(nPositionOffset, nLength);
			stTarget = stTarget.Insert(nPositionOffset, stReplacement);
			return stTarget;
		}
		#endregion

		#region IInputActionSupportsRefactoring Members
		/// <summary>
		/// Picks the setting from the low six bits of node.Position and lets Utilities.Replace
		/// apply the rename. The return value reports whether that call changed the text. An
		/// unknown id changes nothing and returns false.
		/// </summary>
		public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
		{
			bool hasChanged = false;
			var nPositionId = (PositionId)(int)(node.Position & 0x3F);
			switch (nPositionId)
			{
				case PositionId.PlcObjectName:
					PlcObjectName = Utilities.Replace(PlcObjectName, renameOperation, node, out hasChanged);
					break;
				case PositionId.TransferActiveVar:
					TransferActiveVar = Utilities.Replace(TransferActiveVar, renameOperation, node, out hasChanged);
					break;
				case PositionId.TransferSuccesfulVar:
					TransferSuccessfulVar = Utilities.Replace(TransferSuccessfulVar, renameOperation, node, out hasChanged);
					break;
				case PositionId.ErrorCodeVar:
					ErrorCodeVar = Utilities.Replace(ErrorCodeVar, renameOperation, node, out hasChanged);
					break;
				case PositionId.ControlFlags:
					ControlFlags = Utilities.Replace(ControlFlags, renameOperation, node, out hasChanged);
					break;
			}
			return hasChanged;
		}

		/// <summary>
		/// Acts only when the operation recorded for this node is a variable removal. It then
		/// clears the matching setting to an empty string and returns true. An emptied
		/// PlcObjectName then fails CheckConsistency, while emptied feedback variables simply drop
		/// out of code generation. Any other operation or id returns false.
		/// </summary>
		public bool Refactor(IRefactoringHelper3 refactoringHelper3,
			RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences,
			Guid objectGuid, ICrossReferenceNode node)
		{
			var operation = crossReferences[node] as IRefactoringRemoveVariableOperation;
			if (operation != null)
			{
				var nPositionId = (PositionId)(int)(node.Position & 0x3F);
				switch (nPositionId)
				{
					case PositionId.PlcObjectName:
						PlcObjectName = String.Empty;
						return true;
					case PositionId.TransferActiveVar:
						TransferActiveVar = String.Empty;
						return true;
					case PositionId.TransferSuccesfulVar:
						TransferSuccessfulVar = String.Empty;
						return true;
					case PositionId.ErrorCodeVar:
						ErrorCodeVar = String.Empty;
						return true;
					case PositionId.ControlFlags:
						ControlFlags = String.Empty;
						return true;
				}
			}
			return false;
		}

		#endregion

		#region IInputActionSupportsConsistencyCheck
		/// <summary>
		/// First rejects a second file transfer action in the same event. It then requires a
		/// PlcObjectName that is not blank or whitespace. The error text names a file or a
		/// streaming object according to TransferType. A null result means no problem was found.
		/// </summary>
		public IInputActionConsistencyCheckResult CheckConsistency(IInputEvent inputEvent, int iActionNr, long lPosition, bool bIntegratedVisualization)
		{
			var consRes = CheckConsistencyWithOtherActions(inputEvent.Actions, iActionNr, lPosition);
			if (consRes != null)
				return consRes;

			if (String.IsNullOrWhiteSpace(PlcObjectName))
				return new InputActionConsistencyCheckResult(String.Format(Strings.FileTransferPlcObjectNotConfigured_Error, TransferType == TransferType.FileTransfer ? Strings.FileTransferPlcObjName_File : Strings.FileTransferPlcObjName_Streaming), Severity.Error, lPosition, iActionNr);

			return null;
		}

		/// <summary>
		/// Runs the same duplicate check over the actions of each other event and returns the first
		/// error found. A null collection counts as nothing to compare.
		/// </summary>
		public IInputActionConsistencyCheckResult CheckConsistencyWithOtherEvents(IEnumerable<IInputEvent> otherInputEvents, int iActionNr, long lPosition)
		{
			if (otherInputEvents == null)
				return null;

			foreach (var inputEvent in otherInputEvents)
			{
				var consRes = CheckConsistencyWithOtherActions(inputEvent.Actions, iActionNr, lPosition);
				if (consRes != null)
					return consRes;
			}
			return null;
		}

		/// <summary>
		/// Any FileTransferInputAction in the list other than this very instance (compared by
		/// reference) gives an error, so the action finding itself is not reported.
		/// </summary>
		internal IInputActionConsistencyCheckResult CheckConsistencyWithOtherActions(IEnumerable<IInputAction> otherActions, int iActionNr, long lPosition)
		{
			foreach (var fileTransferAction in otherActions.OfType<FileTransferInputAction>())
			{
				if (fileTransferAction != this)
				{
					return new InputActionConsistencyCheckResult(Strings.FileTransferMoreThanOneConfigured_Error, Severity.Error, lPosition, iActionNr);
				}
			}

			return null;
		}
		#endregion
		#region IInputActionHasDeclaration3
		/// <summary>
		/// Declares extra FB variables only when property support is active. With GE_V35_12 and a
		/// file transfer, one entry is added for the file name, plus a second when PlcObjectName is
		/// a string literal. Then one entry is added for each feedback variable that is set. The
		/// provider takes these one by one through GetNextDeclaredFbVariable. Example: a literal
		/// name with only ErrorCodeVar set gives three entries. Null is returned instead of an
		/// empty array.
		/// </summary>
		public IVariableToDeclare[] GetFbVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
		{
			if (PropertySupportActive())
			{
				var list = new List<IVariableToDeclare>();
				if (VisualizationProfileVersions.GE_V35_12 && TransferType == TransferType.FileTransfer)
				{
					list.Add(new InputVariableToDeclare("__LAZY"));
					if (FileTransferInputActionUtilities.IsStringLiteral(PlcObjectName))
						list.Add(new InputVariableToDeclare("__LAZY"));
				}
				if (!String.IsNullOrEmpty(TransferActiveVar))
					list.Add(new InputVariableToDeclare("__LAZY"));
				if (!String.IsNullOrEmpty(TransferSuccessfulVar))
					list.Add(new InputVariableToDeclare("__LAZY"));
				if (!String.IsNullOrEmpty(ErrorCodeVar))
					list.Add(new InputVariableToDeclare("__LAZY"));
				if (list.Any())
					return list.ToArray();
			}
			return null;
		}

		/// <summary>
		/// As an integrated visualization action it reports itself as not allowed. The members
		/// below do nothing: no variables, no errors and no execution.
		/// </summary>
		public IIntegratedVisuInputActionAvailability Available => IIntegratedVisuInputActionAvailability.NotAllowed;
		public string Message => string.Empty;
		public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
		}

		public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
			return new IInputVariable[]{};
		}

		public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
		{
			return false;
		}

		public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
		{
		}

		#endregion

		#region IInputActionSupportsGetContentString implementation
		/// <summary>
		/// Returns the text of the setting chosen by the position's low six bits. When nLength is 0
		/// the whole setting is returned; otherwise nLength characters starting at the
		/// sub-position. The ref position and length are read but never changed.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			long nBasePosition;
			short nSubPosition;
			PositionHelper.SplitPosition(nPosition, out nBasePosition, out nSubPosition);
			var nPositionId = (PositionId)(int)(nBasePosition & 0x3F);
			string stSource = null;
			switch (nPositionId)
			{
				case PositionId.PlcObjectName:
					stSource = PlcObjectName;
					break;
				case PositionId.TransferActiveVar:
					stSource = TransferActiveVar;
					break;
				case PositionId.TransferSuccesfulVar:
					stSource = TransferSuccessfulVar;
					break;
				case PositionId.ErrorCodeVar:
					stSource = ErrorCodeVar;
					break;
				case PositionId.ControlFlags:
					stSource = ControlFlags;
					break;
			}

			if (nLength != 0)
				stSource = stSource.Substring(nSubPosition, nLength);

			return stSource;
		}
		#endregion IInputActionSupportsGetContentString

	}

}
