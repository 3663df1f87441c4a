namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>A profile that tells which extensions fit its interface version.</summary>
	public interface IVisualizationProfile3 : IVisualizationProfile
	{
		bool IsInterfaceVersionCompatible(IVisualizationExtension extension);

		/// <summary>What the profile holds, with its language model version.</summary>
		ProfileInformation ProfileInfo2 { get; }
	}
}
