using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>An XY chart element's properties packet replaced (written from the editor's call): Redo puts the new packet into
	/// the container that the element's member holds, Undo the old one.</summary>
	internal class ModifyXYChartPacketContainerAction : IUndoableAction
	{
		private readonly VisualEditor _editor;
		private readonly int _nElemId;
		private readonly string _stVisualElemMember;
		private readonly IXYChartPropertiesPacket _oldPacket;
		private readonly IXYChartPropertiesPacket _newPacket;

		public ModifyXYChartPacketContainerAction(VisualEditor editor, int nElemId, string stVisualElemMember, IXYChartPropertiesPacket oldPacket, IXYChartPropertiesPacket newPacket)
		{
			_editor = editor;
			_nElemId = nElemId;
			_stVisualElemMember = stVisualElemMember;
			_oldPacket = oldPacket;
			_newPacket = newPacket;
		}

		public object Redo()
		{
			SetPacket(_newPacket);
			return null;
		}

		public void Undo()
		{
			SetPacket(_oldPacket);
		}

		private void SetPacket(IXYChartPropertiesPacket packet)
		{
			_editor.FindElementById(_nElemId, out IVisualElem _, out IVisualElem elem);
			if (elem?.GetVisualElemMember(_stVisualElemMember)?.Value is IXYChartPropertiesPacketContainer container)
			{
				container.Packet = packet;
				elem.UpdateChanges();
			}
			_editor.Invalidate();
		}
	}
}
