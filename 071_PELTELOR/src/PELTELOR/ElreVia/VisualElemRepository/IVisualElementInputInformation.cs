namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>A complex input an installed element offers: the function block that implements it.</summary>
	public interface IVisualElementInputInformation
	{
		string TypeName { get; }
	}

	/// <summary>A complex input with the name it is shown by in the user's language.</summary>
	public interface IVisualElementInputInformation5 : IVisualElementInputInformation
	{
		string LocalizedName { get; }
	}
}
