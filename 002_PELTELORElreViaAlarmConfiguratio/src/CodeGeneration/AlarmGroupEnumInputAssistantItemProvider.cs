/*
 * Supplies input-assistant icons and help text for the generated alarm-group enum and its
 * "ID_<group>" members. It has the same shape as the alarm-enum provider, but the top-level
 * documentation does not depend on the item name, and members are checked only for their prefix.
 * The HTML documentation methods always return null.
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
    [TypeGuid("{BE10C9AB-C8D2-477E-840E-881BB4FC7A45}")]
	internal sealed class AlarmGroupEnumInputAssistantItemProvider : IGeneratedCodeInputAssistantItemProvider2
	{
		public Icon SmallIcon
		{
			get
			{
				// The enum uses the alarm-configuration icon, and each member uses the alarm-group
				// icon.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmConfigurationSmall.ico");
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
			return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmGroupSmall.ico");
		}

		public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
		{
			return null;
		}

		public string GetDocumentation(string stItem)
		{
			// stItem is not read, so every group enum gets the same text, and unlike the
			// alarm-enum provider no format arguments are filled in.
			return Strings.AlarmGroupEnumInputAssistantItemProviderHtmlDocu_Text + ": AlarmManager.g_AlarmHandler.RaiseEvent."
					+ Environment.NewLine + Strings.CommonAlarmEnumInputAssistantItemProviderHtmlDocu_Text
					+ Environment.NewLine + Environment.NewLine + Strings.AlarmGroupEnumAdditionalUsages_Text;
		}

		public string GetEmbeddedItemDocumentation(string stItem, string stParentItem)
		{
			string sHtmlDocu_Text = null;

			// Only "ID_"-prefixed members get text; "ID_Pumps" passes "Pumps" as the single format
			// argument, and other names return null.
			if (stItem.StartsWith("ID_"))
			{
				string stAlmGroupIdentifier = stItem.Substring(3);
				sHtmlDocu_Text = string.Format(Strings.AlarmGroupEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text, stAlmGroupIdentifier);
			}
			return sHtmlDocu_Text;
		}
		#endregion
	}
}
