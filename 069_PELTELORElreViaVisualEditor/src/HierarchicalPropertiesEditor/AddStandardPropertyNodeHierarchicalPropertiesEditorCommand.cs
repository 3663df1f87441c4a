/*
 * Context-menu command that has the interface editor add a standard property node; the base
 * CanExecute is kept, so no selection is needed.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Core.Components;

    /// <summary>
    /// The interface editor's command: Add standard property.
    /// </summary>
    [TypeGuid("{A9B1C2D3-1E2F-4A50-8B61-7C8D9E0F1A27}")]
    public class AddStandardPropertyNodeHierarchicalPropertiesEditorCommand : HierarchicalPropertiesEditorCommandBase
    {
        public override string Name => "Add standard property";

        protected override void Execute(HierarchicalPropertiesEditor editor) => editor.AddStandardPropertyNode();
    }
}
