/*
 * Hosts the tappet panel and turns mouse input on it into edits of the editor's CAM object. With
 * the pointer tool, a press on a tappet marker selects it and starts a drag that moves its master
 * position, and a press on one of the four diagonal arrow spots beside it toggles a flag. With the
 * tappet tool, a click inserts a tappet, first creating the track if the click is on the
 * placeholder band. Each edit fetches the CAM object for editing, saves it for undo, replaces the
 * tappet with a modified clone and refreshes the panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.CAMObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.ToolBox;

namespace PELTELOR.ElreVia.CAMEditor
{
	public class CAMTappetWindow : System.Windows.Forms.UserControl
	{
		public CAMTappetWindow(CAMEditor editor)
		{
			// _editor must be set before InitializeComponent, which passes it to the new panel;
			// the Resize handler is attached afterwards because the panel exists only then.
			_editor = editor;

			_cursorFinger = APEnvironment.Engine.ResourceManager.GetCursor(GetType(), "PELTELOR.ElreVia.CAMEditor.Resources.Hand.cur");

			InitializeComponent();

			_TappetControl.Resize += new System.EventHandler(TappetControlResized);
		}
		
		#region "Attributes"
		public const int MAXIMUMTAPPETIDS = 100; 
		private System.ComponentModel.IContainer components;
		CAMTappetControl _TappetControl;
		CAMEditor _editor;
		ICAMObject2 _cam;
		/// <summary>
		/// Mouse up applies the final drag position only if more than 300 ms have passed since this
		/// time.
		/// </summary>
		DateTime _dtTimeClick;
		/// <summary>
		/// 0 means no drag, 1 means pressed on a tappet, and 2 means dragging with the undo
		/// snapshot already taken.
		/// </summary>
		int _iMouseDragState;
		bool _bUpdatingGraph;
		System.Windows.Forms.Cursor _cursorFinger;
		#endregion

		#region "Windows Form Designer generated code"

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CAMTappetWindow));
			this.SuspendLayout();
			this._TappetControl = new CAMTappetControl(_editor);
			this._TappetControl.AutoSize = true;
			this._TappetControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._TappetControl.Location = new System.Drawing.Point(0, 0);
			this._TappetControl.Name = "_TappetControl";
			this._TappetControl.Size = new System.Drawing.Size(400, 150);
			this._TappetControl.TabIndex = 0;
			this._TappetControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.eh_MouseClick);
			this._TappetControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.eh_MouseUp);
			this._TappetControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.eh_MouseDown);
			this._TappetControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.eh_MouseMove);
			this.Controls.Add(this._TappetControl);
			this.Name = "CamTappetWindow";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		// Private Methods
		private void eh_MouseDown(object sender, MouseEventArgs e)
		{
			IToolBoxItem item = _editor.SelectedToolBoxItem;
			if  (e.Button == MouseButtons.Left && item == CAMEditor.s_pointerToolBoxItem) 
			{
				TappetTrackDisplayConfig disp = null;
				// If no band contains the point, disp is left as the last band enumerated, and the
				// hit tests below then use that band's geometry.
				foreach(object o in _TappetControl.Tracks.Values)
				{
					disp = o as TappetTrackDisplayConfig;
					if (disp.PaintArea.Contains(e.X, e.Y))
						break;
				}

				if (disp != null)
				{
					ICAMTappetTrack track = disp.CAMTappetTrack;
					if (track != null)
					{
						Rectangle rc = disp.PanelRect;
						for (int i=0; i<track.NumberOfTappets; i++)
						{
							ICAMTappet tappetNew = null;
							ICAMTappet tappet = track.GetTappet(i);
							// Maps the master position linearly between insets of TAPPETSIZE; e.g.
							// with 400 px between the insets and a span of 0..360, a tappet at 90
							// lands 100 px right of the left inset.
							int iActPosition = rc.X+Common.TAPPETSIZE+(int)((rc.Width-2*Common.TAPPETSIZE)*(tappet.X-_cam.Dimension.dMasterStart)/(_cam.Dimension.dMasterEnd-_cam.Dimension.dMasterStart));
							int iActPosY = rc.Y+rc.Height/2;
							// This is the offset from the centre to each diagonal arrow spot;
							// every hit test accepts points within TAPPETARROWSIZE/2 px on both
							// axes.
							int iSizeHelp = Common.TAPPETSIZE-Common.TAPPETARROWSIZE/2;

							_dtTimeClick = DateTime.Now;
							if (Math.Abs(iActPosition-e.X) < Common.TAPPETARROWSIZE/2+1 && Math.Abs(iActPosY-e.Y) < Common.TAPPETARROWSIZE/2+1)
							{
								// Mousedown was on tappetposition -> edit tappet position
								_editor.Selection = tappet;
								_TappetControl.Focus();
								_iMouseDragState = 1;
								return;
							}
							else if (Math.Abs(iActPosition+iSizeHelp-e.X) < Common.TAPPETARROWSIZE/2+1 && Math.Abs(iActPosY+iSizeHelp-e.Y) < Common.TAPPETARROWSIZE/2+1)
							{
								// Arrow right below tappetposition  -> toggle pos dir
								tappetNew = tappet.Clone() as ICAMTappet;
								if ((tappetNew.PositivePass.ActionType & CAMTappetActionType.Set) > 0)
									tappetNew.PositivePass.ActionType &= ~CAMTappetActionType.Set;
								else
									tappetNew.PositivePass.ActionType |= CAMTappetActionType.Set;
							}
							// Each arrow test starts from a fresh clone, so if several spots
							// match, only the last toggle takes effect.
							if (Math.Abs(iActPosition-iSizeHelp-e.X) < Common.TAPPETARROWSIZE/2+1 && Math.Abs(iActPosY+iSizeHelp-e.Y) < Common.TAPPETARROWSIZE/2+1)
							{
								// Arrow left below tappetposition -> toggle neg dir
								tappetNew = tappet.Clone() as ICAMTappet;
								if ((tappetNew.NegativePass.ActionType & CAMTappetActionType.Set) > 0)
									tappetNew.NegativePass.ActionType &= ~CAMTappetActionType.Set;
								else
									tappetNew.NegativePass.ActionType |= CAMTappetActionType.Set;
							}
							if (Math.Abs(iActPosition+iSizeHelp-e.X) < Common.TAPPETARROWSIZE/2+1 && Math.Abs(iActPosY-iSizeHelp-e.Y) < Common.TAPPETARROWSIZE/2+1)
							{
								// Arrow right above tappetposition -> toggle pos value
								tappetNew = tappet.Clone() as ICAMTappet;
								if ((tappetNew.PositivePass.ActionType & CAMTappetActionType.SetValue) > 0)
									tappetNew.PositivePass.ActionType &= ~CAMTappetActionType.SetValue;
								else
									tappetNew.PositivePass.ActionType |= CAMTappetActionType.SetValue;
							}
							if (Math.Abs(iActPosition-iSizeHelp-e.X) < Common.TAPPETARROWSIZE/2+1 && Math.Abs(iActPosY-iSizeHelp-e.Y) < Common.TAPPETARROWSIZE/2+1)
							{
								// Arrow left above tappetposition -> toggle neg value
								tappetNew = tappet.Clone() as ICAMTappet;
								if ((tappetNew.NegativePass.ActionType & CAMTappetActionType.SetValue) > 0)
									tappetNew.NegativePass.ActionType &= ~CAMTappetActionType.SetValue;
								else
									tappetNew.NegativePass.ActionType |= CAMTappetActionType.SetValue;
							}
							// The undo snapshot precedes the replacement, and the clone becomes
							// the selection so later edits target it.
							if (tappetNew != null)
							{
								ICAMObject2 cam = _editor.GetCAMObject(true) as ICAMObject2;
								_editor.SaveCAMForUndo(cam);
								cam.GetTappetTrackByID(track.ID).ModifyTappet(tappet, tappetNew);
								_editor.Selection = tappetNew;
								_TappetControl.Focus();
								UpdateObject();
								return;
							}
							// A miss on this tappet clears the selection; a hit on a later tappet
							// sets it again and returns.
							_editor.Selection = null;
						}
					}
				}
			}
		}

		private bool IsMouseOnObject(int X, int Y)
		{
			TappetTrackDisplayConfig disp = null;
			foreach(object o in _TappetControl.Tracks.Values)
			{
				disp = o as TappetTrackDisplayConfig;
				if (disp.PaintArea.Contains(X, Y))
					break;
			}

			if (disp != null)
			{
				ICAMTappetTrack track = disp.CAMTappetTrack;
				if (track != null)
				{
					Rectangle rc = disp.PanelRect;
					for (int i=0; i<track.NumberOfTappets; i++)
					{
						ICAMTappet tappet = track.GetTappet(i);
						int iActPosition = rc.X+Common.TAPPETSIZE+(int)((rc.Width-2*Common.TAPPETSIZE)*(tappet.X-_cam.Dimension.dMasterStart)/(_cam.Dimension.dMasterEnd-_cam.Dimension.dMasterStart));
						int iActPosY = rc.Y+rc.Height/2;
						int iSizeHelp = Common.TAPPETSIZE-Common.TAPPETARROWSIZE/2;

						_dtTimeClick = DateTime.Now;
						if (Math.Abs(iActPosition-X) < Common.TAPPETARROWSIZE/2+1 && Math.Abs(iActPosY-Y) < Common.TAPPETARROWSIZE/2+1)
						{
							// Mouse is on tappetposition
							return true;
						}
						// Comparing |dx| and |dy| against iSizeHelp matches any of the four
						// diagonal arrow spots in one test.
						if (Math.Abs(Math.Abs(iActPosition-X)-iSizeHelp) < Common.TAPPETARROWSIZE/2+1 
							&& Math.Abs(Math.Abs(iActPosY-Y)-iSizeHelp) < Common.TAPPETARROWSIZE/2+1)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		private void eh_MouseMove(object sender, MouseEventArgs e)
		{
			// This guard keeps a drag update from being re-entered by mouse moves raised while it
			// runs.
			if (!_bUpdatingGraph)
			{
				if (_iMouseDragState == 0)
				{
					IToolBoxItem item = _editor.SelectedToolBoxItem;
					if (item == CAMEditor.s_pointerToolBoxItem) 
					{
						if (IsMouseOnObject(e.X, e.Y))
						{
							Cursor = _cursorFinger;
						}
						else
						{
							Cursor = Cursors.Default;
						}
					}
					else if  (item == CAMEditor.s_tappetToolBoxItem) 
					{
						TappetTrackDisplayConfig disp = null;
						foreach(object o in _TappetControl.Tracks.Values)
						{
							disp = o as TappetTrackDisplayConfig;
							if (disp.PaintArea.Contains(e.X, e.Y))
								break;
						}

						if (disp != null)
						{
							ICAMTappetTrack track = disp.CAMTappetTrack;
							Rectangle rc = disp.PanelRect;
							rc.X += Common.TAPPETSIZE;
							rc.Width -= 2*Common.TAPPETSIZE;
							if (rc.Contains(e.X, e.Y))
							{
								// Mouse on trackpane
								Cursor = Cursors.Cross;					
							}
							else
							{
								// Mouse not on trackpane
								Cursor = Cursors.Default;					
							}
						}
						else
						{
							// Mouse not on trackpane
							Cursor = Cursors.Default;					
						}
					}
				}
				// During a drag the cursor logic above is skipped and the selected tappet follows
				// the mouse.
				if (_iMouseDragState != 0)
				{
					_bUpdatingGraph = true;
					UpdateTappetWithActualPosition(e.X, e.Y);
					Cursor = Cursors.Cross;					
				}
				_bUpdatingGraph = false;
			}
		}

		private void eh_MouseUp(object sender, MouseEventArgs e)
		{
			// A press and release within 300 ms leaves the selected tappet's position unchanged.
			TimeSpan ts = DateTime.Now-_dtTimeClick;
			if (e.Button == MouseButtons.Left && _iMouseDragState != 0
				&& ts.TotalMilliseconds > 300)
				UpdateTappetWithActualPosition(e.X, e.Y);
			_iMouseDragState = 0;
		}

		private void UpdateTappetWithActualPosition(int X, int Y)
		{
			IToolBoxItem item = _editor.SelectedToolBoxItem;
			if (_editor.Selection != null && _editor.Selection is ICAMTappet
				&& item == CAMEditor.s_pointerToolBoxItem)
			{
				TappetTrackDisplayConfig disp = null;
				foreach(object o in _TappetControl.Tracks.Values)
				{
					disp = o as TappetTrackDisplayConfig;
					// Finds the band whose track holds the selected tappet, wherever the mouse is.
					if (disp.CAMTappetTrack != null 
						&& disp.CAMTappetTrack.GetIndexOfTappet(_editor.Selection as ICAMTappet) != -1)
						break;
				}
				if (disp != null)
				{
					ICAMTappetTrack track = disp.CAMTappetTrack;
					Rectangle rc = disp.PanelRect;
					rc.X += Common.TAPPETSIZE;
					rc.Width -= 2*Common.TAPPETSIZE;
					// The undo snapshot is taken once per drag, on the first update inside the
					// pane, which moves the state from 1 to 2.
					if (_iMouseDragState == 1)
					{
						if (!rc.Contains(X, Y))
							return;

						_iMouseDragState = 2;
						_editor.SaveCAMForUndo((ICAMObject2)_cam);
					}
					// Clamping keeps a drag outside the pane from yielding a position outside the
					// master range.
					X = Math.Min(rc.Right, Math.Max(rc.Left, X));
					Y = Math.Min(rc.Bottom, Math.Max(rc.Top, Y));
					ICAMObject2 cam = _editor.GetCAMObject(true) as ICAMObject2;
					if (cam != null)
					{
						ICAMTappet tappetNew = (_editor.Selection as ICAMTappet).Clone() as ICAMTappet;
						// This is the inverse of the mapping in eh_MouseDown: with rc.X 20, width
						// 400 and span 0..360, X = 120 gives 100*360/400 + 0 = 90.
						tappetNew.X = (X-rc.X)*(_cam.Dimension.dMasterEnd-_cam.Dimension.dMasterStart)/rc.Width+_cam.Dimension.dMasterStart;
						cam.GetTappetTrackByID(track.ID).ModifyTappet(_editor.Selection as ICAMTappet, tappetNew);
						_editor.Selection = tappetNew;
						_TappetControl.Focus();
						_TappetControl.UpdateObject((ICAMObject2)cam);
					}
				}
			}
		}
		

		private void eh_MouseClick(object sender, MouseEventArgs e)
		{
			IToolBoxItem item = _editor.SelectedToolBoxItem;
			if  (e.Button == MouseButtons.Left && item == CAMEditor.s_tappetToolBoxItem) 
			{
				TappetTrackDisplayConfig disp = null;
				foreach(object o in _TappetControl.Tracks.Values)
				{
					disp = o as TappetTrackDisplayConfig;
					if (disp.PaintArea.Contains(e.X, e.Y))
						break;
				}

				if (disp != null)
				{
					ICAMTappetTrack track = disp.CAMTappetTrack;
					Rectangle rc = disp.PanelRect;
					rc.X += Common.TAPPETSIZE;
					rc.Width -= 2*Common.TAPPETSIZE;
					if (rc.Contains(e.X, e.Y))
					{
						ICAMObject2 cam = _editor.GetCAMObject(true) as ICAMObject2;
						_editor.SaveCAMForUndo(cam);
						// The placeholder band has no track yet, so one is appended under the ID
						// in the band's text box; otherwise the track is looked up again in the
						// editable CAM object.
						if (track == null)
						{
							if (cam.AppendTappetTrack((int)disp._tbTrackID.Value))
 								track = cam.GetTappetTrackByID((int)disp._tbTrackID.Value);
						}
						else 
							track = cam.GetTappetTrackByID(track.ID);

						if (track != null)
						{
							// InsertTappet returns the new tappet's index, which is then used to
							// select it.
							_editor.Selection = cam.GetTappetTrackByID(track.ID).GetTappet(track.InsertTappet((e.X-rc.X)*(_cam.Dimension.dMasterEnd-_cam.Dimension.dMasterStart)/rc.Width+_cam.Dimension.dMasterStart));
							_TappetControl.Focus();
						}
						// The refresh and the tool reset also run when no track could be obtained.
						UpdateObject();
						_editor.ResetToolBox();
					}
				}
			}
		}

		private void TappetControlResized(object o, EventArgs e)
		{
			UpdateObject();
		}

		public void UpdateObject()
		{
			object cam = _editor.GetCAMObject(false);
			// Does nothing unless the editor returns an ICAMObject2; _cam supplies the master
			// range to every hit test.
			if (cam == null || !(cam is ICAMObject2))
				return;

			ICAMObject2 camObj = (ICAMObject2)cam;
			_TappetControl.UpdateObject(camObj);
			_cam = camObj;
		}
	}
}
