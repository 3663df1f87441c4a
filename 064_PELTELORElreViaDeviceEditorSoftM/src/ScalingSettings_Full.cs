using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	/// <summary>
	/// Scaling of a rotary drive: increments per motor turn, motor turns per gear output turns and
	/// units per gear output turn, with the inverted direction. Every edit writes these parameters
	/// and the ratio of technical units they give. Its static checks serve the other scaling
	/// controls and the drive checks of the service.
	/// </summary>
	public class ScalingSettings_Full : UserControl
	{
		/// <summary>
		/// The ratio must be non-zero, its numerator within the signed and its denominator within
		/// the unsigned 32-bit range (as ChangeDriveScalingSettings requires).
		/// </summary>
		static bool RatioValid(long lNum, long lDenom)
		{
			return lNum != 0 && lDenom > 0 && lNum >= -2147483648L && lNum < 2147483647L && lDenom <= 4294967295L;
		}

		/// <summary>
		/// The ratio of the scaling parameters alone (missing ones count as 1, not inverted); the
		/// error text when it is no valid ratio, else "".
		/// </summary>
		internal static string CheckPureScaleFactor(ParamAccessor parAcc, string strError, out long lNum, out long lDenom)
		{
			return CheckScaleFactor(parAcc, 0, strError, out lNum, out lDenom);
		}

		/// <summary>
		/// As CheckPureScaleFactor, with the position period folded into the ratio.
		/// </summary>
		internal static string CheckResultingScaleFactor(ParamAccessor parAcc, string strError, out long lNum, out long lDenom)
		{
			return CheckScaleFactor(parAcc, StaticSoftMotionEditor.GetPositionPeriod(parAcc), strError, out lNum, out lDenom);
		}

		static string CheckScaleFactor(ParamAccessor parAcc, double dPeriod, string strError, out long lNum, out long lDenom)
		{
			lNum = 0;
			lDenom = 0;
			try
			{
				DeviceParameter.CreateRatioTechUnitsDrive(
					parAcc.GetLongDef(DeviceParameter.SCALINGINCS, 1L),
					parAcc.GetLongDef(DeviceParameter.SCALINGMOTORTURNS1, 1L),
					parAcc.GetLongDef(DeviceParameter.SCALINGMOTORTURNS2, 1L),
					parAcc.GetLongDef(DeviceParameter.SCALINGGEAROUTPUT1, 1L),
					parAcc.GetLongDef(DeviceParameter.SCALINGGEAROUTPUT2, 1L),
					parAcc.GetLongDef(DeviceParameter.SCALINGUNITS, 1L),
					parAcc.GetBoolDef(DeviceParameter.INVERTDIRECTION, false),
					dPeriod,
					parAcc.GetBoolDef(DeviceParameter.MODULODONEBYDRIVE, false),
					out lNum, out lDenom);
			}
			catch (OverflowException)
			{
				return strError;
			}
			return RatioValid(lNum, lDenom) ? "" : strError;
		}

		/// <summary>
		/// Marks the control when the position period does not fit the ratio: it has more decimal
		/// places than the ratio can take, the ratio with the period folded in is no valid ratio,
		/// or (where the drive does the modulo) the period is no whole number of increments. An
		/// error the control shows already stays.
		/// </summary>
		internal static void CheckPositionPeriod(ParamAccessor parAcc, long lNum, long lDenom, ErrorProvider ep, Control c)
		{
			if (!string.IsNullOrEmpty(ep.GetError(c)) || !RatioValid(lNum, lDenom))
				return;
			double dPeriod = StaticSoftMotionEditor.GetPositionPeriod(parAcc);
			if (dPeriod <= 0)
				return;
			string stPeriod = dPeriod.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
			int iPlaces = stPeriod.IndexOf('.') < 0 ? 0 : stPeriod.Length - stPeriod.IndexOf('.') - 1;
			bool bModuloByDrive = parAcc.GetBoolDef(DeviceParameter.MODULODONEBYDRIVE, false);
			long lResNum, lResDenom;
			DeviceParameter.CreateRatioTechUnitsDrive(lDenom, 1L, 1L, 1L, 1L, lNum, false, dPeriod, bModuloByDrive, out lResNum, out lResDenom);
			double dIncrements = dPeriod * lDenom / lNum;
			if (stPeriod.Contains("E") || iPlaces >= 10)
				ep.SetError(c, Strings.PosPeriodTooManyDigits);
			else if (!RatioValid(lResNum, lResDenom))
				ep.SetError(c, Strings.InvalidPeriodRatio);
			else if (bModuloByDrive && Math.Abs(dIncrements - Math.Round(dIncrements)) > 1E-9 * Math.Max(1.0, Math.Abs(dIncrements)))
				ep.SetError(c, Strings.PeriodNotIntegralModuleByDrive);
			else if (Math.Abs(dPeriod * lResDenom - Math.Round(dPeriod * lResDenom)) > 1E-6)
				ep.SetError(c, Strings.PeriodTimesdwRatioTechUnitsDenomNotIntegral);
		}

		/// <summary>
		/// As the other CheckPositionPeriod, with the ratio of the connector's scaling parameters.
		/// </summary>
		internal static void CheckPositionPeriod(IConnector con, ErrorProvider ep, Control c)
		{
			if (con == null)
				return;
			ParamAccessor parAcc = new ParamAccessor(con.HostParameterSet);
			long lNum, lDenom;
			if (CheckPureScaleFactor(parAcc, Strings.InvalidRatio, out lNum, out lDenom) == "")
				CheckPositionPeriod(parAcc, lNum, lDenom, ep, c);
		}

		/// <summary>
		/// Shows an error on the control unless the parameter holds a number above 0.
		/// </summary>
		internal static void CheckPositive(ParamAccessor parAcc, long lParameterId, ErrorProvider ep, Control c)
		{
			long lValue = parAcc.GetLongDef(lParameterId, 0L);
			ep.SetError(c, lValue > 0 ? "" : Strings.ValueMustBePositive);
		}

		GetConnectorT m_getConnector;
		bool m_bUpdatingData;

		TextBox tbInc = new TextBox();
		TextBox tbMotorTurns1 = new TextBox();
		TextBox tbMotorTurns2 = new TextBox();
		TextBox tbGearOutput1 = new TextBox();
		TextBox tbGearOutput2 = new TextBox();
		TextBox tbUnits = new TextBox();
		CheckBox cbInvertDir = new CheckBox();
		ErrorProvider epInvalidValues = new ErrorProvider();
		ErrorProvider epPositive = new ErrorProvider();

		public ScalingSettings_Full()
		{
			Size = new Size(460, 130);
			int y = 4;
			foreach (var row in new[] {
				Tuple.Create("Increments", tbInc),
				Tuple.Create("<=> motor turns", tbMotorTurns1),
				Tuple.Create("Motor turns", tbMotorTurns2),
				Tuple.Create("<=> gear output turns", tbGearOutput1),
				Tuple.Create("Gear output turn(s)", tbGearOutput2),
				Tuple.Create("<=> units in the application", tbUnits) })
			{
				Controls.Add(new Label { Text = row.Item1, Location = new Point(4, y + 3), AutoSize = true });
				row.Item2.Location = new Point(300, y);
				row.Item2.Width = 120;
				row.Item2.TextChanged += _ehDataChanged;
				Controls.Add(row.Item2);
				y += 24;
			}
			cbInvertDir.Text = "Invert direction";
			cbInvertDir.Location = new Point(4, y);
			cbInvertDir.AutoSize = true;
			cbInvertDir.CheckedChanged += _ehDataChanged;
			Controls.Add(cbInvertDir);
			Height = y + 28;
			epInvalidValues.ContainerControl = this;
			epPositive.ContainerControl = this;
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
			return parAcc.Contains(DeviceParameter.SCALINGINCS)
				&& parAcc.Contains(DeviceParameter.SCALINGMOTORTURNS1)
				&& parAcc.Contains(DeviceParameter.SCALINGMOTORTURNS2)
				&& parAcc.Contains(DeviceParameter.SCALINGGEAROUTPUT1)
				&& parAcc.Contains(DeviceParameter.SCALINGGEAROUTPUT2)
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
			tbInc.Text = parAcc.GetTextDef(DeviceParameter.SCALINGINCS, "1");
			tbMotorTurns1.Text = parAcc.GetTextDef(DeviceParameter.SCALINGMOTORTURNS1, "1");
			tbMotorTurns2.Text = parAcc.GetTextDef(DeviceParameter.SCALINGMOTORTURNS2, "1");
			tbGearOutput1.Text = parAcc.GetTextDef(DeviceParameter.SCALINGGEAROUTPUT1, "1");
			tbGearOutput2.Text = parAcc.GetTextDef(DeviceParameter.SCALINGGEAROUTPUT2, "1");
			tbUnits.Text = parAcc.GetTextDef(DeviceParameter.SCALINGUNITS, "1");
			cbInvertDir.Checked = parAcc.GetBoolDef(DeviceParameter.INVERTDIRECTION, false);
			bool bReadOnly = !parAcc.IsWritable(DeviceParameter.RATIOTECHUNITSNUM) || !parAcc.IsWritable(DeviceParameter.RATIOTECHUNITSDENOM);
			foreach (Control c in Controls)
				if (!(c is Label))
					c.Enabled = !bReadOnly;
			m_bUpdatingData = false;
			CheckIfInputsCorrect();
		}

		/// <summary>
		/// Writes the scaling parameters of the fields and the ratio they give.
		/// </summary>
		void _ehDataChanged(object sender, EventArgs e)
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
					parAcc.SetText(DeviceParameter.SCALINGINCS, tbInc.Text);
					parAcc.SetText(DeviceParameter.SCALINGMOTORTURNS1, tbMotorTurns1.Text);
					parAcc.SetText(DeviceParameter.SCALINGMOTORTURNS2, tbMotorTurns2.Text);
					parAcc.SetText(DeviceParameter.SCALINGGEAROUTPUT1, tbGearOutput1.Text);
					parAcc.SetText(DeviceParameter.SCALINGGEAROUTPUT2, tbGearOutput2.Text);
					parAcc.SetText(DeviceParameter.SCALINGUNITS, tbUnits.Text);
					parAcc.SetBool(DeviceParameter.INVERTDIRECTION, cbInvertDir.Checked);
					long lNum, lDenom;
					DeviceParameter.CreateRatioTechUnitsDrive(
						ParamAccessor.ToLong(tbInc.Text), ParamAccessor.ToLong(tbMotorTurns1.Text), ParamAccessor.ToLong(tbMotorTurns2.Text),
						ParamAccessor.ToLong(tbGearOutput1.Text), ParamAccessor.ToLong(tbGearOutput2.Text), ParamAccessor.ToLong(tbUnits.Text),
						cbInvertDir.Checked, StaticSoftMotionEditor.GetPositionPeriod(parAcc),
						parAcc.GetBoolDef(DeviceParameter.MODULODONEBYDRIVE, false), out lNum, out lDenom);
					parAcc.SetLong(DeviceParameter.RATIOTECHUNITSNUM, lNum);
					parAcc.SetLong(DeviceParameter.RATIOTECHUNITSDENOM, lDenom);
				}
				catch { }
			}
			m_bUpdatingData = false;
			CheckIfInputsCorrect();
		}

		void CheckIfInputsCorrect()
		{
			IConnector con = m_getConnector(false);
			if (con == null)
				return;
			ParamAccessor parAcc = new ParamAccessor(con.HostParameterSet);
			long lNum, lDenom;
			epInvalidValues.SetError(tbInc, CheckPureScaleFactor(parAcc, Strings.InvalidRatio, out lNum, out lDenom));
			CheckPositionPeriod(parAcc, lNum, lDenom, epInvalidValues, tbInc);
			CheckPositive(parAcc, DeviceParameter.SCALINGMOTORTURNS1, epPositive, tbMotorTurns1);
			CheckPositive(parAcc, DeviceParameter.SCALINGMOTORTURNS2, epPositive, tbMotorTurns2);
			CheckPositive(parAcc, DeviceParameter.SCALINGGEAROUTPUT1, epPositive, tbGearOutput1);
			CheckPositive(parAcc, DeviceParameter.SCALINGGEAROUTPUT2, epPositive, tbGearOutput2);
			CheckPositive(parAcc, DeviceParameter.SCALINGUNITS, epPositive, tbUnits);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				epInvalidValues.Dispose();
				epPositive.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
