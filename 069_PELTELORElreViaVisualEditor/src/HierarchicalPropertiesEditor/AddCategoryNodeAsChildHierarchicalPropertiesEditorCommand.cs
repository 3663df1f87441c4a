/*
 * Context-menu command that has the interface editor add a category as a child of the selected
 * row.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Core.Components;

    /// <summary>
    /// The interface editor's command: Add category as child.
    /// </summary>
    [TypeGuid("{A9B1C2D3-1E2F-4A50-8B61-7C8D9E0F1A24}")]
    public class AddCategoryNodeAsChildHierarchicalPropertiesEditorCommand : HierarchicalPropertiesEditorCommandBase
    {
        public override string Name => "Add category as child";

        /// <summary>
        /// Adds the selection requirement to the base class's check, which already needs a writable
        /// editor.
        /// </summary>
        protected override bool CanExecute(HierarchicalPropertiesEditor editor) => editor.HasSelectedItems;

        protected override void Execute(HierarchicalPropertiesEditor editor) => editor.AddCategoryNodeAsChild();
    }
}
