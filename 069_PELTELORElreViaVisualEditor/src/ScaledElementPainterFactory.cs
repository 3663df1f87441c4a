/*
 * Chooses the scaling painter for an element: a frame-content painter for top-level scaled
 * painting or for frames holding visualizations, a group painter for group elements, and null for
 * everything else, which callers must handle.
 */
using _3S.ElreVia.VisualElem;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	static class ScaledElementPainterFactory
	{
		public static ScaledPainter Create(OfflineRenderer renderer, TransformationHelper transform, IVisualElem elem, bool toplevelScaledPainting, Rectangle displayRect)
		{
			if (elem == null)
				throw new ArgumentNullException("elem");
			if (renderer == null)
				throw new ArgumentNullException("renderer");

			// The frame test comes first, so an element that matches it never reaches the group
			// check.
			if (toplevelScaledPainting || 
				(elem.IsFrame && // frame with contained visus -> handle 3.5-only feature: scale frame content to the size of the frame placeholder field
				 elem.FrameInformation.ContainedVisualizations.Length > 0))
			{
				int projectHandle = renderer.ProjectHandle;
				Guid objGuid = renderer.ObjectGuid;
				return new FrameContentPainter(renderer, transform, elem, projectHandle, objGuid, renderer.RootVisuParentObjectGuid, toplevelScaledPainting, displayRect);
			}
			else if (Utilities.IsGroupElement(elem))
			{
				return new GroupContentPainter(renderer, transform, elem);
			}
			return null;
		}
	}
}
