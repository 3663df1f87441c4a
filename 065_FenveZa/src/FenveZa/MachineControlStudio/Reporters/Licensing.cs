/*
 * Checks plug-in licenses against a CodeMeter dongle and reports missing ones, where the
 * reporter's answer decides whether licensing is retried. CheckLicense reads the plug-in's
 * protection data, which is a string array whose element 0 names the scheme, and hands CodeMeter
 * arrays to _CheckLicense. ReportMissingLicenses turns unlicensed plug-ins into
 * RequiredLicenseInfo entries and passes them to the overridable ReportMissingLicences. The base
 * class asks the user in a dialog. The subclasses either retry quietly a few times before exiting,
 * or skip unlicensed plug-ins without asking.
 */
using System;
using System.Collections.Generic;
using FenveZa.MachineControlStudio.Properties;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Licensing;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.CodeMeter;

namespace FenveZa.MachineControlStudio.Reporters
{
	internal class LicensingInitializationReporter : ILicensingInitializationReporter
	{
		#region Class LicensingInitializationReporter
		
		/// <summary>
		/// Its member name must also exist in MissingLicenseDialogUsage, because
		/// ReportMissingLicences converts between the two enums by name.
		/// </summary>
		private ReporterUsage _usage;
		public ReporterUsage Usage { get { return _usage; } set { _usage = value; } }

		#region ILicensingInitializationReporter Members

		/// <summary>
		/// The primary data is tried first and the alternative data second, and either one passing
		/// is enough. Data whose scheme is not "CodeMeter" is never checked, so a plug-in with only
		/// such data gets false.
		/// </summary>
		public bool CheckLicense(PlugInInformation plugInInfo)
		{
			if (plugInInfo == null)
				throw new ArgumentNullException("plugInInfo");

			if (plugInInfo.LicenseProtectionData == null)
				throw new ArgumentNullException("plugInInfo.LicenseProtectionData");

			if (plugInInfo.LicenseProtectionData.Length > 0 && plugInInfo.LicenseProtectionData[0] == "CodeMeter")
			{
				if (_CheckLicense(plugInInfo.LicenseProtectionData))
					return true;
			}

			// The alternative data may be null, unlike the primary data, which throws when null.
			if (plugInInfo.AlternativeLicenseProtectionData != null && 
				plugInInfo.AlternativeLicenseProtectionData.Length > 0 && 
				plugInInfo.AlternativeLicenseProtectionData[0] == "CodeMeter")
			{
				if (_CheckLicense(plugInInfo.AlternativeLicenseProtectionData))
					return true;
			}

			return false;
		}

		/// <summary>
		/// True asks the caller to retry licensing, and false continues without the missing
		/// licenses. Abort, or any result not listed, ends the process with exit code 1.
		/// </summary>
		protected virtual bool ReportMissingLicences(List<RequiredLicenseInfo> missingLicenses)
		{
			MissingLicenseDialog form = new MissingLicenseDialog();
			form.ShowInTaskbar = true;
			form.ShowIcon = true;
			// Enum.Parse throws ArgumentException if the Usage name has no match in
			// MissingLicenseDialogUsage.
			form.Initialize(missingLicenses, (MissingLicenseDialogUsage)Enum.Parse(typeof(MissingLicenseDialogUsage), Usage.ToString()));
			form.ShowDialog();

			switch (form.Result)
			{
				case MissingLicenseDialogResult.RetryInitializingLicensing:
					return true;

				case MissingLicenseDialogResult.ContinueWithMissingLicense:
					return false;

				case MissingLicenseDialogResult.AbortApplicationStart:
				default:
					Environment.Exit(1);
					return false;
			}
		}

