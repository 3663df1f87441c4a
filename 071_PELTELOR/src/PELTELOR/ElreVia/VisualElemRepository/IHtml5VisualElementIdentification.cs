namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>An HTML5 control as the repository has it installed: its vendor and version come with it.</summary>
	public interface IHtml5VisualElementIdentification : IVisualElementIdentification
	{
		string Company { get; }

		string Version { get; }
	}
}
