using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>A trace or trend element's packet replaced (written from the editor's call): Redo puts the new packet into
	/// the container that the element's member holds, Undo the old one.</summary>
	internal class ModifyTraceMgrPacketContainerAction : IUndoableAction
	{
		private readonly VisualEditor _editor;
		private readonly int _nElemId;
		private readonly string _stVisualElemMember;
		private readonly ITraceMgrPacket _oldPacket;
		private readonly ITraceMgrPacket _newPacket;

		public ModifyTraceMgrPacketContainerAction(VisualEditor editor, int nElemId, string stVisualElemMember, ITraceMgrPacket oldPacket, ITraceMgrPacket newPacket)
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

		private void SetPacket(ITraceMgrPacket packet)
		{
			_editor.FindElementById(_nElemId, out IVisualElem _, out IVisualElem elem);
			if (elem?.GetVisualElemMember(_stVisualElemMember)?.Value is ITraceMgrPacketContainer container)
			{
				container.Packet = packet;
				elem.UpdateChanges();
			}
			_editor.Invalidate();
		}
	}
}
