namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	/// <summary>The toolbox category an HTML5 control is shown in (nothing asks it for more yet).</summary>
	public interface IToolboxCategoryItems
	{
	}
}
