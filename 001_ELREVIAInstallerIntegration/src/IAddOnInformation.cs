/*
 * Read-only add-on description: two identifiers, version, name and an action string.
 */
namespace ELREVIA.InstallerIntegration
{
	[_3S.ElreVia.Core.Components.ReleasedInterface]
	public interface IAddOnInformation
	{
		System.Guid Id { get; }
		string Id2 { get; }
		System.Version Version { get; }
		string Name { get; }
		string Action { get; }
	}
}
