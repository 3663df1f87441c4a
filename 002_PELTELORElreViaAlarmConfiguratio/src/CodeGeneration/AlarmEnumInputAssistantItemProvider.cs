/*
 * Supplies input-assistant icons and help text for generated alarm enums named
 * "Alm_<group>_Alarm_IDs" and their "ID_<alarm>" members. Both documentation methods take the
 * group name out of the enum name through GetAlarmGroupName; names that do not match the pattern
 * get no text. The HTML documentation methods always return null, so only the plain-text
 * documentation is offered.
 */
using System;
using System.Drawing;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Provides input assistant enum type
    /// </summary>
    [TypeGuid("{43FE0B64-671E-4699-A719-A163A9383E89}")]
	internal sealed class AlarmEnumInputAssistantItemProvider : IGeneratedCodeInputAssistantItemProvider2
	{
		public Icon SmallIcon
		{
			get
			{
				// The enum itself uses the alarm-group icon, while its members use the
				// single-alarm icon.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmGroupSmall.ico");
			}
		}

		public string GetHtmlDocumentation(string stItem)
		{
			return null;
		}

		public string Provider
		{
			get
			{
				return Strings.AlarmConfigurationProvider;
			}
		}

		#region IGeneratedCodeInputAssistantItemProvider2 Members

		public Icon GetEmbeddedItemIcon(string stItem, string stParentItem)
		{
			return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmSmall.ico");
		}

		public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
		{
			return null;
		}

		/// <summary>
		/// Returns the text between the "Alm_" prefix and the "_Alarm_IDs" suffix, or null if
		/// either is missing. For example, "Alm_Pumps_Alarm_IDs" gives "Pumps"; "Alm__Alarm_IDs"
		/// gives an empty string, which the callers treat the same as no match.
		/// </summary>
		private string GetAlarmGroupName(string stEnumName)
		{
			string stResult = null;
			const string prefix = "Alm_";
			const string suffix = "_Alarm_IDs";
			if (stEnumName.StartsWith(prefix) && stEnumName.EndsWith(suffix))
				stResult = stEnumName.Substring(prefix.Length, stEnumName.Length - prefix.Length - suffix.Length);
			return stResult;
		}

		public string GetDocumentation(string stItem)
		{
			string sHtmlDocu_Text = null;

			string stAlarmGroupName = GetAlarmGroupName(stItem);
			if (!string.IsNullOrEmpty(stAlarmGroupName))
			{
				// Three resource strings and the RaiseEvent call path are joined into one format
				// string, so each {0} placeholder in any of them is filled with the group name.
				sHtmlDocu_Text = string.Format(
					Strings.AlarmEnumInputAssistantItemProviderHtmlDocu_Text + ": AlarmManager.g_AlarmHandler.RaiseEvent."
					+ Environment.NewLine + Strings.CommonAlarmEnumInputAssistantItemProviderHtmlDocu_Text
					+ Environment.NewLine + Environment.NewLine + Strings.AlarmEnumAdditionalUsages_Text, 
					stAlarmGroupName);
			}
			return sHtmlDocu_Text;
		}

		public string GetEmbeddedItemDocumentation(string stItem, string stParentItem)
		{
			string sHtmlDocu_Text = null;

			string stAlarmGroupName = GetAlarmGroupName(stParentItem);
			// Members are documented only when they start with "ID_" and the parent is a valid
			// alarm enum; "ID_HighTemp" under "Alm_Pumps_Alarm_IDs" passes "HighTemp" and "Pumps"
			// to the format string.
			if (stItem.StartsWith("ID_") && !string.IsNullOrEmpty(stAlarmGroupName))
			{
				string stAlmIdentifier = stItem.Substring(3);
				sHtmlDocu_Text = string.Format(Strings.AlarmEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text, stAlmIdentifier, stAlarmGroupName);
			}
			return sHtmlDocu_Text;
		}
		#endregion
	}
}
