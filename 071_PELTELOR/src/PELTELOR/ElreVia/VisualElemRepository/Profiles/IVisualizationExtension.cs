namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>An extension of a profile: further element libraries, made for a profile interface version.</summary>
	public interface IVisualizationExtension : IVisualizationProfile
	{
		/// <summary>Whether the extension is active for the profile shown.</summary>
		bool Active { get; set; }

		/// <summary>The name the extension is shown and installed under.</summary>
		string DisplayName { get; }
	}
}
