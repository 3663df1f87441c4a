using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Host;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// Generates the input handling code (ST text) of the elements of the context (written from the table's init
	/// provider, whose context holds a table's cells): each input action of a mouse event (OnMouseDown, OnMouseUp,
	/// OnMouseEnter, OnMouseLeave) gives its code, with its element's position; the variables an action declares become
	/// arrays arrgenv&lt;k&gt; (k from 1), the action's variables their elements. With column input actions set, each
	/// action is added for the column of its cell (the element's "Column.[n]", else its place among the elements); with
	/// optimization on, an action whose code another column already has is not added again.
	/// </summary>
	internal class STInputsGenerator
	{
		private static readonly Regex s_column = new Regex(@"Column\.\[(?<col>\d+)\]", RegexOptions.ExplicitCapture);

		/// <summary>The mouse events by the element call's method: "EXECUTE" and the event's name without its "On".</summary>
		private static readonly Dictionary<string, int> s_actionTypes = new Dictionary<string, int>
		{
			{ "EXECUTEMOUSEDOWN", ColumnInputAction.EXECUTEMOUSEDOWN },
			{ "EXECUTEMOUSEUP", ColumnInputAction.EXECUTEMOUSEUP },
			{ "EXECUTEMOUSEENTER", ColumnInputAction.EXECUTEMOUSEENTER },
			{ "EXECUTEMOUSELEAVE", ColumnInputAction.EXECUTEMOUSELEAVE },
		};

		private readonly CodeGenContext _context;
		private readonly VariableDeclarationTable_Textual _variables = new VariableDeclarationTable_Textual();
		private bool _bOptimization = true;
		private ColumnInputActions _optColumnInputActions;
		private int _iArrayVariables;

		internal STInputsGenerator(CodeGenContext context)
		{
			_context = context;
		}

		internal void SetOptimization(bool bOptimization)
		{
			_bOptimization = bOptimization;
		}

		/// <summary>The list the actions are added to by column.</summary>
		internal void SetColumnInputActions(ColumnInputActions columnInputActions)
		{
			_optColumnInputActions = columnInputActions;
		}

		/// <summary>Generates the code of each input action of the context's elements and adds it to the list.</summary>
		internal void GenerateLanguageModel(List<string> lstGeneratedCode)
		{
			var generated = new HashSet<string>();
			int iElement = 0;
			foreach (FlatVisualElementEntry entry in _context.AllElementsFlat)
			{
				IVisualElem elem = entry.Element;
				Match column = s_column.Match(elem.InstanceName ?? string.Empty);
				int iColumn = column.Success ? int.Parse(column.Groups["col"].Value) : iElement;
				iElement++;
				IInputConfiguration inputs = Utilities.GetInputConfiguration(elem, new DescriptionTreeCache(elem));
				if (inputs == null || inputs.InputEvents == null)
					continue;
				long lBasePosition = VisualSourcePosition.GetCompilePositionForElement(entry.ElementIndexOrID).Position;
				foreach (IInputEvent inputEvent in inputs.InputEvents)
				{
					int iActionType;
					string stEvent = inputEvent.EventName ?? string.Empty;
					if (stEvent.Length < 2 || !s_actionTypes.TryGetValue("EXECUTE" + stEvent.Substring(2).ToUpperInvariant(), out iActionType)
						|| inputEvent.Actions == null)
						continue;
					foreach (IInputAction action in inputEvent.Actions)
					{
						IVariableToDeclare[] variables = DeclareVariables(action, elem);
						string stCode = action.GenerateSTCode(new InputCodeGenerationData(elem, lBasePosition, variables, null));
						if (string.IsNullOrEmpty(stCode) || (_bOptimization && !generated.Add(iActionType + ":" + stCode)))
							continue;
						lstGeneratedCode.Add(stCode);
						_optColumnInputActions?.AddColumnInputAction(new ColumnInputAction(iActionType, iColumn, stCode, null));
					}
				}
			}
		}

		/// <summary>The variables the action declares, named as the elements of their arrays, which the table declares.</summary>
		private IVariableToDeclare[] DeclareVariables(IInputAction action, IVisualElem elem)
		{
			IVariableToDeclare[] variables = (action as IInputActionHasDeclaration)?.GetVariablesToDeclare(elem) ?? new IVariableToDeclare[0];
			var method = new InputHandlingMethodVariables();
			foreach (IVariableToDeclare variable in variables.Where(v => v.Count > 0))
			{
				string stArray = "arrgenv" + ++_iArrayVariables;
				variable.VariableNames = Enumerable.Range(0, variable.Count).Select(n => stArray + "[" + n + "]").ToArray();
				method.AddVariableToDeclare(variable);
				method.AddArrayDeclaration(new InputHandlingArrayDeclaration(stArray, variable.Count - 1, variable.Type));
			}
			_variables.AddMethod(method);
			return variables;
		}

		/// <summary>The variables the generated code needs, an entry an action.</summary>
		internal VariableDeclarationTable_Textual GetVariablesToDeclare() => _variables;
	}
}
