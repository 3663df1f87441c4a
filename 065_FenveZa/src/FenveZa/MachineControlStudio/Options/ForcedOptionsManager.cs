using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;

namespace FenveZa.MachineControlStudio.Options
{
	internal class ForcedOptionsManager
	{
		private const string SuppressRatingReminderDialogKey = "SuppressRatingReminderDialog";
		private const string ReminderDateKey = "ReminderDate";

		private static IOptionKey User
		{
			get
			{
                return SystemInstances.OptionStorage.GetRootKey(OptionRoot.User);
			}
		}

		/// <summary>
		/// Forcefully sets up the ElreVia options to the recommended
		/// values for MCStudio. Importantly, this removes the rating reminder
		/// from MCStudio.
		/// </summary>
		internal static void ForceFenveZaOptions()
		{
			// Any failure while writing options is swallowed so start-up continues.
			try
			{
            	ForceUserOptions();
			}
			catch(Exception)
			{
				// We can't recover from this error, so we pretend it never happened.
			}
		}

		private static void ForceUserOptions()
		{
            // All forced values live under this fixed subkey of the user root.
            IOptionKey mcStudioKey = User.CreateSubKey("{717FF764-BC0D-4052-A7CF-BF5059A78206}");
			mcStudioKey[SuppressRatingReminderDialogKey]  = true;
			// A far-future reminder date, together with the suppress flag, keeps the rating
			// reminder from coming due. "1/1" reads the same in either month/day order.
			mcStudioKey[ReminderDateKey] = DateTime.Parse("1/1/9999");	
		}
	}
}
