using System;
using System.Windows.Forms;
using _3S.ElreVia.CAMObject;

namespace PELTELOR.ElreVia.CAMEditor
{
	/// <summary>
	/// The cam's points as a table: X, Y, V, A, J and the type of the segment that starts at the
	/// point. A changed value is written into the cam through the editor (with undo); clicking a
	/// row selects its point.
	/// </summary>
	public class CAMGraphTableWindow : UserControl
	{
		static readonly string[] s_columns = { "X", "Y", "V", "A", "J" };

		CAMEditor _editor;
		DataGridView _grid;
		bool _bUpdating;

		public CAMGraphTableWindow(CAMEditor editor)
		{
			_editor = editor;
			_grid = new DataGridView();
			_grid.Dock = DockStyle.Fill;
			_grid.AllowUserToAddRows = false;
			_grid.AllowUserToDeleteRows = false;
			_grid.RowHeadersVisible = false;
			_grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			foreach (string name in s_columns)
				_grid.Columns[_grid.Columns.Add(name, name)].ValueType = typeof(double);
			_grid.Columns[_grid.Columns.Add("Segment", Strings.SegmentType)].ReadOnly = true;
			_grid.CellValueChanged += OnCellValueChanged;
			_grid.CellClick += OnCellClick;
			// A value that is no number is not taken; the cell keeps the old one.
			_grid.DataError += delegate(object sender, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
			Controls.Add(_grid);
		}

		/// <summary>
		/// Shows the points of the cam. Rows are added or removed only as the number of points
		/// changes, so an update from within a grid event does not pull rows away under it.
		/// </summary>
		public void UpdateObject()
		{
			ICAMObject cam = _editor.GetCAMObject(false);
			int n = cam == null ? 0 : cam.NumberOfPoints;
			_bUpdating = true;
			try
			{
				while (_grid.Rows.Count > n)
					_grid.Rows.RemoveAt(_grid.Rows.Count - 1);
				while (_grid.Rows.Count < n)
					_grid.Rows.Add();
				for (int i = 0; i < n; i++)
				{
					ICAMPoint p = cam.GetPoint(i);
					ICAMSegment seg = cam.GetSegment(i);
					object[] values = { p.X, p.Y, p.V, p.A, p.J, seg == null ? "" : seg.SegmentType };
					for (int c = 0; c < values.Length; c++)
						_grid.Rows[i].Cells[c].Value = values[c];
				}
			}
			finally
			{
				_bUpdating = false;
			}
		}

		private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (_bUpdating || e.RowIndex < 0 || e.ColumnIndex >= s_columns.Length)
				return;
			ICAMObject cam = _editor.GetCAMObject(true);
			object value = _grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
			if (cam == null || !(value is double))
				return;
			double d = (double)value;
			ICAMPoint p = (ICAMPoint)cam.GetPoint(e.RowIndex).Clone();
			switch (e.ColumnIndex)
			{
				case 0: p.X = d; break;
				case 1: p.Y = d; break;
				case 2: p.V = d; break;
				case 3: p.A = d; break;
				case 4: p.J = d; break;
			}
			_editor.SaveCAMForUndo(cam);
			cam.ModifyPoint(e.RowIndex, p);
			_editor.UpdateTabWindows();
		}

		private void OnCellClick(object sender, DataGridViewCellEventArgs e)
		{
			ICAMObject cam = _editor.GetCAMObject(false);
			if (cam != null && e.RowIndex >= 0)
				_editor.Selection = cam.GetPoint(e.RowIndex);
		}
	}
}
