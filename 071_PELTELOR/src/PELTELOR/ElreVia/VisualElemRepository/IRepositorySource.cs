namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>One source of the visual element repository: a named folder on disk.</summary>
	public interface IRepositorySource
	{
		string Name { get; }

		string RootFolder { get; }

		/// <summary>A source the installation brings (not one the user added).</summary>
		bool Internal { get; }

		/// <summary>Raised when what is installed in the source has changed.</summary>
		event RepositorySourceUpdatedEventHandler Updated;
	}
}
