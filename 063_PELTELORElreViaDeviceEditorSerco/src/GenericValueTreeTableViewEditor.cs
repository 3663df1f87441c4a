using System;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.DeviceObject;
using System.Windows.Forms;
using _3S.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Chooses an editor for each row from its data element's type and forwards every call to it.
	/// </summary>
	internal class GenericValueTreeTableViewEditor : ITreeTableViewEditor
	{
		private ParameterTreeTableModel _model;
		private bool _bAllowNullValues;

		public GenericValueTreeTableViewEditor(ParameterTreeTableModel model, bool bAllowNullValues)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			_model = model;
			_bAllowNullValues = bAllowNullValues;
		}

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			ITreeTableViewEditor editor = GetEditor(node);
			// Rows without a DataElementNode cannot be edited. BeginEdit returns no control,
			// AcceptEdit returns null and OneClickEdit returns false.
			if (editor == null)
				return null;

			return editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
		}

		public object AcceptEdit(TreeTableViewNode node, System.Windows.Forms.Control control)
		{
			ITreeTableViewEditor editor = GetEditor(node);
			if (editor == null)
				return null;

			return editor.AcceptEdit(node, control);
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			ITreeTableViewEditor editor = GetEditor(node);
			if (editor == null)
				return false;

			return editor.OneClickEdit(node, nColumnIndex);
		}

		/// <summary>
		/// Throws if the node is null or has no view. The type check ignores case, so "bool" and
		/// "Bool" match too. Booleans are tested before enumerations.
		/// </summary>
		private ITreeTableViewEditor GetEditor(TreeTableViewNode viewNode)
		{
			if (viewNode == null)
				throw new ArgumentNullException("viewNode");

			TreeTableView view = viewNode.View;
			if (view == null)
				throw new ArgumentException("This node is not associated with a view.");

			//get the corresponding model node (if any)
			DataElementNode modelNode = view.GetModelNode(viewNode) as DataElementNode;

			//if this is no data element node, return null
			if (modelNode == null)
				return null;

			//for booleans, return the BooleanTreeTableViewEditor
			if (modelNode.DataElement.GetTypeString().ToUpperInvariant() == "BOOL") //for BOOLEAN data elements
			{
				// The same null-value flag picks the boolean variant here and is passed to the
				// enumeration editor below.
				if (_bAllowNullValues)
					return BooleanTreeTableViewEditor.WithNullValue; //return a BooleanTreeTableViewEditor with null value
				
				return BooleanTreeTableViewEditor.Simple; //return a simple BooleanTreeTableViewEditor
			}
			
			//for enumerations, return an enumeration editor
			if (modelNode.DataElement.IsEnumeration)
				return modelNode.GetEnumerationEditor(_bAllowNullValues);

			//for everything else, return an ordinary TextBoxTreeTableViewEditor
			return TextBoxTreeTableViewEditor.TextBox;
		}
	}
}
