using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The dialog in which a frame's parameters are given: a row for each variable of the shown visualization's interface
	/// that the frame passes a value to (VAR_INPUT, VAR_IN_OUT), with the value the frame holds for it (yellow), none yet
	/// (grey) or the one entered (green). OK writes the values entered into the frame; where the frame's node of the
	/// visualization can be rebuilt from the visualization's interface, it is, keeping the values by name. Made where
	/// every parameter has a value already, it throws UpdateFrameParametersNothingToDoException, unless asked to show
	/// always.
	/// </summary>
	public class UpdateFrameParametersDialog : Form
	{
		private readonly IMetaObjectStub _mosEdited;
		private readonly IVisualElem6 _frame;
		private readonly DefaultTreeTableModel _model = new DefaultTreeTableModel();
		private readonly TreeTableView _view = new TreeTableView { Dock = DockStyle.Fill, Name = "_view" };

		public UpdateFrameParametersDialog(int nProjectHandle, Guid visualizationGuid, bool bShowAlways, IMetaObjectStub mosEdited, IVisualElem6 frame)
		{
			_mosEdited = mosEdited ?? throw new ArgumentNullException(nameof(mosEdited));
			_frame = frame ?? throw new ArgumentNullException(nameof(frame));
			IMetaObjectStub mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, visualizationGuid);
			IVisualInterfaceService service = APEnvironment.CreateVisualInterfaceService();
			service.Initialize(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, visualizationGuid).Object as IVisualObject);

			IVisualizationNode frameNode = UpdateFrameUtils.FindAllVisualizationNodes(frame.DescriptionTree.TypeNodes)
				.FirstOrDefault(n => ShowsVisualization(n, mosVisu.Name));
			Root = new UpdateFrameParametersVisuNode(nProjectHandle, visualizationGuid, mosVisu.Name, frameNode);
			foreach (IVisualInterfaceVariable variable in service.GetVariables(GetVariablesRequest.All).Where(v => v.VariableType == Operator.Write || v.VariableType == Operator.ReadWrite))
			{
				IBasicTypeNode node = FindParameterNode(frameNode, variable.Name);
				Root.AddChild(new UpdateFrameParametersParameterNode(variable.Name, variable.Type, node, node != null || frameNode is IVisualizationNode4));
			}
			if (!bShowAlways && !Parameters.Any(p => p.NothingConfigured))
				throw new UpdateFrameParametersNothingToDoException();

			Text = "Update Frame Parameters";
			Size = new Size(520, 360);
			StartPosition = FormStartPosition.CenterParent;
			var renderer = new ColoredRenderer();
			_model.AddColumn("Name", HorizontalAlignment.Left, renderer, null, true);
			_model.AddColumn("Type", HorizontalAlignment.Left, renderer, null, true);
			_model.AddColumn("Value", HorizontalAlignment.Left, renderer, TextBoxTreeTableViewEditor.TextBox, true);
			_model.AddRootNode(Root);
			_view.Model = _model;
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "_btnOK" };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "_btnCancel" };
			ok.Click += (s, e) => Apply();
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			Controls.Add(_view);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The visualization's row; its children are the parameters.</summary>
		internal UpdateFrameParametersVisuNode Root { get; }

		internal UpdateFrameParametersParameterNode[] Parameters => Root.Children.OfType<UpdateFrameParametersParameterNode>().ToArray();

		/// <summary>Writes the values into the frame: into its node rebuilt from the interface where it can be, else into the values it holds.</summary>
		internal void Apply()
		{
			var frameNode = Root.FrameNode as IVisualizationNode4;
			IVisualizationNode2 newNode = frameNode?.GetDuplicateWithRecentChildren(_mosEdited.ProjectHandle, _mosEdited.ParentObjectGuid);
			foreach (UpdateFrameParametersParameterNode parameter in Parameters)
			{
				IBasicTypeNode target = newNode != null ? FindParameterNode(newNode, parameter.Name) : parameter.FrameNode;
				if (target != null && (newNode != null || parameter.Edited))
					target.Value = parameter.Value;
			}
			if (newNode != null)
				frameNode.UpdateChildren(newNode, (IVisualElem)_frame);
		}

		/// <summary>The frame's node names the visualization (possibly qualified by its library's namespace).</summary>
		private static bool ShowsVisualization(IVisualizationNode node, string stVisualization) =>
			string.Equals(node.Name, stVisualization, StringComparison.OrdinalIgnoreCase)
			|| node.Name.EndsWith("." + stVisualization, StringComparison.OrdinalIgnoreCase);

		private static IBasicTypeNode FindParameterNode(ITypeNode visualizationNode, string stName) =>
			visualizationNode?.Cast<object>().OfType<IBasicTypeNode>()
				.FirstOrDefault(n => UpdateFrameUtils.IsNodeVisible(n) && string.Equals(n.Name, stName, StringComparison.OrdinalIgnoreCase));

		/// <summary>A row's cells on its background colour (UpdateFrameParametersColors).</summary>
		private sealed class ColoredRenderer : LabelTreeTableViewRenderer
		{
			public ColoredRenderer() : base(false)
			{
			}

			protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex) =>
				node.Selected ? base.GetBackColorBrush(node, nColumnIndex) : new SolidBrush((node.View.GetModelNode(node) as UpdateFrameParametersNodeBase)?.BackColor ?? SystemColors.Window);
		}
	}
}
