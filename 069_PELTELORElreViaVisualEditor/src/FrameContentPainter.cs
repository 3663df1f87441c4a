/*
 * Paints the visualization shown inside a frame element, or, in toplevel scaled mode, a given
 * visualization into a given rectangle, using ScaledPainter's clip, transform and frame logic. The
 * constructor fixes which project handle and object Guid to paint and a frame width correction. In
 * toplevel mode the handle and Guid come straight from its arguments; otherwise they come from the
 * first valid FramesPaintCache entry among the frame's contained visualizations. PaintElement
 * loads that object and passes it as the tag to DoDrawElement, which calls back PaintContent.
 * PaintContent then switches the shared OfflineRenderer to the nested object, paints it with
 * Paint2, and restores the renderer's previous state afterwards.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.VisualEditor;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.Core;
using System.Collections.Generic;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Handles both "normal" visu frames as well as application frames.
	/// </summary>
	internal class FrameContentPainter : ScaledPainter
	{
		private int _nFrameVisProjectHandle;
		private Guid _gdFrameVisualization;
		private int _iFrameWidthForCorrection;

		private readonly bool _toplevelScaledPainting;
		private readonly Rectangle _optionalRectToDraw;

		public FrameContentPainter(OfflineRenderer renderer, TransformationHelper transform, IVisualElem frame,
			int nVisProjectHandle, Guid gdVisu, Guid gdOptApp, bool toplevelScaledPainting, Rectangle optionalRectToDraw)
			: base(renderer, transform, frame)
		{
			// A non-frame element is only accepted in toplevel scaled mode.
			if (!frame.IsFrame && !toplevelScaledPainting)
 				throw new ArgumentException("frame");

			if (toplevelScaledPainting)
			{
                // The element rectangle is replaced by the supplied one, shrunk by 2 in width and
                // height at the same origin; for example, 100x50 at (10,10) becomes 98x48 at
                // (10,10).
                _scalingInfo.ElementRectangle = new Rectangle(optionalRectToDraw.X, optionalRectToDraw.Y, optionalRectToDraw.Width - 2, optionalRectToDraw.Height - 2);
			}
			_toplevelScaledPainting = toplevelScaledPainting;
			_optionalRectToDraw = optionalRectToDraw;

			// An unknown project handle is marked with -1, which makes PaintElement return false
			// without drawing. The early return also skips the frame width and content lookup.
			if (APEnvironment.Engine.Projects.GetProjectByHandle(nVisProjectHandle) == null)
			{
				_nFrameVisProjectHandle = -1;
				return;
			}

			if( !APEnvironment.ObjectMgr.ExistsObject(nVisProjectHandle, gdVisu) )
				throw new ArgumentException("nVisProjectHandle, gdVisu");

			try
			{
				// The correction keeps FrameLineWidth only when NoFrame is set or when a frame of
				// width 2 or more is drawn; otherwise it is forced to 1. For example, width 3 with
				// DrawFrame stays 3, while width 3 without DrawFrame or NoFrame becomes 1.
				if (!_toplevelScaledPainting)
				{
					ScaledElementProperties prop = renderer.ScaledElementPropertiesCache[frame];
					Debug.Assert(prop != null);

					_iFrameWidthForCorrection = prop.FrameLineWidth;
					if (!(prop.NoFrame || (_iFrameWidthForCorrection >= 2 && prop.DrawFrame)))
						_iFrameWidthForCorrection = 1;
				}
				else
				{
					// Toplevel painting uses no frame correction.
					_iFrameWidthForCorrection = 0;
				}
			}
			catch (ElementNotInstalledException)
			{
			}

			DetermineFrameContent(nVisProjectHandle, gdVisu, gdOptApp, frame);
		}

		public bool ToplevelScaledPainting
		{
			get
			{
				return _toplevelScaledPainting;
			}
		}

		/// <summary>
		/// Returns false for an unknown project, for any exception while loading the object, or for
		/// an object with no elements; only then does it reach the base algorithm with the object
		/// as its tag.
		/// </summary>
		public override bool PaintElement( Graphics gfx )
		{
			if (_nFrameVisProjectHandle == -1)
			{
				return false;
			}

			#region also defensive
			IVisualObject voToDraw;
			try
			{
				voToDraw = (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(_nFrameVisProjectHandle, _gdFrameVisualization).Object;
				if (voToDraw.VisualElemList == null
					|| voToDraw.VisualElemList.Count == 0)
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
			#endregion

			Debug.Assert(voToDraw != null);
			return DoDrawElement( gfx, voToDraw );
		}

		/// <summary>
		/// The tag here is the IVisualObject that PaintElement handed to DoDrawElement.
		/// </summary>
		protected override bool PaintContent(Graphics gfx, object tag)
		{
			Debug.Assert(tag != null);
			IVisualObject vo = tag as IVisualObject;
			Debug.Assert(vo != null);

			return DrawFrameContent(gfx, vo);
		}

		internal override Size GetContentSize(object tag)
		{
			return ((IVisualObject)tag).Size;
		}
        
        /// <summary>
        /// The cast requires the tag to also implement IVisualObject8; size algorithm version 0
        /// selects compatibility mode for both the transform push and the pop.
        /// </summary>
        protected override bool RequiresCompatibilityMode(object tag)
        {
            return ((IVisualObject8)tag).EffectiveVisuSizeAlgorithmVersion == 0;
        }

		protected override IEnumerable GetContentElements(object tag)
		{
			Debug.Assert(tag != null, "tag != null");
			IVisualObject vo = tag as IVisualObject;
			Debug.Assert(vo != null, "vo != null");

			return vo.VisualElemList;
		}

		#region AlwaysUseFramecorrection/FrameWith overrides
		/// <summary>
		/// Correction widths of 0 or 1 are applied even when no frame is drawn, because the base
		/// FrameWidthToUse checks this flag.
		/// </summary>
		protected override bool AlwaysUseFramecorrection
		{
			get
			{
				return _iFrameWidthForCorrection < 2;
			}
		}

		protected override int FrameWidth
		{
			get
			{
				return _iFrameWidthForCorrection;
			}
		}
		#endregion

		/// <summary>
		/// Several renderer settings are overwritten for the nested paint and restored in the
		/// finally block, so painting the outer visualization continues with its own object,
		/// project handle and toplevel flag even if Paint2 throws. The frame is pushed before
		/// Resolve, so the resolver sees a stack path that already includes this frame.
		/// </summary>
		private bool DrawFrameContent(Graphics g, IVisualObject vo)
		{
			// paint an actual application instance
			bool bResult = false;

			Debug.Assert(vo != null);
			IVisualObject voToRestore = null;
			int previousProjectHandle = -1;
            bool previousArtificialToplevelFrame = false;
			try
			{
				Renderer.ElementStack.Push(ElemToDraw );
				voToRestore = Renderer.OverrideVisualObjectToPaint;
				Renderer.OverrideVisualObjectToPaint = vo;
                previousArtificialToplevelFrame = Renderer.ArtificialToplevelFrame;
                Renderer.ArtificialToplevelFrame = ToplevelScaledPainting;
                previousProjectHandle = Renderer.ProjectHandle;
				// The renderer's project handle is switched to the project owning the nested
				// object, so the nested visualization is painted in its own project.
				Renderer.ProjectHandle = vo.MetaObject.ProjectHandle;
				Renderer.FramePlaceholderResolver.Resolve(Renderer.ElementStack, ElemToDraw, vo, Renderer.VisualObject);
				bResult = Renderer.Paint2(g, true);
			}
			finally
			{
				Renderer.ElementStack.Pop();
				Renderer.ArtificialToplevelFrame = previousArtificialToplevelFrame;
				Renderer.OverrideVisualObjectToPaint = voToRestore;
				Renderer.ProjectHandle = previousProjectHandle;
			}
			return bResult;
		}

		/// <summary>
		/// Has no effect on _nFrameVisProjectHandle when the constructor returned early for an
		/// unknown project, because it is only reached after that check.
		/// </summary>
		private void DetermineFrameContent(int nVisProjectHandle, Guid gdVisu, Guid gdOptApp, IVisualElem frame)
		{
			if (_toplevelScaledPainting)
			{
				// given info directly supplied through constructor.
				_nFrameVisProjectHandle = nVisProjectHandle;
				_gdFrameVisualization = gdVisu;
				return;
			}

			// remember:   !_toplevelScaledPainting => frame.IsFrame == true
			Debug.Assert( frame != null );
			Debug.Assert( frame.FrameInformation != null );

			ObjectEntry entry = ObjectEntry.InvalidEntry;
			// Stops at the first valid cache entry. If none is valid, or the array is empty, the
			// handle and Guid of the invalid entry are stored instead.
			for (int i = 0; i < frame.FrameInformation.ContainedVisualizations.Length; i++)
			{
				entry = FramesPaintCache.Singleton[frame.FrameInformation.ContainedVisualizations[i], nVisProjectHandle, gdOptApp];
				if (!entry.Invalid)
					break;
			}

			_nFrameVisProjectHandle = entry.ProjectHandle;
			_gdFrameVisualization = entry.ObjectGuid;
		}
    }
}
