namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>A visualization profile: the set of element libraries (and their versions) a visualization is made with.</summary>
	public interface IVisualizationProfile
	{
		string Name { get; }
	}
}
