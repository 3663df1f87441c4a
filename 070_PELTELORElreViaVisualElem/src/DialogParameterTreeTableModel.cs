using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The parameters of a dialog as the open-dialog control shows them: one row a variable of the dialog's interface
	/// (name, type, and the value given to it, edited as IEC text in the scope of the calling object).
	/// </summary>
	internal class DialogParameterTreeTableModel : AbstractTreeTableModel
	{
		private readonly List<DialogParameterTreeTableNode> _nodes = new List<DialogParameterTreeTableNode>();

		internal DialogParameterTreeTableModel(IVisualInterfaceVariable[] parameters, Guid gdCallingObject, int nProjectHandle)
		{
			var valueEditor = new SingleLineIECCellEditor();
			valueEditor.Initialize(gdCallingObject, nProjectHandle);
			UnderlyingModel.AddColumn("Parameter", HorizontalAlignment.Left, null, null, true);
			UnderlyingModel.AddColumn("Type", HorizontalAlignment.Left, null, null, true);
			UnderlyingModel.AddColumn("Value", HorizontalAlignment.Left, null, valueEditor, true);
			foreach (IVisualInterfaceVariable parameter in parameters)
			{
				var node = new DialogParameterTreeTableNode(parameter, this);
				_nodes.Add(node);
				UnderlyingModel.AddRootNode(node);
			}
		}

		internal int RowCount => _nodes.Count;

		/// <summary>Each parameter's value by the parameter's name (empty where none is given); set: the values of the parameters the table names.</summary>
		internal Hashtable Parameters
		{
			get
			{
				var parameters = new Hashtable();
				foreach (DialogParameterTreeTableNode node in _nodes)
					parameters[node.ParameterName] = node.ParameterValue;
				return parameters;
			}
			set
			{
				foreach (DialogParameterTreeTableNode node in _nodes)
					node.ParameterValue = value?[node.ParameterName] as string;
				RaiseChanged(new TreeTableModelEventArgs(null, -1, null));
			}
		}

		/// <summary>The dialog has parameters it gives back (outputs, in-outs that it writes back when it closes).</summary>
		internal bool HasOutputParameters => _nodes.Any(IsOutput);

		/// <summary>Every parameter the dialog gives back has a value to take it.</summary>
		internal bool OutputParametersConfigured => _nodes.Where(IsOutput).All(n => n.ParameterValue.Length > 0);

		private static bool IsOutput(DialogParameterTreeTableNode node) =>
			node.ParameterType == Operator.lcVarOutput || node.ParameterType == Operator.lcVarInputOutput;
	}
}
