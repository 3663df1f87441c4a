namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete {
	using System.Collections.Generic;
	using System;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;
	using _3S.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualElem;
  using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.TextList;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.Core.LanguageModel;
	using _3S.ElreVia.VisualObject;
	using _3S.ElreVia.VisualObject.CodeGenerationTableDefinition;
  
  /// <summary>
  /// Special treatment for the table element. Evaluates the input configurations of all 
  /// columns and creates code for input handling for the specified cells or column.
  /// </summary>
  [TypeGuid("{DEA974F4-CEED-4772-96F3-926574740788}")]
  public class TableElementInitialization : AbstractComplexInitialization, IComplexElementInitializationProvider3, IComplexElementInitializationProvider2, IComplexElementInitializationProvider, IComplexElementVariableListProvider, IComplexInputsProvider {

    #region Variables

		/// <summary>Prefix of the cell array variable: mTempElemsSimple (mTempElemsSimple0, mTempElemsSimple1, mTempElemsSimple2, ...)</summary>
		private static readonly string SIMPLE_VAR_NAME_PREFIX = "mTempElemsSimple";
		/// <summary>Prefix of the text array variable: mTempVisuFbAnalyzeTextVars (mTempVisuFbAnalyzeTextVars0, mTempVisuFbAnalyzeTextVars1, mTempVisuFbAnalyzeTextVars2, ...)</summary>
    private static readonly string TEXTVAR_VAR_NAME_PREFIX = "mTempVisuFbAnalyzeTextVars";
		/// <summary>Prefix of the toggle array variable, e. g. mTempToggleInput (mTempToggleInput0, mTempToggleInput1, mTempToggleInput2, ...)</summary>
    private static readonly string TOGGLE_VAR_NAME_PREFIX = "mTempToggleInput";
		/// <summary>Prefix of the the tap array variable: mTempTapInput (mTempTapInput0, mTempTapInput1, mTempTapInput2, ...)</summary>
    private static readonly string TAP_VAR_NAME_PREFIX = "mTempTapInput";
		/// <summary>Prefix of the base property info array variable: mTempBasePropertyInfo (mTempBasePropertyInfo0, mTempBasePropertyInfo1, mTempBasePropertyInfo2, ...)</summary>
		private static readonly string BASE_PROPERTY_INFO_VAR_NAME_PREFIX = "mTempBasePropertyInfo";
		/// <summary>Format of the property info variables: m{0}PropertyInfo (maPropertyInfo0, mPropertyInfo0, maPropertyInfo1, ...)</summary>
		private static readonly string PROPERTY_INFO_VAR_NAME_PREFIX = "m{0}PropertyInfo";

		/// <summary>FB name</summary>
		private string _stFbName;

    /// <summary>visualization (VisuElems.Visualization ...)</summary>
    private IMetaObject _moVisu;

    /// <summary>Used error text list</summary>
    private List<string> _lstCompileErrors = new List<string>();

    /// <summary>count of columns</summary>
    private int _iCountColumns;

    /// <summary>count of visible rows</summary>
    private int _iCountVisibleRows;
    /// <summary>
    /// Row count as an expression string. It is used instead of _iCountVisibleRows when
    /// VisualizationProfileVersions.GE_V35_14 holds, so array bounds, nCells and row loops in the
    /// generated code follow an expression evaluated in the generated code rather than a fixed
    /// number.
    /// </summary>
    private string _visibleRowCountExpression;
		/// <summary>
		/// Upper limit of visible rows from the delegate, increased by one under GE_V35_10 in
		/// Initialize. Under GE_V35_14 it sizes the per-row arrays (ARRAY[0..max-1]) and the C#
		/// loops that expand ROWINDEX into concrete rows.
		/// </summary>
		private int _maxVisibleRowCount;

    /// <summary>
    /// Assignment statements produced in Init_ForUpdateMethod from the table's type node tree.
    /// GenerateUpdateStatementsDictionary and CreateUpdateStatements dequeue until Count is zero,
    /// so only the first of those calls on an instance sees any statements.
    /// </summary>
    private StatementQueue _updateStatementQueue;

    /// <summary>
    /// Filled in Initialize by the additional code generator. Its statements are not read in this
    /// class; only whether Count is above zero matters, which decides whether cell elements get the
    /// table's input handler in CreateInitializationStatements.
    /// </summary>
    private StatementQueue _inputStatementQueue;

    /// <summary>
    /// Shares the element's source position with the complex input visitors created in Initialize,
    /// so statements generated for table sub-elements carry the table's position.
    /// </summary>
    private PositionProvider _positionProvider;

    /// <summary>
    /// Text assignments collected from the sub-elements by FindDynamicInstancesVisitor; it supplies
    /// declarations to GenerateInitFbDeclaration and per-row format strings to
    /// CreateInitializationStatements.
    /// </summary>
    private TextAssignmentList _textAssignmentList;
    /// <summary>
    /// Input actions keyed by selected column index, filled by STInputsGenerator during Initialize;
    /// they drive the input CASE, the rectangle registration and the overlay mouse-down columns.
    /// </summary>
    private ColumnInputActions _columnInputActions;
    /// <summary>
    /// Toggle and tap complex inputs keyed by selected column index, each with its generated
    /// assignments and local variables; built once in Initialize.
    /// </summary>
    private ColumnComplexInputs _columnComplexInputs;
    /// <summary>
    /// Indexed by visible column position and set in CreateInitializationStatements when a column
    /// has a selected template. GenerateUpdateStatementsDictionary and IsToUseStatement read it to
    /// keep only template statements, so the initialization branch must be generated before the
    /// update branch.
    /// </summary>
    private bool[] _bArrTemplateUsed;

    /// <summary>
    /// Maps a selected column index to its visible position 0..n-1 and is filled only in
    /// GenerateInitFbDeclaration. The generators that read it with the indexer throw
    /// KeyNotFoundException for an unmapped column, so the declaration must be generated before the
    /// implementation.
    /// </summary>
    private Dictionary<int, int> _mapColIndex = new Dictionary<int, int>();

    /// <summary>Idnentifiers</summary>
    private ILibraryIdentifiers _identifiers;

    /// <summary>
    /// Name of the data variable passed in as initData, or a text list enumeration name; when set,
    /// the implementation emits the array type check and the __TYPEOF assignment for it.
    /// </summary>
    private string _stVariableName;
    /// <summary>
    /// Source of all table settings (columns, rows, row expressions, token replacement). It is
    /// created in Initialize, which is why every generator calls Initialize first.
    /// </summary>
    private ITableComplexElementDelegate5 _tableComplexElementDelegate;
    /// <summary>
    /// Last data array row, computed in GenerateInitFbDeclaration as FirstRowIndex + RowCount of
    /// column 0 − 1, e.g. 1 + 10 − 1 = 10; it bounds the per-row helper variable loops in the paths
    /// before GE_V35_14.
    /// </summary>
    private int _iLastArrayIndex;
    /// <summary>
    /// True when the element's type name is VisuFbComboBoxArray; this switches the table type in
    /// the method declaration and leaves out the row header and the upper bound statements.
    /// </summary>
    private bool _bComboTable;
    /// <summary>
    /// Selected column index → column data expression, for columns whose data is a computed
    /// expression. Each such column gets cellVar{col}_{row} helpers declared __LAZY and assigned in
    /// the update branch. Entries are added with Dictionary.Add, which rejects a key already
    /// present.
    /// </summary>
    private Dictionary<int, string> _htExpressionTextVariables = new Dictionary<int, string>();
    /// <summary>
    /// Visible columns that need overlay mouse-down rectangles, collected in
    /// GenerateInitFbDeclaration.
    /// </summary>
    private TableElementInitialization.MouseDownColumns _mouseDownColumns = new TableElementInitialization.MouseDownColumns();
    /// <summary>
    /// Extra method-local declarations (input handling arrays, or __LAZY genvInput entries on the
    /// oldest LAZY path). The array grows one element at a time and GetNumpadKeypadVariables emits
    /// it under GE_V35_4.
    /// </summary>
    private string[] _stArrayVarToUse;
    /// <summary>
    /// Set when any input handling array was declared; GetNumpadKeypadVariables then also declares
    /// tempFlag, which the rewritten dialog calls refer to.
    /// </summary>
    private bool _bAddVarsForDefault;
    /// <summary>
    /// First variable names whose type contains numpad_visu_struct / keypad_visu_struct;
    /// AdjustInputStatements renames them to dialogStruct1 or dialogStruct2.
    /// </summary>
    private string _stNumpadVar = string.Empty;
    private string _stKeypadVar = string.Empty;
    /// <summary>
    /// Set by GetNumpadKeypadVariables from which of Numpad and Keypad is found first.
    /// AdjustInputStatements uses it to choose which dialog variable becomes dialogStruct1, so the
    /// method declaration has to be generated before the implementation.
    /// </summary>
    private bool _bDialogStruct1IsNumpad;
    /// <summary>
    /// genvInput __LAZY declarations from the LAZY path under GE_V35_6 and later; emitted into the
    /// function block VAR section.
    /// </summary>
    private List<string> _lstLazyDeclarations;
    /// <summary>
    /// Declarations taken from the additional declarations with VAR_INPUT/END_VAR stripped, for the
    /// version ranges checked in TableInitialize_AdditionalDeclarations_GE_35_4; emitted in the
    /// function block VAR section for the same ranges.
    /// </summary>
    private List<string> _lstExplicitDeclarations;
    /// <summary>
    /// Created in GenerateInitFbDeclaration under GE_V35_7 and fed with each complex input's local
    /// variables; later queried whether a name is such a variable, so that the name can be
    /// rewritten per column and row.
    /// </summary>
    private ComplexInputLocalVarManager _complexInputLocalVarManager;
    /// <summary>
    /// Guards Initialize so the delegate, contexts and collections are built only once per
    /// instance.
    /// </summary>
    private bool _bInitialized;

    private Int16 _sDataArrayTypeNodeId = 0;

    /// <summary>
    /// That type node; ComboboxDataArrayNode hands it out only for combo tables.
    /// </summary>
    private ITypeNode _dataArrayNode;

    /// <summary>
    /// Code generation context limited to the table's own sub-elements; all visitors created in
    /// Initialize except the text assignment visitor use it.
    /// </summary>
    private CodeGenContext _cgConTableOnly;
    private ILanguageModelBuilder3 _lmBuilder3;
    /// <summary>
    /// Set when the update visitor reports variables with unit conversion. It adds the REAL
    /// conversion arrays to the VAR section and the temporary BOOL/INT variables to the method.
    /// </summary>
    private bool _bCreateVarsForUnitConversion;
    /// <summary>
    /// Set in CreateHandleInputStatements when generated input code mentions the Conversion
    /// extension type; read through HasInputActionWithUnitConversionVariable.
    /// </summary>
    private bool _bInputActionWithUnitConversion;
    /// <summary>
    /// Names of the update visitor's local variables that contain column_var; each is declared as a
    /// REAL array with one entry per visible row.
    /// </summary>
    private List<string> _lstUniqueVarsUnitconversion;

    #endregion

    #region Private methods

		/// <summary>
		/// Initialize
		/// </summary>
		private void Initialize() {
			// Every public generator calls this, and the flag turns later calls into no-ops, so
			// settings changed after the first call are not picked up. It needs _visuElem, _moVisu
			// and _lmBuilder3 to be set already.
			if (_bInitialized)
				return;
			
			_bInitialized = true;

      // The delegate is initialized with the element straight away because all counts and
      // expressions below are read from it.
      _tableComplexElementDelegate = APEnvironment.TryCreateTableComplexElementDelegate();
      _tableComplexElementDelegate.Initialize(_visuElem);

			_iCountColumns = _tableComplexElementDelegate.GetColumnCount();
			_iCountVisibleRows = _tableComplexElementDelegate.GetVisibleRowCount();
      _visibleRowCountExpression = _tableComplexElementDelegate.VisibleRowCountExpression;
			_maxVisibleRowCount = _tableComplexElementDelegate.MaxVisibleRowCount;
			// Under GE_V35_10 one row is added to both counts, e.g. 10 visible rows become 11,
			// which widens every per-row array and loop generated later.
			if (CompilerVersions.GE_V35_10) {
				_maxVisibleRowCount += 1;
				_iCountVisibleRows += 1;
      }
			_identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(_moVisu);

			UniqueIdentifierGenerator idGen = new UniqueIdentifierGenerator();
			ILocalCodegenTypesMap ct = LocalCodegenTypesMap.Singleton;
			LanguageModelHelper lmHelper = new LanguageModelHelper(_lmBuilder3
        , Guid.Empty, _moVisu.ObjectGuid, _moVisu.ProjectHandle);
			// This context carries the identifier generator, library identifiers and type map that
			// the second context further down also uses.
			_cgConTableOnly = new CodeGenContext((VisualObject) _moVisu.Object, null, idGen, _identifiers, ct, lmHelper);
			_cgConTableOnly.DescriptionTrees = new DescriptionTreeCache(_visuElem);

			// A data array node is taken only when exactly one node has the
			// ComplexElementInitProvider attribute; with none or several, _dataArrayNode stays
			// null and the id stays 0.
			ITypeNodeTree tableElemTypeNodes = _cgConTableOnly.DescriptionTrees.GetTypeNodeTree(_visuElem.Identification);
			ITypeNode[] arrDataArrayNodes = Utilities.FindTypeNodesByAttribute(tableElemTypeNodes, "ComplexElementInitProvider");
			if (arrDataArrayNodes != null && 1 == arrDataArrayNodes.Length) {
				_dataArrayNode = arrDataArrayNodes[0];
				_sDataArrayTypeNodeId = (short)_dataArrayNode.IdNumber;
			}
			// Runs before the sub-elements are attached to the context; it needs _cgConTableOnly,
			// _position and the row counts set above.
			Init_ForUpdateMethod(tableElemTypeNodes);
			// GetSubElements is invoked by reflection with public and non-public instance binding
			// on the declaring type only; the result is cast to IVisualElemList.
			IVisualElemList tableElements = (IVisualElemList) _visuElem.GetType().InvokeMember("GetSubElements", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, _visuElem, null);
			_cgConTableOnly.AllElementsFlat = new FlatVisualElementList(tableElements);

			// create list of AdditionalInputActions for visu elements of table column structure elements
			STInputsGenerator inputGenerator = new STInputsGenerator(_cgConTableOnly);
			// Optimization is turned off, and the generated code list serves only as an output
			// buffer; what is kept is _columnInputActions and the variable declarations returned
			// below.
			inputGenerator.SetOptimization(false);
			_columnInputActions = new ColumnInputActions();
			inputGenerator.SetColumnInputActions(_columnInputActions);

			List<string> lstGeneratedCode = new List<string>();
			inputGenerator.GenerateLanguageModel(lstGeneratedCode);
			VariableDeclarationTable_Textual varDecls = inputGenerator.GetVariablesToDeclare();

			// Runs before the additional declarations, so input handling arrays come before any
			// genvInput __LAZY entries that the oldest LAZY path appends to _stArrayVarToUse.
			TableInitialize_InputHandlingMethodVariables(varDecls);

			// implicit declarations, only for Elrevia GE_V35_4
			if (CompilerVersions.GE_V35_4) {
				TableInitialize_AdditionalDeclarations_GE_35_4(varDecls);
			} // end if  elrevia version  >= GE_V35_4


			_columnComplexInputs = new ColumnComplexInputs();
			string[] generatedStatements = null;

			// Each complex input of each sub-element has its description tree visited, and the
			// resulting assignments are stored as a ColumnComplexInput. The FbHelper is created
			// per sub-element, so all complex inputs of one sub-element share the helper whose
			// local variables are read after each visit.
			foreach (IVisualElem tableCellContentVisuElem in tableElements) {
				var fb = new FbHelper("Schlurpsknurps");
				foreach (IComplexInput complexInput in Utilities.GetInputConfiguration(tableCellContentVisuElem).ComplexInputs) {
					VarAssignGeneratorVisitor_Textual varAssignVisitor;
					// Under GE_V35_7 the visitor is built with the helper and the table-only
					// context; otherwise the shorter constructor is used, which does not receive
					// the helper.
					if ((CompilerVersions.GE_V35_7)) {
						varAssignVisitor = new VarAssignGeneratorVisitor_Textual(tableCellContentVisuElem.InstanceName, null, true
							, fb, true, null, null, _cgConTableOnly, null);
					} else {
						varAssignVisitor = new VarAssignGeneratorVisitor_Textual(tableCellContentVisuElem.InstanceName, true, _cgConTableOnly);
					}
					varAssignVisitor.SetPositionProvider(_positionProvider);
					complexInput.DescriptionTree.Accept(varAssignVisitor);
					generatedStatements = varAssignVisitor.GetAssignments();
					ColumnComplexInput columnComplexInput = new ColumnComplexInput(complexInput.Name, generatedStatements, tableCellContentVisuElem);
					columnComplexInput.LocalVars = fb.Declaration.GetLocalVars();
					_columnComplexInputs.AddColumnComplexInput(columnComplexInput);
				} // end foreach complex input
			} // end foreach visu element of register column

			// create list of text assignments
			_textAssignmentList = new TextAssignmentList();
			VisualObject dummyVO = new VisualObject();
			dummyVO.VisualElemList = tableElements;

			// A second context, built without a language model helper, covers only the
			// sub-elements; it is used here only to find dynamic instances and to collect text
			// assignments.
			CodeGenContext cgCon = new CodeGenContext((VisualObject) _moVisu.Object, null, idGen, _identifiers, ct, null);
			cgCon.VisualElemList = tableElements;
			cgCon.DescriptionTrees = new DescriptionTreeCache(new FlatVisualElementList(tableElements));

			DynamicInstancesList_Base dynInstListBase = cgCon.ObjectFactory.CreateDynamicInstancesList(
				cgCon, new ComplexElementInitialization());
			FindDynamicInstancesVisitor visitor = new FindDynamicInstancesVisitor(
				cgCon, dynInstListBase, null, null, null);
			visitor.SetTextAssignmentList(_textAssignmentList);

			// Each sub-element is visited with its own description tree and input configuration
			// set on the visitor, which writes into _textAssignmentList.
			foreach (IVisualElem visuElem in tableElements) {
				visitor.CurrentElement = visuElem;
				visitor.SetTypeNodeTree(visuElem.DescriptionTree, visuElem.InputConfiguration);
				visuElem.DescriptionTree.Accept(visitor);
			}// end foreach

			// ------------------- input statements ------------------------------------
			_inputStatementQueue = new StatementQueue();

			// Visits the whole table type tree with the input initialisation generator; the
			// statements land in _inputStatementQueue under the dummy element name.
			List<IAdditionalGeneration> generators = new List<IAdditionalGeneration>(1);
			generators.Add(new InputTypeNodeInitialisationGenerator());
			AdditionalCodeGeneratorVisitor aggGen = new AdditionalCodeGeneratorVisitor(
				_cgConTableOnly, _visuElem, StatementQueue.DUMMY_ELEMENT_NAME, generators, null);
			aggGen.SetStatementQueue(_inputStatementQueue);
			tableElemTypeNodes.Accept(aggGen);
		}

    /// <summary>
    /// Builds _updateStatementQueue and _positionProvider. The visitor runs over the table's full
    /// type tree with this instance as complex inputs provider, so DetermineComplexInputs is called
    /// back for nodes owned by sub-elements. The queue's row count is _maxVisibleRowCount under
    /// GE_V35_14, else _iCountVisibleRows.
    /// </summary>
    private void Init_ForUpdateMethod(ITypeNodeTree tableElemTypeNodes) {
			var fb = new FbHelper("Schlurpsknurps");
			VarAssignGeneratorVisitor_Textual varAssignVisitor = new VarAssignGeneratorVisitor_Textual(StatementQueue.DUMMY_ELEMENT_NAME, null, false, fb
        , true, null, null, _cgConTableOnly, null);
			_updateStatementQueue = new StatementQueue();
      if (VisualizationProfileVersions.GE_V35_14) {
          _updateStatementQueue.SetCountVisibleRows(_maxVisibleRowCount);
      } else {
          _updateStatementQueue.SetCountVisibleRows(_iCountVisibleRows);
      }
			_updateStatementQueue.SetSourcePosition(_position);
			_positionProvider = new PositionProvider();
			_positionProvider.SetSourcePosition(_position);

			// Add input handling stuff for simple visu element
			varAssignVisitor.SetStatementQueue(_updateStatementQueue);
			varAssignVisitor.SetComplexInputsProvider(this);
			tableElemTypeNodes.Accept(varAssignVisitor);

			// Only when the visitor used unit-conversion variables are the helper's locals
			// scanned. Names containing column_var are kept, e.g. a local column_var1 is later
			// declared as column_var1 : ARRAY[0..n] OF REAL.
			_bCreateVarsForUnitConversion = varAssignVisitor.UsingVarsWithUnitConversion;
			if (_bCreateVarsForUnitConversion) {
				_lstUniqueVarsUnitconversion = new List<string> ();
				
				foreach (VarInfo varInfo in fb.Declaration.GetLocalVars ()) {
					if (varInfo.name.Contains ("column_var")) {
						_lstUniqueVarsUnitconversion.Add (varInfo.name);
					}
				}
			}
		}

    /// <summary>
    /// Initializes the _bAddVarsForDefault, _stNumpadVar, _stKeypadVar and _stArrayVarToUse. 
    /// This is called from Initialize.
    /// </summary>
    private void TableInitialize_InputHandlingMethodVariables(VariableDeclarationTable_Textual vars) {
      // Each input handling method goes to the GE_35_4 or the LT_35_4 variant. Both accumulate
      // into fields, so several methods add up: arrays are appended, and numpad/keypad names from
      // later matches overwrite earlier ones.
      foreach (InputHandlingMethodVariables clickMethods in vars.AllMethods) {
				if (CompilerVersions.GE_V35_4) {
					TableInitalize_InputHandlingMethodVariables_GE_35_4(clickMethods);
        }
				else {
					TableInitalize_InputHandlingMethodVariables_LT_35_4(clickMethods);
        }
      } // end foreach
    }

    /// <summary>
    /// TableInitialize_AdditionalDeclarations_GE_35_4.
    /// </summary>
    /// <param name="vars">the inputs related to a table column</param>
		private void TableInitialize_AdditionalDeclarations_GE_35_4(VariableDeclarationTable_Textual vars) {
			// A LAZY marker anywhere in the text sends it down the __LAZY path and skips the
			// explicit declarations.
			string stAdditional = vars.AdditionalDeclarations;
			if (stAdditional.Contains("LAZY")) {
				TableInitialize_AdditionalDeclarations_Lazy(stAdditional);
				return;
			}
      // For the listed version ranges the declarations are kept explicitly. Example: 'VAR_INPUT a
      // : INT; b : BOOL; END_VAR' loses its keywords, splits on ';' into ' a : INT', ' b : BOOL'
      // and a blank tail; the blank is dropped and each remaining part gets its ';' back.
      if(
				(CompilerVersions.GE_V35_17) ||
				(CompilerVersions.GE_V35_15_44 && CompilerVersions.LT_V35_15_50) ||
				(CompilerVersions.GE_V35_16_32 && CompilerVersions.LT_V35_16_40)
				) {
        // remove declaration of input pointer - it is already declared in VisuElem.Visu_FbGenericElementBase.
        // if we don't remove this declaration our FB contains multiple input declarations, but for RE_V35_17, 
        // 3.5.15.44 and 3.5.16.32 multiple declarations are not valid anymore.
        stAdditional = stAdditional.Replace("VAR_INPUT", "");
        stAdditional = stAdditional.Replace("END_VAR", "");

        string[] tableArrayDeclarations = stAdditional.Split(';');
        _lstExplicitDeclarations = new List<string>();
        foreach(var sArrayDeclaration in tableArrayDeclarations.Where(value => !string.IsNullOrWhiteSpace(value))) {
          var tmp = string.Format("{0};", sArrayDeclaration);
          _lstExplicitDeclarations.Add(tmp);
        }
      }
    } // end method  TableInitialize_AdditionalDeclarations_GE_35_4

    /// <summary>
    /// Creates the __LAZY declarations from the additional declarations.
    /// </summary>
    /// <param name="stAdditional">the additional declarations</param>
		private void TableInitialize_AdditionalDeclarations_Lazy(string stAdditional) {
			// remove declaration of input pointer - it is already declared in VisuElem.Visu_FbGenericElementBase.
			// if we don't remove this declaration our FB contains multiple input declarations, but multiple declarations are not valid.
			stAdditional = stAdditional.Replace("VAR_INPUT", "");
			stAdditional = stAdditional.Replace("END_VAR", "");

			// Each ';'-separated entry yields one genvInput declaration; the version flags pick
			// the variant, newest first.
			string[] values = stAdditional.Split(';');
			if (0 == values.Length)
				return;
			
			if (CompilerVersions.GE_V35_10) {
				TableInitialize_AdditionalDeclarations_Lazy_GE_35_10(values);
			} else if (CompilerVersions.GE_V35_6) {
				TableInitialize_AdditionalDeclarations_Lazy_GE_35_6(values);
			}
			else {
				TableInitialize_AdditionalDeclarations_Lazy_LT_35_6(values);
			}
		}

		/// <summary>
		/// TableInitialize_AdditionalDeclarations_LT_35_6.
		/// </summary>
		/// <param name="values">the values of the data source server property</param>
		private void TableInitialize_AdditionalDeclarations_Lazy_LT_35_6(string[] values) {
			// One __LAZY entry per split value, blank values included, is appended to
			// _stArrayVarToUse by copying into an array one element longer. The first is
			// genvInput, then genvInput1, genvInput2 and so on; values ['a','b',''] give three
			// entries.
			for (int i = 0; i < values.Length; i++) {
				if (null != _stArrayVarToUse) {
					string[] tmp = _stArrayVarToUse;
					_stArrayVarToUse = new string[_stArrayVarToUse.Length + 1];
					tmp.CopyTo(_stArrayVarToUse, 0);
				}
				else {
					_stArrayVarToUse = new string[1];
				}
				string stTmpLazy = string.Empty;
				if (0 == i) {
					stTmpLazy = string.Format("genvInput: __LAZY;");
				}
				else {
					stTmpLazy = string.Format("genvInput{0}: __LAZY;", i);
				}
				_stArrayVarToUse[_stArrayVarToUse.Length - 1] = stTmpLazy;
			}
		}

		/// <summary>
		/// TableInitialize_AdditionalDeclarations_Lazy_GE_35_6.
		/// </summary>
		/// <param name="values">the values of the data source server property</param>
		private void TableInitialize_AdditionalDeclarations_Lazy_GE_35_6(string[] values) {
			// Same naming as the older variant, but into _lstLazyDeclarations, which
			// GenerateInitFbDeclaration emits under GE_V35_6; blank entries still count, so a
			// trailing ';' adds one more name.
			_lstLazyDeclarations = new List<string>();
			for (int i = 0; i < values.Length; i++) {
				string stTmpLazy = string.Empty;
				if (0 < i) {
					stTmpLazy = i.ToString();
				}
				string stTmpDecl = string.Format("genvInput{0}: __LAZY;", stTmpLazy);
				_lstLazyDeclarations.Add(stTmpDecl);
			}
		}

    /// <summary>
    /// Filters the lazy declarations using a LINQ query.
    /// Since the 35_10 data source are of the syntax syntax <variable_name>.<property_name>,
    /// eg "gGlobal.Bool1" we have to exclude the last property for our lazy declarations!
    /// This method makes it easier since the declarations are provided with <variable_name> only.
    /// </summary>
    /// <param name="values">unfiltered lazy delcarations</param>
		private void TableInitialize_AdditionalDeclarations_Lazy_GE_35_10(string[] values) {
      // Blank or whitespace entries are skipped and the counter advances only for kept ones, e.g.
      // [' x', ' y', ' '] gives genvInput and genvInput1.
      _lstLazyDeclarations = new List<string>();
      int i = 0;
      foreach(var sValue in values.Where(value => !string.IsNullOrWhiteSpace(value))) {
        string stTmpLazy = i > 0 ? i.ToString() : string.Empty;
        var sLazyDecl = string.Format("genvInput{0}: __LAZY;", stTmpLazy);
        _lstLazyDeclarations.Add(sLazyDecl);

        i++;
      }
    }

    /// <summary>
    /// Initializes the _stNumpadVar and _stKeypadVar for elrevia versions LT V35_4. 
    /// This is called from Initialize.
    /// </summary>
		private void TableInitalize_InputHandlingMethodVariables_LT_35_4(InputHandlingMethodVariables clickVariables) {
			// Every variable the method declares is checked for a numpad or keypad struct type.
			foreach (IVariableToDeclare varToDeclare in clickVariables.AllVariablesToDeclare) {
				TableInitalize_InputHandlingMethodVariables_LT_35_4_FillNumpadKeypadVar(varToDeclare);
			}
		} // end method

		private void TableInitalize_InputHandlingMethodVariables_LT_35_4_FillNumpadKeypadVar(IVariableToDeclare varToDeclare) {
			// The two branches differ only in lower-casing: culture-invariant for GE_V35_3_40 up
			// to LT_V35_4, current culture otherwise. A match takes the first variable name, and a
			// later match overwrites the earlier one.
			if (CompilerVersions.GE_V35_3_40 && CompilerVersions.LT_V35_4) {
				if (varToDeclare.Type.ToLowerInvariant().Contains("numpad_visu_struct")) {
					if (0 < varToDeclare.VariableNames.Length) {
						_stNumpadVar = varToDeclare.VariableNames[0];
					}
				}
				if (varToDeclare.Type.ToLowerInvariant().Contains("keypad_visu_struct")) {
					if (0 < varToDeclare.VariableNames.Length) {
						_stKeypadVar = varToDeclare.VariableNames[0];
					}
				}
			} else {
				// LT V35_4
				if (varToDeclare.Type.ToLower().Contains("numpad_visu_struct")) {
					if (0 < varToDeclare.VariableNames.Length) {
						_stNumpadVar = varToDeclare.VariableNames[0];
					}
				}
				if (varToDeclare.Type.ToLower().Contains("keypad_visu_struct")) {
					if (0 < varToDeclare.VariableNames.Length) {
						_stKeypadVar = varToDeclare.VariableNames[0];
					}
				}
			} // end if  elrevia version < V35_4
		}

    /// <summary>
    /// Initializes the _bAddVarsForDefault and _stArrayVarToUse for elrevia versions GE V35_4. 
    /// This is called from Initialize.
    /// </summary>
		private void TableInitalize_InputHandlingMethodVariables_GE_35_4(InputHandlingMethodVariables clickVariables) {
			// Each array declaration sets _bAddVarsForDefault and appends, e.g., 'arr1:
			// ARRAY[0..4] OF INT;' for name arr1, upper bound 4 and base type INT; the array grows
			// by copying into one element more.
			foreach (InputHandlingArrayDeclaration arrayDecl in clickVariables.ArrayDeclarations) {
				_bAddVarsForDefault = true;
				if (null != _stArrayVarToUse) {
					string[] tmp = _stArrayVarToUse;
					_stArrayVarToUse = new string[_stArrayVarToUse.Length + 1];
					tmp.CopyTo(_stArrayVarToUse, 0);
				}
				else {
					_stArrayVarToUse = new string[1];
				}
				string stTmp = string.Format("{0}: ARRAY[0..{1}] OF {2};", arrayDecl.VariableName, arrayDecl.UpperBound, arrayDecl.BaseType);
				_stArrayVarToUse[_stArrayVarToUse.Length - 1] = stTmp;
			}
		}
    #endregion

    #region IComplexInputsProvider Member

    /// <summary>
    /// Determines the complex inputs of the element owning the given type node.
    /// </summary>
    /// <param name="node">the type node</param>
    /// <returns>the complex inputs or null</returns>
    public IComplexInput[] DetermineComplexInputs(IBasicTypeNode node) {
      // Returns null when the element does not implement IVisualElem19; otherwise it returns the
      // complex inputs of the sub-element owning the node. The update visitor calls this back
      // during Init_ForUpdateMethod.
      IComplexInput[] complexInputs = null;
      IVisualElem19 visuElem19 = _visuElem as IVisualElem19;
      if (null != visuElem19) {
        complexInputs = visuElem19.GetOwningElement((ITypeNode)node).InputConfiguration.ComplexInputs;
      }
      return complexInputs;
    }
    #endregion

    #region IComplexElementInitializationProvider Member

		/// <summary>
		/// SetSourcePosition
		/// </summary>
		/// <param name="lPosition">the position</param>
		public override void SetSourcePosition(long lPosition) {
			// The base call runs before Initialize, which passes _position to the update queue and
			// the position provider. Later calls only reach the base, because Initialize runs
			// once.
			base.SetSourcePosition(lPosition);
			Initialize();
		}
    #endregion

    #region IComplexElementVariableListProvider Member

    /// <summary>The variable list, which is always empty for the table.</summary>
    public string[] VariableList {
      get {
        return new string[0];
      }
    }

    ///<summary><see cref="_3S.ElreVia.VisualElem.IComplexElementInitializationProvider.Initialize"/></summary>
    public void Initialize(IMetaObject moVisu, IVisualElem elem, object initData, string stFbName, bool bImplicit) {
      // The asserts act only in debug builds; otherwise null arguments surface later, when
      // Initialize dereferences them.
      System.Diagnostics.Debug.Assert(null != moVisu);
      System.Diagnostics.Debug.Assert(null != elem);
      System.Diagnostics.Debug.Assert(null != stFbName);

      _stFbName = stFbName;
      _visuElem = elem;
      _moVisu = moVisu;

      _bComboTable = "VisuFbComboBoxArray".Equals(_visuElem.TypeName);

      // initData of any other type leaves _stVariableName unchanged, so no type check is generated
      // for it.
      if (null != initData) {
        if (initData is String) {
          _stVariableName = ((string)initData);
        } else if (initData is ITextListEnumerationInfo) {
          ITextListEnumerationInfo tlEnum = ((ITextListEnumerationInfo)initData);
          _stVariableName = tlEnum.Name;
        }
      }
    }

    ///<summary><see cref="_3S.ElreVia.VisualElem.IComplexElementInitializationProvider.GenerateInitFbDeclaration()"/></summary>
    public string GenerateInitFbDeclaration() {
      // Besides returning the function block header and its VAR section, this fills _mapColIndex,
      // _htExpressionTextVariables, _mouseDownColumns, _iLastArrayIndex and the local variable
      // manager, which the implementation generator relies on.
      Initialize();

      int iMaxArrayIndex;
      // Per-row arrays run 0..rows-1, e.g. 11 rows give ARRAY[0..10].
      if (VisualizationProfileVersions.GE_V35_14) {
					iMaxArrayIndex = _maxVisibleRowCount - 1;
      } else {
      iMaxArrayIndex = _iCountVisibleRows - 1;
      }
      string sArrayDeclSimple = string.Format(" : ARRAY[0..{0}] OF VisuFbElemSimple;", iMaxArrayIndex);
      string sArrayDeclTextVars = string.Format(" : ARRAY[0..{0}] OF {1};", iMaxArrayIndex, _identifiers.VisuFbAnalyzeTextVars);
      string sArrayDeclBasePropertyInfo = string.Format(" : ARRAY[0..{0}] OF VisuElems.BasePropertyInfo;", iMaxArrayIndex);
			string sArrayDeclPropertyInfo = string.Format(" : ARRAY[0..{0}] OF VisuElems.PropertyInfo;", iMaxArrayIndex);
			string sArrayDeclConversionVar = string.Format(" : ARRAY[0..{0}] OF REAL;", iMaxArrayIndex);

      string sCellElemStructName = "VisuFbElemTextField";
      // Row header cells use the button struct when the delegate reports IsGEV3_4_4_0, otherwise
      // the text field struct.
      if (null != _tableComplexElementDelegate && ((ITableComplexElementDelegate3)_tableComplexElementDelegate).IsGEV3_4_4_0()) {
        sCellElemStructName = "VisuFbElemButton";
      }
      string sArrayDeclForRowHeader = string.Format("mTempElemsTextRowHeader : ARRAY[0..{0}] OF {1};", iMaxArrayIndex, sCellElemStructName);
      string sArrayDeclForRowHeaderTexts = string.Format("mTempElemsTextRowHeaderText : ARRAY[0..{0}] OF String(10);", iMaxArrayIndex);
      // With Unicode strings enabled and GE_V33_1_0, the row header labels become WString(10).
      if (VisualOptionsWatcher.Singleton.UseUnicodeStrings && CompilerVersions.GE_V33_1_0) {
        sArrayDeclForRowHeaderTexts = string.Format("mTempElemsTextRowHeaderText : ARRAY[0..{0}] OF WString(10);", iMaxArrayIndex);
      }

      string sArrayDeclToggleInput = string.Format(" : ARRAY[0..{0}] OF Visu_ToggleInput;", iMaxArrayIndex);
      string sArrayDeclTapInput = string.Format(" : ARRAY[0..{0}] OF Visu_TapInput;", iMaxArrayIndex);

      // FirstRowIndex defaults to 0 and column 0's RowCount to 0 when not configured, so such a
      // table gets _iLastArrayIndex = -1 and the older helper loops run zero times.
      int iFirstRowIndex = _tableComplexElementDelegate.GetVisualElemMemberIntValue("FirstRowIndex", 0);
      _iLastArrayIndex = _tableComplexElementDelegate.GetVisualElemMemberIntValue("Columns.Column.[0].RowCount", 0) + iFirstRowIndex - 1;

      StringBuilder sbVarList = new StringBuilder();
			if (CompilerVersions.GE_V35_7) {
				_complexInputLocalVarManager = new ComplexInputLocalVarManager();
			}

      // GetNextSelectedColumnIndex is fed its previous answer, starting from -1, while i counts
      // visible positions. E.g. selected columns 0, 2, 5 map to visible 0, 1, 2, and variables
      // carry the visible suffix, mTempElemsSimple2 for column 5.
      int iSelColIndex = -1;
      for (int i = 0; i < _iCountColumns; i++) {
        iSelColIndex = _tableComplexElementDelegate.GetNextSelectedColumnIndex(iSelColIndex);
        _mapColIndex[iSelColIndex] = i;
        sbVarList.Append(SIMPLE_VAR_NAME_PREFIX).Append(i).Append(sArrayDeclSimple);
        sbVarList.Append(TEXTVAR_VAR_NAME_PREFIX).Append(i).Append(sArrayDeclTextVars);

        // Toggle/tap arrays exist only for columns with that complex input; input handling later
        // addresses mTempToggleInput{i}/mTempTapInput{i} with the same visible suffix.
        if (_columnComplexInputs.HasComplexInput(ColumnComplexInput.TOGGLE, iSelColIndex)) {
          sbVarList.Append(TOGGLE_VAR_NAME_PREFIX).Append(i).Append(sArrayDeclToggleInput);
        }
        if (_columnComplexInputs.HasComplexInput(ColumnComplexInput.TAP, iSelColIndex)) {
          sbVarList.Append(TAP_VAR_NAME_PREFIX).Append(i).Append(sArrayDeclTapInput);
        }
				// For overlay visualizations, columns that react to mouse down (tap input or
				// mouse-down action) are recorded in visible numbering; their order gives the
				// rectangle index.
				if (Utilities.GenerateOverlayVisu) {
					if (_columnComplexInputs.HasComplexInput(ColumnComplexInput.TAP, iSelColIndex) ||
						_columnInputActions.HasInputAction(ColumnInputAction.EXECUTEMOUSEDOWN, iSelColIndex)
					) {
						_mouseDownColumns.Add(i);
					}
				}

				// Each complex input's local variables are registered for the visible column with
				// the last row index as bound.
				if (CompilerVersions.GE_V35_7) {
					ColumnComplexInput[] columnComplexInputs = _columnComplexInputs.GetColumnComplexInput(iSelColIndex);
					if (null != columnComplexInputs) {
						foreach (ColumnComplexInput columnComplexInput in columnComplexInputs) {
							if (VisualizationProfileVersions.GE_V35_14) {
								_complexInputLocalVarManager.AddLocalVariables(columnComplexInput.LocalVars, i, (_maxVisibleRowCount - 1));
							} else {
								_complexInputLocalVarManager.AddLocalVariables(columnComplexInput.LocalVars, i, (_iCountVisibleRows - 1));
							}
						}
					}
				}

        // Property info arrays are declared only with general property support: the base info
        // array from GE_V35_3_40 up to LT_V35_14_30, and under GE_V35_7 both maPropertyInfo{i}
        // with one entry per row and a single mPropertyInfo{i}.
        if (VisualOptionsWatcher.Singleton.GeneralPropertySupport) {
					if (CompilerVersions.GE_V35_3_40 && CompilerVersions.LT_V35_14_30) {
            sbVarList.Append(BASE_PROPERTY_INFO_VAR_NAME_PREFIX).Append(i).Append(sArrayDeclBasePropertyInfo);
          }
					if (CompilerVersions.GE_V35_7) {
						string stVar = string.Format(PROPERTY_INFO_VAR_NAME_PREFIX, "a"); // creates 'maPropertyInfo'
						sbVarList.Append(stVar).Append(i).Append(sArrayDeclPropertyInfo);
						stVar = string.Format(PROPERTY_INFO_VAR_NAME_PREFIX, string.Empty); // creates 'mPropertyInfo'
						sbVarList.Append(stVar).Append(i).Append(" : VisuElems.PropertyInfo;");
					}

        } // end if  general property support activated

        //---------------------------- Begin of handling text of dynamic variables ----------------------
        IStructuredTypeNode columnNode = TypeNodeTreeUtilities.GetColumnNode(iSelColIndex, _visuElem);
        // For each entry of VariableInitializationMapping.MAPPINGS, an array named
        // variableGenerated plus the visible suffix is declared when the column is selected, its
        // template is selected and the template uses variableST. Under GE_V35_14 the upper bound
        // is the visible row count expression itself, not that count minus one.
        for (int j = 0; j < VariableInitializationMapping.MAPPINGS.Length; j++) {
          if (null != columnNode && TypeNodeTreeUtilities.IsColumnNodeSelected(columnNode)
            && TypeNodeTreeUtilities.IsTemplateSelected(columnNode)
            && TypeNodeTreeUtilities.IsVariableUsed(columnNode, VariableInitializationMapping.MAPPINGS[j].variableST)) {
						string sArrayDeclTmp;
						if (VisualizationProfileVersions.GE_V35_14) {
							sArrayDeclTmp = string.Format(" : ARRAY [0..{0}] OF {1};", _visibleRowCountExpression, VariableInitializationMapping.MAPPINGS[j].dataType);
						} else {
						sArrayDeclTmp = string.Format(" : ARRAY [0..{0}] OF {1};", _iCountVisibleRows - 1, VariableInitializationMapping.MAPPINGS[j].dataType);
						}

            sbVarList.Append(VariableInitializationMapping.MAPPINGS[j].variableGenerated).Append(i).Append(sArrayDeclTmp);
          } // if  column selected and template selected
        } // end foreach  dynamic variable
        //---------------------------- End of handling text of dynamic variables ------------------------

				string stVariableNameTmp = TypeNodeTreeUtilities.GetColumnDataVariable(iSelColIndex, i, _visuElem);
				IExpression expr = null;
				bool bValidOrEmpty = true;
				if (CompilerVersions.GE_V35_6) {
					bValidOrEmpty = !string.IsNullOrEmpty(stVariableNameTmp);
				}
				if (bValidOrEmpty) {
					IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stVariableNameTmp, false, false, false, false);
					var parser = (APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2);
					expr = parser.ParseExpression();
				}

				// Data that parses to anything other than a plain variable, member, index, global
				// scope or dereference access, e.g. 'a + b', counts as computed: one __LAZY helper
				// cellVar{sel}_{row} is declared per row and the expression is recorded for the
				// update code. 'gArr[INDEX].x' needs no helpers.
				if (
					CompilerVersions.GE_V34_3
					&& null != expr
					&& !(expr is IVariableExpression)
					&& !(expr is ICompoAccessExpression)
					&& !(expr is IIndexAccessExpression)
					&& !(expr is IGlobalScopeExpression)
					&& !(expr is IDeRefAccessExpression)
				) {
          if (VisualizationProfileVersions.GE_V35_14) {
            for (int rowCnt = 0; rowCnt < _maxVisibleRowCount; rowCnt++) {
              string stTmp = GetCellHelpVar(iSelColIndex, rowCnt);
              sbVarList.AppendLine(string.Format("{0} : __LAZY;", stTmp));
            }
          } else {
					for (int j = iFirstRowIndex; j <= _iLastArrayIndex; j++) {
						string stTmp = GetCellHelpVar(iSelColIndex, j);
						sbVarList.AppendLine(string.Format("{0} : __LAZY;", stTmp));
					}
          }
					// Dictionary.Add rejects an existing key, so this map can be populated only
					// once per instance.
					_htExpressionTextVariables.Add(iSelColIndex, stVariableNameTmp);
				} // end if
			} // end for all visible con

      // The row header arrays follow the per-column declarations; unlike the column arrays, their
      // names are part of the format string.
      sbVarList.Append(sArrayDeclForRowHeader);
      sbVarList.Append(sArrayDeclForRowHeaderTexts);

			if (CompilerVersions.GE_V35_7) {
				if (null != _complexInputLocalVarManager) {
					sbVarList.Append(_complexInputLocalVarManager.LocalVariableDeclaration);
				}
			}

			// The unit conversion arrays use the same row bound as the other per-row arrays.
			if (_bCreateVarsForUnitConversion) {
				if (_lstUniqueVarsUnitconversion != null) {
					foreach (string strTmp in _lstUniqueVarsUnitconversion) {
						sbVarList.AppendLine(string.Format("{0} {1}", strTmp, sArrayDeclConversionVar));
					}
				}
			}

      //---------------------------- Begin of handling text of text assignment list ------------------------------------
      string[] textAssignmentListDecl = _textAssignmentList.GetDeclarations();
      if (null != textAssignmentListDecl) {
        for (int j = 0; j < textAssignmentListDecl.Length; j++) {
          sbVarList.AppendLine(textAssignmentListDecl[j]);
        }
      }
      //---------------------------- End of handling text of text assignment list --------------------------------------

			if (CompilerVersions.GE_V35_6) {
				if (null != _lstLazyDeclarations) {
					foreach (string strTmp in _lstLazyDeclarations) {
						sbVarList.AppendLine(strTmp);
					}
				}
			}

      if (CompilerVersions.GE_V35_17
        || (CompilerVersions.GE_V35_15_44 && CompilerVersions.LT_V35_15_50)
        || (CompilerVersions.GE_V35_16_32 && CompilerVersions.LT_V35_16_40)
        ) {
        // declare explicit variable to keep lower dependency in generated code
        if (_lstExplicitDeclarations != null) {
          foreach (string sTmp in _lstExplicitDeclarations) {
            sbVarList.AppendLine(sTmp);
          }
        }
      }

      // The namespace member and the one-character empty string member are added for newer
      // compiler versions, each under its own flag.
      if (CompilerVersions.GE_V35_7_10) {
        sbVarList.AppendLine("{attribute 'init_namespace'}");
        sbVarList.AppendLine("m_stNamespace : STRING;");
      }
			if (CompilerVersions.GE_V35_7_20) {
				sbVarList.AppendLine("msEmptyStringVar : STRING[1];");
			}

			return string.Format("{{implicit}}FUNCTION_BLOCK {0} EXTENDS {2} IMPLEMENTS {3}\r\nVAR\r\n    {1}\r\nEND_VAR\r\n"
				, _stFbName, sbVarList.ToString(), _identifiers.Visu_FbComplexElementCallBase, _identifiers.Interfaces.IComplexElementCall);
    }

    ///<summary><see cref="_3S.ElreVia.VisualElem.IComplexElementInitializationProvider.GenerateInitFbInitializeDeclaration()"/></summary>
    public string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit) {
      // Builds the header and local variables of the initialize method. Declarations not needed
      // for the current versions are empty strings, which leave blank lines in the VAR block.
      Initialize();
      // Under GE_V35_4 this returns the input array and __LAZY declarations gathered in
      // Initialize. Earlier versions scan the input events instead and also set
      // _bDialogStruct1IsNumpad, which AdjustInputStatements reads.
      string sNumpadKeypadVariables = GetNumpadKeypadVariables();

      string sUsesInstanceLaziesAttribute = string.Empty;
      if (CompilerVersions.GE_V34_3) {
        sUsesInstanceLaziesAttribute = string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES);
      }
      string sWarningDisable = string.Empty;
      if (CompilerVersions.GE_V35_9 && CompilerVersions.LT_V35_15) {
        sWarningDisable = "{warning disable C0394}";
      }
      string sTableType = _identifiers.TableIdentifiers.VisuFbElemTable;
      if (_bComboTable) {
        sTableType = "VisuFbTableComboBox";
      }
      string sTypeClassVar = string.Empty;
      // Under GE_V35_5 the flags input is __XWORD and a TYPE_CLASS variable tc exists; before that
      // dwFlags is DWORD and tc is absent, matching the tc assignment that the implementation
      // emits only under GE_V35_5.
      string sFlagsType = "__XWORD";
      if (CompilerVersions.GE_V35_5) {
        sTypeClassVar = "tc : __SYSTEM.TYPE_CLASS;";
      } else {
        sFlagsType = "DWORD";
      }
      string sCellsVar = string.Empty;
      string sCellCountVar = string.Empty;
      // paCells and nCells are declared from GE_V35_10 on, where the dynamic update branch uses
      // them.
      if (CompilerVersions.GE_V35_10) {
        sCellsVar = "paCells: POINTER TO ARRAY[0..1] OF VisuFbElemSimple;";
        sCellCountVar = "nCells : INT;";
      }
      string sParentVisuVar = string.Empty;
      string sPropertyInfosVar = string.Empty;
      if (CompilerVersions.GE_V35_13) {
        sParentVisuVar = "m_pParentVisu : POINTER TO BYTE;";
        if (CompilerVersions.GE_V35_14_30 && VisualOptionsWatcher.Singleton.GeneralPropertySupport) {
          sPropertyInfosVar = "pPropertyInfos : POINTER TO VisuElems.PropertyInfo;";
        }
      }
      string sUnitConversionVars = string.Empty;
      if (_bCreateVarsForUnitConversion) {
        sUnitConversionVars = "_visu_temporary_booldummy : BOOL;";
        sUnitConversionVars += "_visu_temporary_pointeroffset : INT;";
      }

      return 
				string.Format("{7}{10}METHOD {0} : BOOL\r\n\r\nVAR_INPUT\r\n      pVisElement : POINTER TO BYTE;\r\n      parentVis : {1};\r\n      dwFlags : {8};\r\nEND_VAR\r\nVAR\r\n    pTable : POINTER TO {2};\r\n    pClientData : POINTER TO {3};\r\n    pElementCallParam : POINTER TO {4};\r\n    ptMouse : {5};\r\n    iRow : INT;\r\n    bUnregister : BOOL;\r\n    i : INT;\r\n    sVariable : STRING;\r\n\tiUpperArrayBound : INT;\r\n\tiCurrArrayIndex : INT;\r\n\t{6}\r\n    {9}\r\n    {11}\r\n    {12}\r\n    {13}\r\n\t{14}\r\n    {15}\r\nEND_VAR\r\n"
          , stMethodName
          , _identifiers.Interfaces.IVisualization
          , sTableType
          , _identifiers.VisuStructClientData
          , _identifiers.TableIdentifiers.VisuStructElementCallParam
          , _identifiers.VisuStructPoint
          , sNumpadKeypadVariables
          , sUsesInstanceLaziesAttribute
          , sFlagsType
          , sTypeClassVar
          , sWarningDisable
          , sCellsVar
          , sCellCountVar
          , sParentVisuVar
          , sPropertyInfosVar
          , sUnitConversionVars
				);
    }

    ///<summary><see cref="_3S.ElreVia.VisualElem.IComplexElementInitializationProvider.GenerateInitFbInitializeImplementation()"/></summary>
    public string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit) {
      // Emits the method body as one CASE over iCallType, and the branch order matters. Branch 0
      // fills _bArrTemplateUsed and the cell data list before the update branch reads them, the
      // update branch fills the complex input assignments used by the input branch, and the input
      // branch collects the expressions the register branch registers.
      Initialize();

      StringBuilder sbAssignments = new StringBuilder();

      // dwFlags carries the call parameter pointer and is stored in pElementCallParam before any
      // branch uses it.
      sbAssignments.AppendLine("pElementCallParam := dwFlags;");
			if (!_bComboTable) {
				// iUpperArrayBound is the last valid data row, e.g. RowCount 10 with first index 1
				// gives 10; the dynamic update loop checks against it. Combo tables do not set it.
				sbAssignments.AppendLine("iUpperArrayBound := pTable^.m_RowHeaderColumn.RowCount + pTable^.m_iFirstRowIndex - 1;");
				if (CompilerVersions.GE_V35_17) {
    		// for RE_V35.17 we have to check whether variable _tableComplexElementDelegate.TotalRowCountExpression has a constant bound, since
    		// in non-overlay visu and if there is an active data source which uses the variables for dynamic row access ELREVIA will not infer
    		// the array dimension with a constant value but I() instead. This would result in an error within VisuElems.Visu_FbElementBase.
				string stAssertError = string.Format("{{IF NOT hasconstantvalue({1}, 32766, <=)}} {{error '{0}' show_compile}}  {{END_IF}}", Strings.TableArrayMaxNumberOfRows_Error, _tableComplexElementDelegate.TotalRowCountExpression);
				sbAssignments.AppendLine(stAssertError);
				}
			}
			sbAssignments.AppendLine("CASE pElementCallParam^.iCallType OF");

			// =================== CallType initialize =======================================================================
      sbAssignments.Append(0).AppendLine(":");
			string stInitializationAssignmentsForUpdate;
      List<string> update_CellDataUpdateStatements = new List<string>();
      // Returns branch 0's code and, through the out parameter, the subset of assignments that the
      // update branch replays; it also fills update_CellDataUpdateStatements for branches 9 and
      // 12.
      sbAssignments.Append(CreateInitializationStatements(update_CellDataUpdateStatements, out stInitializationAssignmentsForUpdate));

      // =================== CallType update ===========================================================================
			Dictionary<int, List<string>> dictUpdateStatements = null; // mapping between the column indices and their update statements
			Dictionary<int, string> dictComplexInputAssignments = null;

      sbAssignments.Append(1).AppendLine(":");

      // From GE_V35_10 the update statements are first grouped per column and emitted in branch 7,
      // while branch 1 only dispatches to it; older versions emit everything directly in branch 1.
      if (CompilerVersions.GE_V35_10) {
				dictUpdateStatements = GenerateUpdateStatementsDictionary();
				dictComplexInputAssignments = new Dictionary<int, string>();
				sbAssignments.Append(CreateUpdateStatements_GE_V35_10(dictUpdateStatements, stInitializationAssignmentsForUpdate, dictComplexInputAssignments));
			} else {
				sbAssignments.Append(CreateUpdateStatements(stInitializationAssignmentsForUpdate));
			}
			
			// =================== CallType Handle input =====================================================================
			Dictionary<string, object> inputActionUsedExpressions = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

      sbAssignments.Append(2).AppendLine(":");
			sbAssignments.Append(CreateHandleInputStatements(inputActionUsedExpressions, dictComplexInputAssignments));

			// =================== CallType Register at DataSource ===========================================================
			sbAssignments.Append(3).AppendLine(":");
      // Registration uses data sources from profile GE_V35_10 on, and the data server before that.
      if (VisualizationProfileVersions.GE_V35_10) {
        sbAssignments.Append(CreateRegisterStatements(inputActionUsedExpressions));
      } else {
			  sbAssignments.Append(CreateRegisterStatements_Obsolete(inputActionUsedExpressions));
      }

      // dictUpdateStatements and update_CellDataUpdateStatements are non-null here, so branches 7
      // and 9 always produce text; only branch 8 can be left out, when no column has a mouse-down
      // action or tap input.
      if (CompilerVersions.GE_V35_10) {
        string tmpStatements = CreateDynamicUpdateStatements(dictUpdateStatements);
        if(!string.IsNullOrEmpty(tmpStatements) || !CompilerVersions.GE_V35_13) {
          // Ugly hack for elrevia 3.5.13: the _bAddVarsForDefault flag indicates whether we have at least one input action statement for 
          // a given row. If this flag is true but there are no update statements we will generate exactly one of those, but it should be
          // generated for rows with input actions only, not for all rows.
          // Therefore we have to omit this ugly generated statemnt -> Result is the same as before: Compiler error
          // CallType update dynamic
          sbAssignments.Append(7).AppendLine(":");
          sbAssignments.Append(tmpStatements);
        }
        tmpStatements = CreateAddRectanglesStatements();
        if (!string.IsNullOrEmpty(tmpStatements) || !CompilerVersions.GE_V35_13) {
          // Ugly hack for elrevia 3.5.13: the _bAddVarsForDefault flag indicates whether we have at least one input action statement for 
          // a given row. If this flag is true but there are no update statements we will generate exactly one of those, but it should be
          // generated for rows with input actions only, not for all rows.
          // Therefore we have to omit this ugly generated statemnt -> Result is the same as before: Compiler error
          // CallType measure
          sbAssignments.Append(8).AppendLine(":");
          sbAssignments.Append(CreateAddRectanglesStatements());
        }
        tmpStatements = CreateCellDataUpdateStatements(update_CellDataUpdateStatements);
        if (!string.IsNullOrEmpty(tmpStatements) || !CompilerVersions.GE_V35_13) {
          // Ugly hack for elrevia 3.5.13: the _bAddVarsForDefault flag indicates whether we have at least one input action statement for 
          // a given row. If this flag is true but there are no update statements we will generate exactly one of those, but it should be
          // generated for rows with input actions only, not for all rows.
          // Therefore we have to omit this ugly generated statemnt -> Result is the same as before: Compiler error
          // CallType get cell data
          sbAssignments.Append(9).AppendLine(":");
          sbAssignments.Append(CreateCellDataUpdateStatements(update_CellDataUpdateStatements));
        }
      }

			// For overlay visualizations branch 10 is always emitted, because the count statement
			// is never empty, even for a count of 0; branch 11 only when some column was recorded.
			if (Utilities.GenerateOverlayVisu) {
				string getMouseDownRectCountStatement = _mouseDownColumns.GenerateGetMouseDownRectCount();
				if (!string.IsNullOrEmpty(getMouseDownRectCountStatement)) {
					// CallType get column mouse down rect count
					sbAssignments.Append(10).AppendLine(":");
					sbAssignments.AppendLine(getMouseDownRectCountStatement);
				}
				string updateMouseDownRectsStatement = _mouseDownColumns.GenerateUpdateMouseDownRects();
				if (!string.IsNullOrEmpty(updateMouseDownRectsStatement)) {
					// CallType update column mouse down rects
					sbAssignments.Append(11).AppendLine(":");
					sbAssignments.AppendLine(updateMouseDownRectsStatement);
				}
			}

      // Header cell data (branch 12) reuses the cell data statements, but without the scroll
      // offset.
      if (CompilerVersions.GE_V35_14_10) {
        string tmpStatements = CreateHeaderCellDataUpdateStatements(update_CellDataUpdateStatements);
        if (!string.IsNullOrEmpty(tmpStatements)) {
          // CallType get header cell data
          sbAssignments.Append(12).AppendLine(":");
          sbAssignments.Append(tmpStatements);
        }
      }

      // -------------------------------------------- End-Switch ------------------------------------------------
      sbAssignments.AppendLine("END_CASE");

      if (_visuElem is IVisualElem5 && null != _stVariableName) {
        IVisualElem5 ctrlE5 = (IVisualElem5)_visuElem;
        object arrayBoundsDescrObj = ctrlE5.GetAdditionalData("OriginalArrayBounds");
				bool bBoundDeclarationAvail = (CompilerVersions.GE_V35_2 || (CompilerVersions.GE_V34_5 && CompilerVersions.LT_V35)) && null != arrayBoundsDescrObj && arrayBoundsDescrObj is IArrayBoundDescription[];
        object varTypeObj = ctrlE5.GetAdditionalData("ArrayVarType");
        if (null != varTypeObj && varTypeObj is string) {
          string arrayTypeErrorMsg = string.Format(Strings.TableArrayTypeMismatch_Error, _stVariableName, _visuElem.InstanceName);
          string strictTypeCheckArgument = string.Empty;
          if (CompilerVersions.GE_V35_5) {
            // with elrevia v35 this parameter can be set to FALSE in order to allow type cast without specifying the exact type 
            // (e.g. hastype( variable:xyz, __XWORD) is valid now for an array of INT since the 3rd parameter is set to FALSE)
            strictTypeCheckArgument = ", FALSE";
          }
          if (bBoundDeclarationAvail) {
            IArrayBoundDescription[] arrayBoundsDescr = (IArrayBoundDescription[])arrayBoundsDescrObj;
            sbAssignments.AppendFormat("{{IF NOT (hastype(variable:{0}, {1})", _stVariableName, (string)varTypeObj, arrayTypeErrorMsg);
            for (int i = 0; i < arrayBoundsDescr.Length; i++) {
              // the IArrayBoundDescription2.IsVariable property exists since elrevia 3.5.14 and indicates whether the bound identifier is a variable, property or global variable
              if (VisualizationProfileVersions.GE_V35_14) {
                var arrayBoundsDescr2 = arrayBoundsDescr[i] as IArrayBoundDescription2;
                // Under GE_V35_14, bounds that are variables are left out of the constant check; a
                // description that does not implement IArrayBoundDescription2 is still checked.
                if (arrayBoundsDescr2 == null || !arrayBoundsDescr2.IsVariableBound) {
                  sbAssignments.AppendFormat(" AND hasconstantvalue({0},{1})", arrayBoundsDescr[i].BoundIdentifier, arrayBoundsDescr[i].BoundValue);
                }
              } else {
                sbAssignments.AppendFormat(" AND hasconstantvalue({0},{1})", arrayBoundsDescr[i].BoundIdentifier, arrayBoundsDescr[i].BoundValue);
              }
            } // end for
            sbAssignments.AppendLine(")}");
            sbAssignments.AppendFormat("{{error '{0}' show_compile}}", arrayTypeErrorMsg);
            sbAssignments.AppendLine();
            sbAssignments.AppendLine("{END_IF}");
          } else {
            sbAssignments.AppendFormat("{{assert(hastype(variable:{0}, {1}{3}), '{2}')}}", _stVariableName, (string)varTypeObj, arrayTypeErrorMsg, strictTypeCheckArgument);
          }
        } // end if  we found the 'ArrayVarType' property
      } // end if  TableWizard was used to create this table


      if (CompilerVersions.GE_V35_5) {
        VisualSourcePosition opsTmp = (VisualSourcePosition)_position.Clone();
        if (_sDataArrayTypeNodeId != 0) {
          opsTmp.SetTypeNodeId(_sDataArrayTypeNodeId);
        }
        sbAssignments.AppendFormat("tc := __TYPEOF({{p {0}}}{1});", opsTmp.Position, _stVariableName);
      } // end if  at least version 3.5.5.0

      StringBuilder sbErrs = new StringBuilder();
      if (_lstCompileErrors.Count > 0) {
        foreach (string error in _lstCompileErrors) {
          sbErrs.AppendFormat("{{error '{0}' show_compile}}", error);
        }
        return sbErrs.ToString();
      }

			// pTable and pClientData are set before the CASE so every branch can use them.
			return string.Format("\r\npTable := pVisElement;\r\npClientData := pTable^.GetClientData();\r\n\r\n{0}\r\n", sbAssignments.ToString());
    }

		/// <summary>
		/// Branch 8 registers a column's surrounding rectangle once for a mouse-down action and
		/// again for a tap input, so a column with both gets two calls. The column number passed is
		/// the selected index, and the _mapColIndex lookup throws for a column that the declaration
		/// pass did not map.
		/// </summary>
		private string CreateAddRectanglesStatements() {
			StringBuilder sb = new StringBuilder();
			int col;
			int[] columns = _columnInputActions.GetColumns();
			if (null != columns) {
				for (int i = 0; i < columns.Length; i++) {
					col = columns[i];
					int iSelectedCol = _mapColIndex[col];
					if (_columnInputActions.HasInputAction(ColumnInputAction.EXECUTEMOUSEDOWN, col)) {
						sb.Append(string.Format("pElementCallParam^.pMgr^.AddRectangleTransformed(16#80, pTable^.protColumnGetSurroundingRectColumnStatic({0}), FALSE);", col));
					}
				} // end for
			} // end columns
			columns = _columnComplexInputs.GetColumns();
			if (null != columns) {
				for (int i = 0; i < columns.Length; i++) {
					col = columns[i];
					int iSelectedCol = _mapColIndex[col];
					if (_columnComplexInputs.HasComplexInput(ColumnComplexInput.TAP, col)) {
						sb.Append(string.Format("pElementCallParam^.pMgr^.AddRectangleTransformed(16#80, pTable^.protColumnGetSurroundingRectColumnStatic({0}), FALSE);", col));
					}
				}
			} // end if columns combobox click
			return sb.ToString();
		}

    /// <summary>
    /// Branch 12. The CASE labels are positions in cellDataUpdateStatements, not column numbers.
    /// The row is the first row index plus iRow, without the scroll offset of branch 9. With
    /// property support the value goes through the scalar mPropertyInfo{n}, and its address is
    /// returned in xwResult.
    /// </summary>
    private string CreateHeaderCellDataUpdateStatements(List<string> cellDataUpdateStatements) {
      var sb = new StringBuilder();
      if (null != cellDataUpdateStatements) {
        sb.AppendLine("iCurrArrayIndex := (pTable^.m_iFirstRowIndex + pElementCallParam^.iRow);");
        sb.AppendLine("CASE pElementCallParam^.iColumn OF");
        int iCurrCellDataIndex = 0; // the iCurrCellDataIndex is the position of the statement within the 'cellDataUpdateStatements' list here
        foreach (var stmt in cellDataUpdateStatements) {
          sb.AppendLine(iCurrCellDataIndex.ToString() + ":");
          // The queue's index token becomes iCurrArrayIndex, so the statement reads the data at
          // the requested absolute row.
          string stmttmp = APEnvironment.TokenBasedReplacer.ReplaceTokenInString(stmt, StatementQueue.INDEX_SUBSTRING, "iCurrArrayIndex");
          if (VisualOptionsWatcher.Singleton.GeneralPropertySupport) {
            // the infos are send using the property info
            string variable = string.Format(PROPERTY_INFO_VAR_NAME_PREFIX, string.Empty) + iCurrCellDataIndex.ToString(); // generate m[COL]Info
            sb.AppendLine(string.Format("__PROPERTYINFO({0}, {1});\n", stmttmp, variable));
            stmttmp = variable;
          }
          sb.AppendLine("pElementCallParam^.xwResult := ADR(" + stmttmp + ");");
          iCurrCellDataIndex++;
        } // end foreach
        sb.AppendLine("END_CASE");
      }
      return sb.ToString();
    }

		/// <summary>
    /// Generates the statement for assigning the bool property info array with pElementCallParam^.pPropertyInfo if it's nonzero.
		/// </summary>
    /// <param name="column">the index of the column</param>
		/// <returns>the created string</returns>
		private string GetPropertyInfoPointerAssignment(int column) {
			// Column 2 yields 'pPropertyInfos := SEL(pElementCallParam^.pPropertyInfos <> 0,
			// ADR(maPropertyInfo2), pElementCallParam^.pPropertyInfos);'. SEL picks its last
			// argument when the condition is TRUE, so the caller's array is used when given and
			// the local array otherwise.
			var stVarName = string.Format(PROPERTY_INFO_VAR_NAME_PREFIX, "a") + column.ToString(); // maPropertyInfo
      return string.Format("pPropertyInfos := SEL(pElementCallParam^.pPropertyInfos <> 0, ADR({0}), pElementCallParam^.pPropertyInfos);", stVarName);
		}

    /// <summary>
    /// Branch 9. iCurrArrayIndex adds the scroll position prvFirstVisibleRow to the first row index
    /// and the requested row. With property support the value is wrapped by __PROPERTYINFO into
    /// maPropertyInfo{n}[iRow], or from GE_V35_14_30 into pPropertyInfos[iRow] after the SEL
    /// assignment, and the address goes to xwResult.
    /// </summary>
    private string CreateCellDataUpdateStatements(List<string> cellDataUpdateStatements) {
      StringBuilder sb = new StringBuilder();
      if (null != cellDataUpdateStatements) {
        sb.AppendLine("iCurrArrayIndex := ((pTable^.m_iFirstRowIndex + pTable^.prvFirstVisibleRow) + pElementCallParam^.iRow);");
        sb.AppendLine("CASE pElementCallParam^.iColumn OF");
        int iCurrCellDataIndex = 0; // the iCurrCellDataIndex is the position of the statement within the 'cellDataUpdateStatements' list here
        foreach (var stmt in cellDataUpdateStatements) {
          sb.AppendLine(iCurrCellDataIndex.ToString() + ":");
          string stmttmp = APEnvironment.TokenBasedReplacer.ReplaceTokenInString(stmt, StatementQueue.INDEX_SUBSTRING, "iCurrArrayIndex");
          if (VisualOptionsWatcher.Singleton.GeneralPropertySupport) {
            string variable = string.Format(PROPERTY_INFO_VAR_NAME_PREFIX, "a") + iCurrCellDataIndex.ToString(); // generate ma[COL]Info
            if (CompilerVersions.GE_V35_14_30) {
              // since 35_14_30 the infos are send using the ...pPropertyInfos array instead of individual arrays -> do the assignment first
              // with Elrevia 35_14_20, 35_10_40, 35_10_50 and 35_9 the array variable names are used directly..
              sb.AppendLine(GetPropertyInfoPointerAssignment(iCurrCellDataIndex));
              //...; the statement will be modified within 'VisualElem.Visu_FbSimple.Update(pElement, parentVis, pInfo)' into ...pPropertyInfos[nRow]
              variable = string.Format("pPropertyInfos", new object[] { });
            }
            string newPropInfoStmt = string.Format("{0}[pElementCallParam^.iRow]", variable);
            sb.AppendLine(string.Format("__PROPERTYINFO({0}, {1});\n", stmttmp, newPropInfoStmt));
            stmttmp = newPropInfoStmt;
          }
          sb.AppendLine("pElementCallParam^.xwResult := ADR(" + stmttmp + ");");
          iCurrCellDataIndex++;
        } // end foreach
        sb.AppendLine("END_CASE");
      }
      return sb.ToString();
    }

		private string CreateUpdateStatements_GE_V35_10(Dictionary<int, List<string>> updateStatements, string stInitializationAssignmentsForUpdate, Dictionary<int, string> complexInputAssignments) {
			StringBuilder sb = new StringBuilder();
			// set STRUCT constant until we can initialize CONSTANT structs.
			if (CompilerVersions.GE_V35_6) {
				sb.Append("{implicit on}");
				sb.AppendLine(stInitializationAssignmentsForUpdate);
				sb.Append("{implicit off}");

				AddVariableIfConfigured(sb, "m_SelectionConfiguration.pSelYVariable");
				AddVariableIfConfigured(sb, "m_SelectionConfiguration.pSelXVariable");
				AddVariableIfConfigured(sb, "m_SelectionConfiguration.pSelYValidVariable");
				AddVariableIfConfigured(sb, "m_SelectionConfiguration.pSelXValidVariable");
			}
			if (0 < _htExpressionTextVariables.Count) {
				int iStartVarToUse = _tableComplexElementDelegate.GetVisualElemMemberIntValue("FirstRowIndex", 0);
				foreach (KeyValuePair<int, string> typeInfo in _htExpressionTextVariables) {
          // Under GE_V35_14 helpers cover rows 0..max-1, with the token replaced by '(firstRowExpr
          // + i)'. Otherwise they cover absolute rows FirstRowIndex.._iLastArrayIndex, e.g. column
          // 3, row 2 gives 'cellVar3_2 := <expression with 2>;'.
          if (VisualizationProfileVersions.GE_V35_14) {
            string firstRowIndexExpr = _tableComplexElementDelegate.FirstRowIndexExpression;
            for (int i = 0; i < _maxVisibleRowCount; i++) {
              string stMemberDescriptor = typeInfo.Value;
              string stIndexCnt = string.Format("({0} + {1})", firstRowIndexExpr, i);
              stMemberDescriptor = _tableComplexElementDelegate.ReplaceTokenInString(stMemberDescriptor, StatementQueue.INDEX_SUBSTRING, stIndexCnt);
              stMemberDescriptor = _tableComplexElementDelegate.ReplaceTokenInString(stMemberDescriptor, StatementQueue.ROWCONST_SUBSTRING, stIndexCnt);
              string stTmp = GetCellHelpVar(typeInfo.Key, i);
              sb.AppendLine(string.Format("{0} := {1};", stTmp, stMemberDescriptor));
            }
          } else {
					for (int i = iStartVarToUse; i <= _iLastArrayIndex; i++) {
						string stMemberDescriptor = typeInfo.Value;
						stMemberDescriptor = _tableComplexElementDelegate.ReplaceTokenInString(stMemberDescriptor, StatementQueue.INDEX_SUBSTRING, i.ToString());
						stMemberDescriptor = _tableComplexElementDelegate.ReplaceTokenInString(stMemberDescriptor, StatementQueue.ROWCONST_SUBSTRING, i.ToString());
            string stTmp = GetCellHelpVar(typeInfo.Key, i);
						sb.AppendLine(string.Format("{0} := {1};", stTmp, stMemberDescriptor));
					}
          }

				} // end foreach  help variable expression element
			} // if _htExpressionTextVariables

			// Column keys are sorted so the calls run in ascending order; the check on the last
			// key holds for any key of 0 or more. nCells is set once before the loop and iCallType
			// is overwritten with 7, so the method re-enters itself with the same parameter block.
			if (0 < updateStatements.Keys.Count) {
				List<int> columns = updateStatements.Keys.ToList();
				columns.Sort();
				// do not add statement switch for empty tables
				if (0 < columns.Last() + 1) {
          string sParamCellCount = string.Empty;
          if (VisualizationProfileVersions.GE_V35_14) {
            sParamCellCount = string.Format("pElementCallParam^.nCells := {0};", _visibleRowCountExpression);
          } else {
					sParamCellCount = string.Format("pElementCallParam^.nCells := {0};", _iCountVisibleRows);
          }
          sb.AppendLine(sParamCellCount);
					sb.AppendLine(string.Format("pElementCallParam^.iCallType := {0};", 7));
					foreach (int column in columns) {
						sb.AppendLine(string.Format("pElementCallParam^.paCells := ADR(mTempElemsSimple{0});", column));
						sb.AppendLine(string.Format("pElementCallParam^.iColumn := {0};", column));
						sb.AppendLine("THIS^.ElementCall(pVisElement, parentVis, pElementCallParam);");
					} // end foreach
				} // end if
			} // end if

			sb.AppendLine(CreateComplexInputUpdateStatements(complexInputAssignments));

			return sb.ToString();
		} // end method CreateUpdateStatements_GE_V35_10

		/// <summary>
		/// Needs to be called after all 1.test for use and 2.test for assignment
		/// </summary>
		private Dictionary<int, List<string>> GenerateUpdateStatementsDictionary() {
			// Drains _updateStatementQueue, keeping only statements whose paCells^N column has a
			// template. Example: 'paCells^2.x := instvar_97;' becomes 'paCells^.x :=
			// maPropertyInfo2[i];' under key 2, or uses 'pPropertyInfos[i]' with the property-info
			// array, in which case the SEL pointer assignment is also inserted once at the head of
			// that column's list.
			Dictionary<int, List<string>> returnValue = new Dictionary<int, List<string>>();
			string[] tableCellTemplateElementHint = new string[] { "paCells^", "[ROWINDEX]" };
			HashSet<int> visibleColSwitchStatementGenerated = new HashSet<int>();
			bool generatePropertyInfoArrayVariable = (CompilerVersions.GE_V35_14_30 && VisualOptionsWatcher.Singleton.GeneralPropertySupport);

      while (_updateStatementQueue.Count > 0) {
				string stStatement = _updateStatementQueue.GetNextStatement(StatementQueue.SEARCH_FOR, tableCellTemplateElementHint, _tableComplexElementDelegate);
				if (null != stStatement) {
					// extract colIndex from statement
					int iSelColIndex;
					// ExplicitCapture keeps only the named group. A statement without paCells^ and
					// digits yields an empty capture, TryParse fails and the statement is dropped;
					// indices at or beyond the length of _bArrTemplateUsed are dropped too.
					if (int.TryParse(Regex.Match(stStatement, @"paCells\^(?<key>\d+)", RegexOptions.ExplicitCapture).Groups["key"].ToString(), out iSelColIndex)) {
						// check template hint instead of column index, fixes ID-900700175
						if (iSelColIndex < _bArrTemplateUsed.Length && _bArrTemplateUsed[iSelColIndex]) {
							// Remove key from statement
							stStatement = Regex.Replace(stStatement, @"paCells\^\d+", "paCells^");
							// Remove template assignment from statement (instvar_97)
							string newPropInfoName;
							if (generatePropertyInfoArrayVariable) {
								newPropInfoName = "pPropertyInfos[i]";
							} else {
								newPropInfoName = string.Format(PROPERTY_INFO_VAR_NAME_PREFIX, "a") + iSelColIndex.ToString() + "[i]";
							}
							stStatement = Regex.Replace(stStatement, @"instvar_\d+", newPropInfoName);
							if (!returnValue.ContainsKey(iSelColIndex)) {
								returnValue.Add(iSelColIndex, new List<string>());
							}
							returnValue[iSelColIndex].Add(stStatement);


							//! Note, that the row index within the generated statement will be replaced with index ('i'), not with 'iRow'!!!
							if (generatePropertyInfoArrayVariable) {
								if (!visibleColSwitchStatementGenerated.Contains(iSelColIndex)) {
									// this block must be entered only once for each table column
									string stTmpPtr = GetPropertyInfoPointerAssignment(iSelColIndex);
									returnValue[iSelColIndex].Insert(0, stTmpPtr); // statement will be modified within 'VisualElem.Visu_FbSimple.Update(pElement, parentVis, pInfo)'
									visibleColSwitchStatementGenerated.Add(iSelColIndex);
								}
							}
						} // end if
					} // end if
				} // end if
			} // end while

			return returnValue;
		}

		/// <summary>
		/// Branch 7 loops over the nCells cells passed in, computes each absolute data row, and
		/// only inside m_iFirstRowIndex..iUpperArrayBound runs the statements of the column named
		/// by iColumn. The loop is emitted even for an empty dictionary, leaving an empty CASE.
		/// </summary>
		private string CreateDynamicUpdateStatements(Dictionary<int, List<string>> updateStatements) {
			StringBuilder sb = new StringBuilder();

			if (null != updateStatements) {
				sb.AppendLine("paCells := pElementCallParam^.paCells;");
				sb.AppendLine("nCells := pElementCallParam^.nCells;");
				sb.AppendLine("IF paCells <> 0 THEN");
				sb.AppendLine("FOR i := 0 TO nCells - 1 DO");
				// Just for security do this check twice.
				sb.AppendLine("iCurrArrayIndex := ((pTable^.m_iFirstRowIndex + pTable^.prvFirstVisibleRow) + i);");
				sb.AppendLine("IF ((iCurrArrayIndex >= pTable^.m_iFirstRowIndex) AND (iCurrArrayIndex <= iUpperArrayBound)) THEN");

				sb.AppendLine("CASE pElementCallParam^.iColumn OF");
				foreach (KeyValuePair<int, List<string>> keyValue in updateStatements) {
					sb.AppendLine(keyValue.Key.ToString() + ":");
					foreach (string value in keyValue.Value) {
						sb.AppendLine(value);
					}
				}
				sb.AppendLine("END_CASE");
				sb.AppendLine("END_IF");

				sb.AppendLine("END_FOR");
				sb.AppendLine("END_IF");
			}
			return sb.ToString();
		} // end method

    /// <summary>
    /// Only combo tables pass the data array node to the column variable lookups; other tables pass
    /// null.
    /// </summary>
    private _3S.ElreVia.VisualElem.ITypeNode ComboboxDataArrayNode {
      get {
        if (_bComboTable) {
          return _dataArrayNode;
        }
        return null;
      }
    }

    /// <summary>
    /// Column setup before GE_V35_7: addresses of the first and second row's data, the column type
    /// taken from the second, m_iLineOffset as the difference of the two addresses (the byte stride
    /// between rows, e.g. 2 for an INT array), and the text vars array. Computed columns use
    /// cellVar helpers instead. Most lines go to both builders so the update branch can repeat
    /// them.
    /// </summary>
    private void CreateInitializationStatementsLT3_5_7_0(StringBuilder sbAssignments, StringBuilder sbAssignmentsForUpdate, string sVariableName, int iSelColIndex
      , int iFirstRowIndex, int iSecondRowIndex, int i) {
      string sTmpInitArrayAssigns = null;
      bool bValidOrEmpty = true;
      if (CompilerVersions.GE_V34_3 && _htExpressionTextVariables.ContainsKey(iSelColIndex)) {
        sVariableName = GetCellHelpVar(iSelColIndex, iFirstRowIndex);
        sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_pFirstCellData := ADR({1});\n", i, sVariableName);
        sbAssignments.Append(sTmpInitArrayAssigns);
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
        sVariableName = GetCellHelpVar(iSelColIndex, iSecondRowIndex);
      } else {
        sVariableName = TypeNodeTreeUtilities.GetColumnDataVariable(new TypeNodeTreeUtilities.ColumnDataInfos(iSelColIndex, -1, iFirstRowIndex.ToString(), 0, _visuElem, _position), _tableComplexElementDelegate, ComboboxDataArrayNode, null);
        if (CompilerVersions.GE_V35_6) {
          bValidOrEmpty = !string.IsNullOrEmpty(sVariableName);
          if (!bValidOrEmpty) {
            string sError = string.Format(Strings.TableNoVariableForColumn_Error, iSelColIndex);
            sbAssignments.AppendFormat("{{error '{0}' show_compile}}", sError);
          }
        }
        if (bValidOrEmpty) {
          sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_pFirstCellData := ADR({1});\n", i, sVariableName);
          sbAssignments.Append(sTmpInitArrayAssigns);
          sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
        }
        sVariableName = TypeNodeTreeUtilities.GetColumnDataVariable(new TypeNodeTreeUtilities.ColumnDataInfos(iSelColIndex, -1, iSecondRowIndex.ToString(), 1, _visuElem, _position), _tableComplexElementDelegate, ComboboxDataArrayNode, null);
        bValidOrEmpty = true;

        if (CompilerVersions.GE_V35_6) {
          bValidOrEmpty = !string.IsNullOrEmpty(sVariableName);
        }
      }
      if (bValidOrEmpty) {
        sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_pSecondCellData := ADR({1});\n", i, sVariableName);
        sbAssignments.Append(sTmpInitArrayAssigns);
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
        sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].ColumnType := __TYPEOF({1});\n", i, sVariableName);
        sbAssignments.Append(sTmpInitArrayAssigns);
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
      }
      sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_iLineOffset := pTable^.Columns.Column^[{1}].m_pSecondCellData - pTable^.Columns.Column^[{2}].m_pFirstCellData;\n", i, i, i);
      sbAssignments.Append(sTmpInitArrayAssigns);
      sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);

      sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_arrVisuFbAnalyzeTextVars := ADR({1}{2});\n", i, TEXTVAR_VAR_NAME_PREFIX, i);
      sbAssignments.Append(sTmpInitArrayAssigns);

      if (CompilerVersions.GE_V35_3_40 && VisualOptionsWatcher.Singleton.GeneralPropertySupport) {
        sbAssignments.Append("{implicit on}");
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
        sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_paBasePropertyInfo := ADR({1}{2});\n", i, BASE_PROPERTY_INFO_VAR_NAME_PREFIX, i);
        sbAssignments.Append(sTmpInitArrayAssigns);
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
        sbAssignments.Append("{implicit off}");
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
      }
    } // end method

    /// <summary>
    /// From profile GE_V35_14 the column takes its type from the first row's variable, found with
    /// the first row index expression and the visible index i; the cell data list collects the
    /// statements for branches 9 and 12. The column is linked to the table as parent, and DataArray
    /// is set to this function block instance.
    /// </summary>
    private void CreateInitializationStatementsGE3_5_14_0(StringBuilder sbAssignments, StringBuilder sbAssignmentsForUpdate, string sVariableName, int iSelColIndex
      , string expFirstRowIndex, int i, List<string> cellDataUpdateStatements) {

      if (CompilerVersions.GE_V34_3 && _htExpressionTextVariables.ContainsKey(iSelColIndex)) {
        sVariableName = GetCellHelpVar(iSelColIndex, 0);
      } else {
        sVariableName = TypeNodeTreeUtilities.GetColumnDataVariable(new TypeNodeTreeUtilities.ColumnDataInfos(iSelColIndex, i, expFirstRowIndex, 0, _visuElem, _position), _tableComplexElementDelegate, ComboboxDataArrayNode, cellDataUpdateStatements);
      }
      if (string.IsNullOrEmpty(sVariableName)) {
        string sError = string.Format(Strings.TableNoVariableForColumn_Error, iSelColIndex);
        sbAssignments.AppendFormat("{{error '{0}' show_compile}}", sError);
      } else {
        sbAssignments.Append(string.Format("pTable^.Columns.Column^[{0}].m_pParentElement := pTable;", i));
        sbAssignments.Append(string.Format("pTable^.Columns.Column^[{0}].DataArray := THIS^;\n", i));
        sbAssignments.Append(string.Format("pTable^.Columns.Column^[{0}].ColumnType := __TYPEOF({1});\n", i, sVariableName));
      }
      sbAssignments.Append(string.Format("pTable^.Columns.Column^[{0}].m_arrVisuFbAnalyzeTextVars := ADR({1}{2});\n", i, TEXTVAR_VAR_NAME_PREFIX, i));
    }

    /// <summary>
    /// Same as the GE_V35_14 variant, but the lookup gets an integer first row index and column
    /// index -1, and computed columns use the helper for the first row instead of row 0.
    /// </summary>
    private void CreateInitializationStatements_3_5_10_to_3_5_13_x(StringBuilder sbAssignments, StringBuilder sbAssignmentsForUpdate, string sVariableName
      , int iSelColIndex, int iFirstRowIndex, int i, List<string> cellDataUpdateStatements) {
      if (CompilerVersions.GE_V34_3 && _htExpressionTextVariables.ContainsKey(iSelColIndex)) {
        sVariableName = GetCellHelpVar(iSelColIndex, iFirstRowIndex);
      } else {
        sVariableName = TypeNodeTreeUtilities.GetColumnDataVariable(new TypeNodeTreeUtilities.ColumnDataInfos(iSelColIndex, -1, iFirstRowIndex.ToString(), 0, _visuElem, _position), _tableComplexElementDelegate, ComboboxDataArrayNode, cellDataUpdateStatements);
      }
      if (string.IsNullOrEmpty(sVariableName)) {
        string sError = string.Format(Strings.TableNoVariableForColumn_Error, iSelColIndex);
        sbAssignments.AppendFormat("{{error '{0}' show_compile}}", sError);
      } else {
        sbAssignments.Append(string.Format("pTable^.Columns.Column^[{0}].m_pParentElement := pTable;", i));
        sbAssignments.Append(string.Format("pTable^.Columns.Column^[{0}].DataArray := THIS^;\n", i));
        sbAssignments.Append(string.Format("pTable^.Columns.Column^[{0}].ColumnType := __TYPEOF({1});\n", i, sVariableName));
      }
      sbAssignments.Append(string.Format("pTable^.Columns.Column^[{0}].m_arrVisuFbAnalyzeTextVars := ADR({1}{2});\n", i, TEXTVAR_VAR_NAME_PREFIX, i));
    }

    /// <summary>
    /// Column setup for GE_V35_7 to GE_V35_9. With general property support the data is first
    /// wrapped by __PROPERTYINFO into mPropertyInfo{i} for the first row and maPropertyInfo{i}[0]
    /// for the second, and the cell data pointers address those infos; without it they address the
    /// variables. The info arrays are then wired to m_paPropertyInfo and m_pPropertyInfo1stCell.
    /// </summary>
    private void CreateInitializationStatements_3_5_7_to_3_5_9_x(StringBuilder sbAssignments, StringBuilder sbAssignmentsForUpdate, string sVariableName
      , int iSelColIndex, int iFirstRowIndex, int iSecondRowIndex, int i) {
      string sTmpInitArrayAssigns = null;
      bool bValidOrEmpty = true;
      if (_htExpressionTextVariables.ContainsKey(iSelColIndex)) {
        sVariableName = GetCellHelpVar(iSelColIndex, iFirstRowIndex);
        sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_pFirstCellData := ADR({1});\n", i, sVariableName);
        sbAssignments.Append(sTmpInitArrayAssigns);
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
        sVariableName = GetCellHelpVar(iSelColIndex, iSecondRowIndex);
      } else {
        sVariableName = TypeNodeTreeUtilities.GetColumnDataVariable(new TypeNodeTreeUtilities.ColumnDataInfos(iSelColIndex, -1, iFirstRowIndex.ToString(), 0, _visuElem, _position), _tableComplexElementDelegate, ComboboxDataArrayNode, null);
        if (string.IsNullOrEmpty(sVariableName)) {
          string sError = string.Format(Strings.TableNoVariableForColumn_Error, iSelColIndex);
          sbAssignments.AppendFormat("{{error '{0}' show_compile}}", sError);
        } else {
          string strTmp = null;
          if (VisualOptionsWatcher.Singleton.GeneralPropertySupport) {
            string sInfoVarName = string.Format(PROPERTY_INFO_VAR_NAME_PREFIX, string.Empty) + i.ToString(); // 'mInfo'
            sTmpInitArrayAssigns = string.Format("__PROPERTYINFO({0}, {1});\n", sVariableName, sInfoVarName);
            sbAssignments.Append(sTmpInitArrayAssigns);
            sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
            strTmp = sInfoVarName;
          } else {
            sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_pFirstCellData := ADR({1});\n", i, sVariableName);
            strTmp = sVariableName;
          }
          sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_pFirstCellData := ADR({1});\n", i, strTmp);
          sbAssignments.Append(sTmpInitArrayAssigns);
          sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
        } // end if
        
        // set second cell anyway since we have to evaluate it for this elrevia version. Second array is used internally.
        sVariableName = TypeNodeTreeUtilities.GetColumnDataVariable(new TypeNodeTreeUtilities.ColumnDataInfos(iSelColIndex, -1, iSecondRowIndex.ToString(), 1, _visuElem, _position), _tableComplexElementDelegate, ComboboxDataArrayNode, null);
        bValidOrEmpty = !string.IsNullOrEmpty(sVariableName);
      }
      if (bValidOrEmpty) {
        string strTmp = null;
        if (VisualOptionsWatcher.Singleton.GeneralPropertySupport) {
          string sInfoVarName = string.Format(PROPERTY_INFO_VAR_NAME_PREFIX, "a") + i.ToString() + "[0]";
          sTmpInitArrayAssigns = string.Format("__PROPERTYINFO({0}, {1});\n", sVariableName, sInfoVarName);
          sbAssignments.Append(sTmpInitArrayAssigns);
          sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
          strTmp = sInfoVarName;
        } else {
          sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_pSecondCellData := ADR({1});\n", i, sVariableName);
          sbAssignments.Append(sTmpInitArrayAssigns);
          sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
          strTmp = sVariableName;
        }
        sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_pSecondCellData := ADR({1});\n", i, strTmp);
        sbAssignments.Append(sTmpInitArrayAssigns);
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
        sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].ColumnType := __TYPEOF({1});\n", i, sVariableName);
        sbAssignments.Append(sTmpInitArrayAssigns);
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
      }

      sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_arrVisuFbAnalyzeTextVars := ADR({1}{2});\n", i, TEXTVAR_VAR_NAME_PREFIX, i);
      sbAssignments.Append(sTmpInitArrayAssigns);

      // beginning with elrevia v31 we don't have typenodes, hence we can't get a data source name -> getdata and getdatapointer are obsolete
      if (VisualOptionsWatcher.Singleton.GeneralPropertySupport) {
        // old element initialisation is used since the update must be able to adjust this pointer for every cell access..

        sTmpInitArrayAssigns = "{implicit on}";
        sbAssignments.Append(sTmpInitArrayAssigns);
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
        string sInfoVarName = string.Format(PROPERTY_INFO_VAR_NAME_PREFIX, "a") + i.ToString(); // maInfo
        sTmpInitArrayAssigns =
          string.Format("pTable^.Columns.Column^[{0}].m_paPropertyInfo := ADR({1});\n",
          i, sInfoVarName);
        sbAssignments.Append(sTmpInitArrayAssigns);
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
        sInfoVarName = string.Format(PROPERTY_INFO_VAR_NAME_PREFIX, string.Empty) + i.ToString(); // mInfo
        sTmpInitArrayAssigns =
          string.Format("pTable^.Columns.Column^[{0}].m_pPropertyInfo1stCell := ADR({1});\n",
          i, sInfoVarName);
        sbAssignments.Append(sTmpInitArrayAssigns);
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
        sTmpInitArrayAssigns = "{implicit off}";
        sbAssignments.Append(sTmpInitArrayAssigns);
        sbAssignmentsForUpdate.Append(sTmpInitArrayAssigns);
      }
    } // end method

    /// <summary>
    /// Body of branch 0. For each visible column it emits the cell array and counts, the
    /// version-specific data setup, template variable pointers from MAPPINGS (marking
    /// _bArrTemplateUsed), and per-row Initialize calls for toggle and tap inputs; then the row
    /// header, text assignments and input handlers follow. stAssignmentsForUpdate collects what the
    /// update branch replays.
    /// </summary>
    private string CreateInitializationStatements(List<string> cellDataUpdateStatements, out string stAssignmentsForUpdate) {
      StringBuilder sbAssignments = new StringBuilder();
      StringBuilder sbAssignmentsForUpdate = new StringBuilder();

      string sTmpInitArrayAssigns = null;
      string sVariableName = null;
			stAssignmentsForUpdate = null;

      int iFirstRowIndex = _tableComplexElementDelegate.GetVisualElemMemberIntValue("FirstRowIndex", 0);
      string expFirstRowIndex = _tableComplexElementDelegate.FirstRowIndexExpression;
      if (VisualizationProfileVersions.GE_V35_14) {
      sbAssignments.AppendLine(string.Format("pTable^.m_iFirstRowIndex := {0};", expFirstRowIndex));
      } else {
      sTmpInitArrayAssigns = string.Format("pTable^.m_iFirstRowIndex := {0};\n", iFirstRowIndex);
      sbAssignments.Append(sTmpInitArrayAssigns);
      }

      int iSelColIndex = -1;
      IStructuredTypeNode columnNode = null;
      int j = 0;
      _bArrTemplateUsed = new bool[_iCountColumns];
      bool bToggle = false;
      bool bTap = false;

      string stToDInt = string.Empty;
      // Under GE_V35_17 the row count expressions are wrapped in TO_INT; before that the empty
      // placeholder leaves just '(expr)'.
      if (CompilerVersions.GE_V35_17) {
				stToDInt = "TO_INT";
			}
      for (int i = 0; i < _iCountColumns; i++) {
        iSelColIndex = _tableComplexElementDelegate.GetNextSelectedColumnIndex(iSelColIndex);
        sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_arrCells := ADR({1}{2});\n", i, SIMPLE_VAR_NAME_PREFIX, i);
        sbAssignments.Append(sTmpInitArrayAssigns);
        if (VisualizationProfileVersions.GE_V35_14) {
          sbAssignments.AppendLine(string.Format("pTable^.Columns.Column^[{0}].RowCount := {2}({1});\n", i, _tableComplexElementDelegate.TotalRowCountExpression, stToDInt));
        }
        if (VisualizationProfileVersions.GE_V35_14) {
          sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_iCountCells := {2}({1});\n",
            i, _visibleRowCountExpression, stToDInt);
        } else {
        sTmpInitArrayAssigns = string.Format("pTable^.Columns.Column^[{0}].m_iCountCells := {1};\n", i, _iCountVisibleRows);
        }
        sbAssignments.Append(sTmpInitArrayAssigns);

        // The second row used for the stride is clamped to the column's last row under GE_V35:
        // first row 0 with RowCount 1 gives min(1, 0) = 0, so both pointers address the same
        // element.
        int iSecondRowIndex = iFirstRowIndex + 1;
        if (CompilerVersions.GE_V35) {
          int columnCountOfRows = _tableComplexElementDelegate.GetVisualElemMemberIntValue(string.Format("Columns.Column.[{0}].RowCount", i), 1);
          iSecondRowIndex = Math.Min(iSecondRowIndex, iFirstRowIndex + columnCountOfRows - 1);
        }

        // Dispatch by compiler and visualization profile version; below compiler GE_V35_7 the
        // oldest variant is used whatever the profile.
        if (CompilerVersions.GE_V35_7) {
          if (VisualizationProfileVersions.GE_V35_14) {
            CreateInitializationStatementsGE3_5_14_0(sbAssignments, sbAssignmentsForUpdate, sVariableName
              , iSelColIndex, expFirstRowIndex, i, cellDataUpdateStatements
              );
          } else if (VisualizationProfileVersions.GE_V35_10) {
            CreateInitializationStatements_3_5_10_to_3_5_13_x(sbAssignments, sbAssignmentsForUpdate, sVariableName
              , iSelColIndex, iFirstRowIndex, i, cellDataUpdateStatements
              );
          } else if (VisualizationProfileVersions.GE_V35_7) {
            CreateInitializationStatements_3_5_7_to_3_5_9_x(sbAssignments, sbAssignmentsForUpdate, sVariableName
              , iSelColIndex, iFirstRowIndex, iSecondRowIndex, i
              );
          } else 
          {
            CreateInitializationStatementsLT3_5_7_0(sbAssignments, sbAssignmentsForUpdate, sVariableName
              , iSelColIndex, iFirstRowIndex, iSecondRowIndex, i
              );
          }
        } else {
          CreateInitializationStatementsLT3_5_7_0(sbAssignments, sbAssignmentsForUpdate, sVariableName
            , iSelColIndex, iFirstRowIndex, iSecondRowIndex, i
            );
        }

        columnNode = TypeNodeTreeUtilities.GetColumnNode(iSelColIndex, _visuElem);

				// The template flag is set inside the mapping loop, so it stays false when
				// MAPPINGS is empty. For each used variable, every row's cell gets a pointer into
				// the matching generated array, in the form {cell array}{i}[row].{variableST} :=
				// ADR({variableGenerated}{i}[row]).
				for (j = 0; j < VariableInitializationMapping.MAPPINGS.Length; j++) {
					if (null != columnNode && TypeNodeTreeUtilities.IsColumnNodeSelected(columnNode)
						&& TypeNodeTreeUtilities.IsTemplateSelected(columnNode)
						) {
						_bArrTemplateUsed[i] = true;
						if (TypeNodeTreeUtilities.IsVariableUsed(columnNode, VariableInitializationMapping.MAPPINGS[j].variableST)) {
              if (VisualizationProfileVersions.GE_V35_14) {
                sbAssignments.AppendLine(string.Format("FOR i := 0 TO {0}-1 DO", _visibleRowCountExpression));
                sbAssignments.AppendLine(string.Format("{0}{1}[i].{2} := ADR({3}{4}[i]);", SIMPLE_VAR_NAME_PREFIX, i, VariableInitializationMapping.MAPPINGS[j].variableST
                  , VariableInitializationMapping.MAPPINGS[j].variableGenerated, i));
                sbAssignments.AppendLine("END_FOR");
              } else {
							for (int iCol = 0; iCol < _iCountVisibleRows; iCol++) {
								sTmpInitArrayAssigns = string.Format("{0}{1}[{2}].{3} := ADR({4}{5}[{6}]);\n", SIMPLE_VAR_NAME_PREFIX, i, iCol, VariableInitializationMapping.MAPPINGS[j].variableST
									, VariableInitializationMapping.MAPPINGS[j].variableGenerated, i, iCol
									);
								sbAssignments.Append(sTmpInitArrayAssigns);
							} // end for
            }
					} // end if
				}
				} // end if
				// Toggle inputs are initialized with 0 and tap inputs without arguments, one call
				// per row, either in a generated FOR loop under GE_V35_14 or unrolled otherwise.
				bToggle = _columnComplexInputs.HasComplexInput(ColumnComplexInput.TOGGLE, iSelColIndex);
				bTap = _columnComplexInputs.HasComplexInput(ColumnComplexInput.TAP, iSelColIndex);

        if (VisualizationProfileVersions.GE_V35_14) {
          if (bToggle) {
            sbAssignments.AppendLine(string.Format("FOR i := 0 TO {0}-1 DO", _visibleRowCountExpression));
            sbAssignments.AppendLine(string.Format("{0}{1}[i].Initialize(0);", TOGGLE_VAR_NAME_PREFIX, i)
              );
            sbAssignments.AppendLine("END_FOR");
					}
          if (bTap) {
            sbAssignments.AppendLine(string.Format("FOR i := 0 TO {0}-1 DO", _visibleRowCountExpression));
            sbAssignments.AppendLine(string.Format("{0}{1}[i].Initialize();", TAP_VAR_NAME_PREFIX, i)
              );
            sbAssignments.AppendLine("END_FOR");
				}
        } else {
				for (int iCol = 0; iCol < _iCountVisibleRows; iCol++) {
					if (bToggle) {
						sTmpInitArrayAssigns = string.Format("{0}{1}[{2}].Initialize(0);", TOGGLE_VAR_NAME_PREFIX, i, iCol);
						sbAssignments.AppendLine(sTmpInitArrayAssigns);
					}
					if (bTap) {
						sTmpInitArrayAssigns = string.Format("{0}{1}[{2}].Initialize();", TAP_VAR_NAME_PREFIX, i, iCol);
						sbAssignments.AppendLine(sTmpInitArrayAssigns);
					}
				} // end for iCol
      }
			} // end for i: all selected columns

      // Combo tables have no row header column, so its cells and labels are not wired.
      if (!_bComboTable) {
        sbAssignments.Append("pTable^.m_RowHeaderColumn.m_arrCells := ADR(mTempElemsTextRowHeader);\n");
        if (VisualizationProfileVersions.GE_V35_14) {
          sbAssignments.AppendLine(string.Format("pTable^.m_RowHeaderColumn.m_iCountCells := {1}({0});\n",
              _visibleRowCountExpression,
              stToDInt));
        } else {
        sTmpInitArrayAssigns = string.Format("pTable^.m_RowHeaderColumn.m_iCountCells := {0};\n", _iCountVisibleRows);
        sbAssignments.Append(sTmpInitArrayAssigns);
        }
        if (VisualOptionsWatcher.Singleton.UseUnicodeStrings && CompilerVersions.GE_V33_1_0) {
          sbAssignments.Append("pTable^.m_RowHeaderColumn.m_arrCellLabelsW := ADR(mTempElemsTextRowHeaderText);\n");
        } else {
          sbAssignments.Append("pTable^.m_RowHeaderColumn.m_arrCellLabels := ADR(mTempElemsTextRowHeaderText);\n");
      }
      }
      //------------------------ Begin handle initial statements for expressions ----------------------

      string[] textAssignmentsArr = _textAssignmentList.GetAssignments(_mapColIndex);
      if (null != textAssignmentsArr) {
        for (int i = 0; i < textAssignmentsArr.Length; i++) {
          if (VisualizationProfileVersions.GE_V35_14) {
            sbAssignments.AppendLine(string.Format("FOR i := 0 TO {0}-1 DO",
              _visibleRowCountExpression));
            sTmpInitArrayAssigns = string.Format(textAssignmentsArr[i], "i");
            sbAssignments.Append(sTmpInitArrayAssigns);
            sbAssignments.AppendLine("END_FOR");
          } else {
          for (int iCol = 0; iCol < _iCountVisibleRows; iCol++) {
            sTmpInitArrayAssigns = string.Format(textAssignmentsArr[i], iCol);
            sbAssignments.Append(sTmpInitArrayAssigns);
          } // end for next column
        }
      } // end for all statements
      } // end if  there are text assignments

      //---------------------- End handle initial statements for expressions -------------------------
      if (_inputStatementQueue.Count > 0) {
        iSelColIndex = -1;
        ITypeNode typeNodeTooltipIndex = null;
        IBasicTypeNode typeNodeBasicTooltipIndex = null;
        for (int i = 0; i < _iCountColumns; i++) {
          iSelColIndex = _tableComplexElementDelegate.GetNextSelectedColumnIndex(iSelColIndex);
          columnNode = TypeNodeTreeUtilities.GetColumnNode(iSelColIndex, _visuElem);
          typeNodeTooltipIndex = TypeNodeTreeUtilities.FindNodeByPathSuffix(columnNode, "stTooltipIndex");
          if (null != typeNodeTooltipIndex && typeNodeTooltipIndex is IBasicTypeNode) {
            typeNodeBasicTooltipIndex = (IBasicTypeNode)typeNodeTooltipIndex;
            if (null != typeNodeBasicTooltipIndex.Value
              && typeNodeBasicTooltipIndex.Value is string
              && ((string)typeNodeBasicTooltipIndex.Value).Length > 0) {
              if (VisualizationProfileVersions.GE_V35_14) {
                sbAssignments.AppendLine(string.Format("FOR i := 0 TO {0}-1 DO",
                  _visibleRowCountExpression));
                sbAssignments.AppendLine(string.Format("{0}{1}[i].m_pInputHandler := pTable^.prvGetInputHandler();",
                  SIMPLE_VAR_NAME_PREFIX, i));
                sbAssignments.AppendLine("END_FOR");
              } else {
              for (j = 0; j < _iCountVisibleRows; j++) {
                sTmpInitArrayAssigns = string.Format("{0}{1}[{2}].m_pInputHandler := pTable^.prvGetInputHandler();", SIMPLE_VAR_NAME_PREFIX, i, j);
                sbAssignments.AppendLine(sTmpInitArrayAssigns);
              }
            }
          }
        } // end for i all columns
      }
      } // end if  input statement queue is not empty

      stAssignmentsForUpdate = sbAssignmentsForUpdate.ToString();
      return sbAssignments.ToString();
    } // end method

    /// <summary>
    /// Determines from SIMPLE_VAR_NAME_PREFIX inside the stStatement, whether the statement is unwanted.
    /// </summary>
    /// <param name="stStatement"></param>
    /// <returns>true if the code snippet contains no array start after SIMPLE_VAR_NAME_PREFIX and a parsable integer 
    /// that fits into the bounds of _bArrTemplateUsed; the current value of the array is of no concern.</returns>
    private bool IsToUseStatement(string stStatement) {
      // Reads the digits between mTempElemsSimple and the first '[': 'mTempElemsSimple3[0].x'
      // gives 3, and the result is _bArrTemplateUsed[3]. Missing pieces, non-numeric text (the
      // parse exception is swallowed) and indices out of range all give false.
      string sTmp = "mTempElemsSimple";
      bool bValid = false;
      int iStartIndex = stStatement.IndexOf(sTmp) + sTmp.Length;
      int iLen = stStatement.IndexOf("[") - iStartIndex;
      string stNum = null;
      if (iStartIndex >= 0 && iLen > 0) {
        stNum = stStatement.Substring(iStartIndex, iLen);
      }
      if (null != stNum) {
        try {
          int iCheck = int.Parse(stNum);
          if (iCheck >= 0 && iCheck < _bArrTemplateUsed.Length) {
            bValid = _bArrTemplateUsed[iCheck];
          }
        } catch (Exception) {
        }
      }
      return bValid;
    }

		/// <summary>
		/// When the member holds a non-empty value, emits e.g.
		/// 'pTable^.m_SelectionConfiguration.pSelYVariable := ADR(gSelY);' so the table points at
		/// the configured variable.
		/// </summary>
		private void AddVariableIfConfigured(StringBuilder sbAssignments, string stMemberPath) {
			IVisualElemMember elemMem = _visuElem.GetVisualElemMember(stMemberPath);
			if (null != elemMem && null != elemMem.Value) {
				string stValue = elemMem.Value.ToString();
				if (!string.IsNullOrEmpty(stValue)) {
					sbAssignments.AppendFormat("pTable^.{0} := ADR({1});", stMemberPath, stValue);
				}
			}
		}

    /// <summary>
    /// Update branch before GE_V35_10. It replays initialization assignments, traces under LT_V34
    /// when VISU_TRACETABLEINPUT is defined, refreshes computed-column helpers, then drains the
    /// update queue, keeping statements for template columns. Under GE_V35_6 kept statements are
    /// grouped by their position j in each batch; earlier versions emit each one at once.
    /// </summary>
    private string CreateUpdateStatements(string stInitializationAssignmentsForUpdate) {
			StringBuilder sb = new StringBuilder();
			// set STRUCT constant until we can initialize CONSTANT structs.
			if (CompilerVersions.GE_V35_6) {
				sb.Append("{implicit on}");
				sb.AppendLine(stInitializationAssignmentsForUpdate);
				sb.Append("{implicit off}");

				AddVariableIfConfigured(sb, "m_SelectionConfiguration.pSelYVariable");
				AddVariableIfConfigured(sb, "m_SelectionConfiguration.pSelXVariable");
				AddVariableIfConfigured(sb, "m_SelectionConfiguration.pSelYValidVariable");
				AddVariableIfConfigured(sb, "m_SelectionConfiguration.pSelXValidVariable");
			}

			#region Trace section
			if (CompilerVersions.LT_V34) {
				sb.AppendLine("{IF defined(VISU_TRACETABLEINPUT)}");
				sb.AppendLine("Visu_Output_4('pTable^.m_iFirstRowIndex = ',INT_TO_STRING(pTable^.m_iFirstRowIndex),', pTable^.m_iFirstVisibleRow = ',INT_TO_STRING(pTable^.m_iFirstVisibleRow));");
				sb.AppendLine("Visu_Output_2('iUpperArrayBound = ', INT_TO_STRING(iUpperArrayBound));");
				sb.AppendLine("{END_IF}");
			}
			#endregion 

      if (0 < _htExpressionTextVariables.Count) {
        int iStartVarToUse = _tableComplexElementDelegate.GetVisualElemMemberIntValue("FirstRowIndex", 0);
        foreach (KeyValuePair<int, string> typeInfo in _htExpressionTextVariables) {
          for (int i = iStartVarToUse; i <= _iLastArrayIndex; i++) {
            string stMemberDescriptor = typeInfo.Value;
            stMemberDescriptor = _tableComplexElementDelegate.ReplaceTokenInString(stMemberDescriptor, StatementQueue.INDEX_SUBSTRING, i.ToString());
            stMemberDescriptor = _tableComplexElementDelegate.ReplaceTokenInString(stMemberDescriptor, StatementQueue.ROWCONST_SUBSTRING, i.ToString());
            string stTmp = GetCellHelpVar(typeInfo.Key, i);
            sb.AppendLine(string.Format("{0} := {1};", stTmp, stMemberDescriptor));
          } // end for
        } // end foreach  help variable expression element
      } // if _htExpressionTextVariables

      if (CompilerVersions.GE_V35_6) {
        TemplateColumnAssignmentManager templateColumnAssignmentManager = new TemplateColumnAssignmentManager();
        int[] tableCellTemplateElementRows;
        string[] cellStatements;
        int j;
        while (_updateStatementQueue.Count > 0) {
          cellStatements = _updateStatementQueue.GetNextStatements(_tableComplexElementDelegate);
					if (null != cellStatements) {
						for (j = 0; j < cellStatements.Length; j++) {
							if (IsToUseStatement(cellStatements[j])) {
								templateColumnAssignmentManager.AddAssignment(j, cellStatements[j]);
							}
						}
					} // end if
        } // end while

        tableCellTemplateElementRows = templateColumnAssignmentManager.GetRowIndices();
        if (null != tableCellTemplateElementRows) {
          int k;
          string sTmpStatements;
          for (k = 0; k < tableCellTemplateElementRows.Length; k++) {
            sTmpStatements = templateColumnAssignmentManager.GetAssignments(k);
            TemplateColumnAssignmentManager.AddStatement(sb, k, sTmpStatements);
          } // end for
        } // end if  row were added
			} // end if _>= GE_V35_6
      else {
        while (_updateStatementQueue.Count > 0) {
          string[] cellStatements = _updateStatementQueue.GetNextStatements(_tableComplexElementDelegate);
					if (null != cellStatements) {
            for (int j = 0; j < cellStatements.Length; j++) {
							if (IsToUseStatement(cellStatements[j])) {
								TemplateColumnAssignmentManager.AddStatement(sb, j, cellStatements[j]);
              }
            }
          }
        }
      }

      // Complex input updates are appended without recording per-column assignments, so the input
      // branch inserts none on these versions.
      sb.AppendLine(CreateComplexInputUpdateStatements(null));

      return sb.ToString();
    }

    /// <summary>
    /// Walks every column with complex inputs and appends the per-row statements of each input; the
    /// dictionary, when given, receives one input-handling assignment per visible column.
    /// </summary>
    private string CreateComplexInputUpdateStatements(Dictionary<int, string> complexInputAssignments) {
      StringBuilder sb = new StringBuilder();

      ColumnComplexInput[] columnComplexInputs = null;
      int[] columns = _columnComplexInputs.GetColumns();
      if (null != columns) {
        for (int i = 0; i < columns.Length; i++) {
          columnComplexInputs = _columnComplexInputs.GetColumnComplexInput(columns[i]);
          if (null != columnComplexInputs) {
            for (int j = 0; j < columnComplexInputs.Length; j++) {
              sb.AppendLine(CreateComplexInputUpdateStatements(complexInputAssignments, columnComplexInputs[j]));
            }
          }
        }
      }

			return sb.ToString();
		} // end method

    /// <summary>
    /// This method rips off the __PROPERTYINFO call from the statement.
    /// (elrevia v35 only) The elrevia code generator replaces the statement
    /// <code>
    /// __PROPERTYINFO(Columns.Column.[1].Template.ShadowStyle, maPropertyInfo13[iRow])
    /// </code>
    /// with the following code sections:
    /// <code>
    /// __PROPERTYINFO(&lt;section1&gt;
    /// &lt;section2&gt;
    /// &lt;section3&gt;, &lt;section4&gt;,
    /// </code>
    /// section1 = (2nd operand) 'mTempInputElementShadowStyle1cell1'  ! This is exactly the input property info value
    /// section2 = (1st operand) '{assert(hastype(variable:genvInput1, VisuElem.VisuEnumVarExtensionType.Conversion), ''Variable is not a conversion extension'');
    ///                     IF genvInput1 = 0 THEN
    ///                         mTempInputElementShadowStyle1cell1 := __VARINFO(testglobalvar1, 0, mStringTemp1);
    ///                     ELSE
    ///                         mTempInputElementShadowStyle1cell1 := __VARINFO(testglobalvar1, 1, mStringTemp2);
    ///                     END_IF;'
    /// section3 = ')'
    /// section4 = (3rd operand) 'maPropertyInfo13[iRow]'
    /// This results in the array [1] having the property of [0] assigned; property info information generation is done.
    /// This method removes the section2 and section 3, so this results into
    /// <code>
    /// __PROPERTYINFO(mTempInputElementShadowStyle1cell1, maPropertyInfo13[iRow]
    /// </code>
    /// </summary>
    /// <param name="stStatement"></param>
    /// <param name="iColIndex"></param>
    /// <returns></returns>
    private string CreateComplexInputPropertyInfoCall(string stStatement, int iColIndex) {
      // Returns the __PROPERTYINFO part of the statement, or an empty string before GE_V35_7 or
      // when the call is absent. The text from __PROPERTYINFO on is cut at '{assert' or, failing
      // that, at 'Columns.Column.', and then parsed; if its second operand is a complex input
      // local variable, that name is replaced by the column- and ROWINDEX-specific name from
      // ComplexInputLocalVarIdentification.
      string returnvalue = string.Empty;
      if (CompilerVersions.GE_V35_7) { // check for expression used in property defined
        int iSearch = stStatement.IndexOf("__PROPERTYINFO");
        if (0 <= iSearch) {
          // first: delete everything after the call entirely
          returnvalue = stStatement.Substring(iSearch);
          iSearch = returnvalue.IndexOf("{assert");
          if (0 <= iSearch) {
            returnvalue = returnvalue.Substring(0, iSearch);
          } else {
            iSearch = returnvalue.IndexOf("Columns.Column.");
            if (0 <= iSearch) {
              returnvalue = returnvalue.Substring(0, iSearch);
            }
          }

          // elrevia v35.9 adds iec-assert and iec-if statements if the bound addressing property is an expression
          //  __PROPERTYINFO(
          // {assert(hastype(variable:genvInput1, VisuElem.VisuEnumVarExtensionType.Conversion), 'Variable is not a conversion extension');
          // IF genvInput1 = 0 THEN
          //      mTempInputElementShadowStyle1cell1 := __VARINFO(testglobalvar1, 0, mStringTemp1);
          //  ELSE
          //      mTempInputElementShadowStyle1cell1 := __VARINFO(testglobalvar1, 1, mStringTemp2);
          // END_IF; 
          // , maPropertyInfo13[iRow]
          IScanner cutOffScanner = APEnvironment.LanguageModelMgr.CreateScanner(returnvalue, false, false, false, false);
          var cutOffParser = APEnvironment.LanguageModelMgr.CreateParser(cutOffScanner) as IParser2;
          IOperatorExpression cutOffOperatorExpression = cutOffParser.ParseExpression() as IOperatorExpression;
          if (null != cutOffOperatorExpression) {
            IExpression[] operands = cutOffOperatorExpression.Operands;
            if (null != operands && 2 == operands.Length) {
              IVariableExpression ctrlLocVariableExpr = operands[1] as IVariableExpression;
              if (null != ctrlLocVariableExpr) {
                string stMemberDescriptor = ctrlLocVariableExpr.Name;

                if (_complexInputLocalVarManager.HasVariable(stMemberDescriptor)) {
                  // The search starts at the last comma so that the operand's occurrence after it
                  // is replaced, not an earlier one.
                  iSearch = returnvalue.LastIndexOf(",");
                  iSearch = returnvalue.IndexOf(stMemberDescriptor, iSearch);
                  string sPre = returnvalue.Substring(0, iSearch);
                  string sPost = returnvalue.Substring(iSearch + stMemberDescriptor.Length);
                  returnvalue = sPre + ComplexInputLocalVarIdentification.GetVariable(stMemberDescriptor, iColIndex, "ROWINDEX") + sPost;
                }
              }
            }
          }
        }
      }
      return returnvalue;
    }

    /// <summary>
    /// For 'x := ADR(v)' where v is a complex input local variable, v is renamed to its column- and
    /// ROWINDEX-specific name at the parsed position. Other statements, and every statement before
    /// GE_V35_7 or without a property info prefix, are returned unchanged.
    /// </summary>
    private string ModifyComplexInputAddressAssignForPropertySupprt(string stAddressAssign, string stPropertyInfoCall, int iColIndex) {
      if (CompilerVersions.GE_V35_7 && !string.IsNullOrEmpty(stPropertyInfoCall)) {
        IScanner cutOffScanner = APEnvironment.LanguageModelMgr.CreateScanner(stAddressAssign, false, false, false, false);
        var cutOffParser = APEnvironment.LanguageModelMgr.CreateParser(cutOffScanner) as IParser2;
				IExpression tmpExpression = cutOffParser.ParseExpression();
				IAssignmentExpression cutOffOperatorExpression = tmpExpression as IAssignmentExpression;
        if (null != cutOffOperatorExpression) {
          IOperatorExpression opExpr = cutOffOperatorExpression.RValue as IOperatorExpression;
          if (null != opExpr && Operator.Addr == opExpr.Code && 1 == opExpr.Operands.Length) {
            IVariableExpression subVarExpr = opExpr.Operands[0] as IVariableExpression;
            if (null != subVarExpr) {
              string stMemberDescriptor = subVarExpr.Name;
              if (_complexInputLocalVarManager.HasVariable(stMemberDescriptor)) {
                int iSearch = ((IExprement)subVarExpr).Position.PositionOffset;
                string sPre = stAddressAssign.Substring(0, iSearch);
                string sPost = stAddressAssign.Substring(iSearch + stMemberDescriptor.Length);
                stAddressAssign = sPre + ComplexInputLocalVarIdentification.GetVariable(stMemberDescriptor, iColIndex, "ROWINDEX") + sPost;
              }
            }
          }
        }
      }
      return stAddressAssign;
    }

    /// <summary>
    /// Turns each stored statement into per-row statements. 'INDEX]' becomes an absolute row ending
    /// in ROWINDEX; the part after '.Template' is re-targeted at 'mTemp{input}Input{col}[ROWINDEX]'
    /// and prefixed with the property info call; toggle/tap names move from the selected to the
    /// visible suffix; then ROWINDEX is expanded for each row.
    /// </summary>
    private string CreateComplexInputUpdateStatements(Dictionary<int, string> complexInputAssignments, ColumnComplexInput columnComplexInput) {
      StringBuilder sb = new StringBuilder();
      string[] statements = columnComplexInput.GetStatements();
      string stInputAssignment = null;
      string stSearchPattern = ".Template";
      int iSearch = 0;
      StringBuilder sbPropertyInfoCall = null; // temporary pattern
      int j = 0;
      int iSelectedColumnIndex = columnComplexInput.GetColIndex();
      int iVisibleColumnIndex = _mapColIndex[iSelectedColumnIndex];
      string stToggleInput = TOGGLE_VAR_NAME_PREFIX + iVisibleColumnIndex.ToString();
      string stToggleInputOrg = TOGGLE_VAR_NAME_PREFIX + iSelectedColumnIndex.ToString();
      string stTapInput = TAP_VAR_NAME_PREFIX + iVisibleColumnIndex.ToString();
      string stTapInputOrg = TAP_VAR_NAME_PREFIX + iSelectedColumnIndex.ToString();
      // IMPORTANT! mTempToggle Input [x]-index which refers to Col. index at creation time and has changed since t hen..
      if (null != statements && 0 < statements.Length) {
        for (int i = 0; i < statements.Length; i++) {
          stInputAssignment = statements[i];
          stInputAssignment = stInputAssignment.Replace("INDEX]", "pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + ROWINDEX]");

          string stPropertyInfoCall = CreateComplexInputPropertyInfoCall(stInputAssignment, iVisibleColumnIndex);
          iSearch = stInputAssignment.IndexOf(stSearchPattern);
          if (0 <= iSearch) {
            stInputAssignment = stInputAssignment.Substring(iSearch + stSearchPattern.Length);
            // Built with the selected index; when the input name produces mTempToggleInput or
            // mTempTapInput, the replacements below switch it to the visible suffix, e.g. column 3
            // shown at 1 turns mTempToggleInput3 into mTempToggleInput1.
            string stArrConversionVarName = string.Format("mTemp{0}Input{1}[ROWINDEX]", columnComplexInput.GetInputName(), columnComplexInput.GetColIndex());
            sbPropertyInfoCall = new StringBuilder();
            sbPropertyInfoCall.Append(stPropertyInfoCall);
            // .Enabled := maExpressionTextVariables1cell17_0]...OpTemp8[ROWINDEX] ==> mTempinputarrayConversionVar[ROWINDEX].Enabled := maExpressionTextVariables[1]...OpTemp8[ROWINDEX]
            string stNewStatement = stArrConversionVarName + stInputAssignment;

            stNewStatement = ModifyComplexInputAddressAssignForPropertySupprt(stNewStatement, stPropertyInfoCall, iVisibleColumnIndex);
            sbPropertyInfoCall.Append(stNewStatement);
            stInputAssignment = sbPropertyInfoCall.ToString();
          } // end if

          stInputAssignment = stInputAssignment.Replace(stToggleInputOrg, stToggleInput);
          stInputAssignment = stInputAssignment.Replace(stTapInputOrg, stTapInput);

          if (VisualizationProfileVersions.GE_V35_14) {
            for (j = 0; j < _maxVisibleRowCount; j++) {
              sb.AppendLine(stInputAssignment.Replace("ROWINDEX", string.Empty + j.ToString()));
            }
          } else {
          for (j = 0; j < _iCountVisibleRows; j++) {
            sb.AppendLine(stInputAssignment.Replace("ROWINDEX", string.Empty + j.ToString()));
          } // end for update all cells
          }
          // Only the first statement of each visible column is kept for input handling: with
          // property support as a CASE iRow over all rows, otherwise with ROWINDEX replaced by the
          // iRow of the generated code.
          if (null != complexInputAssignments && !complexInputAssignments.ContainsKey(iVisibleColumnIndex)) {
            if (VisualOptionsWatcher.Singleton.GeneralPropertySupport) {
              StringBuilder sbSwitch = new StringBuilder();
              sbSwitch.AppendLine("CASE iRow OF");
              if (VisualizationProfileVersions.GE_V35_14) {
              for (int iRow = 0; iRow < _maxVisibleRowCount; iRow++) {
                sbSwitch.AppendLine(iRow.ToString() + ":");
                sbSwitch.AppendLine(stInputAssignment.Replace("ROWINDEX", iRow.ToString()));
              }
              } else {
              for (int iRow = 0; iRow < _iCountVisibleRows; iRow++) {
                sbSwitch.AppendLine(iRow.ToString() + ":");
                sbSwitch.AppendLine(stInputAssignment.Replace("ROWINDEX", iRow.ToString()));
              }
            }
              sbSwitch.AppendLine("END_CASE");
              complexInputAssignments.Add(iVisibleColumnIndex, sbSwitch.ToString());
            } else {
              complexInputAssignments.Add(iVisibleColumnIndex, stInputAssignment.Replace("ROWINDEX", "iRow"));
            }
          } // end if
        } // end for
      } // end if


      return sb.ToString();
    }

    /// <summary>
    /// Branch 2 for input actions: a CASE over the visible column, inside it a CASE over iMethod
    /// with each action's adjusted statements. Under GE_V35_3 consecutive actions of the same type
    /// share one label, e.g. types 1, 1, 2 give labels 1 and 2; earlier versions label every
    /// action. Used expressions are collected for registration, and complex input handling is
    /// appended.
    /// </summary>
    private string CreateHandleInputStatements(Dictionary<string, object> inInputActionUsedExpressions, Dictionary<int, string> complexInputAssignments) {
      StringBuilder sb = new StringBuilder();

      int[] columns = _columnInputActions.GetColumns();
      ColumnInputAction[] columnInputActions = null;
      int iType = 0;
      int iLastType = -1;
      int iSelectedCol = 0;

      // if there are any two actions with different types, then we need to make a switch between those types;
      // otherwise we don't even need a case structure for that, since any action has the same type.
      if (null != columns) {
        if (CompilerVersions.GE_V35_13) {
          // since elrevia v35.13 using this variable is the default mechanism for accessing the parent visu
          // (Note, that this variable is not equal pClientData which points to the client data of the viewed visu!)
          sb.AppendLine("__QUERYPOINTER(parentVis, m_pParentVisu);");
        }
        sb.AppendLine("iRow := pElementCallParam^.iRow;");
        // ----------------------------------------------
        if (CompilerVersions.LT_V34) {
          sb.AppendLine("{IF defined(VISU_TRACETABLEINPUT)}");
          if (CompilerVersions.GE_V33_1_20) {
          sb.AppendLine(string.Format("Visu_Output({0} ({0} ({0} ('ElementCall: iRow ', INT_TO_STRING(iRow)), {0} (', iCol ', INT_TO_STRING(pElementCallParam^.iColumn))), {0} (', iMethod ', DWORD_TO_STRING(pElementCallParam^.iMethod))));"
            , _identifiers.StandardConcat));
          } else {
          sb.AppendLine("Visu_Output(CONCAT (CONCAT (CONCAT ('ElementCall: iRow ', INT_TO_STRING(iRow)), CONCAT (', iCol ', INT_TO_STRING(pElementCallParam^.iColumn))), CONCAT (', iMethod ', DWORD_TO_STRING(pElementCallParam^.iMethod))));");
        }
          sb.AppendLine("{END_IF}");
        }
        // ----------------------------------------------
        sb.AppendLine("CASE pElementCallParam^.iColumn OF");
        for (int j = 0; j < columns.Length; j++) {
          iSelectedCol = columns[j];
          iSelectedCol = _mapColIndex[iSelectedCol];
          sb.Append(iSelectedCol).AppendLine(": CASE pElementCallParam^.iMethod OF");

          columnInputActions = _columnInputActions.GetColumnInputAction(columns[j]);
          if (null != columnInputActions) {
            for (int i = 0; i < columnInputActions.Length; i++) {
              iType = columnInputActions[i].GetActionType();
              if (CompilerVersions.GE_V35_3) {
                if (iLastType != iType) {
                  sb.Append(iType).AppendLine(":");
                }
              } else {
                sb.Append(iType).AppendLine(":");
              }
              sb.AppendLine(AdjustInputStatements(columnInputActions[i]));

              string[] collectedExpressions = columnInputActions[i].GetCollectedExpressions();
              if (null != collectedExpressions) {
                for (int j2 = 0; j2 < collectedExpressions.Length; j2++) {
                  if (!inInputActionUsedExpressions.ContainsKey(collectedExpressions[j2])) {
                    // this is a table cell specific  statement assignment it will be created in update statement loop
                    // in case of text arrays AND of the form
                    // INDEX+iRow...
                    if (!collectedExpressions[j2].StartsWith("arrgenv", StringComparison.OrdinalIgnoreCase)
                      || !collectedExpressions[j2].Contains("[")) {
                      inInputActionUsedExpressions.Add(collectedExpressions[j2], null);
                    }
                  }
                } // end for
              } // end if
              iLastType = iType;
            } // end for action types
          } // end if
          iLastType = -1;
          sb.AppendLine("END_CASE");
        } // end for available actions
        sb.AppendLine("END_CASE");
      } // end if
      sb.AppendLine(CreateHandleInputStatementsComplexInput(complexInputAssignments));

      string inputActionStatements = sb.ToString();
      // The flag is derived from the generated text, so it is meaningful only after this branch
      // was generated.
      if (inputActionStatements.Contains("VisuElems.VisuEnumVarExtensionType.Conversion")) {
        _bInputActionWithUnitConversion = true;
      }
      return inputActionStatements;
    } // end method

    /// <summary>
    /// CreateHandleInputStatementsComplexInput
    /// </summary>
    /// <param name="complexInputAssignments">mapping between columns and input assignments</param>
    /// <returns>generated code</returns>
		private string CreateHandleInputStatementsComplexInput(Dictionary<int, string> complexInputAssignments) {
			// For each column with toggle or tap input, the visible-column label is followed by
			// the stored input assignment (GE_V35_10) and a CASE over the mouse method. It calls
			// the toggle's OnDown2/OnEnter2/OnLeave2/OnUp2 and the tap's
			// OnDown/OnEnter/OnLeave/OnUp on the row's input struct. When no column has complex
			// inputs, nothing is emitted.
			StringBuilder sb = new StringBuilder();

      int[] columns = _columnComplexInputs.GetColumns();
      int colIndex = 0;
      int visibleColIndex = 0;
      bool toggle = false;
      bool tap = false;
      StringBuilder sbMouseEventToggleInput=null;
      StringBuilder sbMouseEventTapInput=null;
			StringBuilder sbMouseEventFieldVar=null;

      if (null != columns) {
				// Do not enter method having no statements...
				sb.AppendLine("ptMouse := pElementCallParam^.ptMouseCursor;");
        sb.AppendLine("iRow := pElementCallParam^.iRow;");
        sb.AppendLine("CASE pElementCallParam^.iColumn OF");
        for (int i = 0; i < columns.Length; i++) {
          colIndex = columns[i];
          visibleColIndex = _mapColIndex[colIndex];
          toggle = _columnComplexInputs.HasComplexInput(ColumnComplexInput.TOGGLE, colIndex);
          tap = _columnComplexInputs.HasComplexInput(ColumnComplexInput.TAP, colIndex);
          sbMouseEventToggleInput = new StringBuilder();
          sbMouseEventToggleInput.Append("mTempToggleInput").Append(visibleColIndex).Append("[iRow]");
          sbMouseEventTapInput = new StringBuilder();
          sbMouseEventTapInput.Append("mTempTapInput").Append(visibleColIndex).Append("[iRow]");
          sbMouseEventFieldVar = new StringBuilder();
          sbMouseEventFieldVar.Append("mTempElemsSimple").Append(visibleColIndex).Append("[iRow]");

          if (toggle || tap) {
						string sFieldVar = sbMouseEventFieldVar.ToString();
            sb.Append(visibleColIndex).AppendLine(":");

						// Under profile GE_V35_14 the calls use pElementCallParam^.elem, which
						// defaults to the row's cell element when the caller passed 0.
						if (VisualizationProfileVersions.GE_V35_14) {
							sb.AppendLine("IF pElementCallParam^.elem = 0 THEN");
							sb.Append("pElementCallParam^.elem := ").Append(sFieldVar).AppendLine(";");
							sb.AppendLine("END_IF");
							sFieldVar = "pElementCallParam^.elem";
						}

            string stInputAssignment;
            if (CompilerVersions.GE_V35_10 && null != complexInputAssignments
              && complexInputAssignments.TryGetValue(visibleColIndex, out stInputAssignment)) {
              sb.AppendLine(stInputAssignment);
            }

            sb.AppendLine("CASE pElementCallParam^.iMethod OF");

            sb.Append(ColumnInputAction.EXECUTEMOUSEDOWN).AppendLine(":");
            if (toggle) {
              sb.Append(sbMouseEventToggleInput).Append(".OnDown2(ptMouse, ");
							sb.Append(sFieldVar).AppendLine(");");
            }
            if (tap) {
							// The tap call is chosen at compile time: when VisuInputs_3_3_2_0
							// names a defined variable, the cell element is passed as an extra
							// argument.
							string stParams = string.Format(
								"\r\n{{IF defined(variable:{0})}}\r\n"
								+ "	{1}.OnDown(pClientData, {2});\r\n"
								+ "{{ELSE}}\r\n"
								+ "	{1}.OnDown(pClientData);\r\n"
								+ "{{END_IF}}"
								, _identifiers.VersionIdentifiers.VisuInputs_3_3_2_0
								, sbMouseEventTapInput.ToString()
                , sFieldVar
							);
							sb.Append(stParams);
            }
            sb.Append(ColumnInputAction.EXECUTEMOUSEENTER).AppendLine(":");
            if (toggle) {
              sb.Append(sbMouseEventToggleInput).Append(".OnEnter2(");
							sb.Append(sFieldVar).AppendLine(");");
            }
            if (tap) {
							string stParams = string.Format(
								"\r\n{{IF defined(variable:{0})}}\r\n"
								+ "	{1}.OnEnter(pClientData, {2});\r\n"
								+ "{{ELSE}}\r\n"
								+ "	{1}.OnEnter(pClientData);\r\n"
								+ "{{END_IF}}"
								, _identifiers.VersionIdentifiers.VisuInputs_3_3_2_0
								, sbMouseEventTapInput.ToString()
                , sFieldVar
							);
							sb.Append(stParams);
            }
            sb.Append(ColumnInputAction.EXECUTEMOUSELEAVE).AppendLine(":");
            if (toggle) {
              sb.Append(sbMouseEventToggleInput).Append(".OnLeave2(");
							sb.Append(sFieldVar).AppendLine(");");
            }
            if (tap) {
							// OnLeave gets pClientData as its first argument only for GE_V35_1, or
							// for GE_V34_5 up to LT_V35.
							string sPreParams = string.Empty;
							if (CompilerVersions.GE_V35_1 || (CompilerVersions.GE_V34_5 && CompilerVersions.LT_V35)) {
								sPreParams = "pClientData, ";
							}
							string stParams = string.Format(
								"\r\n{{IF defined(variable:{0})}}\r\n"
								+ "	{1}.OnLeave({3}{2});\r\n"
								+ "{{ELSE}}\r\n"
								+ "	{1}.OnLeave();\r\n"
								+ "{{END_IF}}"
								, _identifiers.VersionIdentifiers.VisuInputs_3_3_2_0
								, sbMouseEventTapInput.ToString()
								, sFieldVar
								, sPreParams
							);
							sb.Append(stParams);
            }
            sb.Append(ColumnInputAction.EXECUTEMOUSEUP).AppendLine(":");
            if (toggle) {
              sb.Append(sbMouseEventToggleInput).Append(".OnUp2(ptMouse, ");
							sb.Append(sFieldVar).AppendLine(");");
            }
            if (tap) {
              sb.Append(sbMouseEventTapInput).AppendLine(".OnUp(pClientData);");
            }

            sb.AppendLine("END_CASE");
          }
        } // End for all complex input columns
        sb.AppendLine("END_CASE");
      } // end if
      return sb.ToString();
    }

		/// <summary>
		/// Branch 3 from profile GE_V35_10. Inside BeginDataConfiguration/EndDataConfiguration and
		/// a FOR over the requested rows, each column's data expression is made row-specific by
		/// prvReplaceRowIndex and registered or unregistered according to bUnregister. Input action
		/// expressions that are also column data are not registered twice. The selection variables
		/// follow the loop, and a table without columns produces no code.
		/// </summary>
		private string CreateRegisterStatements(Dictionary<string, object> inputActionUsedExpressions) {
			StringBuilder sb = new StringBuilder();
			string stPathPrefix = Common.GVL_DATASOURCESINTERN + ".";

			if (_iCountColumns <= 0)
				return string.Empty;

			sb.AppendLine("{implicit on}");
			// The whole block compiles only when the data sources variable exists.
			sb.AppendLine(string.Format("{{IF defined(variable:{0}g_Datasources)}}", stPathPrefix));
			sb.AppendLine(string.Format("{0}g_Datasources.BeginDataConfiguration(TRUE);", stPathPrefix));
			sb.AppendLine("bUnregister := pElementCallParam^.bUnregister;");
			sb.AppendLine("FOR i := pElementCallParam^.iStartRow TO pElementCallParam^.iEndRow DO");

			int col = -1;
			string expr = null;
			string stRegOrUnregStat = null;

			var mappedExpressions = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; i < _iCountColumns; i++) {
				col = _tableComplexElementDelegate.GetNextSelectedColumnIndex(col);
				expr = TypeNodeTreeUtilities.GetColumnDataVariable(col, i, _visuElem);
				if (!string.IsNullOrEmpty(expr)) {
					if (!mappedExpressions.ContainsKey(expr)) {
						mappedExpressions.Add(expr, null);
					}
					stRegOrUnregStat = string.Format("sVariable := pTable^.prvReplaceRowIndex('{0}', i);", expr);
					sb.AppendLine(stRegOrUnregStat);
					sb.AppendLine(string.Format("{0}(ADR(sVariable), bUnregister);"
						, _identifiers.Visu_FctActivateDataSourcesVar));
				}
			}

			foreach (string key in inputActionUsedExpressions.Keys) {
				if (!mappedExpressions.ContainsKey(key)) {
					stRegOrUnregStat = string.Format("sVariable := pTable^.prvReplaceRowIndex('{0}', i);", key);
					sb.AppendLine(stRegOrUnregStat);
					sb.AppendLine(string.Format("{0}(ADR(sVariable), bUnregister);"
						, _identifiers.Visu_FctActivateDataSourcesVar));
				}
			} // end foreach

			sb.AppendLine("END_FOR");

			AddRegisterSelectionConfigurationVariable(sb, "pSelYVariable");
			AddRegisterSelectionConfigurationVariable(sb, "pSelXVariable");
			AddRegisterSelectionConfigurationVariable(sb, "pSelXValidVariable");
			AddRegisterSelectionConfigurationVariable(sb, "pSelYValidVariable");
			sb.AppendLine(string.Format("{0}g_Datasources.EndDataConfiguration();", stPathPrefix));
			sb.AppendLine("{END_IF}");
			sb.AppendLine("{implicit off}");
			return sb.ToString();
		} // end method

    [Obsolete("Use CreateRegisterStatements instead.")]
    private string CreateRegisterStatements_Obsolete(Dictionary<string, object> inputActionUsedExpressions) {
      StringBuilder sb = new StringBuilder();
      string stPathPrefix = string.Empty;
      if (CompilerVersions.GE_V32_1_1) {
        stPathPrefix = Common.GVL_DATASERVERINTERN + ".";
      }

      if (CompilerVersions.GE_V33_1_10 && _iCountColumns <= 0)
        return string.Empty;

	    // it's potientially evil to reassign implicit variables never the less this is necessary until we have pTable^.ClientData
      sb.AppendLine("{implicit on}");
      sb.AppendLine(string.Format("{{IF defined(variable:{0}g_DataServer)}}", stPathPrefix));
      sb.AppendLine(string.Format("{0}g_DataServer.BeginDataConfiguration(TRUE);", stPathPrefix));
	    sb.AppendLine("bUnregister := pElementCallParam^.bUnregister;");
      sb.AppendLine("FOR i := pElementCallParam^.iStartRow TO pElementCallParam^.iEndRow DO");

      int col = -1;
      string expr = null;
      string stRegOrUnregStat = null;

      var mappedExpressions = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
      for (int i = 0; i < _iCountColumns; i++) {
        col = _tableComplexElementDelegate.GetNextSelectedColumnIndex(col);
        expr = TypeNodeTreeUtilities.GetColumnDataVariable(col, i, _visuElem);
        bool bValidOrEmpty = true;
        if (CompilerVersions.GE_V35_6) {
          bValidOrEmpty = !string.IsNullOrEmpty(expr);
        }
        if (bValidOrEmpty) {
          if (!mappedExpressions.ContainsKey(expr)) {
            mappedExpressions.Add(expr, null);
          }
          stRegOrUnregStat = string.Format("sVariable := pTable^.prvReplaceRowIndex('{0}', i);", expr);
          sb.AppendLine(stRegOrUnregStat);
            sb.AppendLine(string.Format("{0}(ADR(sVariable), bUnregister);"
              , _identifiers.Visu_FctActivateDataServerVar));
        }
      }

      foreach (string key in inputActionUsedExpressions.Keys) {
        if (!mappedExpressions.ContainsKey(key)) {
          stRegOrUnregStat = string.Format("sVariable := pTable^.prvReplaceRowIndex('{0}', i);", key);
          sb.AppendLine(stRegOrUnregStat);
            sb.AppendLine(string.Format("{0}(ADR(sVariable), bUnregister);"
            , _identifiers.Visu_FctActivateDataServerVar));
        }
      } // end foreach

      sb.AppendLine("END_FOR");

      if (CompilerVersions.GE_V35_2) {
        AddRegisterSelectionConfigurationVariable(sb, "pSelYVariable");
        AddRegisterSelectionConfigurationVariable(sb, "pSelXVariable");
        AddRegisterSelectionConfigurationVariable(sb, "pSelXValidVariable");
        AddRegisterSelectionConfigurationVariable(sb, "pSelYValidVariable");
      }
      sb.AppendLine(string.Format("{0}g_DataServer.EndDataConfiguration();", stPathPrefix));
      sb.AppendLine("{END_IF}");
      sb.AppendLine("{implicit off}");
      return sb.ToString();
    }

    /// <summary>
    /// Registers the selection variable named by the member's string value, e.g. "sVariable :=
    /// 'gSelY';", followed by the activation call for data sources or the data server, depending on
    /// the profile version.
    /// </summary>
    private void AddRegisterSelectionConfigurationVariable(StringBuilder sbAssignments, string stVariable) {
      IVisualElemMember vem = _visuElem.GetVisualElemMember(string.Format("m_SelectionConfiguration.{0}", stVariable));
      if (null != vem && null != vem.Value && vem.Value is string) {
        sbAssignments.AppendLine(string.Format("sVariable := '{0}';", vem.Value.ToString()));
        if (VisualizationProfileVersions.GE_V35_10) {
          sbAssignments.AppendLine(string.Format("{0}(ADR(sVariable), bUnregister);",
            _identifiers.Visu_FctActivateDataSourcesVar));
        }
        else {
          sbAssignments.AppendLine(string.Format("{0}(ADR(sVariable), bUnregister);",
            _identifiers.Visu_FctActivateDataServerVar));
        }
      }
    }

		/// <summary>
		/// ReplaceTemplateInVisuHandleInputEditboxOrDialogCall
		/// </summary>
		/// <param name="stCodeSnippet">the statement</param>
		/// <param name="stTempElemsSimpleVisible">the variable</param>
		/// <param name="iStartIndex">search start index</param>
		/// <param name="iPosEnd">the index after the replacement</param>
		/// <returns>the replaced statement</returns>
		private string ReplaceTemplateInVisuHandleInputEditboxOrDialogCall(string stCodeSnippet,
			string stTempElemsSimpleVisible, int iStartIndex, out int iPosEnd) {
			// Finds the next VisuHandleInputEditboxOrDialog call at or after iStartIndex and
			// replaces the argument after 'tempFlag,' up to the next comma. E.g. '(g, tempFlag, x,
			// y)' becomes '(g, tempFlag,pElementCallParam^.elem, y)' under GE_V35_16, otherwise
			// '(g, tempFlag,mTempElemsSimple1[iRow], y)'. iPosEnd is that comma's offset before
			// the edit, or -1 when nothing was replaced.
			iPosEnd = -1;
			string sVisuHandleInputEditboxOrDialog = "VisuHandleInputEditboxOrDialog";
			string sTemplateLiteral = "tempFlag,";
			int iPos = stCodeSnippet.IndexOf(sVisuHandleInputEditboxOrDialog, iStartIndex);
			if (0 <= iPos) {
				int iPosTempFlag = stCodeSnippet.IndexOf(sTemplateLiteral, iPos + 1);
				if (0 <= iPosTempFlag) {
					int iPosEle = iPosTempFlag + sTemplateLiteral.Length;
					iPosEnd = stCodeSnippet.IndexOf(",", (iPosEle + 1));
					if (iPosEle <= iPosEnd) {
						stCodeSnippet = stCodeSnippet.Remove(iPosEle, (iPosEnd - iPosEle));
						if (CompilerVersions.GE_V35_16) {
							stCodeSnippet = stCodeSnippet.Insert(iPosEle, "pElementCallParam^.elem");
            } else {
						stCodeSnippet = stCodeSnippet.Insert(iPosEle, "m" + stTempElemsSimpleVisible + "[iRow]");
					}
				}
			}
			}
			return stCodeSnippet;
		}

    /// <summary>
    /// Rewrites one input action's statements so they address the clicked row and the visible
    /// column, with the rules depending on the compiler version.
    /// </summary>
    private string AdjustInputStatements(ColumnInputAction columnInputAction) {
			// input action
			int iCol = columnInputAction.GetColIndex();
			string stTempElemsSimple = "TempElemsSimple" + iCol.ToString();
			iCol = _mapColIndex[iCol];
			string stTempElemsSimpleVisible = "TempElemsSimple" + iCol.ToString();

      string stStatement = columnInputAction.GetStatements();
			// Before GE_V35_13, lines that assign m_pParentVisu to a genv variable, such as 'genv1
			// := m_pParentVisu;', are dropped. Lines missing either part, or with genv after the
			// assignment, stay, and empty lines vanish in the split.
			if (!CompilerVersions.GE_V35_13) {
			string[] stStatements = stStatement.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
			StringBuilder sb = new StringBuilder();
			int iPosGenv = 0;
			int iPosTMP = 0;
			if (null != stStatements && 0 < stStatements.Length) {
				for (int i = 0; i < stStatements.Length; i++) {
					iPosGenv = stStatements[i].IndexOf("genv");
					iPosTMP = stStatements[i].IndexOf(":= m_pParentVisu;");
					if (0 > iPosGenv || 0 > iPosTMP || iPosGenv >= iPosTMP) {
						sb.AppendLine(stStatements[i]);
					}
				}
			}
			stStatement = sb.ToString();
			}

			// From GE_V35_4 up to three dialog calls get the cell element: the second only under
			// GE_V35_6 and the third only under GE_V35_8, each search starting where the previous
			// replacement ended.
			if (CompilerVersions.GE_V35_4) {
        // Adjust: There is a new third parameter (25.07.2013)
        int iPosEnd = 0;
        // VisuHandleInputEditboxOrDialog(geninput1, variable := 
        // VisuHandleInputEditboxOrDialog(geninput1, sNewVariable := 
        stStatement = ReplaceTemplateInVisuHandleInputEditboxOrDialogCall(stStatement, stTempElemsSimpleVisible, 0, out iPosEnd);
        int iPosEnd2 = -1;
        if (CompilerVersions.GE_V35_6 && 0 <= iPosEnd) {
          // temp array loop using 'geninput1', 'geninput' and 'geninput2' as well, since elrevia 3.5.6
          // this eases code maintenance
          stStatement = ReplaceTemplateInVisuHandleInputEditboxOrDialogCall(stStatement, stTempElemsSimpleVisible, iPosEnd, out iPosEnd2);
        }
        if (CompilerVersions.GE_V35_8 && 0 <= iPosEnd2) {
          // elrevia 3.5.8: there is one more
          int iStartIndex = iPosEnd2;
          iPosEnd2 = -1;
          stStatement = ReplaceTemplateInVisuHandleInputEditboxOrDialogCall(stStatement, stTempElemsSimpleVisible, iStartIndex, out iPosEnd2);
        } // end if  elrevia version is GE_V35_8

        // INDEX becomes the absolute row, i.e. first data row plus scroll position plus iRow; from
        // GE_V33_1_10 through the delegate's token replacement, earlier by plain replacement of
        // 'INDEX]'.
        string stCheckElement = "(pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + iRow)";
        if (CompilerVersions.GE_V33_1_10) {
          // replace pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + iRow
        stStatement = _tableComplexElementDelegate.ReplaceTokenInString(stStatement, "INDEX", stCheckElement);
        } else {
          // simple replace!
          stStatement = stStatement.Replace("INDEX]", stCheckElement + "]");
        }

        // Go up to previous code state where code was generated for elrevia v3.5.6.0!
      if (CompilerVersions.GE_V35_6) { // Table output input fix (visu_input #27031)
        // Under GE_V35_6 the argument after Visu_InputFlags.None that addresses a column template
        // is redirected to the cell: '..., Visu_InputFlags.None,
        // pTable^.Columns.Column.[3].Template' with column 3 shown at 1 becomes '...,
        // Visu_InputFlags.None, pTable^.Columns.Column^[1].m_arrCells^[iRow]'. The number is
        // remapped only under GE_V35_10, and only when it parses and is mapped.
        string sNoneFlag = "Visu_InputFlags.None";
        int iIdxOfNoneFlag = stStatement.IndexOf(sNoneFlag);
          if (0 <= iIdxOfNoneFlag) {
            // search position of generated values: iCol ('.Columns.Column.[0].'... 'INDEX]')
            string sCheck = ".Columns.Column.[";
            int iIdxVarColNumber = stStatement.IndexOf(sCheck, iIdxOfNoneFlag);
            if (0 <= iIdxVarColNumber) {
              string sCheck2 = ".Template";
              int iIdxIndexInt = stStatement.IndexOf(sCheck2, iIdxVarColNumber);
              if (0 <= iIdxIndexInt) {
                string stPreSection = stStatement.Substring(iIdxOfNoneFlag, iIdxVarColNumber - iIdxOfNoneFlag);
                int iPosArrIndexEnd = iIdxIndexInt + sCheck2.Length;
                string stArrIndex = stStatement.Substring(0, iIdxOfNoneFlag);
                string stTmp = stStatement.Substring(iIdxOfNoneFlag, iPosArrIndexEnd - iIdxOfNoneFlag);
                string stTmpPost = stStatement.Substring(iPosArrIndexEnd);

                if (CompilerVersions.GE_V35_10) {
                  // Since Elrevia 3.5.10 we need to access the data with respect to the visible column index (remember that within the table widget we don't allow hiding/unselecting columns)
                  // The Elrevia 3.5.6 code always accessed the column data independent of being selected or not. Since the statement should be left as is for Elrevia 3.5.6, but 
                  // the visible column index should be used for input handling, the visible index needs to be replaced correctly.
                  // Example: // pElementCallParam^.pBVRoot^_Visu_OutputInput_'_Col3Input'(0, 0, Visu_InputFlags.None, pTable^.Columns.Column.[3].Template, INDEX))
                  // In this example the 3. column is selected and the index within array Columns.Column.[...] should contain 3, but since there are 2 deselected columns
                  // with smaller indices (eg. 0 and 1 -> ('Product 1', 42, true)) the column with the index 3 contains the data ('empty' , 0, false)
                  // which may result into runtime errors since we wrote data into the wrong cells and don't read everything properly.
                  int iColIndexStart = stTmp.IndexOf(sCheck) + sCheck.Length;
                  int iColIndexLength = stTmp.IndexOf(']', iColIndexStart) - iColIndexStart;
                  string stColIndex = stTmp.Substring(iColIndexStart, iColIndexLength);
                  int index = -1;
                  int iVisibleIndex;
                  if (int.TryParse(stColIndex, out index) && _mapColIndex.TryGetValue(index, out iVisibleIndex)) {
                    // hence we replace the index of tmp which is a selected column index with the index of the 
                    // according visible column index..
                    stTmp = stTmp.Remove(iColIndexStart, stColIndex.Length);
                    stTmp = stTmp.Insert(iColIndexStart, iVisibleIndex.ToString());
                  }
                }

                stTmp = stTmp.Replace(stPreSection, sNoneFlag + ", pTable^");
                stTmp = stTmp.Replace(sCheck, ".Columns.Column^[");
                stTmp = stTmp.Replace(sCheck2, ".m_arrCells^[iRow]");
                stStatement = stArrIndex + stTmp + stTmpPost;
              }
            }
          }
        } // end if
      
      } // end if  CompilerVersions..4
      else {
      // Before GE_V35_4 the SetCallingElement argument is rewritten to the row's cell, e.g.
      // 'SetCallingElement(pTable^.Columns.Column.[3].Template)' becomes
      // 'SetCallingElement(mTempElemsSimple3[iRow])' and then takes the visible suffix; the
      // replacements act on the whole statement.
      int iPosElem = stStatement.IndexOf("SetCallingElement(");
      if (0 <= iPosElem) {
        int iStartIndex = iPosElem + "SetCallingElement(".Length;
        int iPosArrIndexStart = stStatement.IndexOf("Column.[", iStartIndex);
        if (iStartIndex <= iPosArrIndexStart) {
          stStatement = stStatement.Remove(iStartIndex, (iPosArrIndexStart - iStartIndex));
          stStatement = stStatement.Replace("Column.[", "mTempElemsSimple");
          stStatement = stStatement.Replace("].Template", "[iRow]");
          stStatement = stStatement.Replace(stTempElemsSimple, stTempElemsSimpleVisible);
        }
      } // end if
      string stCheckElement = "(pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + iRow)";
      if (CompilerVersions.GE_V33_1_10) {
        // replace pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + iRow
        stStatement = _tableComplexElementDelegate.ReplaceTokenInString(stStatement, "INDEX", stCheckElement);
      } else {
        // simple replace!
        stStatement = stStatement.Replace("INDEX]", stCheckElement + "]");
      }

      // use numpad/keypad
      if (_bDialogStruct1IsNumpad && !string.IsNullOrEmpty(_stNumpadVar)) {
        // The numpad or keypad variable that becomes dialogStruct1 follows the order found by
        // GetNumpadKeypadVariables; without such a name, arrgenv1[...] accesses are replaced
        // instead. arrgenv2, arrgenv3 and arrgenv4 map to dialogManager, visualisationDialog and
        // dialogStruct2 in the same way.
        stStatement = stStatement.Replace(_stNumpadVar, "dialogStruct1");
      } else if (!string.IsNullOrEmpty(_stKeypadVar)) {
        stStatement = stStatement.Replace(_stKeypadVar, "dialogStruct1");
      } else {
        stStatement = AdjustInputStatements(stStatement, "arrgenv1[", "dialogStruct1");
      }
      stStatement = AdjustInputStatements(stStatement, "arrgenv2[", "dialogManager");
      stStatement = AdjustInputStatements(stStatement, "arrgenv3[", "visualisationDialog");

      if (_bDialogStruct1IsNumpad && !string.IsNullOrEmpty(_stKeypadVar)) {
        stStatement = stStatement.Replace(_stKeypadVar, "dialogStruct2");
      } else if (!string.IsNullOrEmpty(_stNumpadVar)) {
        stStatement = stStatement.Replace(_stNumpadVar, "dialogStruct2");
      } else {
        stStatement = AdjustInputStatements(stStatement, "arrgenv4[", "dialogStruct2");
        }
      }
      return stStatement;
    }

  /// <summary>
  /// Replaces each occurrence of the prefix, up to and including the next ']', with the given name:
  /// 'x := arrgenv2[5].y' with prefix 'arrgenv2[' becomes 'x := dialogManager.y'. The next search
  /// starts just past the replaced position.
  /// </summary>
  private string AdjustInputStatements(string stStatements, string stSearchPrefix, string stReplaceWith)  {
    int iSearch = stStatements.IndexOf(stSearchPrefix);
    int iSearchEnd = 0;
    while (0 <= iSearch) {
      iSearchEnd = stStatements.IndexOf("]", (iSearch + 1));
      stStatements = stStatements.Remove(iSearch, (iSearchEnd - iSearch + 1));
      stStatements = stStatements.Insert(iSearch, stReplaceWith);
      iSearch = stStatements.IndexOf(stSearchPrefix, (iSearch + 1));
    }
    return stStatements;
  }

    /// <summary>
    /// Creates the declarations of the numpad/keypad dialog variables (before V3.5.4)
    /// or of the input handling array variables (since V3.5.4).
    /// </summary>
    /// <returns>declaration</returns>
    private string GetNumpadKeypadVariables() {
      // Before GE_V35_4 the element's internal input events are scanned for actions referencing
      // VisuDialogs.Numpad or VisuDialogs.Keypad. The first one found becomes dialogStruct1's type
      // and sets _bDialogStruct1IsNumpad; dialogStruct2 of the other type is declared only when
      // both appear. E.g. Keypad first, then Numpad: dialogStruct1 points to
      // VisuDialogs.Keypad_VISU_STRUCT and dialogStruct2 to VisuDialogs.Numpad_VISU_STRUCT.
      IInputEvent[] inpEvents = null;
      bool bHasNumpad = false;
      bool bHasKeypad = false;
      string name1 = null;
      string name2 = null;
			if (!CompilerVersions.GE_V35_4) {
      if (_visuElem is IVisualElem5) {
        inpEvents = ((IVisualElem5)_visuElem).InternalInputEvents;
      }
      if (null != inpEvents && 0 < inpEvents.Length) {
        IInputAction[] inpActions = null;
        string[] referencedVisuNames = null;
        for (int i = 0; i < inpEvents.Length; i++) {
          inpActions = inpEvents[i].Actions;
          if (null != inpActions && 0 < inpActions.Length) {
            for (int j = 0; j < inpActions.Length; j++) {
              if (inpActions[j] is IInputActionReferencesVisualizations) {
                referencedVisuNames = ((IInputActionReferencesVisualizations)inpActions[j]).ReferencedVisuNames;
                if (null != referencedVisuNames && 0 < referencedVisuNames.Length) {
                  for (int k = 0; k < referencedVisuNames.Length; k++) {
                    if ("VisuDialogs.Numpad".Equals(referencedVisuNames[k])) {
                      bHasNumpad = true;
                      if (null == name1) {
                        name1 = "VisuDialogs.Numpad";
                        name2 = "VisuDialogs.Keypad";
                        _bDialogStruct1IsNumpad = true;
                      }
                    }
                    if ("VisuDialogs.Keypad".Equals(referencedVisuNames[k])) {
                      bHasKeypad = true;
                      if (null == name1) {
                        name1 = "VisuDialogs.Keypad";
                        name2 = "VisuDialogs.Numpad";
                        _bDialogStruct1IsNumpad = false;
                      }
                    }
                  } // end for referenced visu namess
                } // end if
              } // end if
            } // end for events
          } // end if: HasEvents
        } // end for no. of all visu elements
      } // end if _visuElemIsIVisualElem5
      } // end if  elrevia version < V35_4

      StringBuilder sb = new StringBuilder();
			// From GE_V35_4 the declarations gathered in Initialize are used instead, plus
			// tempFlag when input arrays exist.
			if (CompilerVersions.GE_V35_4) {
				if (null != _stArrayVarToUse) {
					foreach (string s in _stArrayVarToUse) {
						sb.AppendLine(s);
					}
				}
				if (_bAddVarsForDefault) {
					sb.AppendLine("tempFlag: DWORD;");
				}
			}
			else if (bHasNumpad | bHasKeypad) {
        sb.AppendFormat("\tdialogStruct1 : POINTER TO {0}_VISU_STRUCT", name1).AppendLine(";");
        sb.AppendLine("\tdialogManager : VisuElems.IDialogManager;");
        sb.AppendLine("\tvisualisationDialog : VisuElems.IVisualisationDialog;");
        if (bHasNumpad & bHasKeypad) {
          sb.AppendFormat("\tdialogStruct2 : POINTER TO {0}_VISU_STRUCT", name2).AppendLine(";");
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// Helper variable name from selected column and row, e.g. column 3, row 0 gives cellVar3_0;
    /// the declaration, initialization and update code build it from the same indices so that the
    /// names match.
    /// </summary>
    private string GetCellHelpVar(int iCol, int iRow) {
	    return string.Format("cellVar{0}_{1}", iCol, iRow);
    }

    /// <summary>
    /// Sets the language model builder used for the code generation context.
    /// </summary>
    /// <param name="lmBuilder">the language model builder</param>
    public void SetLmBuilder(ILanguageModelBuilder3 lmBuilder) {
      // Must be set before the first Initialize, which builds the table context's language model
      // helper from it.
      _lmBuilder3 = lmBuilder;
    }

    /// <summary>Indicates whether an input action uses a variable with unit conversion.</summary>
    public bool HasInputActionWithUnitConversionVariable {
      get {
        // Meaningful only after GenerateInitFbInitializeImplementation has run, since the input
        // branch sets it.
        return _bInputActionWithUnitConversion;
      }
    }

    /// <summary>The type guid of this provider.</summary>
    protected override string TypeGuid {
      get {
        return "DEA974F4-CEED-4772-96F3-926574740788";
      }
    }

    #endregion

    #region Mouse down columns

    /// <summary>
    /// Assigns rectangle indices to visible columns in order of addition: Add(0) then Add(3) maps
    /// 0→0 and 3→1, which gives a count of 2 and the calls UpdateColumnMouseDownRect(0, 0) and (3,
    /// 1). Add throws for a column added twice.
    /// </summary>
    private class MouseDownColumns
    {

			public MouseDownColumns() { }

			private Dictionary<int, int> _columnToRectIndex = new Dictionary<int,int>();

			public void Add(int iColumn) {
        _columnToRectIndex.Add(iColumn, _columnToRectIndex.Count);
      }

			/// <summary>
			/// GenerateGetMouseDownRectCount for the case CallTypeGetMouseDownRectCount.
			/// </summary>
			/// <returns>the generated statement</returns>
      public string GenerateGetMouseDownRectCount() {
				// Produces a statement even for zero columns, so the caller always emits branch
				// 10.
				return string.Format("pElementCallParam^.xwResult := {0};", _columnToRectIndex.Count);
			}

			/// <summary>
			/// GenerateUpdateMouseDownRects for the case CallTypeUpdateColumnMouseDownRects.
			/// </summary>
			/// <returns>the generated statement</returns>
      public string GenerateUpdateMouseDownRects() {
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<int, int> keyValuePair in _columnToRectIndex) {
					int iColumn = keyValuePair.Key;
					int iRect = keyValuePair.Value;
					sb.AppendLine(string.Format("pTable^.UpdateColumnMouseDownRect({0}, {1});", iColumn, iRect));
				}
				return sb.ToString();
			}
    }
    #endregion // Mouse down columns
  }






}
