/*
 * Read-only installation details, all given as strings, including the version.
 */
namespace ELREVIA.InstallerIntegration
{
	[_3S.ElreVia.Core.Components.ReleasedInterface]
	public interface IInstallation
	{
		string Name { get; }
		string Version { get; }
		string Location { get; }
		string Profile { get; }
	}
}
