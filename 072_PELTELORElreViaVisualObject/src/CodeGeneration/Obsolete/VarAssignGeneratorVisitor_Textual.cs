using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// The textual form of <see cref="VarAssignGeneratorVisitor"/> (written from the table's init provider): walks a
	/// type-node tree and generates, as ST text, the assignments of the nodes' values to the instance's members
	/// ("instance.path := value;"): on initialization every value, else only the values that are expressions
	/// (variables). A value with a unit conversion is converted into a local variable (column_var&lt;n&gt;, declared in
	/// the function block given), and the member gets its address. The statements go into the statement queue where one
	/// is set (there the local variable is one a visible row, ROWINDEX), else they are kept for <see cref="GetAssignments"/>.
	/// </summary>
	internal class VarAssignGeneratorVisitor_Textual : ITypeNodeVisitor
	{
		private static readonly Regex s_literal = new Regex(@"^(TRUE|FALSE|[+-]?\d[\d_.eE+-]*|'.*'|"".*""|[A-Za-z_]*\d*#.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		private readonly string _stInstName;
		private readonly bool _bInit;
		private readonly FbHelper _optFb;
		private readonly CodeGenContext _context;
		private readonly List<string> _assignments = new List<string>();
		private PositionProvider _optPositionProvider;
		private StatementQueue _optStatementQueue;
		private IComplexInputsProvider _optComplexInputsProvider;
		private int _iConversionVars;

		/// <param name="stInstName">The instance whose members are assigned.</param>
		/// <param name="optDynamicInstances">The dynamic instances (none for a table's cells; the textual walk assigns none).</param>
		/// <param name="bInit">Whether every value is assigned (initialization) instead of the expressions only.</param>
		/// <param name="optFb">The function block the walk's local variables are declared in, or null.</param>
		/// <param name="bNeedsCenter">Whether the element uses its center (the textual walk assigns it as any value).</param>
		/// <param name="optBlobInit">The element's blob init (none for a table's cells).</param>
		/// <param name="optInstanceNameHelp">The instance names (none for a table's cells).</param>
		/// <param name="context">The code generation's context.</param>
		/// <param name="optClientAnimations">The client animations (none for a table's cells).</param>
		internal VarAssignGeneratorVisitor_Textual(string stInstName, DynamicInstancesList_Base optDynamicInstances, bool bInit, FbHelper optFb,
			bool bNeedsCenter, VisuBlobInitInitialization optBlobInit, ElementInstanceNameHelper optInstanceNameHelp, CodeGenContext context,
			ClientAnimationBuilder optClientAnimations)
		{
			_stInstName = stInstName;
			_bInit = bInit;
			_optFb = optFb;
			_context = context;
		}

		internal VarAssignGeneratorVisitor_Textual(string stInstName, bool bInit, CodeGenContext context)
			: this(stInstName, null, bInit, null, true, null, null, context, null)
		{
		}

		/// <summary>Whether a value with a unit conversion was met (its local variables are named column_var&lt;n&gt;).</summary>
		internal bool UsingVarsWithUnitConversion { get; private set; }

		/// <summary>Gives the position the values' position pragmas are made from.</summary>
		internal void SetPositionProvider(PositionProvider positionProvider)
		{
			_optPositionProvider = positionProvider;
		}

		/// <summary>The queue the statements go into instead of the assignments.</summary>
		internal void SetStatementQueue(StatementQueue statementQueue)
		{
			_optStatementQueue = statementQueue;
		}

		/// <summary>Gives the complex inputs of the element that owns a node, where the walk covers several elements.</summary>
		internal void SetComplexInputsProvider(IComplexInputsProvider complexInputsProvider)
		{
			_optComplexInputsProvider = complexInputsProvider;
		}

		/// <summary>The statements generated (where no queue is set), in the order of the nodes.</summary>
		internal string[] GetAssignments() => _assignments.ToArray();

		private void AddStatement(string stStatement)
		{
			if (_optStatementQueue != null)
				_optStatementQueue.AddStatement(stStatement);
			else
				_assignments.Add(stStatement);
		}

		/// <summary>The position pragma of the node (the element's position with the node's number), empty where no position is known.</summary>
		private string NodePositionPragma(ITypeNode node)
		{
			VisualSourcePosition position = _optPositionProvider?.Position ?? _optStatementQueue?.Position;
			if (position == null)
				return string.Empty;
			VisualSourcePosition nodePosition = (VisualSourcePosition)position.Clone();
			nodePosition.SetTypeNodeId(node.IdNumber);
			return nodePosition.PositionPragma;
		}

		private static bool IsLiteral(string stValue) => s_literal.IsMatch(stValue.Trim());

		private void VisitChildren(ITypeNode node)
		{
			for (int i = 0; i < node.ChildCount; i++)
				node.GetChild(i).Accept(this);
		}

		#region ITypeNodeVisitor

		public void visit(IBasicTypeNode node)
		{
			object value = node.Value;
			string stValue;
			bool bExpression;
			IVariableWithConversion conversion = value as IVariableWithConversion;
			IConstantWithOptionalExpression cwoe = value as IConstantWithOptionalExpression;
			if (conversion != null)
			{
				stValue = conversion.Variable;
				bExpression = true;
			}
			else if (cwoe != null)
			{
				bExpression = !string.IsNullOrEmpty(cwoe.Expression);
				object constant = cwoe.Constant is INamedStyleObject ? ((INamedStyleObject)cwoe.Constant).FallbackValue : cwoe.Constant;
				stValue = bExpression ? cwoe.Expression : constant?.ToString();
			}
			else
			{
				if (value is INamedStyleObject)
					value = ((INamedStyleObject)value).FallbackValue;
				stValue = value?.ToString();
				bExpression = !string.IsNullOrWhiteSpace(stValue) && node.AcceptsExpression && !IsLiteral(stValue);
			}
			if (string.IsNullOrWhiteSpace(stValue) || (!_bInit && !bExpression))
				return;

			string stLValue = _stInstName + "." + node.CompletePath;
			string stRValue = NodePositionPragma(node) + stValue.Trim();
			if (conversion != null && !string.IsNullOrEmpty(conversion.Conversion))
			{
				// The converted value is held by a local variable, one a visible row where the statements are for a table's rows.
				string stVar = "column_var" + _iConversionVars++;
				_optFb?.Declaration.AddVariable(Operator.None, "REAL", stVar);
				UsingVarsWithUnitConversion = true;
				if (_optStatementQueue != null)
					stVar += "[" + StatementQueue.ROWINDEX + "]";
				AddStatement(string.Format("{0} := ADR({1}); {1} := {2}({3});", stLValue, stVar, conversion.Conversion, stRValue));
				return;
			}
			AddStatement(string.Format("{0} := {1};", stLValue, stRValue));
		}

		public void visit(IStructuredTypeNode node) => VisitChildren(node);

		public void visit(IArrayTypeNode node) => VisitChildren(node);

		public void visit(IPointerTypeNode node) => VisitChildren(node);

		public void visit(IDynamicArrayNode node) => VisitChildren(node);

		/// <summary>A frame's visualization: its parameters belong to the frame's instance, which the textual walk has none of.</summary>
		public void visit(IVisualizationNode node)
		{
		}

		#endregion
	}
}
