namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>An installed element whose attributes (of its function block) can be asked for.</summary>
	public interface IVisualElementIdentification5 : IVisualElementIdentification
	{
		bool HasAttribute(string stAttribute);

		string GetAttributeValue(string stAttribute);
	}
}
