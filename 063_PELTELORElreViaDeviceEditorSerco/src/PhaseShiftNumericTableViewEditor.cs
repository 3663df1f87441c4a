/*
 * Provides the in-cell spin-box editor for a domain's phase shift. BeginEdit parses the cell text
 * with invariant culture and builds a NumericUpDownEx. The spin box is bounded by the node's
 * MinPhaseShift and MaxPhaseShift, steps by twice MinSampleTime divided by 1000, and is tagged
 * with the OVSDomainData. Every value change passes through num_ValueChanged, which snaps the
 * value to a multiple of that step. AcceptEdit reparses the typed text and returns the value as a
 * double, the form OVSDomainNode.SetValue expects for the phase-shift field.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Implements the editing capabilities of a double numeric value.
	/// </summary>
	internal class PhaseShiftNumericTableViewEditor : ITreeTableViewEditor
	{
		/// <summary>
		/// Single shared editor instance, so its recursion flag is shared by every control it
		/// creates.
		/// </summary>
		public static readonly PhaseShiftNumericTableViewEditor PhaseShift = new PhaseShiftNumericTableViewEditor();

		/// <summary>
		/// Spin box that keeps its own decimal value instead of the base Value. Typed text is read
		/// only by ParseValue, and the value is always shown with up to two decimals in invariant
		/// format.
		/// </summary>
		public class NumericUpDownEx : NumericUpDown
		{
			decimal _dValue;
			public NumericUpDownEx()
				: base()
			{

			}

			public new decimal Value
			{
				get
				{
					return _dValue;
				}
				set
				{
					// Clamps the value to Minimum..Maximum, then refreshes the text and raises
					// ValueChanged. Assigning the current value does nothing, which ends the
					// snapping loop in num_ValueChanged.
					if (_dValue != value)
					{
						decimal dNewValue = value;
						if (dNewValue > Maximum)
							dNewValue = Maximum;
						if (dNewValue < Minimum)
							dNewValue = Minimum;

						_dValue = dNewValue;
						UpdateEditText();
						OnValueChanged(EventArgs.Empty);
					}
				}
			}

			internal void ParseValue()
			{
				decimal dValue;
				// Only digits and one decimal point are accepted, so text with a sign or a comma
				// fails and keeps the old value. Example: with range 0..100, typing 250 is clamped
				// to 100.
				if (decimal.TryParse(base.Text, System.Globalization.NumberStyles.AllowDecimalPoint,
					System.Globalization.NumberFormatInfo.InvariantInfo, out dValue))
				{
					if (dValue > this.Maximum)
						dValue = this.Maximum;
					if (dValue < this.Minimum)
						dValue = this.Minimum;
					_dValue = dValue;
				}
			}

			/// <summary>
			/// The getter reports the stored value, not the typed text; typed text is read through
			/// base.Text in ParseValue. The setter is ignored.
			/// </summary>
			public override string Text
			{
				get
				{
					return _dValue.ToString("0.##", System.Globalization.NumberFormatInfo.InvariantInfo);
				}
				set
				{
				}
			}

			public override void DownButton()
			{
				if (!ReadOnly)
				{
					// Pending typed text is taken first, so the step applies to what the user
					// typed.
					ValidateEditText();
					Value = Value - Increment;
				}

			}

			public override void UpButton()
			{
				if (!ReadOnly)
				{
					ValidateEditText();
					Value = Value + Increment;
				}
			}

			protected override void UpdateEditText()
			{
				base.Text = _dValue.ToString("0.##", System.Globalization.NumberFormatInfo.InvariantInfo);
			}

			protected override void ValidateEditText()
			{
				// ValueChanged fires even when the parsed value is unchanged, which gives
				// num_ValueChanged the chance to snap a typed value.
				ParseValue();
				OnValueChanged(EventArgs.Empty);
			}

			protected override void OnLeave(EventArgs e)
			{
				base.OnLeave(e);
				ValidateEditText();
			}

			protected override void OnLostFocus(EventArgs e)
			{
				ValidateEditText();
				base.OnLostFocus(e);
			}

			public void UpdateValue()
			{
				ValidateEditText();
			}

		}

		public PhaseShiftNumericTableViewEditor()
		{
		}

		#region ITreeTableViewEditor members

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			try
			{
				NumericUpDownEx aUpDown = (NumericUpDownEx)control;
				aUpDown.UpdateValue();
				// Any failure, such as a control of another type, falls through and returns 0.0.
				return (double)(double)aUpDown.Value;
			}
			catch
			{
				//nothing, we report safe fallback values
			}
			return 0.0;
		}

		public Control BeginEdit(TreeTableViewNode node,
				int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");
			try
			{
				// Any exception below, such as cell text that is not an invariant number, makes
				// BeginEdit return null.
				double dValue = double.Parse(node.CellValues[nColumnIndex].ToString(), System.Globalization.NumberFormatInfo.InvariantInfo);

				NumericUpDownEx aNumericUpDown = new NumericUpDownEx();
				
				aNumericUpDown.BackColor = System.Drawing.SystemColors.Window;
				aNumericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
				aNumericUpDown.ForeColor = System.Drawing.SystemColors.WindowText;
				aNumericUpDown.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.EntireCellContents);

				OVSDomainNode aPhaseShiftNode = view.GetModelNode(node) as OVSDomainNode;
				if (aPhaseShiftNode != null)
				{
					aNumericUpDown.Minimum = (decimal)aPhaseShiftNode.NodeData.MinPhaseShift;
					aNumericUpDown.Maximum = (decimal)aPhaseShiftNode.NodeData.MaxPhaseShift;
					// Two MinSampleTime units in display scale; for example, a MinSampleTime of
					// 62500 gives a step of 125.
					aNumericUpDown.Increment = (decimal)aPhaseShiftNode.NodeData.MinSampleTime * 2 / 1000;
					aNumericUpDown.Tag = aPhaseShiftNode.NodeData;
				}

				aNumericUpDown.DecimalPlaces = 2;
				aNumericUpDown.Hexadecimal = false;
				aNumericUpDown.TextAlign = HorizontalAlignment.Right;
				aNumericUpDown.ValueChanged += new EventHandler(num_ValueChanged);
				// A starting value outside the range falls back to Minimum.
				if (((decimal)dValue>=aNumericUpDown.Minimum)&&((decimal)dValue <= aNumericUpDown.Maximum))
				{
					aNumericUpDown.Value = (decimal)dValue;
				}
				else
				{
					aNumericUpDown.Value = aNumericUpDown.Minimum;
				}
				return (Control)aNumericUpDown;
			}
			catch
			{

			}
			return null;
		}

		/// <summary>
		/// Set while num_ValueChanged writes Value, so the ValueChanged raised by that write is not
		/// handled again.
		/// </summary>
		private bool _bRecursion;

		public void num_ValueChanged(object sender, EventArgs e)
		{
			NumericUpDownEx aUpDown = sender as NumericUpDownEx;
			if ((aUpDown!=null)&&(aUpDown.Tag is OVSDomainData)&&!_bRecursion)
			{
				try
				{
					_bRecursion = true;
					OVSDomainData aData = aUpDown.Tag as OVSDomainData;
					// Rounds to the nearest even count of MinSampleTime units. Example:
					// MinSampleTime 62500 and value 130 give 130/62500*1000 = 2.08, halved to
					// 1.04, rounded to 1, doubled to 2, so the value becomes 62500*2/1000 = 125. A
					// snapped value outside the range is dropped and the unsnapped one stays.
					double dPhaseStep = Math.Round((double)aUpDown.Value / aData.MinSampleTime * 1000 / 2) * 2;
					double dNewPhaseShift = aData.MinSampleTime * dPhaseStep / 1000;
					if (((decimal)dNewPhaseShift >= aUpDown.Minimum) && ((decimal)dNewPhaseShift <= aUpDown.Maximum))
					{
						aUpDown.Value = (decimal)dNewPhaseShift;
					}
				}
				finally
				{
					_bRecursion = false;
				}
			}
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
		#endregion
	}
}
