using System.Drawing;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
	/// <summary>The paint commands of one element drawn offline, replayed on the renderer in their order.</summary>
	internal class OfflinePaintCommandStream : IOfflinePaintCommandStream
	{
		private readonly IVisualPaintCommand[] _commands;

		public OfflinePaintCommandStream(IVisualPaintCommand[] commands)
		{
			_commands = commands ?? new IVisualPaintCommand[0];
		}

		public void Execute(Graphics g, IVisualEditorRenderer renderer)
		{
			foreach (IVisualPaintCommand command in _commands)
				command?.Execute(g, renderer);
		}
	}
}
