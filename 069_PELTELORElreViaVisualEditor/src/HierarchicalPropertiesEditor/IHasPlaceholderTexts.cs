namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// A row whose cell shows a placeholder (the column's name) in place of an empty value.
    /// </summary>
    internal interface IHasPlaceholderTexts
    {
        bool IsPlaceholderDisplayed(int nColumnIndex);
    }
}
