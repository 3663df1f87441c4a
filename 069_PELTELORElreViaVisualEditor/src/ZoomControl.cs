// Written from its callers (the visual editor keeps it up to date with its zoom factor and
// disposes it with itself; its ShowZoomContextMenu has no caller but this): the zoom field that
// the compound editor shows under the visual editor. It shows the zoom in percent, and a click on
// it opens the editor's zoom menu.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
	internal class ZoomControl : Label
	{
		private readonly VisualEditor _editor;
		private float _fZoomFactor;

		public ZoomControl(VisualEditor editor)
		{
			_editor = editor;
			AutoSize = true;
			Cursor = Cursors.Hand;
			ZoomFactor = editor.ZoomFactor;
		}

		public float ZoomFactor
		{
			get { return _fZoomFactor; }
			set
			{
				_fZoomFactor = value;
				Text = string.Format("{0:d}%", (int)Math.Round(value * 100));
			}
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			_editor.ShowZoomContextMenu(_editor.PointToClient(Control.MousePosition));
		}
	}
}
