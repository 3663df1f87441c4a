/*
 * UI prompts: the project prompt returns a nullable bool, so three outcomes; messages take missing
 * GUID-version pairs.
 */
namespace ELREVIA.InstallerIntegration
{
	[_3S.ElreVia.Core.Components.ReleasedInterface]
	public interface IInstallerUIService
	{
		System.Nullable<bool> PromptOpenProject (int projectHandle, string projectPath, string profile);

		string GetPromptMessage (System.Collections.Generic.IEnumerable<GuidAndVersion> missingTypeGuids, int projectHandle, string profile);
	}
}
