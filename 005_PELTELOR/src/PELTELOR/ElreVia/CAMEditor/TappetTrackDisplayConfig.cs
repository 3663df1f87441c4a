using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.CAMObject;

namespace PELTELOR.ElreVia.CAMEditor
{
	/// <summary>
	/// One row of the tappet display: the track number box on the left and the track pane with its
	/// tappets on the right. The trailing empty row has no track yet; its number box gives the ID of
	/// the track a click there creates.
	/// </summary>
	public class TappetTrackDisplayConfig
	{
		public TappetTrackDisplayConfig(Rectangle paintArea, int iID, ICAMObject2 cam, CAMEditor editor)
		{
			_iID = iID;
			_cam = cam;
			_editor = editor;
			_tbTrackID = new NumericUpDown();
			_tbTrackID.Minimum = 1;
			_tbTrackID.Maximum = CAMTappetWindow.MAXIMUMTAPPETIDS;
			_tbTrackID.Value = Math.Max(1, Math.Min(CAMTappetWindow.MAXIMUMTAPPETIDS, iID));
			PaintArea = paintArea;
		}

		/// <summary>The number box of the row; only the empty row's box can be changed.</summary>
		internal NumericUpDown _tbTrackID;

		/// <summary>The track shown, looked up in the cam by ID; null for the empty row.</summary>
		public ICAMTappetTrack CAMTappetTrack
		{
			get { return _cam.GetTappetTrackByID(_iID); }
		}

		public Rectangle PaintArea
		{
			get { return _paintArea; }
			set
			{
				_paintArea = value;
				_tbTrackID.SetBounds(value.X + 2, value.Y + (value.Height - _tbTrackID.Height) / 2, Common.TAPPETTEXTWIDTH - 4, _tbTrackID.Height);
			}
		}

		public bool EmptyTrack
		{
			get { return _bEmptyTrack; }
			set
			{
				_bEmptyTrack = value;
				_tbTrackID.Enabled = value;
			}
		}

		/// <summary>The track pane: the row right of the number column, 5 pixels in from both sides.</summary>
		public Rectangle PanelRect
		{
			get { return new Rectangle(_paintArea.X + Common.TAPPETTEXTWIDTH + 5, _paintArea.Y + 2, _paintArea.Width + 1 - Common.TAPPETTEXTWIDTH - 10, _paintArea.Height - 4); }
		}

		/// <summary>
		/// Draws the pane and each tappet: its mark on the centre line and four arrows, right for
		/// the positive pass and left for the negative one, below for Set and above for SetValue;
		/// an arrow whose action bit is set is filled. The selected tappet is drawn in red.
		/// </summary>
		public void Paint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle rc = PanelRect;
			using (Pen frame = new Pen(_bEmptyTrack ? Color.LightGray : Color.Gray))
			{
				g.DrawRectangle(frame, rc);
				g.DrawLine(frame, rc.X + Common.TAPPETSIZE, rc.Y + rc.Height / 2, rc.Right - Common.TAPPETSIZE, rc.Y + rc.Height / 2);
			}
			ICAMTappetTrack track = CAMTappetTrack;
			double dRange = _cam.Dimension.dMasterEnd - _cam.Dimension.dMasterStart;
			if (track == null || dRange == 0)
				return;
			int iSizeHelp = Common.TAPPETSIZE - Common.TAPPETARROWSIZE / 2;
			int a = Common.TAPPETARROWSIZE;
			for (int i = 0; i < track.NumberOfTappets; i++)
			{
				ICAMTappet tappet = track.GetTappet(i);
				int x = rc.X + Common.TAPPETSIZE + (int)((rc.Width - 2 * Common.TAPPETSIZE) * (tappet.X - _cam.Dimension.dMasterStart) / dRange);
				int y = rc.Y + rc.Height / 2;
				Color color = tappet.Equals(_editor.Selection) ? Color.Red : Color.Black;
				using (Pen pen = new Pen(color))
				using (Brush brush = new SolidBrush(color))
				{
					g.FillRectangle(brush, x - a / 2, y - a / 2, a, a);
					Arrow(g, pen, brush, x + iSizeHelp, y + iSizeHelp, true, (tappet.PositivePass.ActionType & CAMTappetActionType.Set) > 0);
					Arrow(g, pen, brush, x - iSizeHelp, y + iSizeHelp, false, (tappet.NegativePass.ActionType & CAMTappetActionType.Set) > 0);
					Arrow(g, pen, brush, x + iSizeHelp, y - iSizeHelp, true, (tappet.PositivePass.ActionType & CAMTappetActionType.SetValue) > 0);
					Arrow(g, pen, brush, x - iSizeHelp, y - iSizeHelp, false, (tappet.NegativePass.ActionType & CAMTappetActionType.SetValue) > 0);
				}
			}
		}

		private static void Arrow(Graphics g, Pen pen, Brush brush, int x, int y, bool bRight, bool bFilled)
		{
			int h = Common.TAPPETARROWSIZE / 2, d = bRight ? h : -h;
			Point[] p = { new Point(x - d, y - h), new Point(x + d, y), new Point(x - d, y + h) };
			if (bFilled)
				g.FillPolygon(brush, p);
			else
				g.DrawPolygon(pen, p);
		}

		int _iID;
		ICAMObject2 _cam;
		CAMEditor _editor;
		Rectangle _paintArea;
		bool _bEmptyTrack;
	}
}
