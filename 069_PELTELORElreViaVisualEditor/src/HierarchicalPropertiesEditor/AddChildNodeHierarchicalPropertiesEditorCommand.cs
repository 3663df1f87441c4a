/*
 * Context-menu command that has the interface editor add a property as a child of the selected
 * row.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Core.Components;

    /// <summary>
    /// The interface editor's command: Add property as child.
    /// </summary>
    [TypeGuid("{A9B1C2D3-1E2F-4A50-8B61-7C8D9E0F1A22}")]
    public class AddChildNodeHierarchicalPropertiesEditorCommand : HierarchicalPropertiesEditorCommandBase
    {
        public override string Name => "Add property as child";

        /// <summary>
        /// Enabled only with a selection, in addition to the base class's read-only check.
        /// </summary>
        protected override bool CanExecute(HierarchicalPropertiesEditor editor) => editor.HasSelectedItems;

        protected override void Execute(HierarchicalPropertiesEditor editor) => editor.AddNodeAsChild();
    }
}
