using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The visualizations a frame shows, as chosen in the frame selection (written from the editor's call): Redo
	/// makes the frame show them (remembering those it showed before), Undo shows those again.</summary>
	internal class ChangeFrameReferencesAction : IUndoableAction
	{
		private readonly VisualEditor _editor;
		private readonly int _nElemId;
		private readonly string[] _visualizations;
		private string[] _visualizationsBefore;

		public ChangeFrameReferencesAction(VisualEditor editor, int nElemId, IVisualFrameReference[] references)
		{
			_editor = editor;
			_nElemId = nElemId;
			_visualizations = (references ?? new IVisualFrameReference[0]).Select(r => r.ReferencedVisualization).ToArray();
		}

		public object Redo()
		{
			IVisualElem9 frame = _editor.FindElementById(_nElemId) as IVisualElem9;
			if (frame != null)
			{
				_visualizationsBefore = frame.FrameInformation?.ContainedVisualizations;
				frame.SetFrameReferences(_visualizations);
			}
			_editor.Invalidate();
			return null;
		}

		public void Undo()
		{
			IVisualElem9 frame = _editor.FindElementById(_nElemId) as IVisualElem9;
			if (frame != null && _visualizationsBefore != null)
				frame.SetFrameReferences(_visualizationsBefore);
			_editor.Invalidate();
		}
	}
}
