using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// The complex inputs of a table's columns, by column (written from the table's init provider).
	/// </summary>
	internal class ColumnComplexInputs
	{
		private readonly SortedDictionary<int, List<ColumnComplexInput>> _byColumn = new SortedDictionary<int, List<ColumnComplexInput>>();

		public void AddColumnComplexInput(ColumnComplexInput columnComplexInput)
		{
			List<ColumnComplexInput> inputs;
			if (!_byColumn.TryGetValue(columnComplexInput.GetColIndex(), out inputs)) {
				inputs = new List<ColumnComplexInput>();
				_byColumn.Add(columnComplexInput.GetColIndex(), inputs);
			}
			inputs.Add(columnComplexInput);
		}

		/// <summary>Whether the column has a complex input of the name (TOGGLE, TAP).</summary>
		public bool HasComplexInput(string stInputName, int iColumn)
		{
			List<ColumnComplexInput> inputs;
			return _byColumn.TryGetValue(iColumn, out inputs)
				&& inputs.Any(input => string.Equals(input.GetInputName(), stInputName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The columns that have complex inputs, ascending; null where none has.</summary>
		public int[] GetColumns() => 0 < _byColumn.Count ? _byColumn.Keys.ToArray() : null;

		/// <summary>The complex inputs of the column; null where it has none.</summary>
		public ColumnComplexInput[] GetColumnComplexInput(int iColumn)
		{
			List<ColumnComplexInput> inputs;
			return _byColumn.TryGetValue(iColumn, out inputs) ? inputs.ToArray() : null;
		}
	}
}
