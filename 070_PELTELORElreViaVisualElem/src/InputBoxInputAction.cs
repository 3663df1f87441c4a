using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Xml;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisuGenerated;
// using _3S.ElreVia.OptionStorage; (host namespace that nothing here uses; the stand-in has no type in it)
// using _3S.ElreVia.Engine; (host namespace that nothing here uses; the stand-in has no type in it)
// using _3S.ElreVia.Objects; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;
// using PELTELOR.ElreVia.AlarmConfigurationObjects; (002's namespace, which nothing here uses)
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Storage;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Refactoring;
using System.Globalization;
// using _3S.ElreVia.Engine.Commands; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.TextList;
using _3S.ElreVia.Core.Logging;
using _3S.ElreVia.ConvertedIECCode;
using System.Diagnostics;

	[TypeGuid("{E8E7E747-F76F-4DEE-AB1C-B9637E41AC26}")]
	[StorageVersion("3.3.0.0")]
	public class InputBoxInputAction : GenericObject2, IInputAction, IArchivable,
		ICloneable, IComparable, IInputActionReferencesVisualizations, 
		IInputActionHasDeclaration, IInputActionHasDeclaration2,
		IFindReplace, IInputActionHasCodeOncePerVisualization, IIntegratedVisuInputAction, 
		IInputAction2, IInputActionHasDeclaration3, IInputActionHasDeclaration4,
		IInputAction3, IInputAction4, IInputActionTypeDefault, IInputActionSupportsRefactoring,
		IInputActionSupportsConsistencyCheck, IInputActionSupportsGenericRefactoring, 
		IInputActionSupportsGetContentString, IInputActionElementSelectionChangedListener
	{
		#region private members

		private const string GENERAL_PROPERTY_SUPPORT = "GeneralPropertySupport";
		/// <summary>
		/// Name of the dialog used for input with limits. Any input type equal to InputWithLimits,
		/// or containing this text, is turned into this name in code generation, in the referenced
		/// visualization list and in the variable declarations.
		/// </summary>
		private const string VISUDIALOGWITHLIMITS = "VisuDialogs.TextinputWithLimits";


		/// <summary>
		/// Used as is only when _bUseTextOutputVariable is false. Otherwise it is the fallback that
		/// GetVariableToModify and FindTextOutputVariable return when the element has no non-empty
		/// text output member.
		/// </summary>
		[DefaultSerialization("InputBoxVariable")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication( DuplicationMethod.Normal)]
		private string _stVariable = null;	// for what variable should the input box be used ?
			
		/// <summary>
		/// Holds either an InputEditTypes name (Edit, Default, InputWithLimits) or a qualified
		/// dialog name. IsEdit treats null and empty the same as Edit, and any other text selects a
		/// dialog.
		/// </summary>
		[DefaultSerialization("InputType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication( DuplicationMethod.Normal)]
		private string _stInputType = null;	// which kind of input box should be used
			
		[DefaultSerialization("InputBoxMin")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication( DuplicationMethod.Normal)]
		private string _stMin = null;	// minimum value

		/// <summary>
		/// Handled like _stMin. Generated code refers to it through the source position base + 2,
		/// the Maximum entry value.
		/// </summary>
		[DefaultSerialization("InputBoxMax")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication( DuplicationMethod.Normal)]
		private string _stMax = null;	// maximum value

			
		/// <summary>
		/// An expression rather than literal text: generated code passes ADR(title) and
		/// __TYPEOF(title), and AddAdditionalChecks adds a STRING/WSTRING type check unless the
		/// text is enclosed in single or double quotes.
		/// </summary>
		[DefaultSerialization("InputBoxDialogTitle")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication( DuplicationMethod.Normal)]
		private string _stDialogTitle = null;	// optional headline for the dialog

		/// <summary>
		/// In generated code this sets or clears the Password input flag. In Execute it also masks
		/// the shown value with one '*' per character.
		/// </summary>
		[DefaultSerialization("Password")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication( DuplicationMethod.Normal)]
		private bool _bPasswordInput = false;	// if true then show only '*'
			
		
		[DefaultSerialization("UseTextOutputVariable")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		private bool _bUseTextOutputVariable = true; // true if the element should use the output variable instead of _stVariable

		/// <summary>
		/// False for objects stored without this flag. AfterDeserialize and the parameterized
		/// constructor set it to true. It also gates the DataTypeMismatch flag and the output
		/// source position emitted in generated code.
		/// </summary>
		[DefaultSerialization("TextOutputVariableInitialized")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		private bool _bTextOutputVariableInitialized = false;
	
		/// <summary>
		/// Conversion expression for the explicit variable. GetConversionToUse returns it unless
		/// the element's own text output member carries an IVariableWithConversion, in which case
		/// that conversion wins.
		/// </summary>
		[DefaultSerialization("OtherVarConversion")]
		[StorageVersion("3.5.4.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Normal)]
		private string _stConversion = null;
	
		/// <summary>
		/// Printf-like format text. Execute strips a leading '%', and an 'x' or 'X' anywhere in it
		/// selects hexadecimal display. Generated code passes it as ADR('format'), or 0 when it is
		/// empty.
		/// </summary>
		[DefaultSerialization("Format")]
		[StorageVersion("3.5.8.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Normal)]
		private string _stFormat = null;
		
		#endregion private members

		#region Implicit type declarations

		/// <summary>
		/// Default implicit names. GenerateSTCode uses them when the generation data is not
		/// IInputCodeGenerationData2; otherwise they are replaced by the names of the declared
		/// variables.
		/// </summary>
		private const string VISUMEMBERVAR = "m_pParentVisu"; 		// name of the pointer to the parent visualization
		private const string VISUPARENTVAR = "pParentVisu"; 		// name of the pointer to the parent visualization
		private const string DIALOGMANAGER = "dialogManager"; 		// dialog manager
		private const string DIALOG = "dialog"; 		// dialog
		private const string PAD = "pPad"; 		// dialog

		/// <summary>
		/// Member suffixes appended to idents.Visu_InputFlags to form flag constants, for example
		/// idents.Visu_InputFlags + ".Password".
		/// </summary>
		private const string FLAGS_PASSWORD_MEMBER_ACCESS = ".Password";
		private const string FLAG_CENTER_ON_ELEMENT = ".CenterOnElement";
		private const string FLAG_NESTEDINPUTDIALOG = ".NestedInputDialog";
		private const string FLAG_SHOWLIMITSEXCEEDED = ".ShowLimitsExceeded";



		// class which stores the names of variables which are automatically added to the implicit variables of the visualization
		private class ImplicitVariables
		{
			/// <summary>
			/// Names resolved once per GenerateSTCode call and passed down to every code builder.
			/// The four Temp names stay null unless CompilerVersions.GE_V35_5 holds, and
			/// AddCodeFunctionCallVariablePointer emits the bit offset code only when TempPtr is
			/// set.
			/// </summary>
			private string _dialogManager;
			private string _dialog;
			private string _pad;
			private string _clientDataVar;
			private string _tempPtr;
			private string _tempPtrOffset;
			private string _tempBitOffset;
			private string _tempBool;
			private string _tempPosPoint;
			/// <summary>
			/// True only under the same 3.5.11 and ten-variable condition when the position setting
			/// is UseGlobalSetting. It becomes the final TRUE/FALSE argument of the 3.5.11 handler
			/// call.
			/// </summary>
			private bool _bUseDynamicPosition;

			internal ImplicitVariables(string dialogMgr, string dialog, string pad, string clientDataVar, string tempPtr,
				string tempPtrOffset, string tempBitOffset, string tempBool, string tempPosPoint, bool bUseDynamicPosition)
			{
				_dialogManager = dialogMgr;
				_dialog = dialog;
				_pad = pad;
				_clientDataVar = clientDataVar;
				_tempPtr = tempPtr;
				_tempPtrOffset = tempPtrOffset;
				_tempBitOffset = tempBitOffset;
				_tempBool = tempBool;
				_tempPosPoint = tempPosPoint;
				_bUseDynamicPosition = bUseDynamicPosition;
			}
			
			internal string DialogMgr
			{
				get 
				{
					return _dialogManager;
				}
			}
			
			internal string Dialog
			{
				get 
				{
					return _dialog;
				}
			}
			
			internal string Pad
			{
				get 
				{
					return _pad;
				}
			}
			
			internal string ClientData
			{
				get 
				{
					return _clientDataVar;
				}
			}

			internal string TempPtr
			{
				get 
				{
					return _tempPtr;
				}
			}

			internal string TempPtrOffset
			{
				get 
				{
					return _tempPtrOffset;
				}
			}

			internal string TempBitOffset
			{
				get 
				{
					return _tempBitOffset;
				}
			}

			internal string TempBool
			{
				get 
				{
					return _tempBool;
				}
			}

			internal string TempPositionPoint
			{
				get 
				{
					return _tempPosPoint;
				}
			}

			internal bool UseDynamicPosition
			{
				get 
				{
					return _bUseDynamicPosition;
				}
			}
		}     

		#endregion Implicit type declarations

		#region Constructors

		/// <summary>
		/// An instance built here keeps _bTextOutputVariableInitialized false, so a later
		/// AfterDeserialize call still applies the upgrade rule to it.
		/// </summary>
		public InputBoxInputAction()
			: base()
		{
		}

		/// <summary>
		/// Marks the text output flag as initialized, so AfterDeserialize keeps useTextOutputVar
		/// exactly as passed instead of deriving it from the variable.
		/// </summary>
		public InputBoxInputAction(bool useTextOutputVar, string variable, string inputType, string min, string max, string dialogTitle, 
			bool passwordInput)
		{
			_bUseTextOutputVariable = useTextOutputVar;
			_stVariable = variable;
			_stInputType = inputType;
			_stMin = min;
			_stMax = max;
			_stDialogTitle = dialogTitle;
			_bPasswordInput = passwordInput;
			_bTextOutputVariableInitialized = true;
		}

		#endregion Constructors

		#region Public / internal methods

		/// <summary>
		/// Runs the upgrade rule at most once per instance. For an object stored without the
		/// initialized flag, an empty explicit variable switches it to the element's text output
		/// variable, while a non-empty one leaves the stored choice unchanged.
		/// </summary>
		public override void AfterDeserialize()
		{
			if (!_bTextOutputVariableInitialized)
			{
				_bTextOutputVariableInitialized = true;
				if (String.IsNullOrEmpty(_stVariable))
				{
					_bUseTextOutputVariable = true;
				}
			}
		}

		#region Override objects of base class

		public override string ToString()
		{
			// Diagnostic text only. It leaves out the conversion, the password setting and the
			// dialog position.
			return string.Format("Variable : {0}, InputType : {1}, Min : {2}, Max : {3}, DialogTitle : {4}, Use text output variable : {5}, Format : {6}", 
				_stVariable, _stInputType, _stMin, _stMax, _stDialogTitle, _bUseTextOutputVariable, _stFormat);
		}

		#endregion Override objects of base class

		/// <summary>
		/// Internal accessors over the serialized fields. They assign directly with no validation,
		/// so callers must keep the same value rules the code generators expect.
		/// </summary>
		internal string Type
		{
			get
			{
				return _stInputType;
			}
			set
			{
				_stInputType = value;
			}
		}

		internal bool UseTextOutputVariable
		{
			get
			{
				return _bUseTextOutputVariable;
			}
			set
			{
				_bUseTextOutputVariable = value;
			}
		}

		internal string ExplicitVariable 
		{
			get
			{
				return _stVariable;
			}
			set
			{
				_stVariable = value;
			}
		}

		internal string ExplicitVariableConversion 
		{
			get
			{
				return _stConversion;
			}
			set
			{
				_stConversion = value;
			}
		}

		internal string Max
		{
			get
			{
				return _stMax;
			}
			set
			{
				_stMax = value;
			}
		}

		internal string Min
		{
			get
			{
				return _stMin;
			}
			set
			{
				_stMin = value;
			}
		}

		internal string DialogTitle
		{
			get
			{
				return _stDialogTitle;
			}
			set
			{
				_stDialogTitle = value;
			}
		}

		internal bool PasswordField
		{
			get
			{
				return _bPasswordInput;
			}
			set
			{
				_bPasswordInput = value;
			}
		}

		[DefaultSerialization("DialogPosition")]
		[StorageVersion("3.5.11.0")]
		[StorageDefaultValue(DialogPositionSetting.UseGlobalSetting)]
		[DefaultDuplication( DuplicationMethod.Normal)]
		private DialogPositionSetting _eDialogPosition = DialogPositionSetting.UseGlobalSetting;

		public DialogPositionSetting DialogPosition
		{
			get
			{
				return _eDialogPosition;
			}
			set
			{
				_eDialogPosition = value;
			}
		}

		/// <summary>
		/// Expression for the dialog X position. Generated code converts it with ANY_TO_INT.
		/// Execute uses the position only when both X and Y are non-empty.
		/// </summary>
		[DefaultSerialization("DialogXPos")]
		[StorageVersion("3.5.11.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication( DuplicationMethod.Normal)]
		private string _stPositionX = String.Empty;

		[DefaultSerialization("DialogYPos")]
		[StorageVersion("3.5.11.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication( DuplicationMethod.Normal)]
		private string _stPositionY = String.Empty;

		public string PositionX
		{
			get
			{
				return _stPositionX;
			}
			set
			{
				_stPositionX = value;
			}
		}

		public string PositionY
		{
			get
			{
				return _stPositionY;
			}
			set
			{
				_stPositionY = value;
			}
		}

		#region Utility Methods for generating ST Code

		#region Generation for Code once per visualization
		public string GenerateSTCode(IInputCodeGenerationData data)
		{
			IVisualElem visualElement = data.Element;
			
			// In text output mode with a null element this is empty, so the warning branch at the
			// end is taken.
			string stVar = FindTextOutputVariable(visualElement);
			if (stVar != null && stVar.Length > 0)
			{
				ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
				Debug.Assert(idents != null);
				
				string stAdditionalInit = String.Empty;
				
				string stVisuVar = VISUPARENTVAR;
				string stVisuMemberVar = VISUMEMBERVAR;
				string stDialogMgr = DIALOGMANAGER;
				string stDialog = DIALOG;
				string stPad = PAD;
				string stClientData = "pClientData";

				string stTempPtr = null;
				string stTempPtrOffset = null;
				string stTempBitOffset = null;
				string stTempBool = null;
				string stTempPosPoint = null;
				bool bDynamicPositionPoint = false;

				// Only this richer data carries declared variable names. Older callers keep the
				// constant defaults and leave every Temp name null.
				if (data is IInputCodeGenerationData2)
				{
					IInputCodeGenerationData2 data2 = (IInputCodeGenerationData2)data;

					// Returns false only for the Default input type when neither the 3.5.11 path
					// nor GE_V35_5 nor GE_V35_4 applies. The same case in which
					// GetVariablesToDeclare returns null.
					if (!CheckforCorrectNumberofDeclaredVars(data2))
					{
						//InputBox is not valid, so return empty string
						return String.Empty;
					}
	
					// Index 0 is always the pointer to the parent visualization, matching the
					// first entry GetVariablesToDeclare adds.
					stVisuVar = data2.DeclaredVariables[0].VariableNames[0];
					stVisuMemberVar = data2.SpecialVariables.ParentVisuVariable;
					stClientData = data2.SpecialVariables.ClientDataVariable;

					// Ten variables means the 3.5.11 layout: four leading variables, four
					// temporaries, then the position point at index 8 and a BOOL at index 9, which
					// is not read here.
					if ((Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0)) && (data2.DeclaredVariables.Length == 10))
					{
						if (_eDialogPosition == DialogPositionSetting.SpecificPosition)
						{
							stTempPosPoint = data2.DeclaredVariables[8].VariableNames[0];
						} else if (_eDialogPosition == DialogPositionSetting.UseGlobalSetting){
							bDynamicPositionPoint = true;
						}
					}

					if (CompilerVersions.GE_V35_5)
					{
						// Pad, dialog manager and dialog sit at indexes 1 to 3 only in the full
						// dialog layouts. An edit layout keeps the defaults for them.
						if ((data2.DeclaredVariables.Length == 8) || 
							((Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0)) && (data2.DeclaredVariables.Length == 10)))
						{
							stPad = data2.DeclaredVariables[1].VariableNames[0];
							stDialogMgr = data2.DeclaredVariables[2].VariableNames[0];
							stDialog = data2.DeclaredVariables[3].VariableNames[0];
						}
						// The four temporaries are the last four variables, or the four before the
						// two position variables. For example, 8 or 10 variables give indexes 4 to
						// 7, and an edit layout with 5 variables gives indexes 1 to 4.
						int iTempVarOffset = data2.DeclaredVariables.Length;
						if (data2.DeclaredVariables.Length == 10)
						{
							//PositionPoint & bool
							iTempVarOffset -= 2;
						}
						stTempBool = data2.DeclaredVariables[iTempVarOffset - 4].VariableNames[0];
						stTempPtr = data2.DeclaredVariables[iTempVarOffset - 3].VariableNames[0];
						stTempPtrOffset = data2.DeclaredVariables[iTempVarOffset - 2].VariableNames[0];
						stTempBitOffset = data2.DeclaredVariables[iTempVarOffset - 1].VariableNames[0];
						
					} 
					else if (data2.DeclaredVariables.Length == 4)
					{
						stPad = data2.DeclaredVariables[1].VariableNames[0];
						stDialogMgr = data2.DeclaredVariables[2].VariableNames[0];
						stDialog = data2.DeclaredVariables[3].VariableNames[0];
					}
				}

				ImplicitVariables implicitVars = new ImplicitVariables(stDialogMgr, stDialog, stPad, stClientData, stTempPtr, stTempPtrOffset, stTempBitOffset, stTempBool,
					stTempPosPoint, bDynamicPositionPoint);

				// Loads the local visualization pointer from the member variable. It is emitted
				// before the input code so that stElemName dereferences a pointer that has a
				// value.
				stAdditionalInit = String.Format("{0} := {1};\n", stVisuVar, stVisuMemberVar);

				// For example, pointer "pParentVisu" and instance name "elem1" give
				// "pParentVisu^.elem1", the calling element passed to the library.
				string stElemName = String.Format("{0}^.{1}", stVisuVar, visualElement.InstanceName);

				StringBuilder stRes = new StringBuilder(2500);

				bool singletonGenCode = true;
				if (data is IInputCodeGenerationData3)
				{
					singletonGenCode = ((IInputCodeGenerationData3)data).GenerateSingletonCode;
				}

				if (singletonGenCode)
				{
					//VisuElem Version
					stRes.AppendLine( 
					String.Format(
						"{{IF defined(variable:{0})}}",
						idents.VersionIdentifiers.VisuElemBase_3_1_2_0 ));
				}

				bool bCreateError = false;
				if (CompilerVersions.GE_34_3)
				{
					IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stVar, false, false, false, false);
					IParser2 parser2 =  APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
					IExpression result = parser2.ParseExpression();
					bCreateError = (result != null) && (result as IVariableExpression ==null && result as ICompoAccessExpression==null 
						&& result as IIndexAccessExpression==null && result as IGlobalScopeExpression == null 
						&& result as IDeRefAccessExpression == null);
				}
				if (bCreateError)
				{
					string stError = String.Format(Strings.InputOnExpression_Error, stVar);
					stRes.AppendFormat("{{error '{0}' show_compile}}", stError);
				}
				else
				{
					stRes.AppendLine(GenerateSTRecentLibrarySetInputCode(stAdditionalInit, stElemName, implicitVars, data));
				}


				if (singletonGenCode)
				{
					//Old VisuElem Version
					stRes.AppendLine("{ELSE}");

					string stErr = String.Format(
						Strings.OldLibraryVersionWithVersion_Pattern, "VisuElems.library", "3.1.2.0");
					stRes.AppendLine(String.Format("{{error '{0}' show_compile}}", stErr));

					stRes.AppendLine("{END_IF}");
				}

				return stRes.ToString();
			}
			// Reached when no variable is configured. The warning carries the source position so
			// the message can be placed on this action.
			StringBuilder stmts = new StringBuilder(2500);
			stmts.Append(GetSourcePosition(data.BasePosition));
			string stNoVarMessage = String.Format(Strings.NoInputVariableConfigured, Strings.InputBoxInput_Name);
			stmts.AppendFormat("{{warning '{0}' show_compile}}", stNoVarMessage);
			return stmts.ToString();
		}
		#endregion

		// returns true if a variable to modify is configured
		private bool TextOutputVariableConfigured( IVisualElem elem)
		{
			// Used by GetFbVariablesToDeclare to decide whether the property info variable is
			// needed.
			return !String.IsNullOrEmpty(FindTextOutputVariable(elem));
		}

		/// <summary>
		/// Returns the explicit variable unless text output mode is on. In that mode it needs an
		/// element and returns empty without one. Unlike GetVariableToModify, it takes the member's
		/// ToString text and never unwraps conversion or text list values.
		/// </summary>
		private string FindTextOutputVariable(IVisualElem elem)
		{
			string stVariable = _stVariable;
			if (_bUseTextOutputVariable)
			{
				if (elem != null)
				{
					stVariable = GetTextOutputVariable(elem, stVariable);
				}
				else
				{
					return String.Empty;
				}
			}
			return stVariable;
		}

		/// <summary>
		/// Lookup order: first the member "m_pTextChanges..pVarText", then the first type node
		/// carrying the UseVariableForTextOutput attribute. If both are empty, stVar is returned
		/// unchanged.
		/// </summary>
		private string GetTextOutputVariable(IVisualElem elem, string stVar)
		{
			IVisualElemMember iVarToModify = elem.GetVisualElemMember("m_pTextChanges..pVarText");
			if (iVarToModify != null && !String.IsNullOrEmpty(iVarToModify.Value.ToString()))
			{
				stVar = iVarToModify.Value.ToString();
			}
			else
			{
				ITypeNode[] nodeOutputVariable = Utilities.
					FindTypeNodesByAttribute(elem.DescriptionTree, "UseVariableForTextOutput");
				if (nodeOutputVariable != null && nodeOutputVariable.GetLength(0) > 0)
				{
					string outputVarName = nodeOutputVariable[0].CompletePath;
					iVarToModify = elem.GetVisualElemMember(outputVarName);
					if (iVarToModify != null && !String.IsNullOrEmpty(iVarToModify.Value.ToString()))
					{
						stVar = iVarToModify.Value.ToString();
					}
				}
			}
			return stVar;
		}
		#endregion
		#endregion Public / internal methods

		#region IInputAction Members

		/// <summary>
		/// Delegates to the full Load with the primary project's handle and the element's owning
		/// object, so intellisense is set up for that visualization.
		/// </summary>
		public void Load(System.Windows.Forms.Control control, IVisualElem elem)
		{
			Load(control, ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
		}

		/// <summary>
		/// Counterpart of Load: copies every setting from the control back into the fields. A null
		/// control or one of another type throws before any field changes.
		/// </summary>
		public void Save(System.Windows.Forms.Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (!(control is InputBoxInputControl))
			{
				throw new ArgumentException("control");
			}
			InputBoxInputControl ctrl= (InputBoxInputControl) control;

			_stInputType = ctrl.InputType;
			_stMin = ctrl.Min;
			_stMax = ctrl.Max;
			_stDialogTitle = ctrl.DialogTitle;
			_bPasswordInput = ctrl.PasswordInput;
			_bUseTextOutputVariable = ctrl.UseTextOutputVariable;
			_stVariable = ctrl.Variable;
			_stConversion = ctrl.Conversion;
			_stFormat = ctrl.Format;
			_eDialogPosition = ctrl.DialogPosition;
			_stPositionX = ctrl.DialogPosX;
			_stPositionY = ctrl.DialogPosY;
		}

		#endregion

		#region IInputActionReferencesVisualizations Members

		/// <summary>
		/// Names the dialog visualizations this action opens. Empty, Edit and Default need none,
		/// any limits variant needs the fixed dialog, and any other type is taken as a dialog name,
		/// for example "VisuDialogs.NumpadExtended" returns that single name.
		/// </summary>
		public string[] ReferencedVisuNames
		{
			get 
			{
				if (_stInputType == null || _stInputType.Length == 0 || _stInputType.Equals(InputEditTypes.Edit.ToString()))
				{
					return new string[0];
				}
				if (_stInputType.Equals(InputEditTypes.InputWithLimits.ToString()) || _stInputType.Contains(VISUDIALOGWITHLIMITS) )
				{
					return new string[] { VISUDIALOGWITHLIMITS };
				}
				if ( _stInputType.Equals(InputEditTypes.Default.ToString()))
				{
					return new string[0];
				}
				//Its a generic Dialog
				return new string[] { _stInputType };
			}
		}

		#endregion

		#region IFindReplace Members

		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			// Six blocks. The first four sit at slots equal to their ConfigurationEntry values,
			// while the position blocks sit at slots 4 and 5 but carry the ids DialogXPos (5) and
			// DialogYPos (6). The conversion is not offered for search.
			SearchableTextBlock[] retval = new SearchableTextBlock[6];

			retval[(int)ConfigurationEntry.Variable] = new SearchableTextBlock();
			retval[(int)ConfigurationEntry.Variable].Text = _stVariable;
			// The second id holds the entry number that Replace and GetContentString later recover
			// with the 63 mask.
			retval[(int)ConfigurationEntry.Variable].PositionIds = new long[2]{-1L, (int)ConfigurationEntry.Variable};
			retval[(int)ConfigurationEntry.Variable].PositionOffsets = new int[2];

			retval[(int)ConfigurationEntry.Minimum] = new SearchableTextBlock();
			retval[(int)ConfigurationEntry.Minimum].Text = _stMin;
			retval[(int)ConfigurationEntry.Minimum].PositionIds = new long[2]{-1L, (int)ConfigurationEntry.Minimum};
			retval[(int)ConfigurationEntry.Minimum].PositionOffsets = new int[2];

			retval[(int)ConfigurationEntry.Maximum] = new SearchableTextBlock();
			retval[(int)ConfigurationEntry.Maximum].Text = _stMax;
			retval[(int)ConfigurationEntry.Maximum].PositionIds = new long[2]{-1L, (int)ConfigurationEntry.Maximum};
			retval[(int)ConfigurationEntry.Maximum].PositionOffsets = new int[2];

			retval[(int)ConfigurationEntry.DialogTitle] = new SearchableTextBlock();
			retval[(int)ConfigurationEntry.DialogTitle].Text = _stDialogTitle;
			retval[(int)ConfigurationEntry.DialogTitle].PositionIds = new long[2]{-1L, (int)ConfigurationEntry.DialogTitle};
			retval[(int)ConfigurationEntry.DialogTitle].PositionOffsets = new int[2];

			retval[4] = new SearchableTextBlock();
			retval[4].Text = _stPositionX;
			retval[4].PositionIds = new long[2] { -1L, (int)ConfigurationEntry.DialogXPos };
			retval[4].PositionOffsets = new int[2];

			retval[5] = new SearchableTextBlock();
			retval[5].Text = _stPositionY;
			retval[5].PositionIds = new long[2] { -1L, (int)ConfigurationEntry.DialogYPos };
			retval[5].PositionOffsets = new int[2];

			return retval;
		}

		/// <summary>
		/// SplitPosition separates the entry id from the character offset, and the low six bits
		/// (mask 63) select the field; for example, id 3 edits the dialog title. Ids not listed,
		/// such as UnitConversion, are ignored.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long id;
			short nPositionOffset;
			PositionHelper.SplitPosition(nPosition, out id, out nPositionOffset);
			ConfigurationEntry configEntry = (ConfigurationEntry)(id & 63L);
			switch (configEntry)
			{
				case ConfigurationEntry.Variable:
					_stVariable = DoReplace(nPositionOffset, nLength, stReplacement, _stVariable);
					break;
				case ConfigurationEntry.Minimum:
					_stMin = DoReplace(nPositionOffset, nLength, stReplacement, _stMin);
					break;
				case ConfigurationEntry.Maximum:
					_stMax = DoReplace(nPositionOffset, nLength, stReplacement, _stMax);
					break;
				case ConfigurationEntry.DialogTitle:
					_stDialogTitle = DoReplace(nPositionOffset, nLength, stReplacement, _stDialogTitle);
					break;
				case ConfigurationEntry.DialogXPos:
					_stPositionX = DoReplace(nPositionOffset, nLength, stReplacement, _stPositionX);
					break;
				case ConfigurationEntry.DialogYPos:
					_stPositionY = DoReplace(nPositionOffset, nLength, stReplacement, _stPositionY);
					break;
				default:
					// Error 
					return;
			}
		}

		#endregion

		/// <summary>
		/// Removes nLength characters at the offset and inserts the replacement there. For example,
		/// "abcdef" with offset 2, length 2 and "XY" becomes "abXYef".
		/// </summary>
		private static string DoReplace(short nPositionOffset, int nLength, string stReplacement, string stTarget)
		{
			stTarget = stTarget.Remove(nPositionOffset, nLength);
			stTarget = stTarget.Insert(nPositionOffset, stReplacement);
			return stTarget;
		}

		private static string GetSourcePosition(long lBasePosition)
		{
			return lBasePosition != -1L 
				? String.Format("{{p {0}}}", lBasePosition) 
				: String.Empty;
		}
		
		/// <summary>
		/// Resolves the variable that receives the input. In text output mode the order is: the
		/// variable inside an IVariableWithConversion, the name of a text list enumeration, the
		/// member's text, then the attributed type node's text. Failing all these, or outside text
		/// output mode, it returns _stVariable.
		/// </summary>
		private string GetVariableToModify(IVisualElem visualElem)
		{
			string stVariable = _stVariable;
			if (_bUseTextOutputVariable)
			{
				IVisualElemMember iVarToModify = visualElem.GetVisualElemMember("m_pTextChanges..pVarText");
				if ((iVarToModify != null) && (iVarToModify.Value is IVariableWithConversion))
				{
					stVariable = ((IVariableWithConversion)iVarToModify.Value).Variable;
					return stVariable;
				}
				if (iVarToModify != null)
				{
					ITextListEnumerationInfo info;
					if ((info = iVarToModify.Value as ITextListEnumerationInfo) != null)
					{
						return info.Name;
					}
				}
				if (iVarToModify != null && !String.IsNullOrEmpty(iVarToModify.Value.ToString()))
				{
					stVariable = iVarToModify.Value.ToString();
				}
				else
				{
					ITypeNode[] nodeOutputVariable = Utilities.
						FindTypeNodesByAttribute(visualElem.DescriptionTree, "UseVariableForTextOutput");
				
					if (nodeOutputVariable != null && nodeOutputVariable.GetLength(0) > 0)
					{
						string outputVarName = nodeOutputVariable[0].CompletePath;
						iVarToModify = visualElem.GetVisualElemMember(outputVarName);
						if (iVarToModify != null && !String.IsNullOrEmpty(iVarToModify.Value.ToString()))
						{
							stVariable = iVarToModify.Value.ToString();
						}
					}
				}
			}
			return stVariable;
		}
		
		/// <summary>
		/// In text output mode only an IVariableWithConversion value, on the text member or on the
		/// attributed type node, supplies the conversion. Any other case falls back to
		/// _stConversion, even in text output mode.
		/// </summary>
		private string GetConversionToUse(IVisualElem visualElem)
		{
			string stVariable = _stConversion;
			if (_bUseTextOutputVariable)
			{
				IVisualElemMember iVarToModify = visualElem.GetVisualElemMember("m_pTextChanges..pVarText");
				if ((iVarToModify != null) && (iVarToModify.Value is IVariableWithConversion))
				{
					stVariable = ((IVariableWithConversion)iVarToModify.Value).Conversion;
					return stVariable;
				}
				
				ITypeNode[] nodeOutputVariable = Utilities.
					FindTypeNodesByAttribute(visualElem.DescriptionTree, "UseVariableForTextOutput");
				
				if (nodeOutputVariable != null && nodeOutputVariable.GetLength(0) > 0)
				{
					string outputVarName = nodeOutputVariable[0].CompletePath;
					iVarToModify = visualElem.GetVisualElemMember(outputVarName);
					if ((iVarToModify != null) && (iVarToModify.Value is IVariableWithConversion))
					{
						stVariable = ((IVariableWithConversion)iVarToModify.Value).Conversion;
						return stVariable;
					}			
				}
			}
			return stVariable;
		}

		/// <summary>
		/// Emits the source position and the pointer assignment, then picks a generator. Default
		/// always uses the library function call. Otherwise GE_V35_4 chooses between the Textbox
		/// and Dialog function calls, and older compilers get the legacy edit or dialog code.
		/// </summary>
		private string GenerateSTRecentLibrarySetInputCode(
			string stElemAssignCode, 
			string stElemName,
			ImplicitVariables implicitVars, IInputCodeGenerationData data)
		{
			StringBuilder stRes = new StringBuilder(2000);
			ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();

			stRes.Append(GetSourcePosition(data.BasePosition));

			string stVariable = GetVariableToModify(data.Element);
			string stConversion = GetConversionToUse(data.Element);
			if(!string.IsNullOrEmpty(stConversion))
			{
				stConversion = string.Format("{{p {0}}}" + "{1}", (ConfigurationEntry)(data.BasePosition + (int)ConfigurationEntry.UnitConversion), stConversion);
			}

			stRes.AppendLine(stElemAssignCode);

			//use the new library only if the visualization runs on a device with new library

			if (IsDefault())
			{
				//Visu element can only be used from VisuProfile > 3.4.2.0
				stRes.Append(
					AddCodeFunctionCall(stElemName, data, idents, stVariable, implicitVars, 
					EInputType.Default, stConversion));
			}
			else
			{
				if (CompilerVersions.GE_V35_4)
				{
					if (IsEdit())
					{
						
						stRes.Append(
							AddCodeFunctionCall(stElemName, data, idents, stVariable, implicitVars, 
							EInputType.Textbox, stConversion));
					}
					else  
					{
						stRes.Append(
							AddCodeFunctionCall(stElemName, data, idents, stVariable, implicitVars, 
							EInputType.Dialog, stConversion));
					}
				} 
				else
				{
					// no new lib is available so use the old code
					if (IsEdit())
					{
						stRes.Append(AddCodeForTypeEdit(stElemName, data, idents, stVariable, implicitVars, false));
					}
					else
					{
						stRes.Append(AddCodeForTypeDialog(stElemName, data, idents, stVariable, implicitVars));
					}
				}
			}


			return stRes.ToString();
		}
		
		/// <summary>
		/// Legacy edit box code. It sets dialog mode off, sets or clears the password flag,
		/// registers the variable through the generic input setter available for the compiler and
		/// profile, sets the calling element, and finally sets both limits.
		/// </summary>
		private string AddCodeForTypeEdit(string stElemName, IInputCodeGenerationData data, ILibraryIdentifiers idents, 
			string stVariable, ImplicitVariables implicitVars, bool bForTypeDefault)
		{
			StringBuilder stRes = new StringBuilder(2000);

			// compilerversion 3.2 support properties and all other new dialogs
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0))
			{
				stRes.AppendLine( 
					String.Format(
					"{0}^.Inputdata.EditboxInput.SetDialog(FALSE);", 
					implicitVars.ClientData));

				if (_bPasswordInput)
				{
					stRes.AppendLine(
						String.Format( 
						"{0}^.Inputdata.Editboxinput.InputFlags := {0}^.Inputdata.Editboxinput.InputFlags OR {1}{2};",
						implicitVars.ClientData,
						idents.Visu_InputFlags, FLAGS_PASSWORD_MEMBER_ACCESS));

				}
				else
				{
					stRes.AppendLine( 
						String.Format( 
						"{0}^.Inputdata.Editboxinput.InputFlags := {0}^.Inputdata.Editboxinput.InputFlags AND NOT {1}{2};",
						implicitVars.ClientData,
						idents.Visu_InputFlags, FLAGS_PASSWORD_MEMBER_ACCESS));
				}
			}
			// No variable setter is emitted at all unless the active profile implements
			// IVisualizationProfile3.
			if (APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3)
			{
				//new general property lib functions available ?
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) && 
					APEnvironment.VisualProfileMgr.ActiveProfile != null && 
					APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3 &&
					((IVisualizationProfile3)APEnvironment.VisualProfileMgr.ActiveProfile).ProfileInfo2.LanguageModelVersionInfo.GE(1,0))   
				{
					//new general property lib functions available
					IInputCodeGenerationData6 data6 = data as IInputCodeGenerationData6;
					bool bUseProperty = OptionHelper.GeneralPropertySupport;
					// Property info is used only when the option is on, the compiler is 3.4.4 or
					// later, the profile's language model is at least 2.0, and the data offers
					// declared FB variables, whose first entry is the one declared by
					// GetFbVariablesToDeclare.
					bUseProperty =
						CompilerVersions.GE_V34_4 && APEnvironment.VisualProfileMgr.ActiveProfile != null &&
						APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3 &&
						((IVisualizationProfile3)APEnvironment.VisualProfileMgr.ActiveProfile).ProfileInfo2.LanguageModelVersionInfo.GE(2, 0) &&
						bUseProperty && data6 != null;

					if (bUseProperty)
					{
						string stPropertyInfoVar = data6.DeclaredFbVariables[0].VariableNames[0];
						// With property info the address argument is the property info variable
						// instead of the variable itself, while type, size and bit offset are
						// still taken from the variable.
						stRes.AppendLine(String.Format("__PROPERTYINFO({0}, {1});\n"
							+ "{2}^.Inputdata.EditboxInput.Set_Generic_Input2(ADR({1}), __TYPEOF({0}), SIZEOF({0}), __bitoffset({0}));",
							stVariable, stPropertyInfoVar, implicitVars.ClientData));
					}
					else
					{
						stRes.AppendLine(String.Format(
							"{0}^.Inputdata.EditboxInput.Set_Generic_Input2(ADR({1}), __TYPEOF({1}), SIZEOF({1}), __bitoffset({1}));",
							implicitVars.ClientData,
							stVariable));

					}
				}
				else
				{
					stRes.AppendLine(
						String.Format( 
						"{0}^.Inputdata.EditboxInput.Set_Generic_Input(ADR({1}), __TYPEOF({1}), SIZEOF({1}));",
						implicitVars.ClientData,
						stVariable));
				}
			}
			stRes.AppendLine(String.Format("{0}^.Inputdata.editboxInput.SetCallingElement({1});",
				implicitVars.ClientData,
				stElemName));

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0))
			{
				stRes.AppendLine(GenerateSetBorder(implicitVars.ClientData, true, idents, bForTypeDefault));
				stRes.AppendLine(GenerateSetBorder(implicitVars.ClientData, false, idents, bForTypeDefault));
			}

			return stRes.ToString();
		}

		private StringBuilder AddCodeForTypeDialog(string stElemName, IInputCodeGenerationData data, ILibraryIdentifiers idents, 
			string stVariable, ImplicitVariables implicitVars)
		{
			StringBuilder stRes = new StringBuilder(2000);

			
			string stInputType;
			bool bIsEdit = false;
			bool bWithLimits = false;

			// Reached only when IsEdit is false, so _stInputType is non-empty here and the
			// comparison cannot meet null.
			stInputType = _stInputType;
			if (stInputType.Equals(InputEditTypes.InputWithLimits.ToString()) || stInputType.Contains(VISUDIALOGWITHLIMITS))
			{
				stInputType = VISUDIALOGWITHLIMITS;
				bWithLimits = true;
				bIsEdit = true;
			}

			if (CompilerVersions.GE_34)
			{
				// From compiler 3.5.13 on, the missing-instance warning is also suppressed when
				// CheckAllPoolObjects is defined.
				string optionalCheckAllPlcObjects = "";
				if (CompilerVersions.GE_V35_13)
				{
					optionalCheckAllPlcObjects = " AND NOT defined(CheckAllPoolObjects)";
				}

				stRes.AppendLine( String.Format("{{IF NOT defined (variable:{0}){2}}}\r\n{{warning '{1}' show_compile}}\r\n{{END_IF}}",
											 VisuInstanceNameBuilder.BuildInstanceName(data,
																						stInputType),
											 String.Format(Strings.DialogNotInstantiatedOnPlcPattern, stInputType),optionalCheckAllPlcObjects));
			}
			
			if (bIsEdit)
			{
				// WithLimits comes with VisuProfileVersion 3.5.4.0
				stRes.AppendLine(String.Format("{{IF defined(variable:{0})}}", idents.VersionIdentifiers.VisuElemBase_3_5_4_0));
			}

			// Everything after this line runs only if GetDialog returned a non-zero dialog, and
			// the pad fields only if GetClientInterface returned a non-zero pad.
			stRes.AppendLine( String.Format("{0} := {1}.GetDialogManager();",
				implicitVars.DialogMgr,
				idents.VisuManagerItf));

			stRes.AppendLine( String.Format("{0} := {1}.GetDialog('{2}');",
				implicitVars.Dialog,
				implicitVars.DialogMgr,
				stInputType));

			stRes.AppendLine( String.Format("IF {0} <> 0 THEN", implicitVars.Dialog));
			

			if (APEnvironment.VisualProfileMgr.ActiveProfile != null &&
				APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3 &&
				APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40) &&
				((IVisualizationProfile3)APEnvironment.VisualProfileMgr.ActiveProfile).ProfileInfo2.LanguageModelVersionInfo.GE(1,0))   
			{
				#region ----- GENERIC PROPERTY LIB SUPPORT
				//new general property lib functions available
				IInputCodeGenerationData6 data6 = data as IInputCodeGenerationData6;
				bool bUseProperty = OptionHelper.GeneralPropertySupport;
				bUseProperty =
					CompilerVersions.GE_V34_4 && APEnvironment.VisualProfileMgr.ActiveProfile != null &&
					APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3 &&
					((IVisualizationProfile3)APEnvironment.VisualProfileMgr.ActiveProfile).ProfileInfo2.LanguageModelVersionInfo.GE(2, 0) &&
					bUseProperty && data6 != null;

				if (bUseProperty)
				{
					string stPropertyInfoVar = data6.DeclaredFbVariables[0].VariableNames[0];
					stRes.AppendLine(String.Format("__PROPERTYINFO({0}, {1});\n"
						+ "{2}^.Inputdata.EditboxInput.Set_Generic_Input2(ADR({1}), __TYPEOF({0}), SIZEOF({0}), __bitoffset({0}));",
						stVariable, stPropertyInfoVar, implicitVars.ClientData));
				}
				else
				{
					stRes.AppendLine(String.Format(
						"{0}^.Inputdata.EditboxInput.Set_Generic_Input2(ADR({1}), __TYPEOF({1}), SIZEOF({1}), __bitoffset({1}));",
						implicitVars.ClientData,
						stVariable));
				}
				#endregion
			}
			else
			{
				stRes.AppendLine( String.Format("{0}^.Inputdata.EditboxInput.Set_Generic_Input(ADR({1}), __TYPEOF({1}), SIZEOF({1}));",
					implicitVars.ClientData,
					stVariable));
			}

			// The limits are stored in client data before the pad is filled, because the pad's
			// stMin and stMax are read back from client data with GetMinAsString and
			// GetMaxAsString.
			stRes.AppendLine(GenerateSetBorder(implicitVars.ClientData, true, idents, false));
			stRes.AppendLine(GenerateSetBorder(implicitVars.ClientData, false, idents, false));

			stRes.AppendLine(String.Format("{0}^.Inputdata.editboxInput.SetCallingElement({1});",
				implicitVars.ClientData,
				stElemName));

			// Switches the client data into dialog mode before the client interface is requested
			// and the dialog is opened.
			stRes.AppendLine(String.Format("{0}^.Inputdata.EditboxInput.SetDialog(TRUE);",
				implicitVars.ClientData));

			stRes.AppendLine( String.Format("{0} := {1}.GetClientInterface({2}, {3});",
				implicitVars.Pad,
				implicitVars.DialogMgr,
				implicitVars.Dialog,
				implicitVars.ClientData));

			stRes.AppendLine( String.Format("IF {0} <> 0 THEN", implicitVars.Pad));

			stRes.AppendLine( String.Format("{0}^.bInit := TRUE;\r\n",
				implicitVars.Pad));

			if (_stDialogTitle != null && _stDialogTitle.Length > 0)
			{
				// The title is written as expression text, so a literal title must already carry
				// its quotes in the configuration.
				stRes.AppendLine( String.Format("{0}^.stTitle := {1};\r\n",
					implicitVars.Pad,
					_stDialogTitle));
			}
			else
			{
				stRes.AppendLine( String.Format("{0}^.stTitle := '';\r\n",
					implicitVars.Pad));
			}
			
			if (_stMin != null && _stMin.Length > 0)
			{
				stRes.AppendLine( String.Format("{0}^.stMin := {1}^.Inputdata.EditboxInput.GetMinAsString();",
					implicitVars.Pad,
					implicitVars.ClientData));
			}
			else
			{
				stRes.AppendLine( String.Format("{0}^.stMin := '';\r\n",
					implicitVars.Pad));
			}

			if (_stMax != null && _stMax.Length > 0)
			{
				stRes.AppendLine( String.Format("{0}^.stMax := {1}^.Inputdata.EditboxInput.GetMaxAsString();",
					implicitVars.Pad,
					implicitVars.ClientData));
			}
			else
			{
				stRes.AppendLine( String.Format("{0}^.stMax := '';\r\n",
					implicitVars.Pad));
			}

			// The current variable value is read as text from client data, which was pointed at
			// the variable a few lines above.
			stRes.AppendLine( String.Format("{0}^.stVariableValue := {1}^.Inputdata.EditboxInput.GetAsString();",
			implicitVars.Pad,
			implicitVars.ClientData));

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0))
			{
				if (_bPasswordInput)
				{
					stRes.AppendLine(
						String.Format( 
						"{0}^.flags := {0}^.flags OR {1}{2};",
						implicitVars.Pad,
						idents.Visu_InputFlags, FLAGS_PASSWORD_MEMBER_ACCESS));
					// With a password the visible output is masked by the library function, while
					// stVariableValue keeps the real text.
					stRes.AppendLine( String.Format("{0}^.stOutputValue := VisuDlg_GetPasswordString({0}^.stVariableValue);", implicitVars.Pad));
				}
				else
				{
					stRes.AppendLine(
						String.Format( 
						"{0}^.flags := {0}^.flags AND NOT {1}{2};",
						implicitVars.Pad,
						idents.Visu_InputFlags, FLAGS_PASSWORD_MEMBER_ACCESS));

					stRes.AppendLine( String.Format("{0}^.stOutputValue := {0}^.stVariableValue;",
						implicitVars.Pad));
				}
			}

			stRes.AppendLine("END_IF");

			// The limits dialog is opened with OpenDialog3 and the center-on-element and nested
			// flags. Other dialogs use plain OpenDialog. Both lines close the IF on the dialog
			// handle.
			if (bWithLimits)
			{
				//Dialog remains centered to calling object
				stRes.AppendLine( String.Format("{0}.OpenDialog3({1}, {2}, TRUE, 0, VisuElems.NULL, {3}{4} OR {3}{5});\r\nEND_IF",
					implicitVars.DialogMgr,
					implicitVars.Dialog,
					implicitVars.ClientData,idents.Visu_InputFlags,FLAG_CENTER_ON_ELEMENT,FLAG_NESTEDINPUTDIALOG));
			}
			else
			{
				stRes.AppendLine( String.Format("{0}.OpenDialog({1}, {2}, TRUE, 0);\r\nEND_IF",
					implicitVars.DialogMgr,
					implicitVars.Dialog,
					implicitVars.ClientData));
			}
			if (bIsEdit)
			{
				// WithLimits comes with VisuProfileVersion 3.5.4.0
				stRes.AppendLine("{ELSE}");
				stRes.AppendLine(String.Format("{{error '{0}' show_compile}}",Strings.OldVisuProfileVersion_InputConfig));
				stRes.AppendLine("{END_IF}");
			}
			return stRes;
		}

		/// <summary>
		/// Assembles one library call in three steps: setup code and argument texts from
		/// AddCodeFunctionCallVariableInit, optional pointer adjustment for bit access from
		/// AddCodeFunctionCallVariablePointer, and the versioned call text from
		/// AddCodeFunctionCallFromLib.
		/// </summary>
		private StringBuilder AddCodeFunctionCall(
			string stElemName, IInputCodeGenerationData data, ILibraryIdentifiers idents, string stVariable,
			ImplicitVariables implicitVars, EInputType eInputType, string stUnitConversion)
		{
			StringBuilder stRes = new StringBuilder(2000);
			string stPropertyInfoVar;
			string stVarAdr;
			string stVar;

			string stInputType;
			string stInstVar;
			string stDialogTitle, stDialogTitleType;
			string stFormat;
			bool bUseConversion;
			bool bCenterOnElement;
			bool bUseProperty;

			string stFlag;
			bool bHasMin;
			string sMin;
			string sRealMin;
			string sLRealMin;
			bool bHasMax;
			string sMax;
			string sRealMax;
			string sLRealMax;

			stRes.Append(AddCodeFunctionCallVariableInit(stElemName, data, idents, stVariable, implicitVars, eInputType, stUnitConversion,
				out bCenterOnElement, out bUseConversion, out bUseProperty, out stVar,
				out stPropertyInfoVar, out stVarAdr, out stDialogTitle, out stInstVar, out stInputType,
				out stFlag, out bHasMin, out bHasMax, out sMin, out sRealMin, out sLRealMin,
				out sMax, out sRealMax, out sLRealMax, out stDialogTitleType, out stFormat));

			// The output variable source position is emitted only in text output mode, after the
			// initialized flag is set, and on compiler 3.5.5 or later.
			if ((_bUseTextOutputVariable) && (_bTextOutputVariableInitialized) && (CompilerVersions.GE_V35_5) )
			{
				string stOutputVarSourcePos = AddCodeFunctionCallOutputSourcePosition(data);
				if (!string.IsNullOrEmpty(stOutputVarSourcePos))
				{
					stRes.AppendLine(stOutputVarSourcePos);
				}
			}

			string stBitoffset = null;
			string stAdr = null;
			string stVarPointer = AddCodeFunctionCallVariablePointer(implicitVars, bUseConversion, bUseProperty, stVar,
				stPropertyInfoVar, stVarAdr,
				out stBitoffset, out stAdr);
			if (!string.IsNullOrEmpty(stVarPointer))
			{
				stRes.AppendLine(stVarPointer);
			}


			stRes.Append(
				AddCodeFunctionCallFromLib(data, implicitVars, eInputType, idents,
				bUseConversion, bUseProperty,
				bHasMin, bHasMax, stInputType, stFlag, stElemName, stInstVar, stDialogTitle,
				stDialogTitleType, sRealMin, sLRealMin, sRealMax, sLRealMax,
				stVariable, stVar, stPropertyInfoVar, stVarAdr, stFormat, stBitoffset, stAdr));
			return stRes;
		}

		/// <summary>
		/// Prepares both emitted setup code and argument texts. The default "0" values become null
		/// pointer arguments in the library call, for example an empty title leaves stDialogTitle
		/// "0" and the title type STRING.
		/// </summary>
		private string AddCodeFunctionCallVariableInit(
			string stElemName, IInputCodeGenerationData data, ILibraryIdentifiers idents, string stVariable,
									ImplicitVariables implicitVars, EInputType eInputType, string stUnitConversion,
									out bool bCenterOnElement, out bool bUseConversion, out bool bUseProperty, out string stVariableWithPosition,
									out string propertyInfoVar, out string stVarAdr, out string stDialogTitle, out string stInstVar, out string stInputType,
									out string flag, out bool bHasMin, out bool bHasMax,
									out string sMin, out string sRealMin, out string sLRealMin,
									out string sMax, out string sRealMax, out string sLRealMax, out string stDialogTitleType, out string stFormat)
		{
			bCenterOnElement = false;
			bUseConversion = false;
			if (!string.IsNullOrEmpty(stUnitConversion))
			{
				bUseConversion = true;
			}
			bUseProperty = false;

			bHasMin = true;
			bHasMax = true;

			propertyInfoVar = String.Empty;
			stVarAdr = "0";
			stDialogTitle = "0";
			stInputType = _stInputType;
			stInstVar = "0";
			// The variable text always gets a "{p base}" prefix, so compiler messages about it
			// point at the Variable entry.
			stVariableWithPosition = string.Format("{{p {0}}}" + "{1}", data.BasePosition, stVariable);
			sMin = _stMin;
			sRealMin = "0";
			sLRealMin = "0";
			sMax = _stMax;
			sRealMax = "0";
			sLRealMax = "0";
			stDialogTitleType = "__SYSTEM.TYPE_CLASS.TYPE_STRING";
			stFormat = "0";

			StringBuilder stRes = new StringBuilder(2000);

			if (_stDialogTitle != null && _stDialogTitle.Length > 0)
			{
				// The title argument becomes ADR({p base+3}title), and its type argument is taken
				// from the same expression with __TYPEOF.
				stDialogTitle = string.Format("ADR({1}{0})", _stDialogTitle, GetSourcePosition(data.BasePosition + 3));
				stDialogTitleType = string.Format("__TYPEOF({0})", _stDialogTitle);
			}
			
			if (_stFormat != null && _stFormat != String.Empty)
			{
				stFormat = string.Format("ADR('{0}')", _stFormat);
			}

			// The limits dialog is named by the fixed constant and is opened centered on the
			// element, which later adds the center and nested flags.
			if (stInputType != null)
			{
				if (stInputType.Equals(InputEditTypes.InputWithLimits.ToString()) || stInputType.Contains(VISUDIALOGWITHLIMITS))
				{
					stInputType = VISUDIALOGWITHLIMITS;
					bCenterOnElement = true;
				}
			}
			
			if (eInputType == InputBoxInputAction.EInputType.Dialog)
			{				
				if (CompilerVersions.GE_34)
				{
					string optionalCheckAllPlcObjects = "";
					if (CompilerVersions.GE_V35_13)
					{
						optionalCheckAllPlcObjects = " AND NOT defined(CheckAllPoolObjects)";
					}

					stRes.AppendLine( String.Format("{{IF NOT defined (variable:{0}){2} }}\r\n{{warning '{1}' show_compile}}\r\n{{END_IF}}",
												 VisuInstanceNameBuilder.BuildInstanceName(data,
																							stInputType),
												 String.Format(Strings.DialogNotInstantiatedOnPlcPattern, stInputType),optionalCheckAllPlcObjects));
				}
			}


			if (APEnvironment.VisualProfileMgr.ActiveProfile != null && 
				APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3 &&
				APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,4,0) &&
				((IVisualizationProfile3)APEnvironment.VisualProfileMgr.ActiveProfile).ProfileInfo2.LanguageModelVersionInfo.GE(1,0))   
			{
				#region ----- GENERIC PROPERTY LIB SUPPORT
				/*new general property lib functions available*/
				IInputCodeGenerationData6 data6 = data as IInputCodeGenerationData6;
				bUseProperty = OptionHelper.GeneralPropertySupport;
				bUseProperty =
					CompilerVersions.GE_V34_4 && APEnvironment.VisualProfileMgr.ActiveProfile != null &&
					APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3 &&
					((IVisualizationProfile3)APEnvironment.VisualProfileMgr.ActiveProfile).ProfileInfo2.LanguageModelVersionInfo.GE(2, 0) &&
					bUseProperty && data6 != null;

				// With property info, the instance argument is the address of the property info
				// variable and the plain variable address stays "0". Without it, the variable
				// address is used.
				if (bUseProperty)
				{
					propertyInfoVar = data6.DeclaredFbVariables[0].VariableNames[0];
					stInstVar = String.Format("ADR({0})", propertyInfoVar);
					stRes.AppendLine(String.Format("__PROPERTYINFO({0}, {1});", stVariableWithPosition, propertyInfoVar));

				}
				#endregion
			}

			if (!bUseProperty)
			{
				stVarAdr = String.Format("ADR({0})", stVariableWithPosition);
			}

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
			{
				if (_stMin == "1" || _stMin == "0")
				{
					sMin = "INT#" + _stMin;
				}
				
			}

			// An empty limit sets the has-limit argument to FALSE and leaves both real limit
			// arguments at "0".
			if (String.IsNullOrEmpty(sMin))
			{
				bHasMin = false;
			}
			else
			{
				sRealMin = string.Format("ANY_NUM_TO_REAL({1}{0})", sMin, GetSourcePosition(data.BasePosition + 1));
				sLRealMin = string.Format("ANY_NUM_TO_LREAL({1}{0})", sMin, GetSourcePosition(data.BasePosition + 1));
			}

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
			{
				if (_stMax == "1" || _stMax == "0")
				{
					sMax = "INT#" + _stMax;
				}
			}
			if (String.IsNullOrEmpty(sMax))
			{
				bHasMax = false;
			}
			else
			{
				sRealMax = string.Format("ANY_NUM_TO_REAL({1}{0})", sMax, GetSourcePosition(data.BasePosition + 2));
				sLRealMax = string.Format("ANY_NUM_TO_LREAL({1}{0})", sMax, GetSourcePosition(data.BasePosition + 2));
			}

			// Flags are collected in tempFlag at run time: it is reset, the password and centering
			// flags are applied, ShowLimitsExceeded is added for Dialog and Default, and the
			// conversion flag is added when needed.
			stRes.AppendLine("tempFlag:=0;");
			if (_bPasswordInput)
			{
				if (bCenterOnElement)
				{
					flag = string.Format("tempFlag := tempFlag OR {0}{1} OR {0}{2} OR {0}{3};",
						idents.Visu_InputFlags, FLAGS_PASSWORD_MEMBER_ACCESS, FLAG_CENTER_ON_ELEMENT, FLAG_NESTEDINPUTDIALOG);
				}
				else
				{
					flag = string.Format("tempFlag := tempFlag OR {0}{1};",
						idents.Visu_InputFlags, FLAGS_PASSWORD_MEMBER_ACCESS);
				}
			}
			else
			{
				if (bCenterOnElement)
				{
					flag = string.Format("tempFlag := tempFlag OR {0}{2} OR {0}{3} AND NOT {0}{1};",
						idents.Visu_InputFlags, FLAGS_PASSWORD_MEMBER_ACCESS, FLAG_CENTER_ON_ELEMENT, FLAG_NESTEDINPUTDIALOG);
				}
				else
				{
					flag = string.Format("tempFlag := tempFlag AND NOT {0}{1};",
						idents.Visu_InputFlags, FLAGS_PASSWORD_MEMBER_ACCESS);
				}
			}

			stRes.AppendLine(flag);
			
			if (eInputType == InputBoxInputAction.EInputType.Dialog || eInputType == InputBoxInputAction.EInputType.Default)
			{
				flag = string.Format("tempFlag := tempFlag OR {0}{1};",
					idents.Visu_InputFlags, FLAG_SHOWLIMITSEXCEEDED);

				stRes.AppendLine(flag);
			}
			
			// With a conversion the library receives the address of extVarData, which wraps the
			// variable address (or property info address) and the Conversion data, instead of the
			// variable itself.
			if (bUseConversion)
			{
				flag = "tempFlag := tempFlag OR VisuElems.Visu_Constants.VAR_EXTENSION_CONVERSION;";
				stRes.AppendLine(flag);
				stRes.AppendLine(string.Format("Conversion.ConversionData := {0};",stUnitConversion));

				if (bUseProperty)
				{
					stRes.AppendLine(string.Format("extVarData.pVar := {0};",stInstVar));
				}
				else
				{
					stRes.AppendLine(string.Format("extVarData.pVar := {0};",stVarAdr));
				}

				stRes.AppendLine("extVarData.typeExtension := VisuElems.VisuEnumVarExtensionType.Conversion;");
				stRes.AppendLine("extVarData.data := Conversion;");

				stVarAdr = "ADR(extVarData)";

			}
			
			// The flag argument handed on is the variable name tempFlag, not the assignment text
			// built above.
			flag = "tempFlag";

			// Fills the temporary position point from the configured X and Y expressions, each
			// converted with ANY_TO_INT. An empty coordinate is simply not assigned.
			if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0)
				&& implicitVars.TempPositionPoint != null && _eDialogPosition == DialogPositionSetting.SpecificPosition)
			{
				//Get the ElementRectangle of the calling element
				stRes.AppendLine("ElementRectangle := ive.GetSurroundingRect();");
				if (!string.IsNullOrEmpty(_stPositionX))
				{
					string stPosX = string.Format("{{p {0}}}" + "{1}", (ConfigurationEntry)(data.BasePosition + (int)ConfigurationEntry.DialogXPos), _stPositionX);
					stRes.AppendLine(string.Format("{0}.iX := ANY_TO_INT({1});", implicitVars.TempPositionPoint, stPosX));
				}
				if (!string.IsNullOrEmpty(_stPositionY))
				{
					string stPosY = string.Format("{{p {0}}}" + "{1}", (ConfigurationEntry)(data.BasePosition + (int)ConfigurationEntry.DialogYPos), _stPositionY);
					stRes.AppendLine(string.Format("{0}.iY := ANY_TO_INT({1});", implicitVars.TempPositionPoint, stPosY));
				}
			}

			return stRes.ToString();
		}

		private string AddCodeFunctionCallOutputSourcePosition(IInputCodeGenerationData data)
		{
			string stOutputVarSourcePos = string.Empty;
			IVisualElem visualElement = data.Element;
			ITypeNode[] nodeOutputVariable = Utilities.
				FindTypeNodesByAttribute(visualElement.DescriptionTree, "UseVariableForTextOutput");
			if (nodeOutputVariable.Length > 0)
			{
				IVisualSourcePosition6 pos = APEnvironment.CreateVisualSourcePosition();
				pos.SetCompilePosition(true);
				if (visualElement is IVisualElem6 )
				{
					pos.SetElementNumber((short)((IVisualElem6)visualElement).Id);
				}
				pos.SetTypeNodeId(nodeOutputVariable[0].IdNumber);

				const long TopBotMask = 0xFF000000000;
				long posTemp = pos.Position;
				posTemp &= ~TopBotMask;
				posTemp |=  0x4000000000 & TopBotMask;
				stOutputVarSourcePos = String.Format("{{p {0}}}", posTemp);
			}
			return stOutputVarSourcePos;
		}

		/// <summary>
		/// With the temporaries present, it emits a __BITOFFSET call that stores the byte and bit
		/// offsets of the variable, then adds the byte offset to whichever pointer the call will
		/// use. It returns the matching address and bit offset texts. Without temporaries, the bit
		/// offset is __bitoffset(var) and the address stays unchanged.
		/// </summary>
		private string AddCodeFunctionCallVariablePointer(ImplicitVariables implicitVars, bool bUseConversion, bool bUseProperty,
									string stVariableWithPosition, string propertyInfoVar, string stVarAdr,
									out string bitoffset, out string addr)
		{
			StringBuilder stRes = new StringBuilder(300);
			if (implicitVars.TempPtr != null)
			{
				//single bit variable given, so check if bit supported versions is used

				stRes.AppendLine(String.Format("{0} := __BITOFFSET({1}, {2}, {3});",
					implicitVars.TempBool,
					stVariableWithPosition,
					implicitVars.TempPtrOffset,
					implicitVars.TempBitOffset));

				if (bUseConversion)
				{
					if (bUseProperty)
					{
						stRes.AppendLine(String.Format("{0}.pVarAdr := {0}.pVarAdr + INT_TO_UINT({1});",
							propertyInfoVar, implicitVars.TempPtrOffset));
					}
					else
					{
						stRes.AppendLine(String.Format("extVarData.pVar := extVarData.pVar + INT_TO_UINT({0});",
							implicitVars.TempPtrOffset));
					}
					addr = stVarAdr;
				} 
				else if (bUseProperty)
				{
					stRes.AppendLine(String.Format("{0}.pVarAdr := {0}.pVarAdr + INT_TO_UINT({1});",
						propertyInfoVar, implicitVars.TempPtrOffset));
					addr = stVarAdr;
				} else 
				{
					// Without conversion or property info, the adjusted address goes into TempPtr,
					// and the call then uses TempPtr as its address argument.
					stRes.AppendLine(String.Format("{0} := {1} + INT_TO_UINT({2});",
						implicitVars.TempPtr, stVarAdr, implicitVars.TempPtrOffset));
					addr = implicitVars.TempPtr;
				}

				bitoffset = implicitVars.TempBitOffset;
			} else
			{
				bitoffset = String.Format("__bitoffset({0})", stVariableWithPosition);
				addr = stVarAdr;
			}



			return stRes.ToString();
		}

		private void AddAdditionalChecks(StringBuilder sb, ILibraryIdentifiers idents, EInputType eInputType, bool bAppendEndif)
		{
			bool bappendCode = false;
			//Textboxinput supports 3.5.8.0 with line break support
			if (CompilerVersions.GE_V35_8 && (InputBoxInputAction.EInputType.Textbox == eInputType))
			{
				bappendCode = true;
			}
			if (!bappendCode)
			{
				sb.AppendLine( String.Format("{{IF defined(variable:{0})}}",
					idents.VersionIdentifiers.VisuElemBase_3_5_6_0));

				if (_bTextOutputVariableInitialized && !_bUseTextOutputVariable)
				{
					sb.AppendLine( "tempFlag := tempFlag OR VisuElems.Visu_InputFlags.DataTypeMismatch;");
				}

				if (_stDialogTitle != null && _stDialogTitle.Length > 0 
					&& !(_stDialogTitle.StartsWith("'")&&_stDialogTitle.EndsWith("'"))
					&& !(_stDialogTitle.StartsWith("\"")&&_stDialogTitle.EndsWith("\"")))
				{
					sb.AppendLine(String.Format("{{IF NOT (hastype(variable:{0}, STRING) OR hastype(variable:{0}, WSTRING))}}",_stDialogTitle));
					string errorString = String.Format(Strings.InvalidDialogTitleType_Error, _stDialogTitle);
					sb.AppendFormat("{{error '{0}' show_compile}}", errorString);
					sb.AppendLine("{END_IF}");
				}
				if(bAppendEndif)
				{
					sb.AppendLine("{END_IF}");
				}
			}
		}
		
		private string AddCodeFunctionCallFromLib(IInputCodeGenerationData data,
			ImplicitVariables implicitVars, EInputType eInputType, ILibraryIdentifiers idents,
			bool bUseConversion, bool bUseProperty,
			bool bHasMin, bool bHasMax, string stInputType, string stFlag, string stElemName, string stInstVar,
			string stDialogTitle, string stDialogTitleType,
			string sRealMin, string sLRealMin, string sRealMax, string sLRealMax,
			string stVariable, string stVariableWithPosition, string propertyInfoVar, string stVarAdr,
			string stFormat, string bitoffset, string addr)
		{
			StringBuilder stRes = new StringBuilder(2000);
			string stCode = String.Empty;

			if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0))
			{
				//Met by VisuProfile
				AddAdditionalChecks(stRes, idents, eInputType, true);
				stCode = AddCodeFunctionCallFromLib_V3511(
					data, implicitVars, eInputType, idents,
					bUseConversion, bUseProperty,
					bHasMin, bHasMax, stInputType, stFlag, stElemName, stInstVar,
					stDialogTitle, stDialogTitleType,
					sRealMin, sLRealMin, sRealMax, sLRealMax,
					stVariable, stVariableWithPosition, propertyInfoVar, stVarAdr,
					stFormat, bitoffset, addr);
				stRes.Append(stCode);
				return stRes.ToString();
			}

			// Legacy handler call. The mode argument is 1 for Dialog, 2 for Textbox and 3 for
			// Default, and the address and bit offset arguments come first.
			switch (eInputType)
			{
				case InputBoxInputAction.EInputType.Dialog:
					stCode = string.Format("VisuElems.VisuHandleInputEditboxOrDialog({14}, __TYPEOF({0}), SIZEOF({0}), {15}, " +
										   "'{1}', 1, {2}, {3},\r\n" +
										   "                         {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13} );",
										   stVariableWithPosition, stInputType, stFlag, stElemName,
										   bHasMin.ToString().ToUpper(), sRealMin, sLRealMin,
										   bHasMax.ToString().ToUpper(), sRealMax, sLRealMax,
										   stDialogTitle, implicitVars.ClientData,
										   bUseProperty.ToString().ToUpper(), stInstVar, addr, bitoffset);
					break;
				case InputBoxInputAction.EInputType.Textbox:
					stCode = string.Format("VisuElems.VisuHandleInputEditboxOrDialog({12}, __TYPEOF({0}), SIZEOF({0}), {13}, " +
										   "'', 2, {1}, {2},\r\n" +
										   "                    {3}, {4}, {5}, {6}, {7}, {8}, ADR(''), {9}, {10}, {11} );",
										   stVariableWithPosition, stFlag, stElemName,
										   bHasMin.ToString().ToUpper(), sRealMin, sLRealMin,
										   bHasMax.ToString().ToUpper(), sRealMax, sLRealMax,
										   implicitVars.ClientData, bUseProperty.ToString().ToUpper(), stInstVar, addr, bitoffset);
					break;
				case InputBoxInputAction.EInputType.Default:
					stCode = string.Format("VisuElems.VisuHandleInputEditboxOrDialog({13}, __TYPEOF({0}), SIZEOF({0}), {14}, " +
										   "'', 3, {1}, {2},\r\n" +
										   "                        {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12} );",
										   stVariableWithPosition, stFlag, stElemName,
										   bHasMin.ToString().ToUpper(), sRealMin, sLRealMin,
										   bHasMax.ToString().ToUpper(), sRealMax, sLRealMax,
										   stDialogTitle, implicitVars.ClientData,
										   bUseProperty.ToString().ToUpper(), stInstVar, addr, bitoffset);
					break;
			}

			bool bVarFmtHandled = false;
			if (CompilerVersions.GE_V35_8 && (InputBoxInputAction.EInputType.Textbox == eInputType))
			{
				bVarFmtHandled = true;
			}
			// Branch structure for 3.5.8 Dialog or Default: IF 3.5.6 (checks), IF 3.5.8, handler
			// 2, ELSE, handler 1, END_IF, ELSE, legacy call, END_IF. For 3.5.8 Textbox the checks
			// and handler 1 are left out, leaving IF 3.5.8, handler 2, ELSE, legacy call, END_IF.
			if (CompilerVersions.GE_V35_8 || (CompilerVersions.GE_V35_6 && (InputBoxInputAction.EInputType.Textbox != eInputType)))
			{
				//additional checks for profile ok
				AddAdditionalChecks(stRes, idents, eInputType, false);

				if (CompilerVersions.GE_V35_8)
				{
					// additional additional checks for profile ok
					stRes.AppendLine(String.Format("{{IF defined(variable:{0})}}",
												   idents.VersionIdentifiers.VisuElemBase_3_5_8_0));
					string stCodeFinal3508 = null;
					switch (eInputType)
					{
						case InputBoxInputAction.EInputType.Dialog:
							stCodeFinal3508 = String.Format("{0}({1}, __TYPEOF({2}), SIZEOF({2}), {3}, " +
							                                "'{4}', 1, {5}, {6},\r\n" +
							                                "                             {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}, {17}, {18} );",
							                                idents.VisuHandleInputEditboxOrDialog2,
							                                addr, stVariableWithPosition, bitoffset, stInputType, stFlag,
							                                stElemName,
							                                bHasMin.ToString().ToUpper(), sRealMin, sLRealMin,
							                                bHasMax.ToString().ToUpper(), sRealMax, sLRealMax,
							                                stDialogTitle, stDialogTitleType, implicitVars.ClientData,
							                                bUseProperty.ToString().ToUpper(), stInstVar, stFormat);
							break;
						case InputBoxInputAction.EInputType.Default:
							stCodeFinal3508 = String.Format("{0}({1}, __TYPEOF({2}), SIZEOF({2}), {3}, " +
							                                "'', 3, {4}, {5},\r\n" +
							                                "                            {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}, {17} );",
							                                idents.VisuHandleInputEditboxOrDialog2,
							                                addr, stVariableWithPosition, bitoffset, stFlag, stElemName,
							                                bHasMin.ToString().ToUpper(), sRealMin, sLRealMin,
							                                bHasMax.ToString().ToUpper(), sRealMax, sLRealMax,
							                                stDialogTitle, stDialogTitleType, implicitVars.ClientData,
							                                bUseProperty.ToString().ToUpper(), stInstVar,
							                                stFormat);
							break;
						case InputBoxInputAction.EInputType.Textbox:
							stCodeFinal3508 = String.Format("{0}({1}, __TYPEOF({2}), SIZEOF({2}), {3}, " +
							                                "'', 2, {4}, {5},\r\n" +
							                                "                        {6}, {7}, {8}, {9}, {10}, {11}, ADR(''), 0, {12}, {13}, {14}, {15} );",
							                                idents.VisuHandleInputEditboxOrDialog2,
							                                addr, stVariableWithPosition, bitoffset,
							                                stFlag, stElemName, bHasMin.ToString().ToUpper(),
							                                sRealMin, sLRealMin,
							                                bHasMax.ToString().ToUpper(), sRealMax, sLRealMax,
							                                implicitVars.ClientData, 
                                                            bUseProperty.ToString().ToUpper(),
							                                stInstVar, stFormat);
							break;
					}
					stRes.Append(stCodeFinal3508);
					stRes.AppendLine("{ELSE}");
				}

				string stCodeFinal356 = null;
				// Handler 1 has no Textbox form. For Textbox on 3.5.8, bVarFmtHandled skips this
				// text entirely.
				switch (eInputType)
				{
					case InputBoxInputAction.EInputType.Dialog:
						stCodeFinal356 = String.Format("{0}({1}, __TYPEOF({2}), SIZEOF({2}), {3}, " +
						                               "'{4}', 1, {5}, {6},\r\n" +
						                               "                         {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}, {17} );",
						                               idents.VisuHandleInputEditboxOrDialog1,
						                               addr, stVariableWithPosition, bitoffset, stInputType, stFlag,
						                               stElemName,
						                               bHasMin.ToString().ToUpper(), sRealMin, sLRealMin,
						                               bHasMax.ToString().ToUpper(), sRealMax, sLRealMax,
						                               stDialogTitle, stDialogTitleType, implicitVars.ClientData,
						                               bUseProperty.ToString().ToUpper(), stInstVar);
						break;
					case InputBoxInputAction.EInputType.Default:
						stCodeFinal356 = String.Format("{0}({1}, __TYPEOF({2}), SIZEOF({2}), {3}, " +
						                               "'', 3, {4}, {5},\r\n" +
						                               "                        {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16} );",
						                               idents.VisuHandleInputEditboxOrDialog1,
						                               addr, stVariableWithPosition, bitoffset, stFlag, stElemName,
						                               bHasMin.ToString().ToUpper(), sRealMin, sLRealMin,
						                               bHasMax.ToString().ToUpper(), sRealMax, sLRealMax,
						                               stDialogTitle, stDialogTitleType, implicitVars.ClientData,
						                               bUseProperty.ToString().ToUpper(), stInstVar);
						break;
				}

				if(!bVarFmtHandled)
				{
					stRes.Append(stCodeFinal356);
					if (CompilerVersions.GE_V35_8)
					{
						stRes.AppendLine("{END_IF}");
					}
					stRes.AppendLine("{ELSE}");
				}
				stRes.Append(stCode);  //the code of original profile calling
				stRes.AppendLine("{END_IF}");
			}
			else
			{
				// for old lib versions only one version is needed as identifiers for version don't exist anymore

				// check dataTypeMismatch is only available for 3.5.6.0 VisuProfile
				// Only if data type generation is activated
				if (CompilerVersions.GE_V35_6
					&& _bTextOutputVariableInitialized && !_bUseTextOutputVariable)
				{
					//checkDatatypeMismatch
					IVisualElemMember iVarToModify =
						data.Element.GetVisualElemMember("m_pTextChanges..pVarText");
					if (iVarToModify != null && !String.IsNullOrEmpty(iVarToModify.Value.ToString()))
					{
						stRes.AppendLine(String.Format("{{IF defined(variable:{0})}}",
							idents.VersionIdentifiers.VisuElemBase_3_5_6_0));

						stRes.AppendLine(String.Format("IF __TYPEOF({0}) <> __TYPEOF({1}) THEN", 
							iVarToModify.Value.ToString(), stVariable));

						stRes.AppendLine("tempFlag := tempFlag OR VisuElems.Visu_InputFlags.DataTypeMismatch;");
						
						stRes.AppendLine("END_IF");
						stRes.AppendLine("{END_IF}");
					}
				}

				stRes.Append(stCode);
			}

			if (Utilities.GetCurrentVisuElemBaseVersion() < new Version(3, 5, 11, 0))
			{
				if (_eDialogPosition == DialogPositionSetting.SpecificPosition || _eDialogPosition == DialogPositionSetting.UseGlobalSetting)
				{
					stRes.AppendFormat("{{warning '{0}' show_compile}}", Strings.InputAction_NumpadPosNotSupported);
				}				
			}


			return stRes.ToString();
		}

		/// <summary>
		/// 3.5.11 calls. Dialog and Default use handler 4 with the added trailing arguments FALSE,
		/// VisuElems.NULL, the position point address (or VisuElems.NULL) and the dynamic position
		/// flag. Textbox keeps the handler 2 form.
		/// </summary>
		private string AddCodeFunctionCallFromLib_V3511(IInputCodeGenerationData data,
			ImplicitVariables implicitVars, EInputType eInputType, ILibraryIdentifiers idents,
			bool bUseConversion, bool bUseProperty,
			bool bHasMin, bool bHasMax, string stInputType, string stFlag, string stElemName, string stInstVar,
			string stDialogTitle, string stDialogTitleType,
			string sRealMin, string sLRealMin, string sRealMax, string sLRealMax,
			string stVariable, string stVariableWithPosition, string propertyInfoVar, string stVarAdr,
			string stFormat, string bitoffset, string addr)
		{
			string stCode = String.Empty;
			/**
			* VisuProfile 3.5.11.0
			* Added two paramaters:
			*		IN_Point: VisuStructPoint  = (iX := -1, iY := -1); 
			*		IN_UseDynamicPosition BOOL := FALSE
			 *		(needs to be appended at the end of the function arguments)
			 */
			switch (eInputType)
			{
				case InputBoxInputAction.EInputType.Dialog:
					stCode = string.Format("{0}({1}, __TYPEOF({2}), SIZEOF({2}), {3}, " +
										   "'{4}', 1, {5}, {6},\r\n" +
										   "                             {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}, {17}, {18}, FALSE, VisuElems.NULL, {19}, {20});",
										   idents.VisuHandleInputEditboxOrDialog4,
										   addr, stVariableWithPosition, bitoffset, stInputType, stFlag, stElemName,
										   bHasMin.ToString().ToUpper(), sRealMin, sLRealMin,
										   bHasMax.ToString().ToUpper(), sRealMax, sLRealMax,
										   stDialogTitle, stDialogTitleType, implicitVars.ClientData,
										   bUseProperty.ToString().ToUpper(), stInstVar, stFormat,
										   implicitVars.TempPositionPoint==null?"VisuElems.NULL":String.Format("ADR({0})", implicitVars.TempPositionPoint),
										   implicitVars.UseDynamicPosition ? "TRUE" : "FALSE");
					break;
				case InputBoxInputAction.EInputType.Default:
					stCode = string.Format("{0}({1}, __TYPEOF({2}), SIZEOF({2}), {3}, " +
										   "'', 3, {4}, {5},\r\n" +
										   "                            {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}, {17}, FALSE, VisuElems.NULL, {18}, {19});",
										   idents.VisuHandleInputEditboxOrDialog4,
										   addr, stVariableWithPosition, bitoffset, stFlag, stElemName,
										   bHasMin.ToString().ToUpper(), sRealMin, sLRealMin,
										   bHasMax.ToString().ToUpper(), sRealMax, sLRealMax,
										   stDialogTitle, stDialogTitleType, implicitVars.ClientData,
										   bUseProperty.ToString().ToUpper(), stInstVar, stFormat,
										   implicitVars.TempPositionPoint==null?"VisuElems.NULL":String.Format("ADR({0})", implicitVars.TempPositionPoint),
										   implicitVars.UseDynamicPosition ? "TRUE" : "FALSE");
					break;
				case InputBoxInputAction.EInputType.Textbox:
					stCode = string.Format("{0}({1}, __TYPEOF({2}), SIZEOF({2}), {3}, " +
										   "'', 2, {4}, {5},\r\n" +
										   "                        {6}, {7}, {8}, {9}, {10}, {11}, ADR(''), 0, {12}, {13}, {14}, {15} );",
										   idents.VisuHandleInputEditboxOrDialog2,
										   addr, stVariableWithPosition, bitoffset,
										   stFlag, stElemName, bHasMin.ToString().ToUpper(), sRealMin, sLRealMin,
										   bHasMax.ToString().ToUpper(), sRealMax, sLRealMax,
										   implicitVars.ClientData, bUseProperty.ToString().ToUpper(), stInstVar, stFormat);
					break;
			}
			return stCode;
		}

		/// <summary>
		/// True for null, empty or "Edit", and false for every other type, including Default and
		/// dialog names.
		/// </summary>
		private bool IsEdit()
		{
			if (_stInputType != null && _stInputType.Length != 0 && !_stInputType.Equals(InputEditTypes.Edit.ToString()))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Compared exactly, so only the text of InputEditTypes.Default counts. A null type gives
		/// false.
		/// </summary>
		private bool IsDefault()
		{
			if (_stInputType != null && _stInputType.Equals(InputEditTypes.Default.ToString()))
			{
				return true;
			}
			return false;
		}

		// return the corresponding code for setting the min or max value        
		private string GenerateSetBorder(string stClientDataVar, bool bMin, ILibraryIdentifiers idents, bool bForTypeDefault)
		{
			Debug.Assert(stClientDataVar != null);
			Debug.Assert(idents != null);

			string stMinOrMax = bMin ? "Min" : "Max"; 
			string stValue = bMin ? _stMin : _stMax;



			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
			{
				if (stValue == "1" || stValue == "0")
				{
					stValue = "INT#" + stValue;
				}
 
			}

			if (String.IsNullOrEmpty(stValue))
			{
				// no limitation take product from table
				return String.Format(
					"{0}^.Inputdata.EditboxInput.Set{1}(0, 0, 0);", stClientDataVar,stMinOrMax);
			}
			
			string stNew = String.Format(
				"{0}^.Inputdata.EditboxInput.Set{2}(ADR({1}), __TYPEOF({1}), SIZEOF({1}));", 
				stClientDataVar, stValue, stMinOrMax);



			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
			{
				return stNew;
			}

			string stReal = String.Format(
				"{0}^.Inputdata.EditboxInput.SetReal{2}(ANY_NUM_TO_REAL({1}));", 
				stClientDataVar, stValue, stMinOrMax);

			string setLRealFctName = bMin ? idents.Visu_FctSetLrealEditBoxInputMin : idents.Visu_FctSetLrealEditBoxInputMax;

			string stLReal = String.Format(
				"{0}(ANY_NUM_TO_LREAL({1}), {2}^.Inputdata.EditboxInput);", 
				setLRealFctName, stValue, stClientDataVar);

			if (bForTypeDefault)
			{
				return String.Format(
					"\r\n{{IF defined(lreal_type_not_supported)}}\r\n\t{0}\r\n{{ELSE}}\r\n\t{1}\r\n{{END_IF}}", stReal, stLReal);
			}

			return String.Format(
				"\r\n{{IF defined(variable:{0})}}\r\n" +
				"\t{{IF defined(lreal_type_not_supported)}}\r\n\t\t{1}\r\n\t{{ELSE}}\r\n\t\t{2}\r\n\t{{END_IF}}\r\n" +
				"{{ELSE}}\r\n\t{3}\r\n{{END_IF}}", 
				idents.VersionIdentifiers.VisuElemBase_3_3_0_20, stReal, stLReal, stNew);
		}


		#region IInputActionHasDeclaration Members

		/// <summary>
		/// Declares the implicit parent visualization pointer, typed as the owning visualization's
		/// FB, or as BYTE when the owning object cannot be found in any project.
		/// </summary>
		public string GenerateDeclarationSnippet(IVisualElem elem)
		{
			IMetaObjectStub metaObjectStub = Utilities.FindMetaObjectStubInAllProjects(elem.OwningObjectGuid);
			
			string stBegin = 
				String.Format("{{implicit on}}\r\n{0} : POINTER TO {1};\r\n{{implicit off}}", 
				VISUPARENTVAR,
				(metaObjectStub != null) 
				? (metaObjectStub.Name + Constants.VISU_FB_EXTENSION) 
				: "BYTE");

			return stBegin;
		}
		public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
		{
			// A handle of -1 makes GetVariablesToDeclare search every project for the owning
			// object.
			return GetVariablesToDeclare(-1, elem.OwningObjectGuid, elem);
		}

		#endregion

		#region IInputActionHasCodeOncePerVisualization Members

		public string GenerateSTCodeOncePerVisu()
		{
			ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
			Debug.Assert(idents != null);

			string stErr = String.Format(
				Strings.OldLibraryVersionWithVersion_Pattern, "VisuElems.library", 
				"3.2.0.0");
			stErr = String.Format("{{error '{0}' show_compile}}", stErr);
			
			return String.Format("{{IF NOT defined(variable:{0})}}\r\n{1}\r\n{{END_IF}}\r\n",
				idents.VersionIdentifiers.VisuElemBase_3_2_0_0, stErr);
		}

		#endregion

		#region IIntegratedVisuInputAction Members

		/// <summary>
		/// Nothing to prepare; every value is read in GetVariables and Execute.
		/// </summary>
		public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
		}

		public IIntegratedVisuInputActionAvailability Available
		{
			get 
			{
				return IIntegratedVisuInputActionAvailability.Available;
			}
		}

		public string Message
		{
			get 
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// The order is a contract with Execute, which reads by index: variable, then min, max,
		/// conversion and title when present, then X and Y. X and Y are added only for
		/// SpecificPosition when both are set.
		/// </summary>
		public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{

			List<IInputVariable> lstVariables = new List<IInputVariable>();

			string stVariableToModify = GetVariableToModify(visualElem);
			lstVariables.Add(new InputVariable(stVariableToModify, InputVariableType.AnyType, variablePreprocessor, null,
				InputVariableFlags.WarningIfNotOperabel));

			if (!String.IsNullOrEmpty(_stMin))
			{
				lstVariables.Add(new InputVariable(_stMin, InputVariableType.AnyNumType, variablePreprocessor));
			}

			if (!String.IsNullOrEmpty(_stMax))
			{
				lstVariables.Add(new InputVariable(_stMax, InputVariableType.AnyNumType, variablePreprocessor));
			}

			string stConversionToUse = GetConversionToUse(visualElem);
			if (!string.IsNullOrEmpty(stConversionToUse))
			{
				lstVariables.Add(new InputVariable(stConversionToUse, InputVariableType.ConversionType, variablePreprocessor));
			}

			if (!string.IsNullOrEmpty(_stDialogTitle))
			{
				lstVariables.Add(new InputVariable(_stDialogTitle, InputVariableType.StdLengthStringOrWStringType, variablePreprocessor));
			}

			if (!string.IsNullOrEmpty(_stPositionX) && !string.IsNullOrEmpty(_stPositionY)
				&& _eDialogPosition == DialogPositionSetting.SpecificPosition)
			{
				//Create variable for position
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("INT", false, false, false, false);
				ICompiledType cType = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration() as ICompiledType;
				if (cType != null)
				{
					// The Tag holds the expression text, which lets Execute find the position
					// variables by matching the text rather than by index.
					InputVariable x = new InputVariable(_stPositionX, new InputVariableType(cType), variablePreprocessor);
					x.Tag = _stPositionX;
	
					lstVariables.Add(x);
					InputVariable y = new InputVariable(_stPositionY, new InputVariableType(cType), variablePreprocessor);
					y.Tag = _stPositionY;

					lstVariables.Add(y);
				}
			}
			IInputVariable[] retVar = new IInputVariable[lstVariables.Count];
			lstVariables.CopyTo(retVar);
			return retVar;
		}

		/// <summary>
		/// No extra checks; this action always reports no errors.
		/// </summary>
		public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
		{
			// no error
			return false;
		}

		/// <summary>
		/// Run-time counterpart of the generated code. It switches client data between edit and
		/// dialog mode, applies format and password flags, binds the variable and limits, and for
		/// dialogs fills the dialog interface and opens the dialog. variables must be in the order
		/// given by GetVariables.
		/// </summary>
		public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
		{
			IVisu_EditboxInput editBoxInput =
				arguments.ClientData.Get_inputdata().Get_editboxinput();

			IGlobalContext ctx = arguments.GeneratedVisualizationInstance.GlobalContext;

			bool bIsEdit = IsEdit();

			bool bFormatValue = false;
			string stValueFormat = string.Empty;
			int iValueFormat = 0;


			string InputType = _stInputType;
			if (InputType != null)
			{
				if (InputType.Equals(InputEditTypes.Default.ToString()))
				{
					bIsEdit = true;
				}
				if (InputType.Equals(InputEditTypes.InputWithLimits.ToString()) || InputType.Contains(VISUDIALOGWITHLIMITS))
				{
					if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 7, 0))
					{
						InputType = VISUDIALOGWITHLIMITS;
					}
					else
					{
						bIsEdit = true;
					}
				}
			}
			
			//set edit to true if it is generic dialog that is marked as edit
			if(!editBoxInput.SetDialog(!bIsEdit, ctx))
			{
				//if error occured OR if input dialog is done in visu
				return;
			}
			
			short inputFlags = editBoxInput.__getInputFlags(ctx);

			// For example, format "%04X" is trimmed to "04X": the 'X' selects hexadecimal,
			// iValueFormat becomes 1 and the InitialInputAsHex flag is added when the lookup finds
			// it. A format that is only "%" turns formatting off.
			if (CompilerVersions.GE_V35_8 && (_stFormat != null) && (_stFormat != String.Empty))
			{
				short iFormatFlag = 0;
				stValueFormat = _stFormat.Trim();
				
				//SPS will crash if it tries to parse a string containing '%' as %d, x.. are used instead
				if(stValueFormat.StartsWith("%"))
				{
					stValueFormat = stValueFormat.TrimStart(new char[]{'%'});
				}       

				if (stValueFormat != String.Empty)
				{                                            
					bFormatValue = true; 
					if (stValueFormat.Contains("x") || stValueFormat.Contains("X"))
					{
						iValueFormat = 1;
						object enumValue = arguments.EnumValueLookup.GetEnumValue("Visu_InputFlags", "InitialInputAsHex");
						if (enumValue != null) { iFormatFlag = (short)enumValue; }
					}					   
					else
					{
						object enumValue = arguments.EnumValueLookup.GetEnumValue("Visu_InputFlags", "InitialInputAsDec");
						if (enumValue != null) { iFormatFlag = (short)enumValue; }
					}		   
					                  
					inputFlags |= iFormatFlag;
				}
			} 
			
			int iVariables = 0;
		
			string stVariable;
			if (!bFormatValue)
			{
				stVariable = variables[iVariables].OnlineVarRef.Value.ToString();
			}
			else
			{
				// With formatting, FormatObject renders the value, for example a short 255 with
				// "04X" becomes "00FF".
				stVariable = FormatObject(variables[iVariables].OnlineVarRef.Value, stValueFormat);
			}
			iVariables++;             
			
			IVisualElementIEC visualElementIEC = arguments.VisualElementIEC;
			string stVariableToModify = GetVariableToModify(arguments.VisualElem);
			if (variablePreprocessor != null)
			{
				stVariableToModify = variablePreprocessor.PreprocessVariableExpression(stVariableToModify);
			}
			string stMin = null;
			string stMax = null;
			string stMinValue = null;
			string stMaxValue = null;
			
			if (!String.IsNullOrEmpty(_stMin))
			{
				
				// Limits are rendered with invariant culture, so a decimal point stays '.',
				// whatever the culture of the current thread.
				stMinValue = String.Format(System.Globalization.CultureInfo.InvariantCulture.NumberFormat, 
					"{0}", variables[iVariables].OnlineVarRef.Value);
				stMin = stMinValue;
				
				if (bFormatValue)
				{
					stMin = this.FormatObject(variables[iVariables].OnlineVarRef.Value, stValueFormat);
					if (InputType != null)
					{
						if (!InputType.Equals("VisuDialogs.NumpadExtended"))
						{  
							// Hex formatted limits get an IEC "16#" prefix, for example "00FF"
							// becomes "16#00FF", except for the NumpadExtended dialog.
							if (stValueFormat.Contains("x") || stValueFormat.Contains("X"))
							{
								stMin = "16#" + stMin;
							}
						}
					}
				}
				iVariables++;
			}

			if (!String.IsNullOrEmpty(_stMax))
			{
				
				stMaxValue = String.Format(System.Globalization.CultureInfo.InvariantCulture.NumberFormat, 
					"{0}", variables[iVariables].OnlineVarRef.Value);
				stMax = stMaxValue;

				if (bFormatValue)
				{
					stMax = this.FormatObject(variables[iVariables].OnlineVarRef.Value, stValueFormat); 
					if (InputType != null)
					{
						if (!InputType.Equals("VisuDialogs.NumpadExtended"))
						{  
							if (stValueFormat.Contains("x") || stValueFormat.Contains("X"))
							{
								stMax = "16#" + stMax;
							}
						}
					}
				}
				iVariables++;
			}
			
			// get optional conversion, which was used when creating the code
			bool bConversion = false;
			string stConversion = null;
			// A conversion is recognized by the required type of the next variable, so it is
			// consumed only if GetVariables added one.
			if (variables.Length >= iVariables+1 && variables[iVariables].RequiredType == InputVariableType.ConversionType)
			{
				bConversion = true;
				stConversion = variables[iVariables].Name;
				++iVariables;
			}
			if (!bConversion)
			{
				// Binds the input variable and the limits by expression.
				editBoxInput.SetVariables(visualElementIEC, stVariableToModify, stMin, stMax, ctx);
			}
			else if (editBoxInput is IVisu_EditboxInput2)
			{
				//but with the conversion we have the value and do not have to use GetOrReadVariableValue afterwards
				IVisuOnlineVariable extVar = (editBoxInput as IVisu_EditboxInput2).SetVariables2(
					visualElementIEC, stVariableToModify, stMin, stMax, stConversion, ctx);
				// With a conversion, the converted value returned by SetVariables2 replaces the
				// text shown in the dialog.
				if (extVar != null)
				{
					object value = extVar.GetValue(ctx);
					if (value != null)
					{
						//formatting was already done by SetVariables2
						stVariable = value.ToString();
					}
				}
			}
			else
			{
				//if no pointer was returned we use the old function without conversion
				editBoxInput.SetVariables(visualElementIEC, stVariableToModify, stMin, stMax, ctx);
			}

			editBoxInput.SetCallingElement(visualElementIEC, ctx);

			// The password bit is set or cleared explicitly, so a flag left in client data by an
			// earlier input does not carry over.
			short passwordFlag =  (short)arguments.EnumValueLookup.GetEnumValue("Visu_InputFlags", "Password");
			
			if (_bPasswordInput)
			{
				inputFlags |= passwordFlag;
			}
			else
			{
				inputFlags &= (short)(~ passwordFlag);
			}
			
			editBoxInput.__setInputFlags(inputFlags, ctx);

			// Only dialogs are opened here. An edit box has all it needs once the flags are set.
			if (!bIsEdit)
			{
				IInputVariable iiPosX = null;
				IInputVariable iiPosY = null;
				
				// Finds the position variables by Tag. If X and Y share the same expression text,
				// the same variable is picked for both.
				if (variables != null && variables.Length > 0)
				{
					for (int i = 0; i < variables.Length; ++i)
					{
						if (!string.IsNullOrEmpty(_stPositionX) && variables[i].Tag is string &&
							((string)variables[i].Tag == _stPositionX))
						{
							iiPosX = variables[i];
						}
						if (!string.IsNullOrEmpty(_stPositionY) && variables[i].Tag is string &&
							((string)variables[i].Tag == _stPositionY))
						{
							iiPosY = variables[i];
						}
					}
				}

				IDialogManagerBase dialogManager =
					arguments.GeneratedVisualizationInstance.VisuManager.GetDialogManagerBase(ctx);

				IVisualisationDialogIEC dialog = dialogManager.GetDialog(InputType, ctx);

				// A dialog that cannot be found aborts the action with an exception naming the
				// configured input type.
				if (dialog == null)
				{
					throw new IntegratedVisuInputActionException(
						String.Format(Strings.DialogToOpenNotFound_Error, _stInputType));
				}

				IDialogInterface clientInterface =
					dialogManager.GetClientInterface(dialog, arguments.ClientData, ctx);

				if (clientInterface != null)
				{
					int projectHandle = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle;

					// Collects the parameter names the dialog accepts. If they cannot be
					// determined, only stTitle, stVariableValue and stOutputValue are assumed, so
					// the wst* variants are skipped.
					IVisualInterfaceVariable[] varParams =
						InputUtilities.GetNumpadKeypadParameters(InputType, projectHandle,
						                                         arguments.OnlineApplication);

					CaseInsensitiveHashtable effectiveNumpadParameters = new CaseInsensitiveHashtable();

					if (varParams == null)
					{
						effectiveNumpadParameters.Add("stTitle", null);
						effectiveNumpadParameters.Add("stVariableValue", null);
						effectiveNumpadParameters.Add("stOutputValue", null);
					}
					else
					{
						for (int i = 0; i < varParams.Length; ++i)
						{
							effectiveNumpadParameters.Add(varParams[i].Name, null);
						}
					}

					// bInit, stMin, stMax and flags are set unconditionally. The other fields go
					// through SetValueIfExists and are written only when the dialog has them.
					clientInterface.SetValue("bInit", true);

					// is a dialog title available
					string stDialogTitle = string.Empty;
					if (!string.IsNullOrEmpty(_stDialogTitle))
					{
						// The title value is the next variable after the limits and the
						// conversion, matching the position GetVariables gave it.
						stDialogTitle = variables[iVariables].OnlineVarRef.Value.ToString();
						iVariables++;
					}

					SetValueIfExists(clientInterface, "stTitle", stDialogTitle,
						effectiveNumpadParameters);
					
					SetValueIfExists(clientInterface, "wstTitle", stDialogTitle,
						effectiveNumpadParameters);

					if (stMin == null)
					{
						stMin = string.Empty;
					}
					if (stMax == null)
					{
						stMax = string.Empty;
					}

					clientInterface.SetValue("stMin", stMin);
					clientInterface.SetValue("stMax", stMax);

					SetValueIfExists(clientInterface, "stVariableValue", stVariable,
						effectiveNumpadParameters);

					SetValueIfExists(clientInterface, "wstVariableValue", stVariable,
						effectiveNumpadParameters);

					string stOutputValue = stVariable;
					if (_bPasswordInput)
					{                       
						// For example, the value "abc" is shown as "***". The real value still
						// goes to stVariableValue.
						char[] tempchar = new char[stVariable.Length];
						for (int i = 0; i < stVariable.Length; ++i)
						{
							tempchar[i] = '*';
						}
						stOutputValue = new string(tempchar);
					}

					SetValueIfExists(clientInterface, "stOutputValue", stOutputValue,
						effectiveNumpadParameters);
					
					SetValueIfExists(clientInterface, "wstOutputValue", stOutputValue,
						effectiveNumpadParameters);

					clientInterface.SetValue("flags", inputFlags);


					if (CompilerVersions.GE_V35_8)
					{
					   //iFormatValue only Numpad
						if (_stInputType.Equals("VisuDialogs.NumpadExtended"))
						{
							clientInterface.SetValue("iFormatValue", iValueFormat);						   
						}
					}

					//Select complete editbox input text
					int iSelectionStart = 0;
					int iSelectionEnd = 0;
					int iCaretPosition = 0;
					// Selects the whole value text. For "42" the start is 1, and both the end and
					// the caret are 3.
					iSelectionStart = 1;
					iSelectionEnd = stVariable.Length + 1;
					iCaretPosition = stVariable.Length + 1;
					SetValueIfExists(clientInterface, "iSelectionStart", (short)iSelectionStart,effectiveNumpadParameters);                    
					SetValueIfExists(clientInterface, "iSelectionEnd", (short)iSelectionEnd,effectiveNumpadParameters);                        
					SetValueIfExists(clientInterface, "iCaretPosition", (short)iCaretPosition,effectiveNumpadParameters);   

					dialog.SetDialogInterface(clientInterface, ctx);
				}
				// Without calling element support, the dialog is opened without flags or position
				// and the method returns.
				IDialogManagerSupportsCallingElement mgrWithCalling = dialogManager as IDialogManagerSupportsCallingElement;
				// no 3.4 lib version installed on device
				if (mgrWithCalling == null)
				{
					dialogManager.OpenDialog(
						dialog, arguments.ClientData,
						true, null, ctx);
					return;
				}

				// The nested-dialog flag is used only when the stored type is exactly
				// "InputWithLimits"; any other type gets None.
				object none = arguments.EnumValueLookup.GetEnumValue("Visu_InputFlags", "None");
				if (_stInputType.Equals("InputWithLimits"))
				{
					none = arguments.EnumValueLookup.GetEnumValue("Visu_InputFlags", "NestedInputDialog");
				}
				long loflags = Convert.ToInt64(none);

				IVisuStructSimpleRectangle posRect = null;
				// A rectangle is built only for SpecificPosition with both coordinates configured
				// and both tagged variables found. Otherwise posRect stays null.
				if (_eDialogPosition == DialogPositionSetting.SpecificPosition &&
					!string.IsNullOrEmpty(_stPositionX) && !string.IsNullOrEmpty(_stPositionY) &&
					(iiPosX != null) && (iiPosY != null))
				{
					//do we have to use the getvalue from the onlinevarref or the onlineexpr value?
					TypeSafeInteger tsiX = null;
					if (iiPosX.OnlineVarRef != null)
						tsiX = new TypeSafeInteger(iiPosX.OnlineVarRef.Value);
					else if (iiPosX.OnlineExpression != null)
						tsiX = new TypeSafeInteger(iiPosX.OnlineExpression.Value);

					TypeSafeInteger tsiY = null;
					if (iiPosY.OnlineVarRef != null)
						tsiY = new TypeSafeInteger(iiPosY.OnlineVarRef.Value);
					else if (iiPosY.OnlineExpression != null)
						tsiY = new TypeSafeInteger(iiPosY.OnlineExpression.Value);

					IVisuStructPoint point = arguments.ObjectFactory.CreateIVisuStructPoint((short)tsiX.AsInt, (short)tsiY.AsInt, ctx);

					IVisuStructPoint size = // size will be replaced by default size of dialog
						arguments.ObjectFactory.CreateIVisuStructPoint((short)10, (short)10, ctx);
					posRect = arguments.ObjectFactory.CreateIVisuStructSimpleRectangle(point, size, ctx);
				}

				mgrWithCalling.OpenDialog4(
					dialog, arguments.ClientData, true, 
					posRect, 
					null,
					loflags, visualElementIEC, ctx);
			}
		}

		#endregion

		#region IInputActionReferencesLibraries Members

		/// <summary>
		/// Fills the editor control from the fields and sets up intellisense for the given project
		/// and visualization. TextOutputVariable shows the element's resolved variable, while
		/// Variable keeps the explicit one.
		/// </summary>
		public void Load(System.Windows.Forms.Control control, int nProjectHandle, Guid gdVisualObject, IVisualElem elem)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (!(control is InputBoxInputControl))
			{
				throw new ArgumentException("control");
			}

			InputBoxInputControl frm = (InputBoxInputControl) control;

			frm.InitializeIntellisense(nProjectHandle, gdVisualObject);

			frm.TextOutputVariable = FindTextOutputVariable(elem);
			frm.Variable = _stVariable;
			frm.InputType = _stInputType;
			frm.Min = _stMin;
			frm.Max = _stMax;
			frm.DialogTitle = _stDialogTitle;
			frm.PasswordInput = _bPasswordInput;
			frm.UseTextOutputVariable = _bUseTextOutputVariable;
			frm.Conversion = _stConversion;
			frm.Format = _stFormat;
			frm.DialogPosition = _eDialogPosition;
			frm.DialogPosX = _stPositionX;
			frm.DialogPosY = _stPositionY;
		}

		/// <summary>
		/// Generated code refers to the element instance, so an instance is always required.
		/// </summary>
		public bool RequiresElementInstance
		{
			get
			{
				return true;
			}
		}

		public string LocalizedName
		{
			get 
			{
				return Strings.InputBoxInput_Name;
			}
		}

		public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
		{
			ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
			Debug.Assert(idents != null);

			IMetaObjectStub metaObjectStub = null;

			// An unknown handle or object falls back to a search in every project. If the object
			// is still not found, a single POINTER TO BYTE is declared, together with any GE_V35_5
			// temporaries.
			if (nProjectHandle >= 0 && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdOwningObject))
				metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdOwningObject);
			else
				metaObjectStub = Utilities.FindMetaObjectStubInAllProjects(gdOwningObject);

			List<IVariableToDeclare> retList = new List<IVariableToDeclare>();
			if (metaObjectStub != null && _stInputType != null)
			{
				if (!_stInputType.Equals(InputEditTypes.Edit.ToString()))
				{
					// Only the exact InputWithLimits name is mapped here. Other types are used as
					// dialog names to build the struct type name.
					string InputType = _stInputType;
					if (InputType.Equals(InputEditTypes.InputWithLimits.ToString()))
					{
						InputType = VISUDIALOGWITHLIMITS;
					}

					if (IsDefault())
					{
						if (CompilerVersions.GE_V35_4) // Default profile with types was first available to 3.5.4.0 profile
						{
							//New default since 3.5.4 
							retList.AddRange(new IVariableToDeclare[]
							   {
							       new InputVariableToDeclare(String.Format(
							                                      "POINTER TO {0}",
							                                      metaObjectStub.Name + Constants.VISU_FB_EXTENSION)),
							       new InputVariableToDeclare(
							       "POINTER TO VisuElems.Visu_StructInputDialog"),
							       new InputVariableToDeclare(idents.IDialogManager),
							       new InputVariableToDeclare(idents.IVisualisationDialog)
							   });
						} 
						else
						{
							// Default has no declarations before 3.5.4, matching the false result
							// of CheckforCorrectNumberofDeclaredVars.
							return null;                            
						}
					} else
					{    
						retList.AddRange(new IVariableToDeclare[]
							{
								new InputVariableToDeclare(String.Format(
									"POINTER TO {0}", metaObjectStub.Name + Constants.VISU_FB_EXTENSION)),
								new InputVariableToDeclare(String.Format(
									"POINTER TO {0}", InputType + Constants.DIALOG_STRUCT_EXTENSION)),
								new InputVariableToDeclare(idents.IDialogManager),
								new InputVariableToDeclare(idents.IVisualisationDialog)
							});
					}
				} else
				{				
					retList.Add(new InputVariableToDeclare(String.Format(
						"POINTER TO {0}", metaObjectStub.Name + Constants.VISU_FB_EXTENSION)));
				}
			}
			else
			{
				retList.Add(new InputVariableToDeclare(String.Format(
						"POINTER TO {0}", (metaObjectStub != null) 
						? (metaObjectStub.Name + Constants.VISU_FB_EXTENSION) 
						: "BYTE")));
			}

			if (CompilerVersions.GE_V35_5)
			{
				// add 4 additional variables for input value type 3.2 and 3.3 dll support
				retList.Add(new InputVariableToDeclare("BOOL"));
				retList.Add(new InputVariableToDeclare("POINTER TO BYTE"));
				retList.Add(new InputVariableToDeclare("INT"));
				retList.Add(new InputVariableToDeclare("INT"));
			}

		   if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0))
			{ 
				if (IsDefault() || !IsEdit())
				{
                    retList.Add(new InputVariableToDeclare("VisuElems.VisuStructPoint"));
                    retList.Add(new InputVariableToDeclare("BOOL")); 
				}
			}
			return retList.ToArray();
		}


		public IVariableToDeclare[] GetFbVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
		{
			bool bUseProperty = OptionHelper.GeneralPropertySupport;
			bUseProperty =
				CompilerVersions.GE_V34_4 &&  APEnvironment.VisualProfileMgr.ActiveProfile != null &&
				APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3 &&
				((IVisualizationProfile3)APEnvironment.VisualProfileMgr.ActiveProfile).ProfileInfo2.LanguageModelVersionInfo.GE(2, 0) &&
				bUseProperty;

			if (CompilerVersions.GE_V34_4 && bUseProperty)
			{
				if (CompilerVersions.GE_V35_9_30 && !TextOutputVariableConfigured(optionalElem))
				{
					return null;
				}
				return new IVariableToDeclare[]
                                {
                                    new InputVariableToDeclare("__LAZY")
                                };
			}
			return null;
		}
		/// <summary>
		/// Same result as IsDefault.
		/// </summary>
		public bool ActionTypeIsDefault
		{
			get
			{
				if (IsDefault()) {return true;} 
				return false;
			}
		}

		/// <summary>
		/// Writes the web visualization configuration: input type, password flag and the normalized
		/// variable, then title, min and max as RPN elements typed when the generator can determine
		/// a type. Returns the variable expression so the caller can register it.
		/// </summary>
		public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
		{
			string normalizedVarExpression = GetVariableToModify(visualElem);
			IWebVisualizationXmlGenerator2 newXmlGenerator = xmlGenerator as IWebVisualizationXmlGenerator2;
			if (newXmlGenerator != null)
			{
				normalizedVarExpression = newXmlGenerator.AddNormalizedComplexVariable(normalizedVarExpression);
			}

			xmlwriter.WriteElementString("InputType", _stInputType);
			xmlwriter.WriteElementString("PasswordInput", XmlConvert.ToString(_bPasswordInput));
			xmlwriter.WriteElementString("Variable", normalizedVarExpression);


			ICompiledType minResultType = null;
			ICompiledType maxResultType = null;
			if (newXmlGenerator != null)
			{
				if (!String.IsNullOrEmpty(_stMin))
				{
					minResultType = newXmlGenerator.DetermineResultType(_stMin);
				}

				if (!String.IsNullOrEmpty(_stMax))
				{
					maxResultType = newXmlGenerator.DetermineResultType(_stMax);
				}
			}
                                    
			AppendRpn(xmlGenerator, xmlwriter, "DialogTitle", _stDialogTitle, null);
			AppendRpn(xmlGenerator, xmlwriter, "Min", _stMin, minResultType);
			AppendRpn(xmlGenerator, xmlwriter, "Max", _stMax, maxResultType);

			return new string[] { normalizedVarExpression };
		}

		


		/// <summary>
		/// Writing a parameter the dialog lacks is avoided by checking the collected name table
		/// first.
		/// </summary>
		private void SetValueIfExists(IDialogInterface dialogInterface, string stParameter, object value, CaseInsensitiveHashtable htEffectiveParameters)
		{
			if (htEffectiveParameters.ContainsKey(stParameter)) 
			{
				dialogInterface.SetValue(stParameter, value);
			}
		}

		/// <summary>
		/// Empty expressions produce no element at all. Otherwise the RPN snippets are written
		/// inside one element named by stTag.
		/// </summary>
		private void AppendRpn(IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter, string stTag, string stExpression,
								ICompiledType resultType)
		{
			if (!String.IsNullOrEmpty(stExpression))
			{
				xmlwriter.WriteStartElement(stTag);									
				if (resultType != null)
				{
					xmlwriter.WriteAttributeString("Type", resultType.ToString());
				}
				IList<IXmlSnippet> snippets = xmlGenerator.GetRPN(stExpression);
				foreach (IXmlSnippet snippet in snippets)
				{
					snippet.AppendXmlSnippet(xmlwriter);
				}					
				xmlwriter.WriteEndElement();		
			}
		}

		#endregion

		#region IInputActionHasSTCodeSnippet Members

		/// <summary>
		/// Each non-empty expression is returned with its ConfigurationEntry value as tag, which
		/// SetSnippetValue receives back. The format is not included.
		/// </summary>
		public IEnumerable<IInputCodeSnippet> STSnippets
		{
			get
			{
				List<IInputCodeSnippet> codeSnippets = new List<IInputCodeSnippet>();
				if (!String.IsNullOrEmpty(_stVariable))
				{
					codeSnippets.Add(new InputCodeSnippet(_stVariable, (byte)ConfigurationEntry.Variable, false));
				}
				
				if (!String.IsNullOrEmpty(_stDialogTitle))
				{
					codeSnippets.Add(new InputCodeSnippet(_stDialogTitle,(byte)ConfigurationEntry.DialogTitle, false));
				}

				if (!String.IsNullOrEmpty(_stMin))
				{
					codeSnippets.Add(new InputCodeSnippet(_stMin, (byte)ConfigurationEntry.Minimum, false));
				}

				if (!String.IsNullOrEmpty(_stMax))
				{
					codeSnippets.Add(new InputCodeSnippet(_stMax, (byte)ConfigurationEntry.Maximum, false));
				}
				if (!String.IsNullOrEmpty(_stConversion))
				{
					codeSnippets.Add(new InputCodeSnippet(_stConversion, (byte)ConfigurationEntry.UnitConversion, false));
				}

				if (!String.IsNullOrEmpty(_stPositionX))
				{
					codeSnippets.Add(new InputCodeSnippet(_stPositionX, (byte)ConfigurationEntry.DialogXPos, false));
				}

				if (!String.IsNullOrEmpty(_stPositionY))
				{
					codeSnippets.Add(new InputCodeSnippet(_stPositionY, (byte)ConfigurationEntry.DialogYPos, false));
				}
				return codeSnippets;
			}
		}

		/// <summary>
		/// Only the variable, title and limits can be written back; tags for conversion or position
		/// return false and leave the fields unchanged. A null snippet throws.
		/// </summary>
		public bool SetSnippetValue(string stSnippet, byte btTag)
		{
			if (stSnippet == null)
			{
				throw new ArgumentNullException("stSnippet");
			}

			ConfigurationEntry ce = (ConfigurationEntry)btTag;
			switch (ce)
			{
				case ConfigurationEntry.Variable:
					this._stVariable = stSnippet;
					return true;
				case ConfigurationEntry.DialogTitle:
					this._stDialogTitle = stSnippet;
					return true;
				case ConfigurationEntry.Minimum:
					this._stMin = stSnippet;
					return true;
				case ConfigurationEntry.Maximum:
					this._stMax = stSnippet;
					return true;
			}
			return false;
		}
		#endregion

		#region IInputActionSupportsRefactoring Members

		/// <summary>
		/// The low six bits of the node position select the field to rename. An empty explicit
		/// variable is skipped. bRet reports whether Utilities.Replace changed anything.
		/// </summary>
		public bool Rename(IRefactoringRenameOperation renameOperation, _3S.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
		{
			bool bRet = false;
			ConfigurationEntry ce = (ConfigurationEntry)(node.Position & 63L);
			switch (ce)
			{
				case ConfigurationEntry.Variable:
					if (!String.IsNullOrEmpty(_stVariable))
					{
						_stVariable = Utilities.Replace(_stVariable, renameOperation, node, out bRet);
					}
					break;
				case ConfigurationEntry.Minimum:
					_stMin = Utilities.Replace(_stMin, renameOperation, node, out bRet);
					break;
				case ConfigurationEntry.Maximum:
					_stMax = Utilities.Replace(_stMax, renameOperation, node, out bRet);
					break;
				case ConfigurationEntry.DialogTitle:
					_stDialogTitle = Utilities.Replace(_stDialogTitle, renameOperation, node, out bRet);
					break;
				case ConfigurationEntry.UnitConversion:
					_stConversion = Utilities.Replace(_stConversion, renameOperation, node, out bRet);
					break;
				case ConfigurationEntry.DialogXPos:
					_stPositionX = Utilities.Replace(_stPositionX, renameOperation, node, out bRet);
					break;
				case ConfigurationEntry.DialogYPos:
					_stPositionY = Utilities.Replace(_stPositionY, renameOperation, node, out bRet);
					break;
				default:
					// should never happen
					break;
			}
			return bRet;
		}

		#endregion

		#region IInputActionSupportsGenericRefactoring Members

		/// <summary>
		/// For the variable, only a remove operation is handled, and it clears the field. The other
		/// fields are passed by reference to the helper's standard text snippet operation when they
		/// are non-empty.
		/// </summary>
		public bool Refactor(_3S.ElreVia.Refactoring.IRefactoringHelper3 refactoringHelper3, _3S.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent, _3S.ElreVia.Refactoring.ICrossRefCollection crossReferences, Guid objectGuid, _3S.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
		{
			bool bRet = false;
			ConfigurationEntry ce = (ConfigurationEntry)(node.Position & 63L);
			
			switch (ce)
			{
				case ConfigurationEntry.Variable:
					if (!String.IsNullOrEmpty(_stVariable))
					{
						if (crossReferences[node] is IRefactoringRemoveVariableOperation)
						{
							_stVariable = String.Empty;
							bRet = true;
						}							
					}
					break;
				case ConfigurationEntry.Minimum:
					if (!String.IsNullOrEmpty(_stMin))
					{
						bRet = refactoringHelper3.PerformStandardOperationForTextSnippet(
							refactoringEvent, crossReferences, objectGuid, node.Position, ref _stMin);
					}
					break;
				case ConfigurationEntry.Maximum:
					if (!String.IsNullOrEmpty(_stMax))
					{
						bRet = refactoringHelper3.PerformStandardOperationForTextSnippet(
							refactoringEvent, crossReferences, objectGuid, node.Position, ref _stMax);
					}
					break;
				case ConfigurationEntry.DialogTitle:
					if (!String.IsNullOrEmpty(_stDialogTitle))
					{
						bRet = refactoringHelper3.PerformStandardOperationForTextSnippet(
							refactoringEvent, crossReferences, objectGuid, node.Position, ref _stDialogTitle);
					}
					break;
				case ConfigurationEntry.UnitConversion:
					if (!String.IsNullOrEmpty(_stConversion))
					{
						bRet = refactoringHelper3.PerformStandardOperationForTextSnippet(
							refactoringEvent, crossReferences, objectGuid, node.Position, ref _stConversion);
					}
					break;
				case ConfigurationEntry.DialogXPos:
					if (!String.IsNullOrEmpty(_stPositionX))
					{
						bRet = refactoringHelper3.PerformStandardOperationForTextSnippet(
							refactoringEvent, crossReferences, objectGuid, node.Position, ref _stPositionX);
					}
					break;
				case ConfigurationEntry.DialogYPos:
					if (!String.IsNullOrEmpty(_stPositionY))
					{
						bRet = refactoringHelper3.PerformStandardOperationForTextSnippet(
							refactoringEvent, crossReferences, objectGuid, node.Position, ref _stPositionY);
					}
					break;
				default:
					// should never happen
					break;
			}
			return bRet;
		}

		#endregion
											   
		#region IInputActionSupportsConsistencyCheck Members

		/// <summary>
		/// Warns when the same input event holds another InputBoxInputAction at a different index.
		/// For example, actions [InputBox, other, InputBox] checked at index 0 count 1 and give a
		/// warning at lPosition. Null is returned when there is no other.
		/// </summary>
		public IInputActionConsistencyCheckResult CheckConsistency(
			IInputEvent inputEvent, int iActionNr, long lPosition,
			bool bIntegratedVisualization)
		{

			//Another "InputBoxInput" is added to check inconsistency. Edit or everything else does not matter

			//Inputbox Action cannot occur twice in an Input action at all
			int ibExists = 0;

			IInputAction[] actions = inputEvent.Actions;
			if (actions != null)
			{
				for (int i = 0; i < actions.Length; i++)
				{
					// do not take current check
					if (iActionNr != i)
					{
						InputBoxInputAction ibAction = actions[i] as InputBoxInputAction;
						if (ibAction != null)
						{
							++ibExists;
						}
					}
				}
			}

			if (ibExists == 0)
			{
				return null;
			}
			//clicked position will be the "InputBoxType" of Actionlabel
			return new InputActionConsistencyCheckResult(
				Strings.InputBoxInputInconsistent_Warning, Severity.Warning, lPosition,
				iActionNr, true);
		}

		#endregion

		#region IInputActionSupportsGetContentString Members

		/// <summary>
		/// Returns the text of the field selected by the position id. A non-zero nLength cuts out
		/// nLength characters from the offset, while zero returns the whole field.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			long id;
			short nPositionOffset;
			PositionHelper.SplitPosition(nPosition, out id, out nPositionOffset);
			ConfigurationEntry configEntry = (ConfigurationEntry)(id & 63L);
			string stRet = string.Empty;
			switch (configEntry)
			{
				case ConfigurationEntry.Variable:
					stRet = _stVariable;
					break;
				case ConfigurationEntry.Minimum:
					stRet = _stMin;
					break;
				case ConfigurationEntry.Maximum:
					stRet = _stMax;
					break;
				case ConfigurationEntry.DialogTitle:
					stRet = _stDialogTitle;
					break;
				case ConfigurationEntry.UnitConversion:
					stRet = _stConversion;
					break;
				case ConfigurationEntry.DialogXPos:
					stRet = _stPositionX;
					break;
				case ConfigurationEntry.DialogYPos:
					stRet = _stPositionY;
					break;
				default:
					// should never happen
					break;
			}
			if (nLength != 0)
			{
				stRet = stRet.Substring((int)nPositionOffset, nLength);
			}
			return stRet;
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Values also serve as offsets added to a base source position, and they must stay below
		/// 64 because every decoder masks ids with 63.
		/// </summary>
		private enum ConfigurationEntry : long
		{
			Variable = 0,
			Minimum = 1,
			Maximum = 2,
			DialogTitle = 3,
			UnitConversion = 4,
			DialogXPos = 5,
			DialogYPos = 6
		}

		/// <summary>
		/// Selects the handler call form and its mode argument: Dialog 1, Textbox 2, Default 3.
		/// </summary>
		private enum EInputType
		{
			Undefined,
			Dialog,
			Textbox,
			Default
		}

		#endregion

		/// <summary>
		/// Turns a printf-like format into a .NET numeric format. For example, ".2f" becomes "F2",
		/// and a double 3.14159 renders as "3.14". Only short, ulong and double are reformatted,
		/// and any conversion exception leaves the plain ToString text.
		/// </summary>
		private string FormatObject(object Value, string stFormat)
		{

			// Initialize the variable to store the converted value
			string out_value = Value.ToString();

			//If we have .#f remove '.' and '#'
			if (stFormat.Contains("f"))
			{
				string temp = stFormat;
				stFormat = "F";
				// Remove Everyting before '(including)'
				if (temp.Contains("."))
				{
					temp = temp.Remove(0, temp.IndexOf('.') + 1);
					temp = temp.Trim(new char[] { 'f' });
					stFormat += temp;
				}
			}


			//Let's check the data types, the user want to display
			try
			{
				if (Value is short)
				{
					short var = (short)Value;
					
					// To take account of negatives numbers with hex or dec display, force to 32 bits which seems to be the sps behavior
					if (stFormat.Contains("x") || stFormat.Contains("X") || stFormat.Contains("D"))
					{
						// Hex and decimal formats convert to a 32-bit int first, so a short -1
						// with "X" gives "FFFFFFFF".
						int conv = Convert.ToInt32(var);
						out_value = conv.ToString(stFormat, System.Globalization.CultureInfo.InvariantCulture);
					} else
					{
						out_value = var.ToString(stFormat, System.Globalization.CultureInfo.InvariantCulture);
					}
				}
				else if (Value is ulong)
				{
					ulong var = (ulong)Value;

					// To take account of negatives numbers with hex or dec display, force to 32 bits which seems to be the sps behavior
					if (stFormat.Contains("x") || stFormat.Contains("X") || stFormat.Contains("D"))
					{
						int conv = Convert.ToInt32(var);
						out_value = conv.ToString(stFormat, System.Globalization.CultureInfo.InvariantCulture);
					} else
					{
						out_value = var.ToString(stFormat, System.Globalization.CultureInfo.InvariantCulture);
					}
				}
				else if (Value is double)
				{
					double var = (double)Value;

					// Code generator like to make us suffer with LREAL values.
					if (stFormat.Contains("x") || stFormat.Contains("X") || stFormat.Contains("D"))
					{
						out_value = (Convert.ToInt32(var).ToString(stFormat, System.Globalization.CultureInfo.InvariantCulture));

					} else
					{
						out_value = var.ToString(stFormat, System.Globalization.CultureInfo.InvariantCulture);
					}
				}
			} catch
			{
			}

			return out_value;
		}

		/// <summary>
		/// Checks the declared variable count for each input type and version combination. Counts
		/// are only asserted in debug builds, and false is returned only for Default when none of
		/// the supported version branches applies.
		/// </summary>
		private bool CheckforCorrectNumberofDeclaredVars(IInputCodeGenerationData2 data2)
		{
			if (!IsDefault())
			{
				if (IsEdit())
				{
					Debug.Assert(
						(data2.DeclaredVariables.Length == 1) ||
						(data2.DeclaredVariables.Length == 4) ||
						(data2.DeclaredVariables.Length == 5) ||
						(data2.DeclaredVariables.Length == 8));
				} else //InputBoxWithLimits
				{
					if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0))
					{
						if (CompilerVersions.GE_V35_5)
						{
							Debug.Assert(data2.DeclaredVariables.Length == 10);
						} else
						{
							Debug.Assert(data2.DeclaredVariables.Length == 6);
						}
					} else
					{
						Debug.Assert(
							(data2.DeclaredVariables.Length == 1) ||
							(data2.DeclaredVariables.Length == 4) ||
							(data2.DeclaredVariables.Length == 5) ||
							(data2.DeclaredVariables.Length == 8));
					}

				}
			}
				//Default
			else
			{
				if ((Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 11, 0))
					&& (CompilerVersions.GE_V35_4))
				{
					if (CompilerVersions.GE_V35_5)
					{
						Debug.Assert(data2.DeclaredVariables.Length == 10);
					} else
					{
						Debug.Assert(data2.DeclaredVariables.Length == 6);
					}
				} else
				{
					if (CompilerVersions.GE_V35_5)
					{
						Debug.Assert(data2.DeclaredVariables.Length == 8);
					} else if (CompilerVersions.GE_V35_4)
					{
						Debug.Assert(data2.DeclaredVariables.Length == 4);
					} else
					{
						//error
						return false;
					}

				}
			}
			return true;
		}

		#region IInputActionElementSelectionChangedListener Members

		/// <summary>
		/// Refreshes the text output variable shown in the control for the newly selected element
		/// and updates its limit labels. A control of another type throws an InvalidCastException.
		/// </summary>
		public void ElementSelectionChanged(IVisualElem elem, System.Windows.Forms.Control inputActionControl)
		{
			InputBoxInputControl ibic = (InputBoxInputControl)inputActionControl;
			ibic.TextOutputVariable = FindTextOutputVariable(elem);
			ibic.UpdateLimitLabels();
		}

		#endregion
	}
}
