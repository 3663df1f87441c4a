/*
 * Lists every tappet of every track in a read-only grid and selects the tappet of a clicked row in
 * the editor. UpdateObject rebuilds the grid rows and _tappets together in the same order, so row
 * index i always maps to _tappets[i].
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using _3S.ElreVia.CAMObject;

namespace PELTELOR.ElreVia.CAMEditor
{
	/// <summary>
	/// The cam's tappets as a table: track, position and the action of each pass. Clicking a row
	/// selects its tappet.
	/// </summary>
	public class CAMTappetTableWindow : UserControl
	{
		CAMEditor _editor;
		DataGridView _grid;
		/// <summary>
		/// This list runs parallel to the grid rows, and OnCellClick relies on the two matching.
		/// </summary>
		List<ICAMTappet> _tappets = new List<ICAMTappet>();

		public CAMTappetTableWindow(CAMEditor editor)
		{
			_editor = editor;
			_grid = new DataGridView();
			_grid.Dock = DockStyle.Fill;
			_grid.ReadOnly = true;
			// With no new-row line the grid's row count equals _tappets.Count.
			_grid.AllowUserToAddRows = false;
			_grid.AllowUserToDeleteRows = false;
			_grid.RowHeadersVisible = false;
			_grid.Columns.Add("Track", Strings.Tappet_TrackID);
			_grid.Columns.Add("X", "X");
			_grid.Columns.Add("PositivePass", Strings.Tappet_PositivePass);
			_grid.Columns.Add("NegativePass", Strings.Tappet_NegativePass);
			_grid.CellClick += OnCellClick;
			Controls.Add(_grid);
		}

		public void UpdateObject()
		{
			// Both are cleared together to keep indexes aligned; if no cam follows, the table
			// stays empty.
			_grid.Rows.Clear();
			_tappets.Clear();
			// Null, or an object that is not an ICAMObject2, leaves the table empty.
			ICAMObject2 cam = _editor.GetCAMObject(false) as ICAMObject2;
			if (cam == null)
				return;
			for (int i = 0; i < cam.NumberOfTappetTracks; i++)
			{
				ICAMTappetTrack track = cam.GetTappetTrack(i);
				for (int j = 0; j < track.NumberOfTappets; j++)
				{
					ICAMTappet t = track.GetTappet(j);
					_tappets.Add(t);
					// Rows follow track order, then tappet order within each track.
					_grid.Rows.Add(track.ID, t.X, ActionText(t.PositivePass.ActionType), ActionText(t.NegativePass.ActionType));
				}
			}
		}

		/// <summary>Fits the columns to their content.</summary>
		public void AdjustColumns()
		{
			_grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
		}

		private static string ActionText(CAMTappetActionType action)
		{
			string[] texts = { Strings.TappetAction_None, Strings.TappetAction_On, Strings.TappetAction_Off, Strings.TappetAction_Inv };
			// The enum value indexes the texts, so 2 gives TappetAction_Off; values outside 0 to 3
			// fall back to the enum name.
			return (int)action >= 0 && (int)action < texts.Length ? texts[(int)action] : action.ToString();
		}

		private void OnCellClick(object sender, DataGridViewCellEventArgs e)
		{
			// Header clicks give RowIndex -1 and are ignored.
			if (e.RowIndex >= 0 && e.RowIndex < _tappets.Count)
				_editor.Selection = _tappets[e.RowIndex];
		}
	}
}
