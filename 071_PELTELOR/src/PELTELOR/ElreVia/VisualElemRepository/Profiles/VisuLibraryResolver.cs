using System;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>
	/// Resolves the placeholders of visualization libraries ("#Name#{resolver}" in a library's
	/// dependencies): a placeholder stands for the newest installed library of its name.
	/// </summary>
	[TypeGuid("{5E0B7C3A-2F41-4D8E-9A6B-1C3D5E7F9A20}")]
	internal class VisuLibraryResolver : ILibraryPlaceholderResolution
	{
		public static readonly Guid Guid = new Guid("{5E0B7C3A-2F41-4D8E-9A6B-1C3D5E7F9A20}");

		private static bool s_bCheckOnly;

		/// <summary>While libraries are read for the repository, a placeholder that resolves to nothing is no warning.</summary>
		internal static void ActivateCheckOnlyResolution() => s_bCheckOnly = true;

		internal static void DeactivateCheckOnlyResolution() => s_bCheckOnly = false;

		/// <summary>The display name of the newest installed library titled as the placeholder; null when none is.</summary>
		public string ResolvePlaceholder(ITargetSettings targetSettings, string stPlaceholder, string stRequiredLibrary, out string stWarning)
		{
			stWarning = null;
			IManagedLibrary newest = APEnvironment.ManagedLibraryMgr.GetAllLibraries(true)
				.Where(l => string.Equals(l.Title, stPlaceholder, StringComparison.OrdinalIgnoreCase))
				.OrderByDescending(l => l.Version).FirstOrDefault();
			if (newest == null && !s_bCheckOnly)
				stWarning = string.Format(Strings.LibraryNotInstalled_Pattern, stPlaceholder);
			return newest?.DisplayName;
		}
	}
}
