using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>What a profile holds: its libraries.</summary>
	public class ProfileInformation
	{
		public VisualizationLibraries Libraries { get; } = new VisualizationLibraries();
	}

	/// <summary>The libraries of a profile, in the order the profile names them.</summary>
	public class VisualizationLibraries
	{
		internal List<VisualizationLibrary> _Libraries { get; } = new List<VisualizationLibrary>();
	}
}
