/*
 * Draws a horizontal master-position axis with labelled ticks and, below it, one display band per
 * tappet track plus a placeholder band for a track not yet created. UpdateObject rebuilds the
 * ID-keyed band table, reusing old bands by ID so their text boxes stay in Controls. OnPaint draws
 * the axis and then has each band paint itself, but skips drawing while the table is being
 * rebuilt.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using _3S.ElreVia.CAMObject;

namespace PELTELOR.ElreVia.CAMEditor
{
	public class CAMTappetControl : System.Windows.Forms.Panel
	{
		public CAMTappetControl(CAMEditor editor)
		{
			_bUpdatingObject = false;
			_Tracks = new Hashtable();
			_cam = null;
			_editor = editor;
		}

		// Properties
		public System.Collections.Hashtable Tracks 
		{
			get 
			{ 
				return _Tracks;
			}
		}

		// Events
		protected override void OnPaint(PaintEventArgs e)
		{
			if (_cam == null || _bUpdatingObject)
				return;

			Font f = new Font("Arial", 8);
			double dMarkerStart = _cam.Dimension.dMasterEnd-_cam.Dimension.dMasterStart;
			int iNumberOfMarker = 10;
			// Picks the first of 12, 10, 15, 9, 8 that divides the master span evenly, else 10;
			// e.g. a span of 360 gives 12 ticks 30 apart, and a span of 100 gives 10 ticks 10
			// apart.
			if (dMarkerStart / 12 % 1 == 0)
				iNumberOfMarker = 12;
			else if (dMarkerStart / 10 % 1 == 0)
				iNumberOfMarker = 10;	
			else if (dMarkerStart / 15 % 1 == 0)
				iNumberOfMarker = 15;
			else if (dMarkerStart / 9 % 1 == 0)
				iNumberOfMarker = 9;
			else if (dMarkerStart / 8 % 1 == 0)
				iNumberOfMarker = 8;
			double dMarkerSize = dMarkerStart / iNumberOfMarker;
			int iStart = Common.TAPPETTEXTWIDTH+5;
			int iEnd = Size.Width-5;
			e.Graphics.DrawLine(Pens.Black, iStart, Common.TAPPETTRACKHEIGHT-20, iEnd, Common.TAPPETTRACKHEIGHT-20);
			string s = Strings.Graph_MasterPos;
			SizeF ssize = e.Graphics.MeasureString(s, f);
			e.Graphics.DrawString(s, f, System.Drawing.Brushes.Black, Size.Width-7-ssize.Width, Common.TAPPETTRACKHEIGHT-24-ssize.Height);
			// Ticks are inset by TAPPETSIZE at both ends, the same inset the window uses when
			// placing tappets, so labels line up with the markers.
			iStart += Common.TAPPETSIZE;
			iEnd -= Common.TAPPETSIZE;
			double dActValue = _cam.Dimension.dMasterStart;
			for (int i=0; i<=iNumberOfMarker; i++)
			{
				e.Graphics.DrawLine(Pens.Black, iStart+(int)((dActValue-_cam.Dimension.dMasterStart)/(_cam.Dimension.dMasterEnd-_cam.Dimension.dMasterStart)*(iEnd-iStart)), Common.TAPPETTRACKHEIGHT-23, iStart+(int)((dActValue-_cam.Dimension.dMasterStart)/(_cam.Dimension.dMasterEnd-_cam.Dimension.dMasterStart)*(iEnd-iStart)), Common.TAPPETTRACKHEIGHT-17);
				string ss = string.Format("{0}", Round(dActValue, dMarkerSize));
				SizeF ssize2 = e.Graphics.MeasureString(ss, f);
				e.Graphics.DrawString(ss, f, System.Drawing.Brushes.Black, (int)(iStart+(int)((dActValue-_cam.Dimension.dMasterStart)/(_cam.Dimension.dMasterEnd-_cam.Dimension.dMasterStart)*(iEnd-iStart))-ssize2.Width/2), Common.TAPPETTRACKHEIGHT-2-ssize2.Height);
				dActValue += dMarkerSize;
			}
			foreach(TappetTrackDisplayConfig c in _Tracks.Values)
			{
				c.Paint(e);
			}
		}

		private double Round(double d, double dStepSize)
		{
			// Rounds to one decade below the step: a step of 30 gives i = 0 and whole numbers, 0.7
			// gives i = -2 and two decimals, and 500 gives i = 1 and multiples of ten.
			int i = ((int)Math.Floor(Math.Log10(dStepSize)))-1;  
			if(i < -15 || i > 15)             
				return d;              
			if (i < 0)
				d = Math.Round(d, -i);
			else 
				d = Math.Round(d / Math.Pow(10, i), 0) * Math.Pow(10, i); 

			return d;
		}

		// Methods
		public void UpdateObject(ICAMObject2 cam)
		{
			if (_bUpdatingObject)
				return;
			_bUpdatingObject = true;

			_cam = cam;
			// Bands whose track ID still exists are moved over from this copy; whatever remains is
			// discarded below.
			Hashtable oldTracks = (Hashtable)_Tracks.Clone();
			_Tracks.Clear();

			if (cam != null)
			{
				int iHeight = Common.TAPPETTRACKHEIGHT;
				// The extra pass past the last track creates the placeholder band.
				for (int i=0; i<=cam.NumberOfTappetTracks; i++)
				{
					int iID = 0;
					bool bMoveOldToNew = false;
					if (i<cam.NumberOfTappetTracks)
					{
						iID = cam.GetTappetTrack(i).ID;
						bMoveOldToNew = oldTracks.ContainsKey(iID);
					}
					else
					{
						// The placeholder takes the lowest ID from 1 that no track uses; it reuses
						// the old band only if that band still has no track.
						iID = 1;
						for (; iID<=cam.NumberOfTappetTracks+1; iID++)
						{
							if (cam.GetTappetTrackByID(iID) == null)
								break;
						}
						TappetTrackDisplayConfig disp = oldTracks[iID] as TappetTrackDisplayConfig;
						if (disp != null)
							bMoveOldToNew = disp.CAMTappetTrack == null;
					}
					if (bMoveOldToNew)
					{
						_Tracks.Add(iID, oldTracks[iID]);
						oldTracks.Remove(iID);
					}
					else
					{
						_Tracks.Add(iID, new TappetTrackDisplayConfig(new Rectangle(0, iHeight, Size.Width-1, Common.TAPPETTRACKHEIGHT), iID, cam, _editor));
						Controls.Add(((TappetTrackDisplayConfig)_Tracks[iID])._tbTrackID);
					}
					TappetTrackDisplayConfig disp2 = ((TappetTrackDisplayConfig)_Tracks[iID]);
					// Bands stack downward from one track height, which leaves the top band for
					// the axis.
					disp2.PaintArea = new Rectangle(0, iHeight, Size.Width-1, Common.TAPPETTRACKHEIGHT);
					iHeight += disp2.PaintArea.Height;
					disp2.EmptyTrack = i == cam.NumberOfTappetTracks;
				}
			}
			// Text boxes of bands that were not carried over are removed from this panel.
			foreach(TappetTrackDisplayConfig disp in oldTracks.Values)
			{
				Controls.Remove(disp._tbTrackID);
			}
			Select();
			// The flag is cleared before Invalidate so that the repaint actually draws.
			_bUpdatingObject = false;
			Invalidate();
		}

		// Fields
		Hashtable _Tracks;
		bool _bUpdatingObject;
		ICAMObject2 _cam;
		CAMEditor _editor;
	}
}
