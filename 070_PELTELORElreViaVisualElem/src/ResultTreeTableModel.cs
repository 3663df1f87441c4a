/*
 * Lists each dialog result of InputCloseDialogControl.RESULT_VALUES_ENGLISH as a root row with a
 * check box column and a column with its shown name. Each nested node keeps its own checked state,
 * and editing the box raises the model's change. Selected converts between the checked rows and a
 * Hashtable keyed by the enumeration names.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The results of a dialog (as the dialog result enumeration names them) with a check box each: the results on which
	/// the dialog's outputs are written back.
	/// </summary>
	internal class ResultTreeTableModel : AbstractTreeTableModel
	{
		private readonly List<ResultNode> _nodes = new List<ResultNode>();

		internal ResultTreeTableModel()
		{
			UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Center, new CheckBoxTreeTableViewRenderer(), CheckBoxTreeTableViewEditor.CheckBox, false);
			UnderlyingModel.AddColumn(Strings.Result, HorizontalAlignment.Left, null, null, true);
			string[] results = InputCloseDialogControl.RESULT_VALUES_ENGLISH.Split(';');
			string[] shown = Strings.InputDialog_Result.Split(';');
			for (int i = 0; i < results.Length; i++)
			{
				// Where there are fewer shown names than results, the row shows the enumeration
				// name; with 8 results and 7 shown names, the NO row shows "NO".
				var node = new ResultNode(this, results[i], i < shown.Length ? shown[i] : results[i]);
				_nodes.Add(node);
				UnderlyingModel.AddRootNode(node);
			}
		}

		/// <summary>The checked results (by their names in the enumeration, each true); set: checks those the table holds as true.</summary>
		internal Hashtable Selected
		{
			get
			{
				// Only checked results become keys; an unchecked one is absent rather than false.
				var selected = new Hashtable();
				foreach (ResultNode node in _nodes)
					if (node.Checked)
						selected[node.Result] = true;
				return selected;
			}
			set
			{
				foreach (ResultNode node in _nodes)
					node.Checked = value != null && value[node.Result] is bool b && b;
				// One change event with no node covers the whole table once all rows are set.
				RaiseChanged(new TreeTableModelEventArgs(null, -1, null));
			}
		}

		private sealed class ResultNode : ITreeTableNode
		{
			private readonly ResultTreeTableModel _model;
			private readonly string _stShown;

			internal ResultNode(ResultTreeTableModel model, string stResult, string stShown)
			{
				_model = model;
				Result = stResult;
				_stShown = stShown;
			}

			internal string Result { get; }

			internal bool Checked { get; set; }

			public int ChildCount => 0;

			public bool HasChildren => false;

			public ITreeTableNode Parent => null;

			public ITreeTableNode GetChild(int nIndex) => null;

			public int GetIndex(ITreeTableNode node) => -1;

			/// <summary>
			/// Column 0 is the check box as a boxed bool; any other column is the shown name.
			/// </summary>
			public object GetValue(int nColumnIndex) => nColumnIndex == 0 ? (object)Checked : _stShown;

			public bool IsEditable(int nColumnIndex) => nColumnIndex == 0;

			public void SetValue(int nColumnIndex, object value)
			{
				// A non-bool value for column 0, or a value for any other column, is ignored.
				if (nColumnIndex == 0 && value is bool b)
				{
					Checked = b;
					_model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
				}
			}

			public void SwapChildren(int nIndex1, int nIndex2)
			{
			}
		}
	}
}
