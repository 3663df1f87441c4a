namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.ProjectCompare;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// The diff tree of a visualization's interface (its categories, properties, standard properties and
    /// description below a sentinel) and the acceptance of differences into the left side: a value copied,
    /// an entry inserted into or deleted from its list. The accepted differences are collected and written
    /// into the object by Finish.
    /// </summary>
    public class HierarchicalPropertiesDiffContentProvider : IHierarchicalPropertiesDiffSnippetProvider
    {
        private readonly IDiffGenericModificationsTable _modifications = APEnvironment.CreateDiffModificationsTable();
        private HierarchicalPropertiesProviderFromObject _propertiesProvider;

        public IDiffGenericContentProviderBase Parent { get; set; }

        public void Initialize(HierarchicalPropertiesProviderFromObject provider)
        {
            _propertiesProvider = provider ?? throw new ArgumentNullException(nameof(provider));
        }

        internal IHierarchicalProperties GetHierarchicalProperties(IObject obj) => _propertiesProvider.GetHierarchicalProperties(obj);

        /// <summary>A category's node holds its children's; every other entry is a property's node.</summary>
        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            var sentinel = new SentinelDiffNode(this);
            IHierarchicalProperties properties = GetHierarchicalProperties(obj);
            if (properties != null)
            {
                foreach (IHierarchicalPropertiesNodeBase entry in properties.Entries)
                    sentinel.AddChild(entry is IHierarchicalRootNode ? (IDiffGenericNode)new CategoryDiffNode(this, entry) : new PropertyDiffNode(this, entry));
            }
            return sentinel;
        }

        /// <summary>Two values, or an entry on one side (or both) of a list.</summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
                throw new ArgumentNullException(nameof(selection));
            return IsSimpleValueModification(selection)
                || selection.Left is IDiffGenericListMemberNode
                || selection.Right is IDiffGenericListMemberNode;
        }

        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
                throw new ArgumentNullException(nameof(selection));
            var left = selection.Left as IDiffGenericListMemberNode;
            var right = selection.Right as IDiffGenericListMemberNode;
            if (IsSimpleValueModification(selection) || (left != null && right != null))
            {
                _modifications.AcceptValueModification(selection);
                return true;
            }
            IDiffGenericListNode parentList = ParentViewer?.GetParentNode(selection)?.Left as IDiffGenericListNode;
            if (parentList == null)
                return false;
            if (left != null)
                _modifications.AcceptDeletionFromList(parentList, left);
            else if (right != null)
                _modifications.AcceptInsertionToList(parentList, right);
            else
                return false;
            return true;
        }

        public bool IsDirty() => _modifications.IsDirty();

        public void Finish(IObject obj, bool commit)
        {
            if (commit)
                _modifications.AssignModifications(obj);
        }

        private static bool IsSimpleValueModification(IDiffGenericNodePair selection)
            => selection.Left is IDiffGenericNodeWithSimpleValue && selection.Right is IDiffGenericNodeWithSimpleValue;

        /// <summary>The viewer of the compare this provider is a part of (through its parents).</summary>
        private IDiffGenericViewer ParentViewer
        {
            get
            {
                IDiffGenericContentProviderBase current = Parent;
                while (current is IDiffGenericSnippetProvider snippet)
                    current = snippet.Parent;
                return (current as IDiffGenericContentProvider)?.ParentViewer;
            }
        }
    }
}
