using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// The local variables that the complex inputs of a table's columns use: a cell template's input is
	/// generated once, its local variables become one array per visible column, an element per visible row.
	/// </summary>
	internal class ComplexInputLocalVarManager
	{
		private readonly HashSet<string> _names = new HashSet<string>();

		private readonly StringBuilder _declarations = new StringBuilder();

		private readonly HashSet<string> _declared = new HashSet<string>();

		/// <summary>Adds the local variables of a complex input of the visible column, arrays from row 0 to the upper bound.</summary>
		public void AddLocalVariables(IEnumerable<VarInfo> localVars, int iColumn, int iUpperBound)
		{
			if (null == localVars)
				return;
			foreach (VarInfo varInfo in localVars)
			{
				_names.Add(varInfo.name);
				string stArray = ComplexInputLocalVarIdentification.GetArrayName(varInfo.name, iColumn);
				if (_declared.Add(stArray))
					_declarations.AppendFormat("{0} : ARRAY[0..{1}] OF {2};", stArray, iUpperBound, varInfo.type).AppendLine();
			}
		}

		/// <summary>Whether a complex input declared a local variable of the name.</summary>
		public bool HasVariable(string stName)
		{
			return null != stName && _names.Contains(stName);
		}

		/// <summary>The declarations of the arrays, one a line.</summary>
		public string LocalVariableDeclaration
		{
			get { return _declarations.ToString(); }
		}
	}

	/// <summary>The name under which a complex input's local variable is kept for a visible column and row.</summary>
	internal static class ComplexInputLocalVarIdentification
	{
		/// <summary>The array of the variable for the visible column.</summary>
		public static string GetArrayName(string stName, int iColumn)
		{
			return string.Format("{0}_col{1}", stName, iColumn);
		}

		/// <summary>The variable's element for the row (an index expression, e.g. the placeholder ROWINDEX).</summary>
		public static string GetVariable(string stName, int iColumn, string stRowIndex)
		{
			return string.Format("{0}[{1}]", GetArrayName(stName, iColumn), stRowIndex);
		}
	}
}
