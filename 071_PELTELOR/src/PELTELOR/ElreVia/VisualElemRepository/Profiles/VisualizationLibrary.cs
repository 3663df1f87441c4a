using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>A library of a profile: "Title, Version (Company)" and how a project uses it.</summary>
	public class VisualizationLibrary
	{
		public VisualizationLibrary(string stTitle, Version version, string stCompany, UsageType usageType)
		{
			Title = stTitle;
			Version = version;
			Company = stCompany;
			UsageType = usageType;
		}

		public string Title { get; }

		public Version Version { get; }

		public string Company { get; }

		public UsageType UsageType { get; }

		public string DisplayName => $"{Title}, {Version} ({Company})";
	}
}
