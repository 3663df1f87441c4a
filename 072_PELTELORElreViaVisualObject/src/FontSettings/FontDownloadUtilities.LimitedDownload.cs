using System;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
	internal static partial class FontDownloadUtilities
	{
		/// <summary>
		/// The range of characters a limited font download sends ("32-255", several parts separated by commas, a part
		/// one character code or two joined by '-', each 0..65535, the first not above the second): where it is none,
		/// a warning at the visual manager.
		/// </summary>
		internal static void CheckLimitedDownloadValueAndAddWarning(string fontDownloadRange, int projectHandle, Guid objectGuid)
		{
			if (IsValidRange(fontDownloadRange))
				return;
			APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory,
				new VisualMessage(objectGuid, projectHandle, string.Format(Strings.FontDownload_LimitedRange_Warning, fontDownloadRange), Severity.Warning));
		}

		private static bool IsValidRange(string fontDownloadRange)
		{
			if (string.IsNullOrWhiteSpace(fontDownloadRange))
				return false;
			foreach (string stPart in fontDownloadRange.Split(','))
			{
				string[] bounds = stPart.Split('-');
				if (bounds.Length > 2 || !ushort.TryParse(bounds[0].Trim(), out ushort first))
					return false;
				ushort last = first;
				if (bounds.Length == 2 && !ushort.TryParse(bounds[1].Trim(), out last))
					return false;
				if (first > last)
					return false;
			}
			return true;
		}
	}
}
