/*
 * Counts the variables a visualization uses and weights each one by how many values its element
 * displays. The checker acts as result reporter of a VisualizationChecker: the eight-argument Init
 * creates and initializes that checker, and CheckOfSingleVisualObjectCompleted runs it. The
 * per-element factor logic expects ElementFound to come before that element's ExprementFound
 * calls. Each non-local expression goes into the VisualConstraintCheckerCache as a
 * VisualVariableInfo with its factor. The collector classes group variable ids by signature id, to
 * be resolved later through a compile context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using _3S.ElreVia.VisualObject.VisualizationChecking;
using _3S.ElreVia.VisualStyles;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	internal class VisualizationExpressionsCollector
	{
		/// <summary>
		/// The entry for a signature is created on the first reference to its id, so each signature
		/// id gets one VisualizationSignatureRef that collects all its variable ids.
		/// </summary>
		internal void VariableReferenced(int iSignatureId, int iVariableId)
		{
			VisualizationSignatureRef sr;
			if (!_dictSignId2Sign.TryGetValue(iSignatureId, out sr))
			{
				sr = new VisualizationSignatureRef(iSignatureId);
				_dictSignId2Sign.Add(iSignatureId, sr);
			}
			sr.AddVariableRef(iVariableId);
		}

		internal ICollection<VisualizationSignatureRef> GetSignatures()
		{
			return _dictSignId2Sign.Values;
		}

		private Dictionary<int, VisualizationSignatureRef> _dictSignId2Sign =
			new Dictionary<int, VisualizationSignatureRef>();
	}

	internal class VisualizationSignatureRef
	{
		private int _iSignatureId;
		private Dictionary<int, VisualizationVariableRef> _dictVarId2VarRef =
			new Dictionary<int, VisualizationVariableRef>();

		internal VisualizationSignatureRef(int iSignatureId)
		{
			_iSignatureId = iSignatureId;
		}

		internal void AddVariableRef(int iVarId)
		{
			// The indexer overwrites duplicates, so a variable id referenced twice keeps one
			// entry.
			_dictVarId2VarRef[iVarId] = new VisualizationVariableRef(iVarId);
		}

		internal ISignature GetSignature(ICompileContext comcon)
		{
			Debug.Assert(comcon != null, "comcon != null");
			return comcon.GetSignatureById(_iSignatureId);
		}

		internal ICollection<VisualizationVariableRef> GetVariables()
		{
			return _dictVarId2VarRef.Values;
		}
	}

	internal class VisualizationVariableRef
	{
		private int _iVariableId;

		internal VisualizationVariableRef(int iVariableId)
		{
			_iVariableId = iVariableId;
		}

		internal IVariable GetVariable(ISignature sign)
		{
			Debug.Assert(sign != null, "sign != null");
			IVariable var = sign[_iVariableId];
			Debug.Assert(var != null, "var != null");
			return var;
		}
	}

	/// <summary>
	/// Serialized description of one counted expression: the expression, the owning element id, the
	/// weighting factor and whether the element is an HTML5 control.
	/// </summary>
	[TypeGuid("{A51186D9-BF8F-4565-B3AD-A9C3DD9E2128}")]
	[StorageVersion("4.0.0.0")]
	internal class VisualVariableInfo : GenericObject2, IVisualVariableInfo
	{
		[DefaultSerialization("Exprement"), StorageVersion("4.0.0.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Reference)]
		private IExprement _exprement;

		[DefaultSerialization("VisualElemId"), StorageVersion("4.0.0.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Reference)]
		private int _visualElemId;

		[DefaultSerialization("Factor"), StorageVersion("4.0.0.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Reference)]
		private int _factor;

		[DefaultSerialization("Html5Control"), StorageVersion("4.1.0.0"), StorageDefaultValue(false), DefaultDuplication(DuplicationMethod.Reference)]
		private bool _bHtml5Control;

		public VisualVariableInfo()
		{

		}

		public VisualVariableInfo(IVisualizationExprementInfo expr, IVisualElem visualElem, int factor)
		{
			_exprement = expr.Exprement;
			// Elements that are not IVisualElem6 keep id 0, and a null element leaves the HTML5
			// flag false.
			if (visualElem is IVisualElem6)
				_visualElemId = ((IVisualElem6)visualElem).Id;
			_factor = factor;
			if (visualElem != null)
				_bHtml5Control = Utilities.IsHtml5Control(visualElem);
		}

		/// <summary>
		/// Builds the entry that is recorded when counting throws, so the failed object still
		/// contributes an entry, with factor 99999 and an operand parsed from a fixed identifier.
		/// </summary>
		public static VisualVariableInfo CreateErrorInfo()
		{
			var result = new VisualVariableInfo() { _factor = 99999 };
			var scanner = APEnvironment.LanguageModelMgr.CreateScanner("__ERROR__VARIABLE__VISUALIZATION__COUNT", false, false, false, false);
			// The identifier contains double underscores, hence this scanner setting.
			scanner.AllowMultipleUnderlines = true;
			var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
			result._exprement = parser.ParseOperand();
			return result;
		}

		public IExprement Exprement
		{
			get
			{
				return _exprement;
			}
		}

		public int VisualElementId
		{
			get
			{
				return _visualElemId;
			}
		}

		public int Factor
		{
			get
			{
				return _factor;
			}
		}

		public bool IsHtml5Control
		{
			get
			{
				return _bHtml5Control;
			}
		}
	}

	internal class VisualizationUsedVariablesConstraintChecker : BaseConstraintChecker, IVisualConstraintChecker3, IVisualConstraintCheckerUpdateObject2, IVisualizationCheckerResultReporter3, IVisualizationCheckerResultReporterForTypeNodes
	{

		private IMetaObject _metaObject;
		private VisualConstraintCheckerCache _constraintCheckerCache;
		private VisualizationChecker _visualizationChecker;

		/// <summary>
		/// True from ElementFound until the current element's factor has been set, so alarm tables,
		/// histograms and tables work out their element-wide factor only once.
		/// </summary>
		private bool _bElementStarts;
		/// <summary>
		/// Array name and factor of the current table element, reset to null by each ElementFound.
		/// </summary>
		private TableInformation _tableInfo;

		private class TableInformation
		{
			internal int ArrayFactor { get; }
			internal string Array { get; }

			internal TableInformation(string array, int arrayFactor)
			{
				Debug.Assert(array != null, "array != null");

				ArrayFactor = arrayFactor;
				Array = array;
			}
		}

		/// <summary>
		/// Weight of a chart value: the first histogram expression, and trend, trace or XY chart
		/// expressions in the Y field.
		/// </summary>
		private const int CHART_VARIABLE_FACTOR = 100;
		/// <summary>
		/// Returned by the table logic to mean that the expression is not recorded at all.
		/// </summary>
		private const int IGNORE_FACTOR = 0;

		public VisualizationUsedVariablesConstraintChecker()
		{

		}

		public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
		{
		}

		/// <summary>
		/// Check is empty; all counting runs through the VisualizationChecker set up in the
		/// eight-argument Init.
		/// </summary>
		public override bool CheckOnlyElement()
		{
			return true;
		}

		public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
		{
		}

		#region IVisualConstraintChecker Members
		/// <summary>
		/// This overload sets no cache, so CheckOfSingleVisualObjectCompleted does nothing after
		/// it.
		/// </summary>
		public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler,
						 IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject,
						 IVisualizationStyle activeStyle)
		{
			_metaObject = metaObject;
		}

		public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler,
						 IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject,
						 IVisualizationStyle activeStyle,
						 int nProjectHandle, Guid gdApplication, Guid gdVisuManager)
		{
			_metaObject = metaObject;
			// The cast gives null for any other cache type, and then nothing is recorded.
			_constraintCheckerCache = constraintCheckerCache as VisualConstraintCheckerCache;
			_visualizationChecker = new VisualizationChecker();
			IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApplication);
			// Only visual objects and visual manager objects initialize the checker, in both cases
			// with this instance as reporter.
			if (metaObject.Object is IVisualObject)
				_visualizationChecker.Initialize(metaObject.Object as IVisualObject, context, this, true);
			else if (metaObject.Object is IVisualManagerObject)
				_visualizationChecker.Initialize(metaObject.Object as IVisualManagerObject, context, this, true);
		}

		public void CheckOfSingleVisualObjectCompleted()
		{
			if (_constraintCheckerCache != null)
			{
				try
				{
					// If the run throws, one error entry is added for the object and the exception
					// goes no further than the debug output.
					VisualizationChecks checks = VisualizationChecks.All;
					_visualizationChecker.Check(checks);
				}
				catch (Exception exc)
				{
					_constraintCheckerCache.AddVariable(new ObjectInfo(_metaObject), VisualVariableInfo.CreateErrorInfo());
					Debug.WriteLine("-- Exception during counting variables --");
					Debug.WriteLine(exc.Message);
					Debug.WriteLine(exc.StackTrace);
				}
			}
		}

		public void UpdateObjectAfterLastCheck()
		{

		}
		#endregion

		#region IVisualizationCheckerResultReporter3 Members
		public void ExprementFound(IVisualizationExprementInfo expr, IVisualizationExprementContext ctx)
		{
			Debug.Assert(expr.Exprement != null, "expr.Exprement != null");
			IVisualElem visualElem = null;
			// Only element contexts supply an element; without one the expression keeps factor 1.
			if (ctx is IVisualizationElementExprementContext)
				visualElem = ((IVisualizationElementExprementContext)ctx).ElementReference.Element;

			int factor = 1;
			if (visualElem != null)
			{
				// Element names are compared exactly, with case; an element type not listed here
				// keeps factor 1.
				if (visualElem.ElementName.Equals("Table"))
				{
					factor = DeriveTableExprementFactor(expr, visualElem, factor);
					if (factor == IGNORE_FACTOR)
					{
						return;
					}
				}
				else if (visualElem.ElementName.Equals("AlarmTable") || visualElem.ElementName.Equals("AlarmBanner"))
				{
					factor = ExprementFoundDetermineFactorForAlarmTableAlarmBanner(visualElem, factor);
				}
				else if ((visualElem.ElementName.Equals("Trend") || visualElem.ElementName.Equals("Trace") || visualElem.ElementName.Equals("XYChart"))
					&& ctx is TraceVariableExperimentContext)
				{
					// Reached only with a TraceVariableExperimentContext, the type the helper
					// casts the context to.
					factor = ExprementFoundDetermineFactorForTrendTraceXYChart(ctx, factor);
				}
				else if (visualElem.ElementName.Equals("Histogram") && _bElementStarts)
				{
					// Only the first expression of a histogram counts 100; later ones count 1.
					factor = CHART_VARIABLE_FACTOR;
					_bElementStarts = false;
				}
			}

			ExprementFoundAddFactorToCache(expr, visualElem, factor);
		}

		/// <summary>
		/// Table expressions containing INDEX describe the value of each cell and are never
		/// recorded. The first of them that the regex accepts fixes the array name and the table
		/// factor. A later expression equal to that name, ignoring case, takes the table factor.
		/// Example: 'arrData[INDEX]' stores 'arrData', and the expression 'arrData' is then
		/// recorded with the table factor.
		/// </summary>
		private int DeriveTableExprementFactor(IVisualizationExprementInfo expr, IVisualElem elem, int defaultFactor)
		{
			var exprStr = expr.Exprement.ToString();
			if (exprStr.Contains("INDEX"))
			{
				// The flag stays true when the parse fails, so a later INDEX expression of the
				// same element can still set the table information.
				if (_bElementStarts)
				{
					var arrayPart = SimpleTableArrayIndexParser.ParseArray(exprStr);
					if (arrayPart != null)
					{
						_tableInfo = new TableInformation(arrayPart, ExprementFoundDetermineFactorForTable(elem));
						_bElementStarts = false;
					}
				}
				return IGNORE_FACTOR;
			}
			else if (_tableInfo != null && exprStr.Equals(RemoveUnnecessaryWhitespace(_tableInfo.Array), StringComparison.OrdinalIgnoreCase))
			{
				// Only the stored array name has its spaces removed; exprStr is compared as it
				// comes.
				return _tableInfo.ArrayFactor;
			}

			return defaultFactor;
		}

		private static string RemoveUnnecessaryWhitespace(string st)
		{
			Debug.Assert(st != null, "st != null");
			return st.Replace(" ", "");
		}

		private void ExprementFoundAddFactorToCache(IVisualizationExprementInfo expr, IVisualElem visualElem, int factor)
		{
			var objInfo = new ObjectInfo(_metaObject);
			// Expressions that name a local variable of the visualization are not counted.
			if (_constraintCheckerCache != null && !IsLocalVar(expr))
			{
				_constraintCheckerCache.AddVariable(objInfo, new VisualVariableInfo(expr, visualElem, factor));
			}
		}

		private static int ExprementFoundDetermineFactorForTrendTraceXYChart(IVisualizationExprementContext ctx, int factor)
		{
			int dummy;
			// Only a position in the Y field of the trace editor gives factor 100; the out value
			// is unused.
			if (EEditorPosition.YField == APEnvironment.EditorPositionCalculator.DetermineEditorPosition(((TraceVariableExperimentContext)ctx).Position, out dummy))
			{
				factor = CHART_VARIABLE_FACTOR;
			}
			return factor;
		}

		private int ExprementFoundDetermineFactorForAlarmTableAlarmBanner(IVisualElem visualElem, int factor)
		{
			if (_bElementStarts)
			{
				// Worked out once per element: the value of the second child of Columns times the
				// visible row count, which is raised to at least 1. Example: a value of 4 with 10
				// visible rows gives 40. Without a Columns node of exactly two children, the
				// factor stays as passed in.
				var atDel = APEnvironment.TryCreateAlarmTableComplexElementDelegate();
				atDel.Initialize(visualElem);
				int maxRows = atDel.GetMaximumNumberOfVisibleRows();
				maxRows = Math.Max(1, maxRows);
				var columns = visualElem.GetVisualElemMember("Columns")?.Value as ITypeNode;
				if (columns != null && columns.ChildCount == 2)
				{
					factor = (short)(columns.GetChild(1) as IBasicTypeNode).Value * maxRows;
				}
				_bElementStarts = false;
			}
			return factor;
		}

		/// <summary>
		/// Adds the visible row count once for each column, and twice when IsTemplateSelected holds
		/// for that column. Example: 3 columns, one of them with a template, and 4 visible rows
		/// give 8 + 4 + 4 = 16.
		/// </summary>
		private int ExprementFoundDetermineFactorForTable(IVisualElem visualElem)
		{
			var tbDel = APEnvironment.TryCreateTableComplexElementDelegate();
			tbDel.Initialize(visualElem);
			int columns = tbDel.GetColumnCount();
			int visibleRows = GetVisibleRowCountTable(visualElem);
			int factor = 0;
			for (int j = 0; j < columns; j++)
			{
				if (tbDel.IsTemplateSelected(j))
					factor += visibleRows * 2;
				else
					factor += visibleRows;
			}
			return factor;
		}

		/// <summary>
		/// Usable height is the element height minus 2, minus one row height when the column header
		/// is shown, divided by the row height and rounded up. Example: height 102, row height 20
		/// and a header give 80 / 20 = 4 rows; without the header, 100 / 20 = 5.
		/// </summary>
		private int GetVisibleRowCountTable(IVisualElem visualElem)
		{
			IVisualElemMember vem = visualElem.GetVisualElemMember("ShowColumnHeader");
			bool showColumnHeader = false;
			if (vem != null && vem.Value is bool)
			{
				showColumnHeader = (bool)vem.Value;
			}
			int rowHeight = GetVisualElemMemberIntValue(visualElem, "RowHeight", 20);
			int height = GetVisualElemMemberIntValue(visualElem, "m_StaticPosition.iHeight", 1) - 2;
			if (showColumnHeader) height -= rowHeight;
			return (int)Math.Ceiling(height * 1.0 / rowHeight);
		}
		
		public int GetVisualElemMemberIntValue(IVisualElem visualElem, string sMember, int iDefaultValue)
		{
			// Accepts a boxed short or int; any other type, or a missing member, returns the
			// default.
			int value = iDefaultValue;
			IVisualElemMember vem = visualElem.GetVisualElemMember(sMember);
			if (vem != null && vem.Value != null)
			{
				if (vem.Value is short)
				{
					value = (short)vem.Value;
				}
				else if (vem.Value is int)
				{
					value = (int)vem.Value;
				}
			}
			return value;
		}

		private bool IsLocalVar(IVisualizationExprementInfo expr)
		{
			IVisualObject visobj = _metaObject.Object as IVisualObject;
			if (visobj == null)
				return false;

			// Dialog visualizations request all variables, others pass 0; the list is built anew
			// for each expression.
			VarInfoInterfaceHelper vih = new VarInfoInterfaceHelper(Utilities.IsDialogVisualization(_metaObject) ? GetVariablesRequest.All : 0);
			vih.ParseObject(visobj, false);
			foreach (VarInfo info in vih.Variables)
			{
				if (info.GetVarFlags() == VarFlag.Local)
				{
					// The prefix test alone would also match a longer name, such as local 'x' in
					// 'xPos'. The local name is therefore replaced with a test name, and the start
					// of the result decides whether the expression really begins with that
					// variable.
					if (expr.Exprement.ToString().StartsWith(info.name))
					{
						string sTestReplacementName = "__TestReplacedVariableName__";
						IFrameParameterAssignmentInfo assInfo = new FrameParameterAssignmentInfo(info.name, sTestReplacementName);
						ExprementPlaceholderReplacer phReplacer = new ExprementPlaceholderReplacer(assInfo);
						phReplacer.ReplacePlaceholders(expr.Exprement);
						if (phReplacer.Result.StartsWith(sTestReplacementName))
							return true; // don't check local vars
					}
				}
			}
			return false;
		}

		public void FrameVisualizationReferenceInfoFound(IFrameVisualizationReferenceInfo frameVisualizationReferenceInfo)
		{
			var objInfo = new ObjectInfo(_metaObject);
			if (_constraintCheckerCache != null)
			{
				_constraintCheckerCache.AddFrameVisualizationReferenceInfo(objInfo, frameVisualizationReferenceInfo);
			}

		}
		#endregion

		#region IVisualizationCheckerResultReporter Members
		public void MessageNotification(IMessage msg)
		{
		}

		public void ElementFound(IVisualizationElementReference veref)
		{
			// Resets the per-element state, so the next expressions work out their alarm table,
			// histogram and table factors for this element.
			_bElementStarts = true;
			_tableInfo = null;
		}

		public bool TypeNodeFound(IVisualizationElementReference elemRef, ITypeNode node)
		{
			return true;
		}
		#endregion

		#region helper classes

		internal static class SimpleTableArrayIndexParser
		{
			internal static string ParseArray(string indexExpression)
			{
				Debug.Assert(indexExpression != null, "indexExpression != null");
				Match m = s_regexIndex.Match(indexExpression);
				if (m.Success)
				{
					return RemoveUnnecessaryWhitespace(m.Groups[1].ToString());
				}
				return null;
			}

			/// <summary>
			/// Group 1 greedily takes everything before the last '[' that is still followed by
			/// INDEX and a closing bracket, so 'a[i].b[ INDEX ]' gives 'a[i].b'; spaces are then
			/// removed.
			/// </summary>
			private static Regex s_regexIndex = new Regex(@"(.*)\[.*INDEX\s*\].*");
		}
		#endregion
	}
}
