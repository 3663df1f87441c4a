/*
 * Returns plain type GUIDs, without versions, required by a project handle.
 */
namespace ELREVIA.InstallerIntegration
{
	[_3S.ElreVia.Core.Components.ReleasedInterface]
	public interface IRequiredTypeGuidProvider
	{
		System.Collections.Generic.IEnumerable<System.Guid> GetRequiredTypeGuids (int projectHandle);
	}
}
