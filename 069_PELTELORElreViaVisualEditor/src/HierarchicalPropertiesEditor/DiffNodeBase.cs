namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System.Collections.Generic;
    using System.Drawing;
    using _3S.ElreVia.ProjectCompare;

    /// <summary>
    /// The base of the nodes of an interface's diff tree: its provider and its child nodes.
    /// </summary>
    internal abstract class DiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        protected readonly HierarchicalPropertiesDiffContentProvider _provider;

        private readonly List<IDiffGenericNode> _childNodes = new List<IDiffGenericNode>();

        protected DiffNodeBase(HierarchicalPropertiesDiffContentProvider provider)
        {
            _provider = provider;
        }

        public IList<IDiffGenericNode> ChildNodes => _childNodes;

        /// <summary>The diff viewer shows the nodes without icons.</summary>
        public virtual Icon Icon => null;

        public IDiffGenericContentProviderBase Provider => _provider;

        internal void AddChild(IDiffGenericNode node) => _childNodes.Add(node);

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public abstract string GetString();
    }
}
