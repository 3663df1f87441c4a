using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings
{
	/// <summary>
	/// The table of the trend's variables (written from its callers): one row a variable of the trace packet, and
	/// an empty row at the end in which a new variable is typed.
	/// </summary>
	internal class TrendVariableTableModel : DefaultTreeTableModel
	{
		private readonly ITraceMgrPacket _traceMgrPacket;

		internal TrendVariableTableModel(ITraceMgrPacket traceMgrPacket)
		{
			_traceMgrPacket = traceMgrPacket;
			AddColumn(Strings.TraceVariablesCategory, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			foreach (ITraceMgrVariable variable in traceMgrPacket.Variables ?? new ITraceMgrVariable[0])
			{
				AddRootNode(new TrendVariableTableNode(this, variable));
			}
			AddRootNode(new TrendVariableTableNode(this, null));
		}

		/// <summary>A variable typed into the empty row: the packet records it, and a new empty row follows.</summary>
		internal void AddVariable(TrendVariableTableNode emptyNode, string stVariable)
		{
			ITraceMgrVariable variable = APEnvironment.CreateTraceMgrVariable();
			variable.VariableName = stVariable;
			_traceMgrPacket.Variables = (_traceMgrPacket.Variables ?? new ITraceMgrVariable[0]).Concat(new[] { variable }).ToArray();
			emptyNode.Variable = variable;
			RaiseChanged(new TreeTableModelEventArgs(null, Sentinel.GetIndex(emptyNode), emptyNode));
			AddRootNode(new TrendVariableTableNode(this, null));
		}

		/// <summary>Removes the rows and their variables from the packet; null entries (the empty row) are skipped.</summary>
		internal void RemoveNodes(TrendVariableTableNode[] nodes)
		{
			foreach (TrendVariableTableNode node in nodes.Where(node => null != node && !node.IsEmpty))
			{
				_traceMgrPacket.Variables = _traceMgrPacket.Variables.Where(variable => variable != node.Variable).ToArray();
				RemoveRootNode(node);
			}
		}
	}
}
