using _3S.ElreVia.VisualElem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Scaling class for painting groups (upgraded from 2.2 groups!)
	/// </summary>
	class GroupContentPainter : ScaledPainter
	{
		private IVisualElem[] _childElems;
		private IVisualElem _group;

		public GroupContentPainter(OfflineRenderer renderer, TransformationHelper transform, IVisualElem elem)
			: base(renderer, transform, elem)
		{
			_group = elem;	
			_childElems = (elem as IVisualElem5)?.NestedElements;

			// Any element that does not expose nested elements is rejected here, so _childElems is
			// never null afterwards.
			if (_childElems == null)
			{
				// precondition
				throw new ArgumentException("no valid group element", "elem");
			}
		}

		protected override bool PaintContent(Graphics gfx, object tag)
		{
			// if group is ungouping group, de-clip UngroupingElems (if-part)
			// else (if group is NOT ungouping group), no-op (else-part)
			bool retRectDrawn = false;

			// In an ungrouping group, elements marked as ungrouping are painted with clipping off
			// so that they may extend beyond the group bounds.
			if (Renderer.UngroupingInfo.IsUngroupingGroup(_group))
			{
				foreach (var elem in _childElems)
				{
					if (Renderer.UngroupingInfo.IsUngroupingElem(elem))
					{
						using (TemporarilyDisableClipping(gfx))
						{
							// The result reflects whether any child drew.
							retRectDrawn |= Renderer.PaintElements(gfx, new IVisualElem[] { elem });
						}
					}
					else
					{
						retRectDrawn |= Renderer.PaintElements(gfx, new IVisualElem[] { elem });
					}
				}
			}
			else
			{
				retRectDrawn = Renderer.PaintElements(gfx, _childElems);
			}

			return retRectDrawn;
		}

		protected override IEnumerable GetContentElements(object tag)
		{
			return _childElems;
		}
	}
}
