namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// A repository that names the toolbox categories other parts file their elements under
	/// (070's CategoryUtils asks for them, and falls back to its own names where a repository is
	/// not this one).
	/// </summary>
	public interface IVisualElementRepository5 : IVisualElementRepository
	{
		/// <summary>The predefined categories of the repository.</summary>
		IPredefinedCategories PredefinedCategories { get; }
	}
}
