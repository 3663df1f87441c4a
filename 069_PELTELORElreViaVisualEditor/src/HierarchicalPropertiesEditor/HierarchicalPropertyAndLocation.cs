/*
 * Records a node's Id and its position when constructed. When the parent is a category, it stores
 * that category's Id and the index within it. Otherwise it stores -1 as the parent Id and the
 * index seen from the model sentinel.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public class HierarchicalPropertyAndLocation
    {
        readonly long _lId;
        readonly int _iIdx;
        readonly long _parentId;
        readonly HierarchicalEditorNodeBase _node;

        public HierarchicalPropertyAndLocation(HierarchicalEditorNodeBase node)
        {
            _node = node;
            _lId = node.Id;
            _parentId = -1;
            var categoryRootNode = node.Parent as CategoryRootNode;
            if (categoryRootNode != null)
            {
                _parentId = categoryRootNode.Id;
                // CategoryRootNode.GetIndex checks direct children first, so a direct child gets
                // its position in that category.
                _iIdx = categoryRootNode.GetIndex(node);
            }
            else
            {
                _iIdx = node.GetModelIndex();
            }
        }

        internal HierarchicalEditorNodeBase Node { get { return _node; } }
        internal long Id { get { return _lId; } }
        internal int Index { get { return _iIdx; } }
        internal long ParentID { get { return _parentId; } }
    }
}
