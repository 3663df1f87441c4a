namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Marks the property view's editor factory of a variable with unit conversion (the visual editor asks for it).
	/// </summary>
	public interface IConversionForVariableEditorFactory
	{
	}
}
