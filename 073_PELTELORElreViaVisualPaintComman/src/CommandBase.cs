using System.Drawing;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// A command of the visualization's paint stream: read from the stream by its constructor,
	/// replayed on a renderer by Execute.
	/// </summary>
	public abstract class CommandBase : GenericObject, IVisualPaintCommand
	{
		protected CommandBase()
		{
		}

		public abstract void Execute(Graphics g, IVisualEditorRenderer rend);
	}
}
