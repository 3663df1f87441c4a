using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;
using static _3S.ElreVia.Core.SystemInstances;
using System;

namespace FenveZa.Elrevia.Customisation.Update
{
	[TypeGuid("{E475AFDC-CBE0-47E8-BEA8-CE61A8FCFCF1}")]
	class SmartCodingUpdate :IVersionUpgradeActivity
	{
		private static readonly String SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";
		private static readonly String SHOW_SYMBOLS = "EnableShowSystemSymbols";
		private static readonly String SHOW_INSTANCES = "ShowAllInstanceVars";

		public Version ActivationVersion => new Version("1.9.2.0");

		public Boolean IsUserScoped => true;

		private static void SetOrToggleSetting(IOptionKey key, String name)
		{
			// Writing the opposite value and then the original stores an explicit value while
			// keeping the user's setting.
			if (key.HasValue(name, typeof(Boolean)))
			{
				var value = (Boolean)key[name];
				key[name] = !value;
				key[name] = value;
			}
			else
			{
				// A setting with no stored value is turned on.
				key[name] = true;
			}
		}

		public void PerformActivity()
		{
			// CreateSubKey, so the settings are written even when the key does not exist yet.
			var key = OptionStorage.GetRootKey(OptionRoot.UserPerDevice).CreateSubKey(SUB_KEY);

			// logically, this should have required enable+disable, as this component has been in circulation for
			// some time, but we have omitted this due to poor data in the field.
			SetOrToggleSetting(key, SHOW_SYMBOLS);
			SetOrToggleSetting(key, SHOW_INSTANCES);
		}
	}
}
