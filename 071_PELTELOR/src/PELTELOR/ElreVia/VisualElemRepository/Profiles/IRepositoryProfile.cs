namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>A profile (or extension) as a source has it installed.</summary>
	public interface IRepositoryProfile
	{
		IVisualizationProfile VisualizationProfile { get; }

		IRepositoryContent2 Content { get; }
	}
}
