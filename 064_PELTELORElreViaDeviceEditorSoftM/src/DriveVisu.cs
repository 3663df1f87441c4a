/*
 * A picture box that holds a position and repaints itself whenever the position is set.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	public class DriveVisu : PictureBox
	{
		double _Position;
		public double Position
		{
			get { return _Position; }
			set { _Position = value; this.Invalidate(); }
		}
	}
}
