using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>The version of the language model (the generated code's form) a profile's libraries expect.</summary>
	public class LanguageModelVersionInfo
	{
		public LanguageModelVersionInfo(Version version)
		{
			Version = version;
		}

		public Version Version { get; }

		/// <summary>The version is the one given or a newer one.</summary>
		public bool GE(int nMajor, int nMinor) => Version >= new Version(nMajor, nMinor);

		public override string ToString() => Version.ToString();
	}
}
