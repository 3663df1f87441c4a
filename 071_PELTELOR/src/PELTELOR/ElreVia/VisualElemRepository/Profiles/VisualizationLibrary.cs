/*
 * Records one library's title, version, company and usage type, keeping the version as text and
 * parsing it back on each read.
 */
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>A library of a profile: "Title, Version (Company)" and how a project uses it.</summary>
	[TypeGuid("{C83E1F60-2A9B-4D74-8E15-5B0C7D3A9F28}")]
	public class VisualizationLibrary : IVisualizationLibrary
	{
		[DefaultSerialization("Title")]
		private string _stTitle;

		[DefaultSerialization("Version")]
		private string _stVersion;

		[DefaultSerialization("Company")]
		private string _stCompany;

		[DefaultSerialization("UsageType")]
		private UsageType _usageType;

		private VisualizationLibrary()
		{
		}

		public VisualizationLibrary(string stTitle, Version version, string stCompany, UsageType usageType)
		{
			_stTitle = stTitle;
			_stVersion = version.ToString();
			_stCompany = stCompany;
			_usageType = usageType;
		}

		public string Title => _stTitle;

		/// <summary>
		/// Parses the stored text on every read, so each call returns a new but equal Version.
		/// </summary>
		public Version Version => new Version(_stVersion);

		public string Company => _stCompany;

		public UsageType UsageType => _usageType;

		public string DisplayName => $"{Title}, {Version} ({Company})";
	}
}
