using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>
	/// An extension as a repository source holds it: the file "&lt;name&gt;.extension", in the form of a
	/// profile's file; its "InterfaceVersion" is the profile interface it was made for.
	/// </summary>
	public class VisualizationExtension : VisualizationProfile, IVisualizationExtension
	{
		internal const string ExtensionExtension = ".extension";

		internal VisualizationExtension(string stFile, IRepositorySource source)
			: base(stFile, source)
		{
		}

		public bool Active { get; set; }

		public string DisplayName => Name;
	}
}
