namespace PELTELOR.ElreVia.CodeTriCore
{
	/// <summary>
	/// Marks the code entries of the TriCore back end (instructions, branches, instruction groups,
	/// strings and string constants).
	/// </summary>
	public interface ITriCoreCompiledCodeEntry
	{
	}
}
