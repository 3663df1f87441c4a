namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// An input-assistant category of the texts of a text list (their ids and default texts).
	/// </summary>
	public interface IInputAssistantTextListCategory
	{
		TextListInputAssistantItem[] CollectItems();
	}
}
