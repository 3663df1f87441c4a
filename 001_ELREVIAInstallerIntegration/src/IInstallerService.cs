/*
 * Installer operations keyed by sets of GUID-and-version pairs: query matching installations or
 * needed add-ons, create an installation or install add-ons for a project path, and start the
 * installer with an argument string.
 */
namespace ELREVIA.InstallerIntegration
{
	[_3S.ElreVia.Core.Components.ReleasedInterface]
	public interface IInstallerService
	{
		System.Collections.Generic.IEnumerable<IInstallation> GetMatchingInstallations (System.Collections.Generic.IEnumerable<GuidAndVersion> typeGuids);

		void CreateNewInstallation (System.Collections.Generic.IEnumerable<GuidAndVersion> typeGuids, string projectPath);

		System.Collections.Generic.IEnumerable<IAddOnInformation> GetNecessaryAddOns (System.Collections.Generic.IEnumerable<GuidAndVersion> typeGuids);

		void InstallAddOns (System.Collections.Generic.IEnumerable<IAddOnInformation> addOns, string projectPath);

		int Start (string args);

		bool IsInstallerAvailable { get; }
	}
}
