namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>How a project uses a library of a profile: by its fixed version, or through a placeholder.</summary>
	public enum UsageType
	{
		Fix,
		Placeholder
	}
}
