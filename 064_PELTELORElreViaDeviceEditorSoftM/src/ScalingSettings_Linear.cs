/*
 * Edits linear drive scaling: increments, units and a direction flag, with every motor and gear
 * factor fixed to 1, stored with the ratio RATIOTECHUNITSNUM/RATIOTECHUNITSDENOM. After Initialize
 * supplies the connector delegate, RequiredParametersPresent reports whether the five needed
 * parameters exist. ReadParams fills the controls, and each edit runs _ehDataChanged to write
 * back. Both paths finish in CheckIfInputsCorrect, and m_bUpdatingData keeps the control changes
 * made by ReadParams from being written back.
 */
using System;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	public partial class ScalingSettings_Linear : UserControl
	{
		public ScalingSettings_Linear()
		{
			m_getConnector = null;
			m_bUpdatingData = false;
			InitializeComponent();
		}

		public void Initialize(GetConnectorT getConnector)
		{
			m_getConnector = getConnector;
		}

		public bool RequiredParametersPresent()
		{
			IConnector con = m_getConnector != null ? m_getConnector(false) : null;
			if (con == null)
				return false;
			ParamAccessor parAcc = new ParamAccessor(con.HostParameterSet);
			// Without a connector the answer is false; otherwise all five parameters must be
			// present.
			return parAcc.Contains(DeviceParameter.SCALINGINCS)
				&& parAcc.Contains(DeviceParameter.SCALINGUNITS)
				&& parAcc.Contains(DeviceParameter.INVERTDIRECTION)
				&& parAcc.Contains(DeviceParameter.RATIOTECHUNITSNUM)
				&& parAcc.Contains(DeviceParameter.RATIOTECHUNITSDENOM);
		}

		public void ReadParams()
		{
			IConnector con = m_getConnector != null ? m_getConnector(false) : null;
			if (m_bUpdatingData || con == null)
				return;
			m_bUpdatingData = true;
			ParamAccessor parAcc = new ParamAccessor(con.HostParameterSet);

			try
			{
				long lIncs = parAcc.GetLong(DeviceParameter.SCALINGINCS);
				long lUnits = parAcc.GetLong(DeviceParameter.SCALINGUNITS);
				bool bInvert = parAcc.GetBool(DeviceParameter.INVERTDIRECTION);
				double dPositionPeriod = StaticSoftMotionEditor.GetPositionPeriod(parAcc);
				long lResTurns1, lResTurns2;
				// The expected ratio is computed from Incs, Units and direction with all motor and
				// gear factors at 1, the same values _ehDataChanged writes.
				DeviceParameter.CreateRatioTechUnitsDrive(
					lIncs, 1L, 1L, 1L, 1L, lUnits, bInvert, dPositionPeriod,
					parAcc.GetBoolDef(DeviceParameter.MODULODONEBYDRIVE, false), 
					out lResTurns1, out lResTurns2);
				long lRatioTechUnitsNum = parAcc.GetLong(DeviceParameter.RATIOTECHUNITSNUM);
				long lRatioTechUnitsDenom = parAcc.GetLong(DeviceParameter.RATIOTECHUNITSDENOM);
				if ((lRatioTechUnitsNum != lResTurns1) || (lRatioTechUnitsDenom != lResTurns2))
				{
					// host has changed RATIOTECHUNITSNUM or RATIOTECHUNITSDENOM, so effective is only pure scale factor
					tbInc.Text = parAcc.GetText(DeviceParameter.RATIOTECHUNITSDENOM);
					// A stored ratio that differs, such as 250/1000, shows Inc 1000 and Units 250;
					// a negative numerator checks invert.
					tbUnits.Text = ParamAccessor.FromLong(Math.Abs(lRatioTechUnitsNum));
					cbInvertDir.Checked = lRatioTechUnitsNum < 0;
				}
				else
				{
					tbInc.Text = parAcc.GetText(DeviceParameter.SCALINGINCS);
					tbUnits.Text = parAcc.GetText(DeviceParameter.SCALINGUNITS);
					cbInvertDir.Checked = parAcc.GetBool(DeviceParameter.INVERTDIRECTION);
				}
			}
			catch
			{
				// Any failure while reading resets the inputs to 1, 1 and no inversion; the update
				// flag keeps these from being written back.
				tbInc.Text = "1";
				tbUnits.Text = "1";
				cbInvertDir.Checked = false;
			}
			// Placed after the try, so enabled states are set even when reading failed.
			bool bReadOnly = !parAcc.IsWritable(DeviceParameter.RATIOTECHUNITSNUM) || !parAcc.IsWritable(DeviceParameter.RATIOTECHUNITSDENOM);
			tbInc.Enabled = !bReadOnly && parAcc.IsWritable(DeviceParameter.SCALINGINCS);
			tbUnits.Enabled = !bReadOnly && parAcc.IsWritable(DeviceParameter.SCALINGUNITS);
			cbInvertDir.Enabled = !bReadOnly && parAcc.IsWritable(DeviceParameter.INVERTDIRECTION);
			m_bUpdatingData = false;
			CheckIfInputsCorrect();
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
					// Write all Parameters, then set RATIOTECHUNITS directly
					parAcc.SetText(DeviceParameter.SCALINGINCS, tbInc.Text);
					// Motor and gear factors are forced to 1 so the stored parameters agree with
					// what ReadParams assumes when it recomputes the ratio.
					parAcc.SetText(DeviceParameter.SCALINGMOTORTURNS1, "1");
					parAcc.SetText(DeviceParameter.SCALINGMOTORTURNS2, "1");
					parAcc.SetText(DeviceParameter.SCALINGGEAROUTPUT1, "1");
					parAcc.SetText(DeviceParameter.SCALINGGEAROUTPUT2, "1");
					parAcc.SetText(DeviceParameter.SCALINGUNITS, tbUnits.Text);
					parAcc.SetBool(DeviceParameter.INVERTDIRECTION, cbInvertDir.Checked);
					double dPositionPeriod = StaticSoftMotionEditor.GetPositionPeriod(parAcc);
					long lRatioTechUnitsNum, lRatioTechUnitsDenom;
					// The ratio comes from the control text and is stored last; an exception in
					// between leaves the earlier writes in place.
					DeviceParameter.CreateRatioTechUnitsDrive(
						ParamAccessor.ToLong(tbInc.Text), 
						1L, 1L, 1L, 1L, ParamAccessor.ToLong(tbUnits.Text), 
						cbInvertDir.Checked, dPositionPeriod,
						parAcc.GetBoolDef(DeviceParameter.MODULODONEBYDRIVE, false), 
						out lRatioTechUnitsNum, out lRatioTechUnitsDenom);
					parAcc.SetLong(DeviceParameter.RATIOTECHUNITSNUM, lRatioTechUnitsNum);
					parAcc.SetLong(DeviceParameter.RATIOTECHUNITSDENOM, lRatioTechUnitsDenom);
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

			long lRatioTechUnitsNum;	// available after CheckPureScaleFactor
			long lRatioTechUnitsDenom;
			string strError = ScalingSettings_Full.CheckPureScaleFactor
				(parAcc, Strings.InvalidRatio, out lRatioTechUnitsNum, out lRatioTechUnitsDenom);
			// epInvalidValues is separate from epInc so a ratio or position-period error and a
			// positivity error can show on tbInc at the same time.
			epInvalidValues.SetError(tbInc, strError);
			ScalingSettings_Full.CheckPositionPeriod(parAcc, lRatioTechUnitsNum, lRatioTechUnitsDenom, epInvalidValues, tbInc);
			ScalingSettings_Full.CheckPositive(parAcc, DeviceParameter.SCALINGINCS, epInc, tbInc);
			ScalingSettings_Full.CheckPositive(parAcc, DeviceParameter.SCALINGUNITS, epUnits, tbUnits);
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