		/// <summary>
		/// Entries with empty protection data are skipped. The list that is built may be empty and
		/// is still passed on.
		/// </summary>
		public bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos)
		{
			List<RequiredLicenseInfo> missingLicenses = new List<RequiredLicenseInfo>();
			if (plugInInfos != null)
			{
				foreach (PlugInInformation info in plugInInfos)
				{
					// Expected layout: [0] scheme, [1] product codes (the first is reported), [2] feature
					// map, [3] and [4] texts. The catch silently drops entries that are too short or have
					// non-numeric codes.
					if (info.LicenseProtectionData.Length > 0 && info.LicenseProtectionData[0] == "CodeMeter")
					{
						try
						{
							uint baseCode = uint.Parse(info.LicenseProtectionData[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0]);
							uint featureMap = uint.Parse(info.LicenseProtectionData[2]);
							string titleOrline = info.LicenseProtectionData[3];
							string description = info.LicenseProtectionData[4];
							missingLicenses.Add(new RequiredLicenseInfo(baseCode, featureMap, info.Title, info.Description, info.Company, titleOrline, description, false));
						}
						catch { }
					}
					else if (info.LicenseProtectionData.Length > 0)
					{
						// A scheme other than CodeMeter is reported with zero code and feature
						// map, and its scheme name is placed into the description text.
						missingLicenses.Add(new RequiredLicenseInfo(0, 0, info.Title, string.Format(Resources.UnknownLicenseSchemeX0, info.LicenseProtectionData[0], info.Description), info.Company, "", "", false));
					}
				}
			}

			return ReportMissingLicences(missingLicenses);
		}
		
		/// <summary>
		/// Takes the product codes from element 1 and keeps only the numeric ones. It reads the
		/// feature map from element 2 and looks for an "AllowNetwork" flag from element 5 onward.
		/// For example, ["CodeMeter","100,x,200","3","t","d","AllowNetwork"] searches codes [100,
		/// 200] with feature map 3 and network allowed.
		/// </summary>
		private bool _CheckLicense(string[] licenseProtectionData)
		{
			try
			{
				string[] productCodes = licenseProtectionData[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				uint featureMap = uint.Parse(licenseProtectionData[2]);
				bool allowNetwork = false;
				for (int i = 5; i < licenseProtectionData.Length; i++)
				{
					if (licenseProtectionData[i].Equals("AllowNetwork"))
						allowNetwork = true;
				}
				
				List<uint> productCodesList = new List<uint>();
				foreach (string productCode in productCodes)
				{
					uint code;
					if (uint.TryParse(productCode, out code))
						productCodesList.Add(code);
				}

				// The dongle is disposed at once, so the check only proves that a match exists.
				// Any exception from parsing or the lookup falls through to false.
				using (CodeMeterDongle dongle = CodeMeterDongle.FindByProductCode(productCodesList, featureMap, allowNetwork, false))
				{
					return true;
				}
			}
			catch { }
			
			return false;

		}
		#endregion
		
		#endregion
	}

	class NoUiLicensingInitializationReporter : LicensingInitializationReporter
	{
		#region Class NoUiLicensingInitializationReporter.

		/// <summary>
		/// This counter is static, so every instance shares it and the count survives between
		/// calls.
		/// </summary>
		private static int s_nCounter = 0;

		protected override bool ReportMissingLicences(List<RequiredLicenseInfo> missingLicenses)
		{
			foreach (RequiredLicenseInfo info in missingLicenses)
				Console.Error.WriteLine(info.ToString());

			// Calls one to five each wait 500 ms, return true to retry and raise the counter. The
			// sixth call resets the counter and exits with code 1.
			if (s_nCounter >= 5)
			{
				s_nCounter = 0;
				Environment.Exit(1);
			}
			else
			{
				// We assume this call happens synchronously, and when the user unplugs the dongle.
				// This might be reached with some frequency (e.g. when using variables communication)
				// and the unplug event will arrive late so to ensure it gets processed, we deal with retries
				// in here.
				System.Threading.Thread.Sleep(500);
				s_nCounter++;
			}
			return true;
		}

		#endregion
	}

	class SkipUnlicensedPluginsLicensingInitializationReporter : LicensingInitializationReporter
	{
		#region Class SkipUnlicensedPluginsLicensingInitializationReporter
		protected override bool ReportMissingLicences(List<RequiredLicenseInfo> missingLicenses)
		{
			// Returning false continues without the missing licenses, with no prompt and no retry.
			return false; // Don't re-check.
		}
		#endregion
	}
}
