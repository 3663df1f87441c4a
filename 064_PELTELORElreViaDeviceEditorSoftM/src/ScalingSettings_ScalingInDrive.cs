/*
 * Edits scaling done inside the drive as a single number of decimal places, mapped to a ratio of 1
 * over a power of ten. ReadParams derives the places from the stored parameters and falls back to
 * 4 when they do not form such a ratio. _ehDataChanged turns an edited count into that ratio and
 * resets every other scaling factor to 1 or false. CheckIfInputsCorrect reports all problems on
 * the one places box and stops at the first, while m_bUpdatingData keeps the text set by
 * ReadParams from being written back.
 */
using System;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	public partial class ScalingSettings_ScalingInDrive : UserControl
	{
		public ScalingSettings_ScalingInDrive()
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
			IConnector con = m_getConnector != null ? m_getConnector(false) : null;
			if (m_bUpdatingData || con == null)
				return;
			m_bUpdatingData = true;
			ParamAccessor parAcc = new ParamAccessor(con.HostParameterSet);
			try
			{
				long lIncs = parAcc.GetLongDef(DeviceParameter.SCALINGINCS, 1L);
				long lMotorTurns1 = parAcc.GetLongDef(DeviceParameter.SCALINGMOTORTURNS1, 1L);
				long lMotorTurns2 = parAcc.GetLongDef(DeviceParameter.SCALINGMOTORTURNS2, 1L);
				long lGearOutput1 = parAcc.GetLongDef(DeviceParameter.SCALINGGEAROUTPUT1, 1L);
				long lGearOutput2 = parAcc.GetLongDef(DeviceParameter.SCALINGGEAROUTPUT2, 1L);
				long lUnits = parAcc.GetLongDef(DeviceParameter.SCALINGUNITS, 1L);
				bool bInvert = parAcc.GetBoolDef(DeviceParameter.INVERTDIRECTION, false);
				double dPositionPeriod = StaticSoftMotionEditor.GetPositionPeriod(parAcc);
				long lResTurns1, lResTurns2;
				// The ratio expected from all six factors is computed so the stored ratio can be
				// checked against it.
				DeviceParameter.CreateRatioTechUnitsDrive(
					lIncs, lMotorTurns1, lMotorTurns2, lGearOutput1, lGearOutput2, lUnits, bInvert, dPositionPeriod,
					parAcc.GetBoolDef(DeviceParameter.MODULODONEBYDRIVE, false), 
					out lResTurns1, out lResTurns2);

				long lRatioTechUnitsNum = parAcc.GetLongDef(DeviceParameter.RATIOTECHUNITSNUM, 1L);
				long lRatioTechUnitsDenom = parAcc.GetLongDef(DeviceParameter.RATIOTECHUNITSDENOM, 1L);

				// Places are shown only when the stored ratio equals the computed one and is
				// 1/10^n: 1/1000 shows 3, while 2/1000 or 1/1200 fall back to 4.
				if ((lRatioTechUnitsNum != lResTurns1) || (lRatioTechUnitsDenom != lResTurns2)
					|| (lResTurns1 != 1) || !IsPowerOfTen(lResTurns2))
				{
					// Default: 10^4
					m_tbPlaces.Text = "4";
				}
				else
				{
					m_tbPlaces.Text = ParamAccessor.FromLong(Log10(lResTurns2));
				}
			}
			catch
			{
				// Default: 10^4
				m_tbPlaces.Text = "4";
			}

			m_bUpdatingData = false;
			CheckIfInputsCorrect();
		}

		/// <summary>
		/// Floor of the base-10 logarithm: 999 gives 2 and 1000 gives 3; zero and negatives give
		/// -1.
		/// </summary>
		static long Log10(long l)
		{
			if (l <= 0)
				return -1;
			return (long)(Math.Floor(Math.Log10(l)));
		}

		/// <summary>
		/// Returns -1 outside 0..18, since 10^18 is the largest power of ten that fits in a long.
		/// </summary>
		static long Pow10(long l)
		{
			if (l < 0 || l > 18)
				return -1;
			return (long)(Math.Pow(10.0, l));
		}

		static bool IsPowerOfTen(long l)
		{
			// Round trip through Log10 and Pow10: 1000 gives 3 then 1000, so true; 1200 gives 3
			// then 1000, so false.
			return l >= 1 && Pow10(Log10(l)) == l;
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
					long lNumberOfPlaces = ParamAccessor.ToLong(m_tbPlaces.Text);
					// Only 0 to 9 places are written; 3 stores Incs 1000, every other factor 1, no
					// inversion and ratio 1/1000. Other counts write nothing and are flagged by
					// CheckIfInputsCorrect.
					if (lNumberOfPlaces >= 0 && lNumberOfPlaces < 10)
					{
						long lDenom = Pow10(lNumberOfPlaces);
						SetLongIfPresent(parAcc, DeviceParameter.SCALINGINCS, lDenom);
						SetLongIfPresent(parAcc, DeviceParameter.SCALINGMOTORTURNS1, 1L);
						SetLongIfPresent(parAcc, DeviceParameter.SCALINGMOTORTURNS2, 1L);
						SetLongIfPresent(parAcc, DeviceParameter.SCALINGGEAROUTPUT1, 1L);
						SetLongIfPresent(parAcc, DeviceParameter.SCALINGGEAROUTPUT2, 1L);
						SetLongIfPresent(parAcc, DeviceParameter.SCALINGUNITS, 1L);
						SetBoolIfPresent(parAcc, DeviceParameter.INVERTDIRECTION, false);
						SetLongIfPresent(parAcc, DeviceParameter.RATIOTECHUNITSNUM, 1L);
						SetLongIfPresent(parAcc, DeviceParameter.RATIOTECHUNITSDENOM, lDenom);
					}
				}
				catch { }
			}
			m_bUpdatingData = false;
			CheckIfInputsCorrect();
		}

		/// <summary>
		/// Parameters absent from the host set are skipped, so a partial set still receives the
		/// values it has.
		/// </summary>
		static void SetLongIfPresent(ParamAccessor parAcc, long lParameterId, long lValue)
		{
			if (parAcc.Contains(lParameterId))
				parAcc.SetLong(lParameterId, lValue);
		}

		static void SetBoolIfPresent(ParamAccessor parAcc, long lParameterId, bool bValue)
		{
			if (parAcc.Contains(lParameterId))
				parAcc.SetBool(lParameterId, bValue);
		}

		private void CheckIfInputsCorrect()
		{
			IConnector con = m_getConnector(false);
			if (con == null)
				return;
			ParamAccessor parAcc = new ParamAccessor(con.HostParameterSet);

			// Check that residual (generated) Parameters won't overflow.
			// But give precedence to checks on places.
			long lPureScaleNum;
			long lPureScaleDenom;
			try
			{
				// The place checks come first and gate the later ones: a count outside 0..9, or
				// text ToLong cannot convert, sets an error and returns.
				long lNumberOfPlaces = ParamAccessor.ToLong(m_tbPlaces.Text);
				if (lNumberOfPlaces >= 0 && lNumberOfPlaces < 10)
					m_epPlaces.SetError(m_tbPlaces, "");
				else
					m_epPlaces.SetError(m_tbPlaces, Strings.InvalidNumberOfPlaces);
			}
			catch
			{
				m_epPlaces.SetError(m_tbPlaces, Strings.NoCorrectINT);
			}
			if (m_epPlaces.GetError(m_tbPlaces) != "")
				return;

			// Each later check replaces the single error on m_tbPlaces and ends the chain when
			// that error is non-empty.
			string strError = ScalingSettings_Full.CheckPureScaleFactor
				(parAcc, Strings.InvalidNumberOfPlaces, out lPureScaleNum, out lPureScaleDenom);
			m_epPlaces.SetError(m_tbPlaces, strError);
			if (m_epPlaces.GetError(m_tbPlaces) != "")
				return;

			ScalingSettings_Full.CheckPositionPeriod(parAcc, lPureScaleNum, lPureScaleDenom, m_epPlaces, m_tbPlaces);
			if (m_epPlaces.GetError(m_tbPlaces) != "")
				return;

			CheckPositiveIfPresent(parAcc, DeviceParameter.SCALINGINCS);
			CheckPositiveIfPresent(parAcc, DeviceParameter.SCALINGMOTORTURNS1);
			CheckPositiveIfPresent(parAcc, DeviceParameter.SCALINGMOTORTURNS2);
			CheckPositiveIfPresent(parAcc, DeviceParameter.SCALINGGEAROUTPUT1);
			CheckPositiveIfPresent(parAcc, DeviceParameter.SCALINGGEAROUTPUT2);
			CheckPositiveIfPresent(parAcc, DeviceParameter.SCALINGUNITS);
		}

		void CheckPositiveIfPresent(ParamAccessor parAcc, long lParameterId)
		{
			// Skipped once an error is shown, so only the first failing factor is reported.
			if (m_epPlaces.GetError(m_tbPlaces) == "" && parAcc.Contains(lParameterId))
				ScalingSettings_Full.CheckPositive(parAcc, lParameterId, m_epPlaces, m_tbPlaces);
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
