namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Controls.Controls;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// The invisible root row of the editor's model; its children are the interface's top-level entries.
    /// </summary>
    internal class SentinelNode : HierarchicalEditorNodeBase
    {
        internal SentinelNode(HierachicalPropertiesEditorModel model)
            : base(model, -1)
        {
        }

        public override object GetValue(int nColumnIndex) => string.Empty;

        public override bool IsEditable(int nColumnIndex) => false;

        public override void Update(IHierarchicalPropertiesNodeBase input)
        {
        }

        /// <summary>The index among the top-level rows; a row further down gives its index below its own parent.</summary>
        public override int GetIndex(ITreeTableNode node)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                if (GetChild(i) == node)
                    return i;
            }
            for (int i = 0; i < ChildCount; i++)
            {
                int iSub = GetChild(i).GetIndex(node);
                if (iSub != -1)
                    return iSub;
            }
            return -1;
        }

        public override bool RemoveChild(long lIdToRemove)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                var child = (HierarchicalEditorNodeBase)GetChild(i);
                if (child.Id == lIdToRemove)
                {
                    RemoveAt(i);
                    return true;
                }
                if (child.RemoveChild(lIdToRemove))
                    return true;
            }
            return false;
        }
    }
}
