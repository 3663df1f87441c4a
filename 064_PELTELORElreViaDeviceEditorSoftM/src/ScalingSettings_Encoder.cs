/*
 * Edits encoder-based drive scaling and keeps it in the host parameter set. The inputs are
 * increments, two encoder-turn factors, units and a direction flag, and they are stored together
 * with the ratio RATIOTECHUNITSNUM/RATIOTECHUNITSDENOM. Initialize must supply the connector
 * delegate first. ReadParams fills the controls, and each edit runs _ehDataChanged, which writes
 * the inputs back and recomputes the ratio. Both paths end in CheckIfInputsCorrect, which puts
 * errors on the error providers, while the shared flag m_bUpdatingData stops the handler from
 * writing while the code itself fills controls.
 */
using System;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	public partial class ScalingSettings_Encoder : UserControl
	{
		public ScalingSettings_Encoder()
		{
			m_getConnector = null;
			m_bUpdatingData = false;
			InitializeComponent();
		}

		public void Initialize(GetConnectorT getConnector)
		{
			m_getConnector = getConnector;
		}

		public void ReadParams()
		{
			// Reads pass false to the delegate; with no delegate, no connector, or an update
			// already running, nothing is read.
			IConnector con = m_getConnector != null ? m_getConnector(false) : null;
			if (m_bUpdatingData || con == null)
				return;
			// Set before any control is touched so the TextChanged and CheckedChanged events
			// raised below return early in _ehDataChanged instead of writing half-filled values
			// back.
			m_bUpdatingData = true;
			ParamAccessor parAcc = new ParamAccessor(con.HostParameterSet);
			try
			{
				long lIncs = parAcc.GetLongDef(DeviceParameter.SCALINGINCS, 1L);
				long lEncoderTurns1 = parAcc.GetLongDef(DeviceParameter.SCALINGENCODERTURNS1, 1L);
				long lEncoderTurns2 = parAcc.GetLongDef(DeviceParameter.SCALINGENCODERTURNS2, 1L);
				long lUnits = parAcc.GetLongDef(DeviceParameter.SCALINGUNITS, 1L);
				bool bInvert = parAcc.GetBoolDef(DeviceParameter.INVERTDIRECTION, false);
				
				// The sign of the ratio carries the direction: Incs 4096, turns 1 and 1, Units 360
				// and invert give -360/4096 before MakeProperFraction.
				long lPureScaleNum = lEncoderTurns1 * lUnits;
				long lPureScaleDenom = lIncs * lEncoderTurns2;
				if (bInvert)
					lPureScaleNum = -lPureScaleNum;

				long lPureScaleNumNorm, lPureScaleDenomNorm;
				DeviceParameter.MakeProperFraction(lPureScaleNum, lPureScaleDenom, out lPureScaleNumNorm, out lPureScaleDenomNorm);

				// If either ratio parameter is absent, neither branch runs and the controls keep
				// their previous contents and enabled state.
				if (parAcc.Contains(DeviceParameter.RATIOTECHUNITSNUM) && parAcc.Contains(DeviceParameter.RATIOTECHUNITSDENOM))
				{
					long lRatioTechUnitsNum = parAcc.GetLong(DeviceParameter.RATIOTECHUNITSNUM);
					long lRatioTechUnitsDenom = parAcc.GetLong(DeviceParameter.RATIOTECHUNITSDENOM);
					if ((lRatioTechUnitsNum != lPureScaleNumNorm) || (lRatioTechUnitsDenom != lPureScaleDenomNorm))
					{
						// host has changed RATIOTECHUNITSNUM or RATIOTECHUNITSDENOM, so effective is only pure scale factor
						// split it into Parameters: inc=RATIOTECHUNITSDENOM, EncoderTurns=1/1, Units=RATIOTECHUNITSNUM
						tbInc.Text = parAcc.GetText(DeviceParameter.RATIOTECHUNITSDENOM);
						tbEncoderTurns1.Text = "1";
						tbEncoderTurns2.Text = "1";
						// Magnitude goes to Units and sign to the check box, so a stored -360/4096
						// shows Inc 4096, Units 360 and invert checked.
						tbUnits.Text = ParamAccessor.FromLong(Math.Abs(lRatioTechUnitsNum));
						cbInvertDir.Checked = lRatioTechUnitsNum < 0;
					}
					else
					{
						tbInc.Text = parAcc.GetTextDef(DeviceParameter.SCALINGINCS, "1");
						tbEncoderTurns1.Text = parAcc.GetTextDef(DeviceParameter.SCALINGENCODERTURNS1, "1");
						tbEncoderTurns2.Text = parAcc.GetTextDef(DeviceParameter.SCALINGENCODERTURNS2, "1");
						tbUnits.Text = parAcc.GetTextDef(DeviceParameter.SCALINGUNITS, "1");
						cbInvertDir.Checked = parAcc.GetBoolDef(DeviceParameter.INVERTDIRECTION, false);
					}
					// An input is editable only when both ratio parameters and its own parameter
					// are writable, since every edit rewrites the ratio too.
					bool bReadOnly = !parAcc.IsWritable(DeviceParameter.RATIOTECHUNITSNUM) || !parAcc.IsWritable(DeviceParameter.RATIOTECHUNITSDENOM);
					tbInc.Enabled = !bReadOnly && parAcc.IsWritable(DeviceParameter.SCALINGINCS);
					tbEncoderTurns1.Enabled = !bReadOnly && parAcc.IsWritable(DeviceParameter.SCALINGENCODERTURNS1);
					tbEncoderTurns2.Enabled = !bReadOnly && parAcc.IsWritable(DeviceParameter.SCALINGENCODERTURNS2);
					tbUnits.Enabled = !bReadOnly && parAcc.IsWritable(DeviceParameter.SCALINGUNITS);
					cbInvertDir.Enabled = !bReadOnly && parAcc.IsWritable(DeviceParameter.INVERTDIRECTION);
				}
			}
			catch { }
			// Cleared before SetVisibility, which sets and clears the flag itself.
			m_bUpdatingData = false;
			SetVisibility();
			CheckIfInputsCorrect();
		}

		public void SetVisibility()
		{
			m_bUpdatingData = true;
			IConnector con = m_getConnector(false);
			try
			{
				// A text box is shown only for a parameter that exists and has ReadWrite access;
				// an exception leaves the remaining visibilities as they were.
				tbInc.Visible = IsParamPresentAndWritable(con, DeviceParameter.SCALINGINCS);
				tbEncoderTurns1.Visible = IsParamPresentAndWritable(con, DeviceParameter.SCALINGENCODERTURNS1);
				tbEncoderTurns2.Visible = IsParamPresentAndWritable(con, DeviceParameter.SCALINGENCODERTURNS2);
				tbUnits.Visible = IsParamPresentAndWritable(con, DeviceParameter.SCALINGUNITS);
			}
			catch { }
			m_bUpdatingData = false;
		}

		static bool IsParamPresentAndWritable(IConnector con, long lParameterId)
		{
			IParameter par = con.HostParameterSet.GetParameter(lParameterId);
			return par != null && par.GetAccessRight(false) == AccessRight.ReadWrite;
		}

		private void _ehDataChanged(object sender, EventArgs e)
		{
			if (m_bUpdatingData)
				return;
			m_bUpdatingData = true;
			IConnector con = m_getConnector(true);
			if (con != null)
			{
				ParamAccessor parAcc = new ParamAccessor(con.HostParameterSet);
				try
				{
					// Direction is written whenever present, even if the scaling group below is
					// incomplete.
					if (parAcc.Contains(DeviceParameter.INVERTDIRECTION))
						parAcc.SetBool(DeviceParameter.INVERTDIRECTION, cbInvertDir.Checked);
					if (parAcc.Contains(DeviceParameter.SCALINGINCS)
						&& parAcc.Contains(DeviceParameter.SCALINGENCODERTURNS1)
						&& parAcc.Contains(DeviceParameter.SCALINGENCODERTURNS2)
						&& parAcc.Contains(DeviceParameter.SCALINGUNITS)
						&& parAcc.Contains(DeviceParameter.RATIOTECHUNITSNUM)
						&& parAcc.Contains(DeviceParameter.RATIOTECHUNITSDENOM))
					{
						// Write all Parameters, and also RATIOTECHUNITS.
						parAcc.SetText(DeviceParameter.SCALINGINCS, tbInc.Text);
						parAcc.SetText(DeviceParameter.SCALINGENCODERTURNS1, tbEncoderTurns1.Text);
						parAcc.SetText(DeviceParameter.SCALINGENCODERTURNS2, tbEncoderTurns2.Text);
						parAcc.SetText(DeviceParameter.SCALINGUNITS, tbUnits.Text);
						// The ratio is recomputed from the text boxes, with encoder turns in the
						// motor-turn positions and 1/1 where ScalingSettings_ScalingInDrive passes
						// gear output.
						double dPositionPeriod = StaticSoftMotionEditor.GetPositionPeriod(parAcc);
						long lRatioTechUnitsNum, lRatioTechUnitsDenom;
						DeviceParameter.CreateRatioTechUnitsDrive(
							ParamAccessor.ToLong(tbInc.Text),
							ParamAccessor.ToLong(tbEncoderTurns1.Text),
							ParamAccessor.ToLong(tbEncoderTurns2.Text),
							1L, 1L,
							ParamAccessor.ToLong(tbUnits.Text),
							cbInvertDir.Checked,
							dPositionPeriod,
							parAcc.GetBoolDef(DeviceParameter.MODULODONEBYDRIVE, false), 
							out lRatioTechUnitsNum, out lRatioTechUnitsDenom);
						// An exception jumps to the empty catch; parameters already set above stay
						// written.
						parAcc.SetLong(DeviceParameter.RATIOTECHUNITSNUM, lRatioTechUnitsNum);
						parAcc.SetLong(DeviceParameter.RATIOTECHUNITSDENOM, lRatioTechUnitsDenom);
					}
				}
				catch { }
			}
			m_bUpdatingData = false;
			CheckIfInputsCorrect();
		}

		private void CheckIfInputsCorrect()
		{
			IConnector con = m_getConnector(false);
			if (con == null)
				return;
			ParamAccessor parAcc = new ParamAccessor(con.HostParameterSet);

			CheckPositiveIfPresent(parAcc, DeviceParameter.SCALINGINCS, epInc, tbInc);
			// Ratio checks run only if Inc passed its own check; their result replaces the Inc
			// error, and CheckPositionPeriod reports on the same provider using the numerator and
			// denominator it returns.
			if (epInc.GetError(tbInc) == "")
			{
				// check against overflow of others
				long lPureScaleNum;
				long lPureScaleDenom;
				string strError = ScalingSettings_Full.CheckPureScaleFactor
					(parAcc, Strings.InvalidRatio, out lPureScaleNum, out lPureScaleDenom);
				epInc.SetError(tbInc, strError);
				ScalingSettings_Full.CheckPositionPeriod(parAcc, lPureScaleNum, lPureScaleDenom, epInc, tbInc);
			}
			CheckPositiveIfPresent(parAcc, DeviceParameter.SCALINGENCODERTURNS1, epEncoderTurns1, tbEncoderTurns1);
			CheckPositiveIfPresent(parAcc, DeviceParameter.SCALINGENCODERTURNS2, epEncoderTurns2, tbEncoderTurns2);
			CheckPositiveIfPresent(parAcc, DeviceParameter.SCALINGUNITS, epUnits, tbUnits);
		}

		/// <summary>
		/// Absent parameters are skipped, so their error providers keep whatever they showed
		/// before.
		/// </summary>
		static void CheckPositiveIfPresent(ParamAccessor parAcc, long lParameterId, ErrorProvider ep, Control c)
		{
			if (parAcc.Contains(lParameterId))
				ScalingSettings_Full.CheckPositive(parAcc, lParameterId, ep, c);
		}

		#region members and methods

		GetConnectorT m_getConnector;
		bool m_bUpdatingData = false;

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}
	}
}
