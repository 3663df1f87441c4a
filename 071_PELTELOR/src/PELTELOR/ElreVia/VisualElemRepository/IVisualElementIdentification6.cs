namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>An installed element with the texts the property view shows of it.</summary>
	public interface IVisualElementIdentification6 : IVisualElementIdentification
	{
		/// <summary>The name shown in the user's language.</summary>
		string LocalizedName { get; }

		string Description { get; }
	}
}
