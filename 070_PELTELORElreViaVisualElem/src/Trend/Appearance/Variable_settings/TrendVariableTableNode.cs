using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings
{
	/// <summary>A row of the trend's variables table (written from its callers): a variable of the packet, or the empty row.</summary>
	internal class TrendVariableTableNode : ITreeTableNode
	{
		private readonly TrendVariableTableModel _model;

		internal TrendVariableTableNode(TrendVariableTableModel model, ITraceMgrVariable variable)
		{
			_model = model;
			Variable = variable;
		}

		internal ITraceMgrVariable Variable { get; set; }

		/// <summary>The row in which a new variable is typed.</summary>
		internal bool IsEmpty => null == Variable;

		public int ChildCount => 0;

		public bool HasChildren => false;

		public ITreeTableNode Parent => null;

		public ITreeTableNode GetChild(int nIndex) => null;

		public int GetIndex(ITreeTableNode node) => -1;

		public object GetValue(int nColumnIndex) => Variable?.VariableName ?? string.Empty;

		public void SetValue(int nColumnIndex, object value)
		{
			string stVariable = (value as string)?.Trim();
			if (string.IsNullOrEmpty(stVariable))
			{
				return;
			}
			if (IsEmpty)
			{
				_model.AddVariable(this, stVariable);
			}
			else
			{
				Variable.VariableName = stVariable;
			}
		}

		public bool IsEditable(int nColumnIndex) => true;

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
	}
}
