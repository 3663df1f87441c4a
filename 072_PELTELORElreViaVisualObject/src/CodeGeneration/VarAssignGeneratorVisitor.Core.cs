using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// Walks the type-node tree of one element (or of one complex input) and generates the assignments of its
	/// values to the element's instance in the generated visu FB: in the init location every value that is not
	/// the declared default, elsewhere only the values that are expressions (variables). Animation pointers,
	/// dynamic arrays and frames get their dynamic instances; a frame's parameters are assigned to the
	/// instance of its referenced visualization.
	/// </summary>
	partial class VarAssignGeneratorVisitor
	{
		/// <summary>Where the assignments are generated.</summary>
		private class AssignLocation
		{
			/// <summary>All values are assigned (the element or input is initialized), not only the expressions.</summary>
			internal bool Init;
			/// <summary>The code goes into the Initialize method of the visu FB.</summary>
			internal bool InitMethod;
			/// <summary>The code goes into the Update method of the visu FB.</summary>
			internal bool UpdateMethod;
		}

		/// <summary>
		/// Collects the statements per frame instance, in the order the instances come up; the instances are
		/// assigned one after the other.
		/// </summary>
		private class FrameCaseGenerator
		{
			private readonly LanguageModelHelper _lmHelp;
			private readonly List<string> _instances = new List<string>();
			private readonly Dictionary<string, ISequenceStatement2> _statements = new Dictionary<string, ISequenceStatement2>();

			internal FrameCaseGenerator(LanguageModelHelper lmHelp)
			{
				_lmHelp = lmHelp;
			}

			internal void AddCaseStatement(string stInstance, IStatement statement)
			{
				ISequenceStatement2 seq;
				if (!_statements.TryGetValue(stInstance, out seq))
				{
					seq = _lmHelp.CreateSequenceStatement();
					_statements[stInstance] = seq;
					_instances.Add(stInstance);
				}
				seq.AddStatement(statement);
			}

			/// <summary>The statements of one instance, an empty sequence where it has none.</summary>
			internal ISequenceStatement2 GetStatements(string stInstance)
			{
				ISequenceStatement2 seq;
				return _statements.TryGetValue(stInstance, out seq) ? seq : _lmHelp.CreateSequenceStatement();
			}

			internal void AddAllTo(ISequenceStatement2 target)
			{
				foreach (string stInstance in _instances)
					target.AddStatement(_statements[stInstance]);
			}
		}

		/// <summary>Paths of the element's members whose declared default is not zero (see IsDefaultInitialisation).</summary>
		private static readonly HashSet<string> s_nonZeroDefaults = new HashSet<string>
		{
			"m_StaticColors.NormalColors.dwFillColor", "m_StaticColors.NormalColors.dwFrameColor",
			"m_StaticColors.AlarmColors.dwFillColor", "m_StaticColors.AlarmColors.dwFrameColor",
			"m_StaticElementLook.iLineWidth", "m_Radius.m_iRadius",
		};

		private readonly IExpression _instName;
		private readonly DynamicInstancesList _optDynamicInstances;
		private readonly AssignLocation _assignLocation;
		private readonly CallerLocation _usagePlace;
		private readonly bool _bNeedsCenter;
		private readonly VisuBlobInitInitialization _optBlobInit;
		private readonly CodeGenContext _context;
		private readonly VisualSourcePosition _optBasePos;
		private readonly GeneratedVisuFbVariables _variables;
		private readonly ElementInstanceNameHelper _instanceNameHelp;
		private readonly IVisualElem _elem;
		private readonly bool _bPaintWithRealCoordinates;
		private readonly ClientAnimationBuilder _optClientAnimations;
		private FrameCaseGenerator _frameCaseGen;

		private readonly ISequenceStatement2 _assignments;
		private readonly List<string> _assignmentValues = new List<string>();
		/// <summary>The access of the node visited next, set by its parent; null for a top node.</summary>
		private IExpression _optNextAccess;

		/// <param name="instName">The instance whose members are assigned (the element's or the complex input's).</param>
		/// <param name="optDynamicInstances">The dynamic instances, or null where the walk assigns none (complex inputs).</param>
		/// <param name="bInit">Whether every value is assigned (initialization) instead of the expressions only.</param>
		/// <param name="usagePlace">The FB and method the code goes into.</param>
		/// <param name="bNeedsCenter">Whether the element uses its center (else the center is never assigned).</param>
		/// <param name="optBlobInit">The element's blob init in Initialize, else null.</param>
		/// <param name="typeNodeTree">The tree walked, where the caller knows it.</param>
		/// <param name="bPaintWithRealCoordinates">Whether the element paints on real coordinates.</param>
		/// <param name="optClientAnimations">The client animations, or null where they are off.</param>
		internal VarAssignGeneratorVisitor(IExpression instName, DynamicInstancesList_Base optDynamicInstances, bool bInit, CallerLocation usagePlace,
			bool bNeedsCenter, VisuBlobInitInitialization optBlobInit, CodeGenContext context, VisualSourcePosition sourcePos, ITypeNodeTree typeNodeTree,
			GeneratedVisuFbVariables variables, ElementInstanceNameHelper instanceNameHelp, IVisualElem elem, bool bPaintWithRealCoordinates,
			ClientAnimationBuilder optClientAnimations)
		{
			Debug.Assert(instName != null, "instName != null");
			Debug.Assert(usagePlace != null, "usagePlace != null");
			Debug.Assert(context != null, "context != null");
			Debug.Assert(sourcePos != null, "sourcePos != null");
			Debug.Assert(elem != null, "elem != null");

			_instName = instName;
			_optDynamicInstances = optDynamicInstances as DynamicInstancesList;
			_usagePlace = usagePlace;
			_assignLocation = new AssignLocation
			{
				Init = bInit,
				InitMethod = usagePlace.Method.Name == "Initialize",
				UpdateMethod = usagePlace.Method.Name == "Update",
			};
			_bNeedsCenter = bNeedsCenter;
			_optBlobInit = optBlobInit;
			_context = context;
			_optBasePos = sourcePos;
			TypeNodeTree = typeNodeTree;
			_variables = variables;
			_instanceNameHelp = instanceNameHelp;
			_elem = elem;
			_bPaintWithRealCoordinates = bPaintWithRealCoordinates;
			_optClientAnimations = optClientAnimations;

			_assignments = context.LMHelp.CreateSequenceStatement();
			_frameCaseGen = new FrameCaseGenerator(context.LMHelp);
		}

		/// <summary>The tree walked (its element's description); the complex inputs of the element are read from it.</summary>
		internal ITypeNodeTree TypeNodeTree { get; set; }

		/// <summary>The expressions (variables) that the generated assignments read, in the order assigned.</summary>
		internal IEnumerable<string> AssignmentValues
		{
			get { return _assignmentValues; }
		}

		/// <summary>The expressions that the generated initialization reads: the same list, as the walk runs once per location.</summary>
		internal IEnumerable<string> AssignmentValuesInit
		{
			get { return _assignmentValues; }
		}

		/// <summary>Whether the assignments use a dynamic instance (declared with the instances, after the methods).</summary>
		internal bool UsingInstanceLazies { get; private set; }

		private LanguageModelHelper LMHelp
		{
			get { return _context.LMHelp; }
		}

		private ILanguageModelBuilder3 LMBuilder
		{
			get { return _context.LMHelp.Builder; }
		}

		/// <summary>All statements generated by the walk, the frame instances' assignments last.</summary>
		internal ISequenceStatement2 GetAssignments()
		{
			ISequenceStatement2 result = LMHelp.CreateSequenceStatement(_assignments);
			_frameCaseGen.AddAllTo(result);
			return result;
		}

		public IComplexInput[] DetermineComplexInputs(IBasicTypeNode node)
		{
			IInputConfiguration inputConfiguration = Utilities.GetInputConfiguration(_elem, _context.DescriptionTrees);
			return inputConfiguration != null ? inputConfiguration.ComplexInputs : null;
		}

		private void AddStatement(IStatement statement, ITypeNode node)
		{
			Debug.Assert(node != null, "node != null");
			if (statement != null)
				_assignments.AddStatement(statement);
		}

		#region positions

		/// <summary>The element's position with the node's number in it.</summary>
		private VisualSourcePosition NodeSourcePosition(ITypeNode node)
		{
			VisualSourcePosition pos = (VisualSourcePosition)_optBasePos.Clone();
			pos.SetTypeNodeId(node.IdNumber);
			return pos;
		}

		private IExprementPosition NodePosition(ITypeNode node)
		{
			return LMBuilder.CreateExprementPosition(NodeSourcePosition(node).Position);
		}

		/// <summary>The position pragma put before a parsed value, so the compiler reports the value's faults at the node.</summary>
		private string NodePositionPragma(ITypeNode node)
		{
			return NodeSourcePosition(node).PositionPragma;
		}

		/// <summary>The position of the node in the interface declaration of the given element.</summary>
		private IExprementPosition NodePositionVisuInputDeclaration(ITypeNode node, short nElementNumber)
		{
			VisualSourcePosition pos = NodeSourcePosition(node);
			pos.SetElementNumber(nElementNumber);
			return LMBuilder.CreateExprementPosition(pos.Position);
		}

		#endregion

		#region values

		/// <summary>Whether the expression is the named enumeration value, plain or qualified (IEC names ignore case).</summary>
		private static bool IsEnumDefaultValue(IExpression value, string stEnumValue)
		{
			ICompoAccessExpression compo = value as ICompoAccessExpression;
			if (compo != null)
				value = compo.Right;
			IVariableExpression var = value as IVariableExpression;
			return var != null && string.Equals(var.Name, stEnumValue, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Whether the literal is the non-negative integer value.</summary>
		private static bool IsNumericLiteralOfValue(ulong ulValue, ILiteralExpression litExpr)
		{
			ILiteralValue litValue = litExpr.LiteralValue;
			if (litValue == null)
				return false;
			ulong ul;
			if (litValue.GetUnsignedLong(out ul))
				return ul == ulValue;
			long l;
			return litValue.GetSignedLong(out l) && l >= 0 && (ulong)l == ulValue;
		}

		/// <summary>Whether the node's value is an expression to evaluate at run time rather than a constant.</summary>
		private bool IsExpressionValue(IBasicTypeNode node, IExpression rvalue)
		{
			IConstantWithOptionalExpression cwoe = node.Value as IConstantWithOptionalExpression;
			if (cwoe != null)
				return !String.IsNullOrEmpty(cwoe.Expression);
			return node.AcceptsExpression && !(rvalue is ILiteralExpression);
		}

		/// <summary>The text of the expression the node's value gives, as the used variables list it.</summary>
		private static string GetExpressionText(IBasicTypeNode node)
		{
			IConstantWithOptionalExpression cwoe = node.Value as IConstantWithOptionalExpression;
			return (cwoe != null ? cwoe.Expression : node.Value.ToString()).Trim();
		}

		/// <summary>
		/// A value taken from the visualization style: the style's global is assigned where the style has it,
		/// else the value's fallback, with a warning that the entry does not exist.
		/// </summary>
		private bool HandleNamedObjectAssignment(IBasicTypeNode btn, IExprementPosition optWarningPos, IExpression lvalue, out IStatement checkedAssignResult)
		{
			checkedAssignResult = null;
			INamedStyleObject nso = btn.Value as INamedStyleObject;
			if (nso == null || lvalue == null)
				return false;

			IExpression styleExpr = StylesNamedObjectsHelper.GetNamedObjectIdentifierExpr(nso.CanonicalName, true, LMHelp);
			IExpression fallback = LMBuilder.ParseExpression(NodePositionPragma(btn) + nso.FallbackValue.ToString(), true);
			IStatement assignStyle = ((ILanguageModelBuilder)LMBuilder).CreateAssignmentStatement(null, LMHelp.Duplicate(lvalue), styleExpr);
			IStatement assignFallback = ((ILanguageModelBuilder)LMBuilder).CreateAssignmentStatement(null, LMHelp.Duplicate(lvalue), fallback);
			IStatement warning = LanguageModelUtils.CreateStyleEntryNotExistingWarning(LMHelp, nso.CanonicalName, optWarningPos ?? NodePosition(btn));
			checkedAssignResult = ((ILanguageModelBuilder)LMBuilder).CreatePragmaIfStatement(null,
				LMBuilder.CreateVariableReference(null, LMHelp.Duplicate(styleExpr)),
				LMHelp.CreateSequenceStatement(assignStyle),
				LMHelp.CreateSequenceStatement(warning, assignFallback));
			return true;
		}

		/// <summary>
		/// A font taken from the visualization style: the style's font global is assigned where the style has
		/// it, else only the warning that the entry does not exist is compiled.
		/// </summary>
		private bool HandleFontDescriptionIf(IStructuredTypeNode node, IExprementPosition optWarningPos, IExpression lvalue, out IStatement checkedAssignResult)
		{
			checkedAssignResult = null;
			IStructuredTypeNodeHasValue stnhv = node as IStructuredTypeNodeHasValue;
			INamedFontDescription font = stnhv != null ? stnhv.Value as INamedFontDescription : null;
			if (font == null || lvalue == null)
				return false;

			IExpression styleExpr = StylesNamedObjectsHelper.GetNamedObjectIdentifierExpr(font.Identifier, true, LMHelp);
			IStatement assignStyle = ((ILanguageModelBuilder)LMBuilder).CreateAssignmentStatement(null, LMHelp.Duplicate(lvalue), styleExpr);
			IStatement warning = LanguageModelUtils.CreateStyleEntryNotExistingWarning(LMHelp, font.Identifier, optWarningPos ?? NodePosition(node));
			checkedAssignResult = ((ILanguageModelBuilder)LMBuilder).CreatePragmaIfStatement(null,
				LMBuilder.CreateVariableReference(null, LMHelp.Duplicate(styleExpr)),
				LMHelp.CreateSequenceStatement(assignStyle),
				LMHelp.CreateSequenceStatement(warning));
			return true;
		}

		#endregion

		#region frames

		/// <summary>The node a pointer points to (its only child), or null.</summary>
		private static ITypeNode GetPointerChildNode(IPointerTypeNode node)
		{
			return node.ChildCount > 0 ? node.GetChild(0) : null;
		}

		/// <summary>
		/// The member of the frame's instance that a parameter is assigned to: the variable the node names to
		/// generate, else the node's path.
		/// </summary>
		private IExpression CreateVisuParameterAssignLValue(string instInfo, ITypeNode typeNode)
		{
			string stMember = typeNode.Attributes != null ? typeNode.Attributes.GetAttributeValue("VariableNameToGenerate") : null;
			if (String.IsNullOrEmpty(stMember))
				stMember = typeNode.CompletePath;
			if (String.IsNullOrEmpty(stMember))
				return null;

			IExpression access = LMHelp.CreateVarExpr(instInfo);
			foreach (string stPart in stMember.Split('.'))
				access = ((ILanguageModelBuilder)LMBuilder).CreateCompoAccessExpression(null, access, LMHelp.CreateVarExpr(stPart));
			return access;
		}

		/// <summary>The assignment of one parameter value to a frame's instance, a reference assignment where asked.</summary>
		private bool CreateAssignmentStatement(IVisualizationNode node, string instInfo, IBasicTypeNode btn, bool bRefAssign, IExpression lvalue, IExpression rvalue)
		{
			if (lvalue == null || rvalue == null)
				return false;

			IStatement statement;
			if (bRefAssign)
				statement = LMBuilder.CreateExpressionStatement(LMBuilder.CreateAssignmentExpression(null, lvalue, rvalue, Operator.refAssign));
			else
				statement = ((ILanguageModelBuilder)LMBuilder).CreateAssignmentStatement(null, lvalue, rvalue);
			_frameCaseGen.AddCaseStatement(instInfo, statement);

			if (btn != null && btn.Value != null && btn.AcceptsExpression)
				_assignmentValues.Add(GetExpressionText(btn));
			return true;
		}

		/// <summary>The parameter assignments of a frame's instance, as the update assigns them, in one sequence.</summary>
		private ISequenceStatement2 GenerateVisuParameterAssignments(IVisualizationNode node, string instance)
		{
			FrameCaseGenerator saved = _frameCaseGen;
			_frameCaseGen = new FrameCaseGenerator(LMHelp);
			try
			{
				// The same walk as the update of the frame's instance.
				bool bHasAssignmentStatement = false;
				foreach (ITypeNode child in node)
				{
					IBasicTypeNode btn = child as IBasicTypeNode;
					IStructuredTypeNodeHasValue stnhv = child as IStructuredTypeNodeHasValue;
					if (btn != null)
						CreateAssignmentStatement(node, instance, btn, null, ref bHasAssignmentStatement);
					else if (stnhv != null && stnhv.Value != null)
						CreateAssignmentStatement(node, instance, null, stnhv, ref bHasAssignmentStatement);
					else if (stnhv != null || Common.IsHierarchicalCategoryNode(child as IStructuredTypeNode, _context.LanguageModelVersionCombined))
						CreateAssignmentStatementRec(node, instance, child as IStructuredTypeNode, ref bHasAssignmentStatement);
				}
				return _frameCaseGen.GetStatements(instance);
			}
			finally
			{
				_frameCaseGen = saved;
			}
		}

		/// <summary>
		/// A parameter of the frame's visualization left empty: where the visualization declares it VAR_IN_OUT,
		/// it must be given, so an error is compiled.
		/// </summary>
		private void CheckInterfaceInitializations(IVisualizationNode node, string instInfo, IBasicTypeNode btn)
		{
			if (btn.Attributes != null && btn.Attributes.HasAttribute("VAR_IN_OUT"))
				_frameCaseGen.AddCaseStatement(instInfo, GetCompilerMessagePrecomp("InterfaceInOutNotAssigned", true, false, node, btn.Name));
		}

		/// <summary>
		/// A statement that makes the compiler report the message of the given id (its text in Strings,
		/// formatted with the argument) at the node: an error, an information, else a warning.
		/// </summary>
		private IStatement GetCompilerMessagePrecomp(string stMessageId, bool bError, bool bInformation, ITypeNode node, string stArgument)
		{
			string stPattern = Strings.ResourceManager.GetString(stMessageId, Strings.Culture) ?? stMessageId;
			Severity severity = bError ? Severity.Error : bInformation ? Severity.Information : Severity.Warning;
			return LMHelp.CreateMessageStatement(String.Format(stPattern, stArgument), severity, NodePosition(node), true);
		}

		#endregion

		#region ITypeNodeVisitor

		/// <summary>The access of the node: the one its parent set, else the instance's member of the node's name.</summary>
		private IExpression TakeAccess(ITypeNode node)
		{
			IExpression access = _optNextAccess;
			_optNextAccess = null;
			if (access == null)
				access = ((ILanguageModelBuilder)LMBuilder).CreateCompoAccessExpression(null, LMHelp.Duplicate(_instName), LMHelp.CreateVarExpr(node.Name));
			return access;
		}

		/// <summary>Visits the children as members of the access.</summary>
		private void VisitMembers(ITypeNode node, IExpression access)
		{
			for (int i = 0; i < node.ChildCount; i++)
			{
				ITypeNode child = node.GetChild(i);
				_optNextAccess = ((ILanguageModelBuilder)LMBuilder).CreateCompoAccessExpression(null, LMHelp.Duplicate(access), LMHelp.CreateVarExpr(child.Name));
				child.Accept(this);
			}
		}

		/// <summary>Visits the children as the items of the array access: the index the child's name gives, else its place.</summary>
		private void VisitItems(ITypeNode node, IExpression arrayAccess)
		{
			for (int i = 0; i < node.ChildCount; i++)
			{
				ITypeNode child = node.GetChild(i);
				long lIndex;
				if (!long.TryParse((child.Name ?? string.Empty).Trim('[', ']', ' '), out lIndex))
					lIndex = i;
				_optNextAccess = LMBuilder.CreateIndexAccessExpression(null, LMHelp.Duplicate(arrayAccess), ((ILanguageModelBuilder)LMBuilder).CreateLiteralExpression(null, lIndex));
				child.Accept(this);
			}
		}

		public void visit(IBasicTypeNode node)
		{
			IExpression lvalue = TakeAccess(node);
			// An empty value produces no assignment, as for a frame's parameter (IsInterfaceVariableCheckOk).
			if (node.Value == null || string.IsNullOrEmpty(node.Value.ToString()))
				return;
			if (_assignLocation.Init && IsDefaultInitialisationForElement(_elem, node))
				return;

			IStatement checkedAssignResult;
			IExpression rvalue = CreateVisuParameterAssignRValue(node, null, lvalue, out checkedAssignResult);
			if (rvalue == null)
			{
				// A style value is checked at compile time; it is constant, so it is initialized only.
				if (checkedAssignResult != null && _assignLocation.Init)
					AddStatement(checkedAssignResult, node);
				return;
			}

			bool bExpression = IsExpressionValue(node, rvalue);
			if (!_assignLocation.Init && !bExpression)
				return;

			if (_assignLocation.Init && !bExpression)
			{
				if (IsDefaultInitialisation(node, rvalue, _bNeedsCenter))
					return;
				TypeClass tc;
				if (node.Type != null && Enum.TryParse(node.Type.Name, true, out tc) && !s_nonZeroDefaults.Contains(node.CompletePath)
					&& IsDefaultValue(rvalue, tc))
					return;
			}

			AddStatement(((ILanguageModelBuilder)LMBuilder).CreateAssignmentStatement(null, lvalue, rvalue), node);
			if (bExpression)
				_assignmentValues.Add(GetExpressionText(node));
		}

		public void visit(IStructuredTypeNode node)
		{
			IExpression access = TakeAccess(node);
			IStatement checkedAssignResult;
			if (HandleFontDescriptionIf(node, null, access, out checkedAssignResult))
			{
				if (_assignLocation.Init)
					AddStatement(checkedAssignResult, node);
				return;
			}
			VisitMembers(node, access);
		}

		public void visit(IArrayTypeNode node)
		{
			VisitItems(node, TakeAccess(node));
		}

		public void visit(IPointerTypeNode node)
		{
			IExpression access = TakeAccess(node);
			HandleAnimationPointers(node, new LazyDuplicateExpression(LMHelp.Duplicate(access), LMHelp));

			// The members of the pointed instance are assigned through the pointer, where it has an instance.
			ITypeNode pointed = GetPointerChildNode(node);
			if (pointed == null || _optDynamicInstances == null || _optDynamicInstances.GetInstance(node) == null)
				return;
			UsingInstanceLazies = true;
			IExpression deref = LMBuilder.CreateDeRefAccessExpression(null, access);
			IStructuredTypeNode pointedStruct = pointed as IStructuredTypeNode;
			if (pointedStruct != null)
				VisitMembers(pointedStruct, deref);
			else
			{
				_optNextAccess = deref;
				pointed.Accept(this);
			}
		}

		public void visit(IDynamicArrayNode node)
		{
			IExpression access = TakeAccess(node);
			HandleDynamicArrayPointers(node, new LazyDuplicateExpression(LMHelp.Duplicate(access), LMHelp));

			if (_optDynamicInstances == null || _optDynamicInstances.GetInstance(node) == null)
				return;
			UsingInstanceLazies = true;
			VisitItems(node, LMBuilder.CreateDeRefAccessExpression(null, access));
		}

		public void visit(IVisualizationNode node)
		{
			IExpression access = TakeAccess(node);
			if (_optDynamicInstances != null && _optDynamicInstances.GetInstance(node) != null)
				UsingInstanceLazies = true;
			HandleVisualizationNodes(node, new LazyDuplicateExpression(access, LMHelp));
		}

		#endregion
	}
}
