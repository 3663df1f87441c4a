using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;
using static _3S.ElreVia.Core.SystemInstances;
using FenveZa.MachineControlStudio.Common;

namespace FenveZa.Elrevia.Customisation.Update
{
	[TypeGuid("{1043757E-B1A9-40F3-BC83-A4FBC9D39537}")]
	class DeviceVendorUpdate : IVersionUpgradeActivity
	{
		private static readonly String SUB_KEY = "{A7749CBB-5959-468e-90E4-DA809585CDE3}";
		private static readonly String SELECTED_VENDOR = "SelectedVendor";

		public Version ActivationVersion => new Version(1, 9, 1, 0);

		public Boolean IsUserScoped => true;

		public void PerformActivity()
		{
			// A null subkey means there is nothing to migrate, and nothing is created.
			var subKey = OptionStorage.GetRootKey(OptionRoot.UserPerDevice).OpenSubKey(SUB_KEY);
			if (subKey != null && subKey.HasValue(SELECTED_VENDOR, typeof(String)))
			{
				var value = subKey[SELECTED_VENDOR];
				if (value != null)
				{
					var vendor = value.ToString();
					// The comparison is exact and case-sensitive. Any other value, including the
					// current name, is left untouched, so running the step again changes nothing.
					if (vendor == "FenveZa" || vendor == "Velledex Industrial Automation")
					{
						subKey[SELECTED_VENDOR] = "Braranex FenveZa";
					}
				}
			}
		}

	}
}
