/*
 * Adapts one OVSDomainData record to a flat tree-table row and draws the check-mark cells of
 * signal rows. OVSDomainNode passes each view column through the model's MapColumn to get a
 * logical field. GetValue formats that field for display, IsEditable decides per field whether it
 * may be edited, and SetValue writes parsed edits back into the shared data object and then calls
 * the model's RaiseChanged so the view refreshes. Nodes report no children and no parent, so the
 * table stays one level deep. MyCheckBoxLabelTreeTableViewRenderer paints an OVSSignalNode's
 * checked or unchecked bitmap followed by its symbolic name or IDN, and greys the cell when the
 * view or the node is read-only.
 */
using System;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Row node for one domain. All reads and writes go to the OVSDomainData passed in, so any
	/// other holder of that object sees the edits.
	/// </summary>
	public class OVSDomainNode : ITreeTableNode2
	{
		OVSDomainModel _model;
		OVSDomainData _data;

		public OVSDomainNode(OVSDomainModel model, OVSDomainData data)
		{
			_model = model;
			_data = data;
		}

		public OVSDomainData NodeData
		{
			get { return _data; }
		}

		#region ITreeTableNode members

		public int ChildCount { get { return 0; } }

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return 0;
		}

		public object GetValue(int nColumnIndex)
		{
			// Column indices are translated by the model first, so the case numbers below are
			// logical fields, not visible column positions. An unmapped field yields an empty
			// string.
			switch (_model.MapColumn(nColumnIndex))
			{
				case 0: //Domain Name
					return _data.DomainName;
				case 1: //NumberOfSamples
					// Finds the position of the current sample count among the allowed choices.
					// Example: with choices valued 1, 2 and 4, a count of 4 selects index 2. A
					// count of 3 matches none, so the last index, 2, is selected as well, while
					// the raw value 3 is still passed on. With an empty list the index stays 0.
					int iSelected = 0;
					bool bFound = false;
					int i = 0;
					long lValue = _data.NumberOfSamples;
					foreach (PossibleValue pv in _data.ListSampleTimes)
					{
						if (pv.lEnumValue == lValue)
						{
							iSelected = i;
							bFound = true;
							break;
						}
						i++;
					}
					if (!bFound && _data.ListSampleTimes.Count > 0)
					{
						iSelected = _data.ListSampleTimes.Count - 1;
					}
					return new FixedChoiceAndValueCellTreeTableViewCellData(iSelected, _data.ListSampleTimes, lValue);
				case 2: //SampleTime (us)
					// With sample-time support the configured SampleTime is shown, otherwise
					// MinSampleTime. Both are stored 1000 times finer than the displayed text, so
					// 62500 shows as 62.5. The second branch keeps up to three decimals.
					if (_model.SupportSampletime)
					{
						double dSampleTimeInUs = _data.SampleTime / 1000.0;
						return dSampleTimeInUs.ToString("0.##", System.Globalization.NumberFormatInfo.InvariantInfo);
					}
					else
					{
						double dSampleTimeInUs = _data.MinSampleTime / 1000.0;
						return dSampleTimeInUs.ToString("0.###", System.Globalization.NumberFormatInfo.InvariantInfo);
					}
				case 3: //PhaseShift (us)
					// Invariant culture keeps the decimal separator a period, so
					// PhaseShiftNumericTableViewEditor.BeginEdit can parse this text back with the
					// same culture.
					return _data.PhaseShift.ToString("0.##", System.Globalization.NumberFormatInfo.InvariantInfo);
				case 4: //Control Status
					return _data.ControlStatus;
				default:
					return string.Empty;
			}
		}

        public bool HasChildren { get { return false; } }

		public bool IsEditable(int nColumnIndex)
		{
			// Read-only rows refuse every field. Otherwise the sample count is editable, while
			// sample time, phase shift and control status unlock only once the sample count is
			// above zero.
			if (_data.ReadOnly)
				return false;

			switch (_model.MapColumn(nColumnIndex))
			{
				case 1: //NumberOfSamples
					return true;
				case 2: //SampleTime
				case 3: //PhaseShift
				case 4: //Control Status
					{
						if (_data.NumberOfSamples > 0)
							return true;
						return false;
					}
				default:
					return false;
			}
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		/// <summary>
		/// Each field applies the value only if it has the expected type or form. Rejected input
		/// leaves the data unchanged and raises no change notification.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			bool bNeedsUpdate = false;
			switch (_model.MapColumn(nColumnIndex))
			{
				case 1: //NumberOfSamples
					if (value is FixedChoiceAndValueCellTreeTableViewCellData)
					{
						FixedChoiceAndValueCellTreeTableViewCellData aData = (FixedChoiceAndValueCellTreeTableViewCellData)value;
						// The chosen value is cast to ushort. A count of zero also clears
						// ControlStatus, which matches IsEditable locking that field at zero.
						_data.NumberOfSamples = (ushort)aData.Value;
						if (_data.NumberOfSamples == 0)
						{
							_data.ControlStatus = false;
						}
						bNeedsUpdate = true;
					}
					break;
				case 2: //SampleTime
					double dSampleTimeInUs;
					// The text is in microseconds as displayed and is scaled back by 1000. Text that
					// is not a valid non-negative number in range is ignored and raises no change.
					if (double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out dSampleTimeInUs)
						&& dSampleTimeInUs >= 0 && Math.Round(dSampleTimeInUs * 1000.0) <= uint.MaxValue)
					{
						// Rounds to the nearest stored unit, so 62.5 becomes 62500 and 0.0004
						// becomes 0.
						_data.SampleTime = (uint)Math.Round(dSampleTimeInUs * 1000.0);
						bNeedsUpdate = true;
					}
					break;
				case 3: //PhaseShift
					// Only a double inside MinPhaseShift..MaxPhaseShift, inclusive, is kept.
					// PhaseShiftNumericTableViewEditor.AcceptEdit returns its result in this
					// double form.
					if (value is double)
					{
						double dValue = (double)value;
						if (dValue >= _data.MinPhaseShift && dValue <= _data.MaxPhaseShift)
						{
							_data.PhaseShift = dValue;
							bNeedsUpdate = true;
						}
					}
					break;
				case 4:
					if (value is bool)
					{
						_data.ControlStatus = (bool)value;
						bNeedsUpdate = true;
					}
					break;
			}
			// Exactly one notification per accepted edit lets the model refresh the view.
			if (bNeedsUpdate)
			{
				_model.RaiseChanged(this);
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public bool ReadOnly
		{
			get { return _data.ReadOnly; }
			set
			{
				_data.ReadOnly = value;
			}
		}

		/// <summary>
		/// The min-sample-time error takes precedence over the read-only hint. It shows only when
		/// SampleTime and NumberOfSamples are both nonzero and SampleTime is below MinSampleTime.
		/// </summary>
		public string GetToolTipText(int nColumnIndex)
		{
			// update HasError after changing content here

			if ((_data.SampleTime > 0) && (_data.NumberOfSamples > 0)
				&& (_data.SampleTime < _data.MinSampleTime))
				return strings.ToolTipErrorMinSampleTime;

			if (_data.ReadOnly)
				return strings.ToolTipAllInstancesUsed;

			return string.Empty;  // no tooltip for this cell
		}

		public bool HasError
		{
			get
			{
				// Flags a nonzero SampleTime more than one unit below MinSampleTime. With
				// MinSampleTime 1000, a SampleTime of 998 is flagged and 999 is not. The setter
				// ignores its value.
				return (_data.SampleTime > 0) && (_data.SampleTime < _data.MinSampleTime - 1);
			}
			set
			{
			}
		}
		#endregion

	}

	/// <summary>
	/// Label renderer for signal rows that prefixes the name with a check-mark bitmap. The two
	/// bitmaps are loaded once from embedded resources and shared by all instances.
	/// </summary>
	internal class MyCheckBoxLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		private static ITreeTableViewRenderer s_normalString =
			new MyCheckBoxLabelTreeTableViewRenderer(false);

		private static System.Drawing.Image s_checkedImage =
		_3S.ElreVia.UtilitiesContrib.ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Checked.bmp",
			System.Drawing.Point.Empty);
		private static System.Drawing.Image s_uncheckedImage =
			_3S.ElreVia.UtilitiesContrib.ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Unchecked.bmp",
			System.Drawing.Point.Empty);

		public MyCheckBoxLabelTreeTableViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{
		}

		/// <summary>
		/// Adds the bitmap width to the base width so the name is not clipped beside the check
		/// mark.
		/// </summary>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			return base.GetPreferredWidth(node, nColumnIndex, g) + s_uncheckedImage.Width;
		}

		/// <summary>
		/// Gets the current name in symbolic or IDN form.
		/// </summary>
		protected override string GetStringForPreferredWidth(TreeTableViewNode node, int nColumnIndex)
		{
			// Measures the same text DrawCell draws: the symbolic name in symbolic mode, otherwise
			// the IDN text. Other node types fall back to the base string.
			OVSSignalNode aNode = node.View.GetModelNode(node) as OVSSignalNode;

			if (null != aNode)
			{
				string sText;
				if ((node.View.Model as OVSSignalModel).Symbolic)
				{
					sText = aNode.NodeData.SymbolicName;
				}
				else
				{
					sText = aNode.NodeData.IDN.ToString();
				}

				return sText;
			}

			return base.GetStringForPreferredWidth(node, nColumnIndex);
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			OVSSignalNode aNode = node.View.GetModelNode(node) as OVSSignalNode;

			if (aNode != null)
			{
				System.Drawing.Rectangle r = node.GetBounds(nColumnIndex,
											CellBoundsPortion.Text);
				// The background runs from the row's left edge to the right edge of the text area,
				// covering any indent left of the text.
				System.Drawing.Rectangle rBackground =
					new System.Drawing.Rectangle(0, r.Y, r.Width + r.X, r.Height);
				using (System.Drawing.Brush b = GetBackColorBrush(node, nColumnIndex))
				{
					g.FillRectangle(b, rBackground);
				}

				if (aNode.NodeData != null)
				{
					int iStringLeft = 0;

					
					// The bitmap sits 10 pixels into the text area and is centred vertically. The
					// name then starts at bitmap width plus 10, right where the bitmap ends.
					System.Drawing.Image aCheckMark = (aNode.NodeData.Checked ?
						s_checkedImage : s_uncheckedImage);

					// align correctly with cell contents
					g.DrawImageUnscaled(aCheckMark,
						r.Left + 10,
						r.Top + (r.Height - aCheckMark.Height) / 2,
						aCheckMark.Width, aCheckMark.Height);

					iStringLeft = aCheckMark.Width + 10;

					System.Drawing.Brush foreBrush = new System.Drawing.SolidBrush(node.View.ForeColor);

					System.Drawing.StringFormat format = this.GetStringFormat(node.View, nColumnIndex);
					System.Drawing.Rectangle r2 = new System.Drawing.Rectangle(r.Left + iStringLeft,
						r.Top, r.Width - iStringLeft, r.Height);

					System.Drawing.Font normalFont = new System.Drawing.Font(node.View.Font, System.Drawing.FontStyle.Regular);

					string sList;
					if ((node.View.Model as OVSSignalModel).Symbolic)
					{
						sList = aNode.NodeData.SymbolicName;
					}
					else
					{
						sList = aNode.NodeData.IDN.ToString();
					}

					g.DrawString(sList,
						normalFont,
						foreBrush, r2, format);

					// A half-transparent wash (alpha 160) in the view's background colour is
					// painted over the text area to grey out read-only cells.
					if (node.View.ReadOnly || aNode.ReadOnly)
					{
						using (System.Drawing.Brush b = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(160, node.View.BackColor)))
						{
							g.FillRectangle(b, r.Left, r.Top, r.Width, r.Height);
						}
					}
				}
			}
		}

		/// <summary>
		/// Shared instance without path ellipses, created once by the static initializer.
		/// </summary>
		public static ITreeTableViewRenderer NormalString
		{
			get
			{
				return s_normalString;
			}
		}
	}
}
