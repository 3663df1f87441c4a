using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Storage;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>What a profile holds: its libraries. A profile's archive keeps it in the host's archive form (the file "profileinfo").</summary>
	[TypeGuid("{A41D6C2E-5B83-4F17-9E0A-7C3B2D8F1E56}")]
	public class ProfileInformation : IArchivable
	{
		[DefaultSerialization("Libraries")]
		private VisualizationLibraries _libraries = new VisualizationLibraries();

		public VisualizationLibraries Libraries => _libraries;

		/// <summary>The language model version of the profile (its file's line "LanguageModelVersion"; 0.0 where it has none).</summary>
		public LanguageModelVersionInfo LanguageModelVersionInfo { get; internal set; } = new LanguageModelVersionInfo(new System.Version(0, 0));
	}

	/// <summary>The libraries of a profile, in the order the profile names them.</summary>
	[TypeGuid("{6F2B9D14-0C7A-4E35-B8D1-3A5E7C9F2B40}")]
	public class VisualizationLibraries
	{
		[DefaultSerialization("Items")]
		private List<VisualizationLibrary> _items = new List<VisualizationLibrary>();

		internal List<VisualizationLibrary> _Libraries => _items;

		public IEnumerable<IVisualizationLibrary> Libraries => _items;
	}
}
