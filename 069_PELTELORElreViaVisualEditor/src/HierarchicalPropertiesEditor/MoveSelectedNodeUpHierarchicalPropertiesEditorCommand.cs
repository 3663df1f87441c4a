/*
 * Provides the interface editor's "Move up" command: the base class hands each call the editor,
 * and this command only forwards it, enabling itself through CanMoveUp and acting through
 * MoveSelectedNodesUp.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Core.Components;

    /// <summary>
    /// The interface editor's command: Move up.
    /// </summary>
    [TypeGuid("{A9B1C2D3-1E2F-4A50-8B61-7C8D9E0F1A25}")]
    public class MoveSelectedNodeUpHierarchicalPropertiesEditorCommand : HierarchicalPropertiesEditorCommandBase
    {
        public override string Name => "Move up";

        protected override bool CanExecute(HierarchicalPropertiesEditor editor) => editor.CanMoveUp();

        protected override void Execute(HierarchicalPropertiesEditor editor) => editor.MoveSelectedNodesUp();
    }
}
