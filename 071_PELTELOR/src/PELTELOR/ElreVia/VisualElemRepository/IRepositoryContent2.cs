namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>What is installed in one place of the repository (a profile in a source, or a source's HTML5 controls).</summary>
	public interface IRepositoryContent2
	{
		IVisualElementIdentification[] Elements { get; }
	}
}
