/*
 * Base algorithm for painting an element whose content may be scaled into the element's rectangle.
 * The constructor validates its arguments and builds a ScalingInfo from the renderer's
 * ScaledElementPropertiesCache; if the element is not installed, ScalingInfo stays null and
 * DoDrawElement draws nothing. DoDrawElement optionally clips to the element rectangle and pushes
 * a TransformationHelper transform that maps the content size into that rectangle. It then calls
 * the subclass's PaintContent, adds scroll arrows for the non-exceeding scale type, and pops the
 * transform and restores the clip in a finally block. Only after content painted successfully does
 * it draw the frame and text on top. Subclasses supply the content elements and painting, and may
 * override the content size, compatibility mode, frame width and correction flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;
using System.Linq;
using _3S.ElreVia.Core;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Paints elements of any scaling type, which means that IScalableElem instances might be scaled. Instances of this class thus operate on the non-default graphics.<br></br>
	/// Usually used to paint "scaled applications", which are nested (scaled) visualizations. We therefore need to clip their paintings, apply transformations to
	/// scaled the paint result, possibly apply frame line width corrections etc.<br></br>
	/// Execute "PaintElement()" to paint the element.
	/// </summary>
	abstract class ScaledPainter
	{
		/// <summary>
		/// Null when the element is not installed. It is protected so a subclass constructor can
		/// replace its ElementRectangle.
		/// </summary>
		protected readonly ScalingInfo _scalingInfo;
		private readonly OfflineRenderer _renderer;
		private readonly TransformationHelper _transform;
		private readonly IVisualElem _currentElemToDraw;

		protected abstract bool PaintContent(Graphics gfx, object tag);
		protected abstract IEnumerable GetContentElements(object tag);

		#region Construtors + destructors

		protected ScaledPainter(OfflineRenderer renderer, TransformationHelper transform, IVisualElem elem)
		{
			if (renderer == null)
				throw new ArgumentNullException("renderer");
			if (transform == null)
				throw new ArgumentNullException("transform");
			if (elem == null)
				throw new ArgumentNullException("elem");

			_renderer = renderer;
			_transform = transform;
			_currentElemToDraw = elem;

			try
			{
				// The exception is swallowed, leaving _scalingInfo null; every painting path
				// checks this before using it.
				_scalingInfo = new ScalingInfo(elem, _renderer.ScaledElementPropertiesCache[elem]);
			}
			catch( ElementNotInstalledException )
			{
			}
		}
		#endregion

		/// <summary>
		/// The default passes a null tag, so the subclass's GetContentElements and GetContentSize
		/// must cope with null.
		/// </summary>
		public virtual bool PaintElement( Graphics gfx )
		{
			return DoDrawElement(gfx, null);
		}

		#region Properties

		protected ScalingInfo MyScalingInfo
		{
			get
			{
				return _scalingInfo;
			}
		}
		#endregion

		#region Core painting algorithm
		/// <summary>
		/// A general-purpose algorithm that does the clipping, transformations and scaling.
		/// </summary>
		/// <param name="tag">If neccessary provides a hint what to paint. Example: if we should draw a visu frame content and have already determined which visualization,
		/// the tag objects provides this content to draw.</param>
		protected bool DoDrawElement( Graphics gfx, object tag)
		{
			// Without scaling properties nothing is drawn and false is returned.
			if( _scalingInfo == null)
			{
				return false;
			}
			// The content size is measured in the content's own untransformed units, before the
			// transform is pushed.
			Size szContent = GetContentSize(tag);
			Rectangle rElemTransformed = _transform.TransformRectangle(_scalingInfo.ElementRectangle);

			Region rClippingRegion = null;
			bool bContentOK = false;
			try
			{
				// First clip the painting, if neccessary
				if (_scalingInfo.Clipped || _scalingInfo.Type == ScaleType.ScaleNonExceedingHV)
				{
					rClippingRegion = gfx.Clip.Clone();
					Rectangle rTransformedClip = rElemTransformed;
					// add right and bottom edge
					rTransformedClip.Width++;
					rTransformedClip.Height++;
					gfx.IntersectClip(rTransformedClip);
				}

				// Push and pop must get the same size and compatibility flag so the pop exactly
				// undoes this push; RequiresCompatibilityMode is evaluated again in the finally
				// block with the same tag.
				PushTransform(szContent, RequiresCompatibilityMode(tag));

				// paint the content of the element
				bContentOK = PaintContent(gfx, tag);

				if (_scalingInfo.Type == ScaleType.ScaleNonExceedingHV)
				{
					// Arrows are drawn before the clip is restored, so they stay inside the
					// element area.
					PaintArrows(gfx, szContent, rElemTransformed);
				}
			}
			finally
			{
				// Restore scale
				PopTransform(szContent, RequiresCompatibilityMode(tag));

				// Restore clipping
				if (rClippingRegion != null)
				{
					gfx.Clip = rClippingRegion;
					rClippingRegion.Dispose();
				}
			}

			// The frame and text are drawn only over successfully painted content. The method
			// still returns true when content failed, as long as scaling info existed.
			if (bContentOK)
			{
				// Draw frame
				if (_scalingInfo.DrawFrame)
				{
					Pen p = new Pen(_scalingInfo.FrameColor, _scalingInfo.FrameLineWidth);
					p.DashStyle = _scalingInfo.DashStyle;
					gfx.DrawRectangle(p, rElemTransformed);
				}

				// Draw Text
				if (_scalingInfo.DrawText)
				{
					Brush brush = new SolidBrush(_scalingInfo.FontColor);
					Font fontOrig = _scalingInfo.Font;
					// The size is rounded before scaling; a 9.6 pt font gives (int)10.1 = 10,
					// which is then transformed and kept at least 1.
					int iFontSize = Math.Max(_transform.TransformInt((int)(fontOrig.Size + 0.5)), 1); // don't create a font with size 0 (this could cause problems)
					Font fontScaled = new Font(fontOrig.Name, iFontSize, fontOrig.Style, fontOrig.Unit);

					gfx.DrawString(_scalingInfo.Text, fontScaled, brush, rElemTransformed, _scalingInfo.TextFormat);
				}
			}

			return true;
		}

        protected virtual bool RequiresCompatibilityMode(object tag)
        {
            return true;
        }
        #region Paint arrows for ScaleType = ScaleNonExceedingHV
        /// <summary>
        /// Compares the transformed element rectangle with the untransformed content size. A
        /// vertical arrow is drawn at the bottom-right corner when the content is taller, and a
        /// horizontal arrow when it is wider. When both hold, the vertical arrow moves up 20 and
        /// the horizontal arrow moves left 20 so they do not overlap; for example, a 100x50
        /// rectangle at (0,0) with 200x80 content uses corners (100,30) and (80,50).
        /// </summary>
        private void PaintArrows(Graphics gfx, Size szContent, Rectangle rElemTransformed)
        {
            bool bSmallerV = false;
            bool bSmallerH = false;
            if (rElemTransformed.Width < szContent.Width)
            {
                bSmallerH = true;
            }
            if (rElemTransformed.Height < szContent.Height)
            {
                bSmallerV = true;
            }
            Pen p = new Pen(Color.Gray, 2);
            if (bSmallerV && bSmallerH)
            {
                Point Corner = new Point(
                    rElemTransformed.X + rElemTransformed.Width, rElemTransformed.Y + rElemTransformed.Height - 20);
                Point[] RPoints = CalculateArrowPoints(Corner, true);
                gfx.DrawLines(p, RPoints);

                Corner = new Point(rElemTransformed.X + rElemTransformed.Width - 20, rElemTransformed.Y + rElemTransformed.Height);
                RPoints = CalculateArrowPoints(Corner, false);
                gfx.DrawLines(p, RPoints);
            }
            else if (bSmallerV && !bSmallerH)
            {
                Point Corner = new Point(rElemTransformed.X + rElemTransformed.Width, rElemTransformed.Y + rElemTransformed.Height);
                Point[] RPoints = CalculateArrowPoints(Corner, true);
                gfx.DrawLines(p, RPoints);
            }

            else if (!bSmallerV)
            {
                if (bSmallerH)
                {
                    Point Corner = new Point(rElemTransformed.X + rElemTransformed.Width, rElemTransformed.Y + rElemTransformed.Height);
                    Point[] RPoints = CalculateArrowPoints(Corner, false);
                    gfx.DrawLines(p, RPoints);
                }
            }
        }

        /// <summary>
        /// Builds a three-point chevron left of and above the corner. The vertical case points
        /// down: corner (100,50) gives (85,36), (90,44), (95,36). The horizontal case is the same
        /// shape turned to point right.
        /// </summary>
        private Point[] CalculateArrowPoints(Point Corner, bool bVertical)
        {
            Point[] Res = new Point[3];
            if (bVertical)
            {
                Res[0].X = Corner.X - 15;
                Res[0].Y = Corner.Y - 14;

                Res[1].X = Corner.X - 10;
                Res[1].Y = Corner.Y - 6;

                Res[2].X = Corner.X - 5;
                Res[2].Y = Corner.Y - 14;
            }
            else
            {
                Res[0].X = Corner.X - 14;
                Res[0].Y = Corner.Y - 15;

                Res[1].X = Corner.X - 6;
                Res[1].Y = Corner.Y - 10;

                Res[2].X = Corner.X - 14;
                Res[2].Y = Corner.Y - 5;
            }
            return Res;
        }
        #endregion
        #endregion

        #region Internal scaling utilities

        protected OfflineRenderer Renderer
        {
            get
            {
                return _renderer;
            }
        }

        /// <summary>
        /// The default implementation delegates to <see cref="ScalingInfo.FrameLineWidth"/>.
        /// </summary>
        protected virtual int FrameWidth
        {
            get
            {
                return _scalingInfo.FrameLineWidth;
            }
        }

        /// <summary>
        /// Calculates the content size of a visu or application frame. The tag object provides a hint to this ScaledPainter which content
        /// to draw in the instance's frame and application frame areas.
        /// </summary>
        /// <param name="tag">tag: The visualization to represent in the visu or application frame.</param>
        /// <returns></returns>
        internal virtual Size GetContentSize(object tag)
        {
            // The union starts from an empty rectangle at (0,0), so the size reaches from the
            // origin; a single element at (10,10) sized 20x20 yields 30x30.
            IEnumerable contentCollection = GetContentElements(tag);
            Debug.Assert(contentCollection != null);

            Rectangle r = new Rectangle();

            foreach (IVisualElem elem in contentCollection)
            {
                Rectangle rElem = new Rectangle();
                elem.GetRect(ref rElem, true, true);

                r = Rectangle.Union(r, rElem);
            }

            // For a visualization tag, the computed union is discarded and the object's own Size
            // is used.
            if (tag is IVisualObject)
                r.Size = ((IVisualObject)tag).Size;

            return r.Size;
        }

        // contains the correction factor for content re-scaling for the visu frame and application frame, if any.
        private int FrameWidthToUse
        {
            get
            {
                // Returns the subclass's FrameWidth when a frame is drawn or the correction is
                // forced, and 0 otherwise.
                return _scalingInfo.DrawFrame || AlwaysUseFramecorrection
                    ? FrameWidth
                    : 0;
            }
        }

        protected virtual bool AlwaysUseFramecorrection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Is needed to identify the element when calling GetContentElements.
        /// </summary>
        public IVisualElem ElemToDraw
        {
            get
            {
                return _currentElemToDraw;
            }
        }

        /// <summary>
        /// Reads the flags and the frame width from _scalingInfo again, so these must not change
        /// between PushTransform and PopTransform.
        /// </summary>
        private void PopTransform(Size szContent, bool compatibilityMode)
        {
            _transform.Pop(new Point(szContent.Width, szContent.Height),
                _scalingInfo.ElementRectangle, _scalingInfo.TransformationFlags, FrameWidthToUse, compatibilityMode);
        }

        private void PushTransform(Size szContent, bool compatibilityMode)
        {
            _transform.Push(new Point(szContent.Width, szContent.Height),
                _scalingInfo.ElementRectangle, _scalingInfo.TransformationFlags, FrameWidthToUse, compatibilityMode);
        }

        /// <summary>
        /// Removes all clipping until the returned object is disposed; it is meant for a using
        /// block so that the clip captured here is put back.
        /// </summary>
        protected IDisposable TemporarilyDisableClipping(Graphics g)
        {
            return new TempClippingDisablerIfNecessary(g, g.Clip);
        }
        #endregion

        #region Inner classes
        private class TempClippingDisablerIfNecessary : IDisposable
        {
            private readonly Graphics _g;
            private readonly Region _rToRestore;

            /// <summary>
            /// The saved region is taken before ResetClip, so Dispose can restore it.
            /// </summary>
            internal TempClippingDisablerIfNecessary(Graphics g, Region newClipping)
            {
                _g = g;
                _rToRestore = newClipping;
                _g.ResetClip();
            }

            public void Dispose()
            {
                if (_rToRestore != null)
                    _g.Clip = _rToRestore;
            }
        }

        /// <summary>
        /// Holds the element's paint rectangle, which may be inset, together with its cached
        /// scaling properties, and exposes them read-only apart from ElementRectangle.
        /// </summary>
        protected class ScalingInfo
        {
            private System.Drawing.Rectangle _rElement;
            private ScaledElementProperties _prop;

            public ScalingInfo(IVisualElem element, ScaledElementProperties prop)
            {
                if (element == null)
                {
                    throw new ArgumentNullException("frame");
                }
                if( prop == null )
                {
                    throw new ArgumentNullException("prop");
                }

                element.GetRect(ref _rElement, true, true);
                // For OffsetLeft the top edge moves down by OffsetY, or, when OffsetY is -1, by
                // font size plus twice ControlTextFrameBorder. The result is then inset by
                // ControlFrameBorder on every side. For example, (0,0,100,80) with font 12, text
                // border 2 and frame border 3 becomes (3,19,94,58).
                if( prop.PaintOffsetDirection == PaintOffsetDirection.OffsetLeft )
                {
                    int offsetX = prop.OffsetY;
                    if( offsetX == -1 )
                    {
                        // The font size is truncated to an int before the borders are added.
                        offsetX = (int)prop.Font.Size + prop.ControlTextFrameBorder * 2;
                    }

                    _rElement.Y += offsetX;
                    _rElement.Height -= offsetX;
                    _rElement.X += prop.ControlFrameBorder;
                    _rElement.Y += prop.ControlFrameBorder;
                    _rElement.Width -= prop.ControlFrameBorder * 2;
                    _rElement.Height -= prop.ControlFrameBorder * 2;
                }

                _prop = prop;
            }

            public Rectangle ElementRectangle
            {
                get
                {
                    return _rElement;
                }
                set
                {
                    _rElement = value;
                }
            }

            public ScaleType Type
            {
                get
                {
                    return _prop.ScaleType;
                }
            }

            public bool Clipped
            {
                get
                {
                    return _prop.Clipped;
                }
            }

            public bool DrawFrame
            {
                get
                {
                    return _prop.DrawFrame;
                }
            }

            public bool DrawText
            {
                get
                {
                    // Text is drawn only when the property text is non-empty.
                    return _prop.Text.Length > 0;
                }
            }

            public string Text
            {
                get
                {
                    return _prop.Text;
                }
            }

            public Font Font
            {
                get
                {
                    return _prop.Font;
                }
            }

            public Color FontColor
            {
                get
                {
                    return _prop.FontColor;
                }
            }

            public StringFormat TextFormat
            {
                get
                {
                    return _prop.TextFormat;
                }
            }

            public Color FrameColor
            {
                get
                {
                    return _prop.FrameColor;
                }
            }

            public int FrameLineWidth
            {
                get
                {
                    return _prop.FrameLineWidth;
                }
            }

            public DashStyle DashStyle
            {
                get
                {
                    return _prop.DashStyle;
                }
            }

            public TransformationHelper.TransformationFlags TransformationFlags
            {
                get
                {
                    // Maps the scale type to transform flags; ScaleNonExceedingHV becomes
                    // Scrollable, and any unlisted type falls back to Anisotropic.
                    switch (Type)
                    {
                        case ScaleType.ScaleAnisotropic:
                            return TransformationHelper.TransformationFlags.Anisotropic;
                        case ScaleType.ScaleFixed:
                            return TransformationHelper.TransformationFlags.Fixed;
                        case ScaleType.ScaleIsogonal:
                            return TransformationHelper.TransformationFlags.Isotropic;
                        case ScaleType.ScaleNonExceedingHV:
                            return TransformationHelper.TransformationFlags.Scrollable;
                        default:
                            return TransformationHelper.TransformationFlags.Anisotropic;
                    }
                }
            }
        }
        #endregion
    }
}
