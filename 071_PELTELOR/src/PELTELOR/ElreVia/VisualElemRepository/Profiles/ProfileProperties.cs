namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>What the repository dialog shows a profile's pages for: the repository source chosen.</summary>
	public class ProfileProperties
	{
		public IRepositorySource Source { get; set; }
	}
}
