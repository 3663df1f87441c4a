using System;
using System.IO;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>
	/// A profile as a repository source holds it: the file "&lt;name&gt;.profile" in the source's folder,
	/// a line a value, its key first and the fields separated by tabs: "Version", "InterfaceVersion"
	/// (of the extensions that fit it) and "Library" ("Title, Version (Company)" and its usage type).
	/// </summary>
	public class VisualizationProfile : IVisualizationProfile3, IComparable
	{
		internal const string ProfileExtension = ".profile";

		private static readonly Regex s_library = new Regex(@"^\s*(.+?)\s*,\s*(\d+(?:\.\d+){1,3})\s*\((.+)\)\s*$");

		internal VisualizationProfile(string stFile, IRepositorySource source)
		{
			Name = Path.GetFileNameWithoutExtension(stFile);
			ContainingSource = source;
			foreach (string stLine in File.ReadAllLines(stFile))
			{
				string[] fields = stLine.Split('\t');
				if (fields.Length < 2)
					continue;
				switch (fields[0])
				{
					case "Version": Version = new Version(fields[1]); break;
					case "InterfaceVersion": InterfaceVersion = new Version(fields[1]); break;
					case "LanguageModelVersion": ProfileInfo.LanguageModelVersionInfo = new LanguageModelVersionInfo(new Version(fields[1])); break;
					case "Library":
						Match match = s_library.Match(fields[1]);
						if (!match.Success)
							throw new FormatException(stFile + ": a library is named \"Title, Version (Company)\": " + fields[1]);
						ProfileInfo.Libraries._Libraries.Add(new VisualizationLibrary(match.Groups[1].Value, new Version(match.Groups[2].Value), match.Groups[3].Value,
							fields.Length > 2 ? (UsageType)Enum.Parse(typeof(UsageType), fields[2], true) : UsageType.Fix));
						break;
				}
			}
		}

		public string Name { get; }

		public Version Version { get; } = new Version(0, 0);

		public Version InterfaceVersion { get; } = new Version(0, 0);

		/// <summary>The source whose folder holds the profile.</summary>
		public IRepositorySource ContainingSource { get; }

		public ProfileInformation ProfileInfo { get; } = new ProfileInformation();

		public ProfileInformation ProfileInfo2 => ProfileInfo;

		/// <summary>The profile as its source has it installed.</summary>
		internal RepositoryProfile RepositoryProfileInternal => new RepositoryProfile(this);

		/// <summary>An extension fits the profile when it was made for the profile's interface (same major version, not newer).</summary>
		public bool IsInterfaceVersionCompatible(IVisualizationExtension extension)
		{
			Version required = ((VisualizationProfile)extension).InterfaceVersion;
			return required.Major == InterfaceVersion.Major && required <= InterfaceVersion;
		}

		/// <summary>The same profile: the same name and version.</summary>
		public bool IsEqual(IVisualizationProfile other) =>
			other is VisualizationProfile profile && string.Equals(Name, profile.Name, StringComparison.OrdinalIgnoreCase) && Version == profile.Version;

		public int CompareTo(object obj) => string.Compare(Name, ((VisualizationProfile)obj).Name, StringComparison.OrdinalIgnoreCase);

		public override string ToString() => Name;
	}
}
