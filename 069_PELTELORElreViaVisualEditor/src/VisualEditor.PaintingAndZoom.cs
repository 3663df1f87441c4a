/*
 * Handles zooming, painting and keyboard and mouse input for the visual editor canvas. The zoom
 * factor lives in _fZoomFactor. Setting ZoomFactor rescales embedded child controls through
 * UpdateOpenControls, repaints, stores the factor and rebuilds the zoom menu. Each embedded
 * control keeps its unzoomed canvas rectangle in _htCurrentOpenControls, and its screen bounds are
 * that rectangle times the zoom plus the scroll offset. OnPaint draws either through the online
 * renderer or through the offline element list under the _canvasToControl transform. Online key
 * and mouse input goes into _eventQueue under _eventLock and runs on the primary thread, while
 * offline keys edit the selection directly.
 */
using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
using System;
using Drawing = System.Drawing;
using Windows = System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.PropertyView2;
using _3S.ElreVia.ToolBox;
using Newtonsoft.Json;
using System.Security.AccessControl;

/// <summary>
/// Implementation of IVisualEditor which shows a drawing canvas with VisualElements.
/// </summary>
public partial class VisualEditor : Windows.UserControl,
	IVisualEditor3
{
	/// <summary>
	/// Stores the given unzoomed rectangle as the control's reference bounds and places it scaled
	/// by the zoom, without any scroll offset. For example, x = 100 at zoom 1.5 puts it at 150.
	/// Controls not already registered in _htCurrentOpenControls are ignored.
	/// </summary>
	public void SetBoundsOfControl(Windows.Control control, int x, int y, int width, int height)
	{
		if (_htCurrentOpenControls.Contains(control))
		{
			_htCurrentOpenControls[control] = new Drawing.Rectangle(x, y, width, height);
			control.Location = new Drawing.Point((int)(x * _fZoomFactor), (int)(y * _fZoomFactor));
			control.Size = new Drawing.Size((int)(width * _fZoomFactor), (int)(height * _fZoomFactor));
		}
	}

	/// <summary>
	/// Writes the zoom as a percentage into the hosted document body's inline style, truncated to
	/// an integer (zoom 1.25 gives "zoom:125%;"). This replaces the whole cssText. It returns true
	/// only when the style was written, and false for non-ActiveX controls or any exception.
	/// </summary>
	public bool SetZoomOnBrowserControl(Windows.Control control)
	{
		if (control is Windows.AxHost)
		{
			string zoomStyle = string.Format("zoom:{0}%;", (int)(_fZoomFactor * 100f));
			try
			{
				// Late binding: Document, Body and Style are resolved at run time, so a document
				// that is not ready throws here and ends in the catch.
				dynamic ocx = ((Windows.AxHost)control).GetOcx();
				ocx.Document.Body.Style.cssText = zoomStyle;
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Recomputes screen bounds from the stored canvas rectangles. With bOnlyNativeControls (used
	/// after scrolling) only AxHost controls are touched. Otherwise every control with a stored
	/// rectangle is rescaled, which the ZoomFactor setter relies on.
	/// </summary>
	public void UpdateOpenControls(bool bOnlyNativeControls)
	{
		if (_htCurrentOpenControls.Count > 0)
		{
			// Tracks the smallest stored X and Y among native controls; the 10000 start value is
			// replaced by the first rectangle seen.
			int iMinX = 10000;
			int iMinY = 10000;
			Drawing.Rectangle rectVisible = DeriveOnlineCurrentlyVisibleRect();
			foreach (Windows.Control control in _htCurrentOpenControls.Keys)
			{
				object objBounds = _htCurrentOpenControls[control];
				if (bOnlyNativeControls)
				{
					if (control is Windows.AxHost)
					{
						((Windows.AxHost)control).Invalidate();
						if (objBounds != null && objBounds is Drawing.Rectangle)
						{
							Drawing.Rectangle rect = (Drawing.Rectangle)objBounds;
							iMinX = Math.Min(iMinX, rect.X);
							iMinY = Math.Min(iMinY, rect.Y);
							// Skips the control when its stored top-left is not before the visible
							// origin shifted by the scroll position and no zoom change is pending,
							// so unaffected controls are not moved.
							if (rectVisible.X + AutoScrollPosition.X <= rect.X &&
								rectVisible.Y + AutoScrollPosition.Y <= rect.Y &&
								!_bZoomFactorChanged)
							{
								continue;
							}
							// The control is first set one pixel smaller on every side and then to
							// its real bounds. Because the first call always differs, the second
							// always changes the bounds and the ActiveX control is resized even
							// when the final rectangle equals its current one.
							Drawing.Rectangle rectZoomed = new Drawing.Rectangle(
								(int)(rect.X * _fZoomFactor + AutoScrollPosition.X) + 1,
								(int)(rect.Y * _fZoomFactor + AutoScrollPosition.Y) + 1,
								(int)(rect.Width * _fZoomFactor) - 2,
								(int)(rect.Height * _fZoomFactor) - 2);
							control.SetBounds(rectZoomed.X, rectZoomed.Y, rectZoomed.Width, rectZoomed.Height);
							rectZoomed = new Drawing.Rectangle(
								(int)(rect.X * _fZoomFactor + AutoScrollPosition.X),
								(int)(rect.Y * _fZoomFactor + AutoScrollPosition.Y),
								(int)(rect.Width * _fZoomFactor),
								(int)(rect.Height * _fZoomFactor));
							control.SetBounds(rectZoomed.X, rectZoomed.Y, rectZoomed.Width, rectZoomed.Height);
						}
					}
				}
				else if (objBounds != null && objBounds is Drawing.Rectangle)
				{
					Drawing.Rectangle rect = (Drawing.Rectangle)objBounds;
					Drawing.Rectangle rectZoomed = new Drawing.Rectangle(
						(int)(rect.X * _fZoomFactor + AutoScrollPosition.X),
						(int)(rect.Y * _fZoomFactor + AutoScrollPosition.Y),
						(int)(rect.Width * _fZoomFactor),
						(int)(rect.Height * _fZoomFactor));
					bool bZoomSet;
					// Used only as a membership test: any registered browser control gets its zoom
					// reapplied, and the stored flag is ignored.
					if (_currentOpenBrowserControls.TryGetValue(control, out bZoomSet))
						SetZoomOnBrowserControl(control);
					// The minimum is set to the new zoomed size before SetBounds, so a minimum
					// left from a larger zoom cannot hold the control above its new size.
					control.MinimumSize = rectZoomed.Size;
					if (control is Windows.TextBox)
					{
						Windows.TextBox textBox = control as Windows.TextBox;
						// The font size follows the zoomed height at 60 percent, truncated: a
						// height of 25 gives 15.
						int iFontSize = (int)(rectZoomed.Height * 0.6);
						textBox.Font = new Drawing.Font(textBox.Font.FontFamily, (float)iFontSize, textBox.Font.Style);
					}
					control.SetBounds(rectZoomed.X, rectZoomed.Y, rectZoomed.Width, rectZoomed.Height);
				}
			}
			// Clears the pending-zoom flag only once the visible origin lies left of and above
			// every native control, so every native control has been repositioned under the new
			// zoom.
			if (bOnlyNativeControls && _bZoomFactorChanged && rectVisible.X < iMinX && rectVisible.Y < iMinY)
				_bZoomFactorChanged = false;
		}
	}

	#region ZoomFactorChanged event
	/// <summary>Invokes all ZoomFactorChanged Event Handlers.</summary>
	/// <remarks>This Method Invokes all Registered Event Handlers, which are called when Event ZoomFactorChanged is raised.</remarks>
	/// <param name="e">The EventArgs Parameter contains the EventData.</param>
	protected virtual void OnZoomFactorChanged(EventArgs e)
	{
		// The factor is persisted per ObjectGuid through OptionHelper only when _objectCopy is
		// null; otherwise only the event is raised.
		if (_objectCopy == null)
			OptionHelper.SetZoomFactor(ObjectGuid, _fZoomFactor);
		if (ZoomFactorChanged != null)
		{
			//Invokes the delegates.
			ZoomFactorChanged(this, e);
		}
	}
	#endregion

	#region Scrolled event
	/// <summary>Invokes all Scrolled Event Handlers.</summary>
	/// <remarks>This Method Invokes all Registered Event Handlers, which are called when Event Scrolled is raised.</remarks>
	/// <param name="se">ScrollEventArgs containing the EventData.</param>
	protected virtual void OnScrolled(Windows.ScrollEventArgs se)
	{
		if (Scrolled != null)
		{
			Scrolled(this, se);
		}
	}
	#endregion

	public float ZoomFactor
	{
		get { return _fZoomFactor; }
		set
		{
			if (_fZoomFactor <= 0)
				throw new System.ArgumentOutOfRangeException("Zoom factor must be positive.");

			// Assigning the current value does nothing. The field is set before UpdateOpenControls
			// because that method reads it. The flag makes later native-only updates reposition
			// AxHost controls that would otherwise be skipped.
			if (value != _fZoomFactor)
			{
				_bZoomFactorChanged = true;
				_fZoomFactor = value;
				UpdateOpenControls(false);
				_zoomControl.ZoomFactor = _fZoomFactor;
				Invalidate();

				OnZoomFactorChanged(System.EventArgs.Empty);
				InitZoomContextMenu(_fZoomFactor);
			}
		}
	}

	public event System.EventHandler ZoomFactorChanged;
	public event Windows.ScrollEventHandler Scrolled;

	/// <summary>
	/// A 20 by 20 square in the bottom-right corner, moved up and left by the system scroll bar
	/// sizes when those bars are shown. For example, a 400 by 300 control with both bars 17 pixels
	/// wide gives (363, 263).
	/// </summary>
	internal Drawing.Rectangle ZoomButtonBounds
	{
		get
		{
			Drawing.Rectangle rect = new Drawing.Rectangle(Width - 20, Height - 20, 20, 20);
			if (HScroll)
				rect.Offset(0, -Windows.SystemInformation.HorizontalScrollBarHeight);
			if (VScroll)
				rect.Offset(-Windows.SystemInformation.VerticalScrollBarWidth, 0);
			return rect;
		}
	}

	/// <summary>
	/// The fixed-zoom menu handlers each go through the ZoomFactor setter, so rescaling, repainting
	/// and persisting happen as for any other change.
	/// </summary>
	private void OnZoom400(object sender, EventArgs e)
	{
		ZoomFactor = 4f;
	}

	private void OnZoom200(object sender, EventArgs e)
	{
		ZoomFactor = 2f;
	}

	private void OnZoom150(object sender, EventArgs e)
	{
		ZoomFactor = 1.5f;
	}

	private void OnZoom125(object sender, EventArgs e)
	{
		ZoomFactor = 1.25f;
	}

	private void OnZoom100(object sender, EventArgs e)
	{
		ZoomFactor = 1f;
	}

	private void OnZoom75(object sender, EventArgs e)
	{
		ZoomFactor = 0.75f;
	}

	private void OnZoom50(object sender, EventArgs e)
	{
		ZoomFactor = 0.5f;
	}

	private void OnZoom25(object sender, EventArgs e)
	{
		ZoomFactor = 0.25f;
	}

	private void OnZoomArbitrary(object sender, EventArgs e)
	{
		// The dialog starts at the current factor, and its result is applied only when it closes
		// with OK.
		ZoomDialog dialog = new ZoomDialog();
		dialog.ZoomFactor = ZoomFactor;
		if (dialog.ShowDialog(this) == Windows.DialogResult.OK)
			ZoomFactor = dialog.ZoomFactor;
	}

	/// <summary>
	/// Maps a control point to canvas coordinates with the current _controlToCanvas matrix;
	/// TransformPoints rounds the result to whole pixels.
	/// </summary>
	public Drawing.Point PointToCanvas(Drawing.Point pointControl)
	{
		Drawing.Point[] points = new Drawing.Point[] { pointControl };
		_controlToCanvas.TransformPoints(points);
		return points[0];
	}

	public Drawing.Point PointToControl(Drawing.Point pointCanvas)
	{
		Drawing.Point[] points = new Drawing.Point[] { pointCanvas };
		_canvasToControl.TransformPoints(points);
		return points[0];
	}

	/// <summary>
	/// The canvas area the control currently covers: both client corners are mapped, and the size
	/// is their difference, which stays correct under scaling and translation.
	/// </summary>
	public Drawing.Rectangle TransformedRectangle
	{
		get
		{
			Drawing.Point[] points = new Drawing.Point[2];
			points[0].X = 0;
			points[0].Y = 0;
			points[1].X = Size.Width;
			points[1].Y = Size.Height;
			_controlToCanvas.TransformPoints(points);
			return new Drawing.Rectangle(points[0].X, points[0].Y, points[1].X - points[0].X, points[1].Y - points[0].Y);
		}
	}

	internal bool PreventUpdateDuringMouseEvents
	{
		get { return _bPreventUpdateDuringMouseEvents; }
		set { _bPreventUpdateDuringMouseEvents = value; }
	}

	/// <summary>
	/// Stored in OptionHelper, not per instance; in online mode HandleKeyQueued forwards keys only
	/// while this is true.
	/// </summary>
	internal bool KeyboardUsageActive
	{
		get { return OptionHelper.KeyboardUsageActive; }
		set { OptionHelper.KeyboardUsageActive = value; }
	}

	public void SetInputControl(Windows.Control editControl, bool bOpen)
	{
		// The scroll position is recorded even when nothing is opened.
		_ptInputControlScrollPosition = _ptOldAutoScrollPosition;
		_bUseInputControlScrollPosition = true;
		// A different non-null control replaces the previous one, which is removed first. Because
		// of the TextBox cast, a control of any other type leaves m_tbLastOnlineEdit null.
		if (m_tbLastOnlineEdit != editControl && editControl != null)
		{
			if (m_tbLastOnlineEdit != null)
				RemoveControl(m_tbLastOnlineEdit);
			m_tbLastOnlineEdit = editControl as Windows.TextBox;
		}
		if (bOpen)
		{
			if (editControl == null)
				return;
			SuspendLayout();
			// The location is shifted by the recorded scroll position, hidden while added, and
			// then divided by the zoom so that SetBoundsOfControl stores unzoomed canvas bounds
			// and scales them back. For example, X 150 at zoom 1.5 is stored as 100 and placed at
			// 150.
			editControl.Location = new Drawing.Point(editControl.Location.X + _ptInputControlScrollPosition.X, editControl.Location.Y + _ptInputControlScrollPosition.Y);
			editControl.Hide();
			AddControl(editControl, "EditControl");
			SetBoundsOfControl(editControl,
				(int)(editControl.Bounds.X / _fZoomFactor),
				(int)(editControl.Bounds.Y / _fZoomFactor),
				(int)(editControl.Bounds.Width / _fZoomFactor),
				(int)(editControl.Bounds.Height / _fZoomFactor));
			editControl.Show();
			editControl.Focus();
			ResumeLayout();
			editControl.Show();
			UpdatePropertyView();
			Invalidate();
		}
	}

	private void SetTargetFonts(IVisualEditorRenderer renderer)
	{
		// Fonts are copied only when the renderer state implements IVisuState2 and the provider
		// offers a non-empty font list; otherwise the renderer keeps its current fonts.
		if (renderer != null && renderer.VisuState is IVisuState2 &&
			_targetConstraintsProvider != null && _targetConstraintsProvider is IAvailableTargetConstraintsProvider2)
		{
			IVisualTargetFonts targetFonts = ((IAvailableTargetConstraintsProvider2)_targetConstraintsProvider).TargetFonts;
			if (targetFonts != null && targetFonts.TargetFonts != null && targetFonts.TargetFonts.Length != 0)
				((VisuState)renderer.VisuState).TargetFonts = targetFonts;
		}
	}

	protected override void OnScroll(Windows.ScrollEventArgs se)
	{
		base.OnScroll(se);
		OnScrolled(se);
	}

	/// <summary>
	/// Nothing is painted without a primary project. While _omitPainting is positive, only the base
	/// painting runs.
	/// </summary>
	protected override void OnPaint(Windows.PaintEventArgs pea)
	{
		if (APEnvironment.Engine.Projects.PrimaryProject == null)
			return;
		base.OnPaint(pea);
		if (_omitPainting > 0)
			return;
		System.Diagnostics.Debug.Assert(pea != null);

		// Best-fit online painting draws without scrolling or the canvas transform.
		if (OptionHelper.BestFit && _onlineRenderer != null && _onlineRenderer.Online)
		{
			if (AutoScroll)
				AutoScroll = false;
			SetTargetFonts(_onlineRenderer);
			_onlineRenderer.Paint(pea.Graphics);
			return;
		}

		if (!AutoScroll)
			AutoScroll = true;

		bool bScrolled;
		UpdateMatrices(out bScrolled);
		Drawing.Rectangle rectVisible = DeriveOnlineCurrentlyVisibleRect();
		UpdateAutoScroll(rectVisible);

		Drawing.Graphics grfx = pea.Graphics;
		// The previous transform is restored in finally, so later painting on the same Graphics is
		// unaffected even when a renderer throws.
		Drawing.Drawing2D.Matrix oldTransform = grfx.Transform;
		try
		{
			grfx.Transform = _canvasToControl;
			if (_onlineRenderer != null && _onlineRenderer.Online)
			{
				// The online renderer is told the visible area on the first paint and after every
				// scroll.
				if (bScrolled || _bFirstInvalidation)
				{
					_onlineRenderer.SpecialEventQueue.DisplayLocationChanged(rectVisible);
					_bFirstInvalidation = false;
				}
				SetTargetFonts(_onlineRenderer);
				_onlineRenderer.Paint(grfx);
			}
			else
			{
				if (CurrentVisualElemList != null)
				{
					// rectAll starts as an empty rectangle at the origin, so its X or Y stays at
					// or above zero only when no element reaches negative coordinates. Only then
					// is the matching top-left extension reset to zero.
					Drawing.Rectangle rectAll = new Drawing.Rectangle();
					foreach (IVisualElem elem in CurrentVisualElemList)
					{
						Drawing.Rectangle rectElem = new Drawing.Rectangle();
						elem.GetRect(ref rectElem, true, true);
						rectAll = Drawing.Rectangle.Union(rectAll, rectElem);
					}
					if (rectAll.X >= 0)
						_sizeExtensionTopLeft.Width = 0;
					if (rectAll.Y >= 0)
						_sizeExtensionTopLeft.Height = 0;
					PaintElementsOffline(grfx);
					if (CurrentVisualElemList is IVisualElemList4)
						((IVisualElemList4)CurrentVisualElemList).DoAdditionalPainting(grfx);
					CurrentVisualElemList.PaintSelection(grfx);
				}
				_dragInfo.DrawSelectionRectangleIfNecessary(grfx, _penSelectionBlack, _penSelectionWhite);
			}
		}
		finally
		{
			grfx.Transform = oldTransform;
		}

		// After a scroll the renderer is notified, a second paint is requested, and the native
		// controls are moved to their new positions.
		if (bScrolled)
		{
			if (_onlineRenderer != null)
				_onlineRenderer.SpecialEventQueue.WasScrolled();
			Invalidate();
			UpdateOpenControls(true);
		}

		// Browser controls whose zoom has not yet been applied are retried on each paint until
		// SetZoomOnBrowserControl succeeds. The keys are copied first so the values can be written
		// while iterating.
		if (_onlineRenderer != null && _currentOpenBrowserControls.Count > 0)
		{
			try
			{
				foreach (Windows.Control control in new List<Windows.Control>(_currentOpenBrowserControls.Keys))
				{
					if (!_currentOpenBrowserControls[control])
						_currentOpenBrowserControls[control] = SetZoomOnBrowserControl(control);
				}
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>
	/// In online mode this gives the client area in scrolled content coordinates.
	/// AutoScrollPosition is negative when scrolled, so scrolling 200 pixels right gives X = 200.
	/// Offline it returns Rectangle.Empty.
	/// </summary>
	private Drawing.Rectangle DeriveOnlineCurrentlyVisibleRect()
	{
		if (_onlineRenderer != null && _onlineRenderer.Online)
		{
			Drawing.Rectangle rect = ClientRectangle;
			rect.X = rect.X - AutoScrollPosition.X;
			rect.Y = rect.Y - AutoScrollPosition.Y;
			return rect;
		}
		return Drawing.Rectangle.Empty;
	}

	/// <summary>
	/// The wait cursor is shown only if the renderer asks for it and is restored in finally. Paint
	/// exceptions are swallowed, so OnPaint continues with the selection drawing.
	/// </summary>
	private void PaintElementsOffline(Drawing.Graphics grfx)
	{
		bool bWaitCursor = false;
		try
		{
			if (_offlineRenderer.ShowWaitCursor)
			{
				bWaitCursor = true;
				Cursor = Windows.Cursors.WaitCursor;
			}
			_offlineRenderer.SetElementToPaint(CurrentVisualElemList, CurrentVisualObject, _objectCopy != null);
			SetTargetFonts(_offlineRenderer);
			_offlineRenderer.Paint(grfx);
		}
		catch (Exception)
		{
		}
		finally
		{
			if (bWaitCursor)
				Cursor = Windows.Cursors.Default;
		}
	}

	/// <summary>
	/// Every character and key counts as input, so Tab, arrows and similar keys reach OnKeyDown
	/// instead of moving focus.
	/// </summary>
	protected override bool IsInputChar(char c)
	{
		return true;
	}

	protected override bool IsInputKey(Windows.Keys key)
	{
		return true;
	}

	/// <summary>
	/// Key-up passes KeyData, which includes modifiers, while key-down passes KeyCode. Exceptions
	/// are logged to the message storage instead of propagating.
	/// </summary>
	protected override void OnKeyUp(Windows.KeyEventArgs e)
	{
		try
		{
			base.OnKeyUp(e);
			HandleKeyQueued(false, e.KeyData, e.Modifiers);
		}
		catch (Exception ex)
		{
			APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during KeyUp: " + ex.ToString()));
		}
	}

	protected override void OnKeyDown(Windows.KeyEventArgs e)
	{
		try
		{
			base.OnKeyDown(e);
			HandleKeyQueued(true, e.KeyCode, e.Modifiers);
		}
		catch (Exception ex)
		{
			APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during KeyDown: " + ex.ToString()));
		}
	}

	/// <summary>
	/// Characters are queued only in online mode; offline, key presses are ignored.
	/// </summary>
	protected override void OnKeyPress(Windows.KeyPressEventArgs e)
	{
		try
		{
			if (_onlineRenderer != null)
			{
				lock (_eventLock)
				{
					_eventQueue.EnqueueKeyCharEvent(e.KeyChar);
				}
				APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(ExecuteKeyEvents), null, true);
			}
		}
		catch (Exception ex)
		{
			APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during KeyPress: " + ex.ToString()));
		}
	}

	protected override void OnClick(EventArgs e)
	{
		base.OnClick(e);
		Drawing.Point pt = PointToClient(Windows.Control.MousePosition);
		if (MouseInZoomButton)
			_zoomContextMenu.Show(this, pt);
	}

	internal void ShowZoomContextMenu(Drawing.Point pointControl)
	{
		_zoomContextMenu.Show(this, pointControl);
	}

	private bool MouseInZoomButton
	{
		get { return ZoomButtonBounds.Contains(PointToClient(Windows.Control.MousePosition)); }
	}

	/// <summary>
	/// Returns when the queue reports it is already executing, so ExecuteAll is not entered again.
	/// </summary>
	private void ExecuteKeyEvents()
	{
		try
		{
			if (_eventQueue.Executing)
				return;
			_eventQueue.ExecuteAll(this);
		}
		catch (Exception ex)
		{
			APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during ExecuteKeyEvents: " + ex.ToString()));
		}
	}

	/// <summary>
	/// Online, the key is queued and dispatched only while KeyboardUsageActive is true. Offline, a
	/// single selected IVisualElem8 first receives the raw event with the last mouse position, and
	/// key-downs then go to HandleEditKeyDown. It returns false for an online key with keyboard use
	/// off, and for an offline key-up.
	/// </summary>
	private bool HandleKeyQueued(bool bDown, Windows.Keys key, Windows.Keys modifiers)
	{
		if (_onlineRenderer != null)
		{
			if (KeyboardUsageActive)
			{
				lock (_eventLock)
				{
					_eventQueue.EnqueueKeyEvent(bDown, key, modifiers);
				}
				APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(ExecuteKeyEvents), null, true);
				return true;
			}
		}
		else
		{
			IVisualElemList elemList = CurrentVisualElemList;
			if (elemList != null)
			{
				IVisualElem[] selected = elemList.SelectedElements;
				if (selected.Length == 1 && selected[0] is IVisualElem8)
					((IVisualElem8)selected[0]).HandleKeyboardEvent(bDown, key, modifiers, _iLastMouseX, _iLastMouseY);
			}
			if (bDown)
			{
				HandleEditKeyDown(key, (modifiers & Windows.Keys.Shift) != 0, (modifiers & Windows.Keys.Control) != 0);
				return true;
			}
		}
		return false;
	}

	private void HandleEditKeyDown(Windows.Keys key, bool bShift, bool bCtrl)
	{
		switch (key)
		{
			// Space opens text editing for exactly one selected element that supports text, and
			// only without Shift or Ctrl.
			case Windows.Keys.Space:
			{
				IVisualElemList elemList = CurrentVisualElemList;
				if (elemList.Count == 0 || bShift || bCtrl)
					return;
				IVisualElem[] selected = elemList.SelectedElements;
				if (selected.Length != 1)
					return;
				_veEdit = selected[0];
				if (_veEdit is IVisualElem8 && ((IVisualElem8)_veEdit).SupportsText())
					OpenEdit();
				return;
			}
			case Windows.Keys.Tab:
			{
				IVisualElemList elemList = CurrentVisualElemList;
				if (elemList.Count == 0 || bCtrl)
					return;
				IVisualElem[] selected = elemList.SelectedElements;
				// The index is -1 unless exactly one element is selected. The view is refreshed
				// only when the selected index changed.
				int iIndex = -1;
				if (selected.Length == 1)
					iIndex = FindElementIndex(selected[0]);
				if (SelectNextElement(elemList, iIndex, bShift) != iIndex)
				{
					UpdatePropertyView();
					Invalidate();
				}
				return;
			}
			case Windows.Keys.Left:
			case Windows.Keys.Up:
			case Windows.Keys.Right:
			case Windows.Keys.Down:
			{
				int iOffsetX = 0;
				int iOffsetY = 0;
				// The step is one pixel, or the grid size when the grid is active and larger than
				// 1. Shift multiplies it by KEYOFFSET_BIGSTEP, so with a grid of 10, Shift+Left
				// gives -10 times KEYOFFSET_BIGSTEP.
				int iStep = 1;
				bool bGridActive = OptionHelper.GridActive;
				int iGridSize = OptionHelper.GridSize;
				if (bGridActive && iGridSize > 1)
					iStep = iGridSize;
				switch (key)
				{
					case Windows.Keys.Up:
						iOffsetY -= iStep;
						break;
					case Windows.Keys.Down:
						iOffsetY += iStep;
						break;
					case Windows.Keys.Left:
						iOffsetX -= iStep;
						break;
					case Windows.Keys.Right:
						iOffsetX += iStep;
						break;
				}
				if (bShift)
				{
					iOffsetX *= KEYOFFSET_BIGSTEP;
					iOffsetY *= KEYOFFSET_BIGSTEP;
				}
				// Moving happens only when there is an object to modify. Afterwards one
				// MoveVisualElemAction per selected element is built from its rectangle and the
				// offset and passed to PerformUndoActions.
				if (GetObjectToModify() != null)
				{
					GetGridOffset(ref iOffsetX, ref iOffsetY);
					OffsetSelectionInElementList(iOffsetX, iOffsetY, ShiftPressed, MessageType.MouseMove);
					IVisualElem[] selected = CurrentVisualElemList.SelectedElements;
					IUndoableAction[] actions = new IUndoableAction[selected.Length];
					int iAction = 0;
					foreach (IVisualElem elem in selected)
					{
						Drawing.Rectangle rect = new Drawing.Rectangle();
						elem.GetRect(ref rect, true, false);
						actions[iAction++] = new MoveVisualElemAction(this, FindElementId(elem),
							new Drawing.Point(rect.X, rect.Y),
							new Drawing.Point(rect.X + iOffsetX, rect.Y + iOffsetY));
					}
					PerformUndoActions(actions, false);
					UpdatePropertyView();
					Invalidate();
				}
				return;
			}
		}
	}

	/// <summary>
	/// Coordinates are converted by the online renderer when present, else by the offline one.
	/// Down, move and up events that arrive while the queue executes are queued; any other event,
	/// or any event when the queue is idle, runs the queue together with this event.
	/// </summary>
	private void HandleMouseQueued(MessageType mtType, int xIn, int yIn)
	{
		lock (_eventLock)
		{
			int x = xIn;
			int y = yIn;
			if (_onlineRenderer != null)
				_onlineRenderer.OffsetCoordinates(ref x, ref y, _fZoomFactor, IsOnline());
			else if (_offlineRenderer != null)
				_offlineRenderer.OffsetCoordinates(ref x, ref y, _fZoomFactor, IsOnline());

			if (_eventQueue.Executing &&
				(mtType == MessageType.MouseDown || mtType == MessageType.MouseMove || mtType == MessageType.MouseUp))
			{
				_eventQueue.EnqueueMouseEvent(mtType, x, y, _onlineRenderer != null);
				return;
			}
			_eventQueue.ExecuteAllWithMouseEvent(this, mtType, x, y);
		}
	}

	protected override void OnMouseDoubleClick(Windows.MouseEventArgs mea)
	{
		try
		{
			// Only the left button is routed as a DoubleClick message.
			if (mea.Button == Windows.MouseButtons.Left)
				HandleMouseQueued(MessageType.DoubleClick, mea.X, mea.Y);
			base.OnMouseDown(mea);
		}
		catch (Exception ex)
		{
			APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during MouseDoubleClick: " + ex.ToString()));
		}
	}
}
}
