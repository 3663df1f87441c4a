namespace PELTELOR.ElreVia.VisualEditor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.ProjectCompare;
    using _3S.ElreVia.VisualObject;

    /// <summary>Writes an accepted value into the visualization being modified.</summary>
    internal delegate void VisualDiffValueSetter(IVisualObject voModify, object value);

    /// <summary>
    /// The base of the nodes of a visualization's diff tree (written from the visualizations' compare): its text,
    /// icon, provider and child nodes.
    /// </summary>
    internal abstract class VisualDiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        protected readonly VisualDiffContentProvider _provider;
        private readonly string _stText;
        private readonly Icon _icon;

        protected VisualDiffNodeBase(VisualDiffContentProvider provider, string stText, Icon icon)
        {
            _provider = provider;
            _stText = stText;
            _icon = icon;
        }

        public IList<IDiffGenericNode> ChildNodes { get; } = new List<IDiffGenericNode>();

        public Icon Icon => _icon;

        public IDiffGenericContentProviderBase Provider => _provider;

        internal virtual void AddChild(IDiffGenericNode node) => ChildNodes.Add(node);

        /// <summary>The same kind of node with the same text.</summary>
        public virtual bool EqualsFlat(IDiffGenericNode other) => other != null && other.GetType() == GetType() && other.GetString() == GetString();

        public virtual string GetString() => _stText;
    }

    /// <summary>The invisible root of a visualization's diff tree.</summary>
    internal class SentinelDiffNode : VisualDiffNodeBase
    {
        internal SentinelDiffNode(VisualDiffContentProvider provider) : base(provider, string.Empty, null)
        {
        }

        public override bool EqualsFlat(IDiffGenericNode other) => other is SentinelDiffNode;
    }

    /// <summary>The visualization itself (its name): the two compared are the same node, whatever their names.</summary>
    internal class SentinelCategoryDiffNode : VisualDiffNodeBase
    {
        internal SentinelCategoryDiffNode(VisualDiffContentProvider provider, string stName, Icon icon) : base(provider, stName, icon)
        {
        }

        public override bool EqualsFlat(IDiffGenericNode other) => other is SentinelCategoryDiffNode;
    }

    /// <summary>A group of settings, named.</summary>
    internal class CategoryDiffNode : VisualDiffNodeBase
    {
        internal CategoryDiffNode(VisualDiffContentProvider provider, string stName, Icon icon) : base(provider, stName, icon)
        {
        }
    }

    /// <summary>A setting by its name, its value in the child node.</summary>
    internal class SettingDiffNode : VisualDiffNodeBase
    {
        internal SettingDiffNode(VisualDiffContentProvider provider, IDiffGenericModificationsTable modifications, string stName, object value, VisualDiffValueSetter setter)
            : this(provider, stName, new ValueDiffNode(provider, modifications, value, setter))
        {
        }

        internal SettingDiffNode(VisualDiffContentProvider provider, string stName, IDiffGenericNode valueNode) : base(provider, stName, null)
        {
            AddChild(valueNode);
        }
    }

    /// <summary>A value of the visualization, written by its setter when accepted.</summary>
    internal class ValueDiffNode : VisualDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        private readonly object _value;
        private readonly VisualDiffValueSetter _setter;

        internal ValueDiffNode(VisualDiffContentProvider provider, IDiffGenericModificationsTable modifications, object value, VisualDiffValueSetter setter)
            : base(provider, null, null)
        {
            _value = value;
            _setter = setter;
        }

        public object Value => _value;

        public void AssignValue(IObject modifiableObject, object value) => _setter((IVisualObject)modifiableObject, value);

        public override bool EqualsFlat(IDiffGenericNode other) => other is ValueDiffNode v && other.GetType() == GetType() && GetString() == v.GetString();

        public override string GetString() => Convert.ToString(_value);
    }

    /// <summary>A value shown by the name its number stands for.</summary>
    internal class MappedValueDiffNode : ValueDiffNode
    {
        private readonly Dictionary<object, string> _names;

        internal MappedValueDiffNode(VisualDiffContentProvider provider, IDiffGenericModificationsTable modifications, object value, VisualDiffValueSetter setter, Dictionary<object, string> names)
            : base(provider, modifications, value, setter)
        {
            _names = names;
        }

        public override string GetString() => Value != null && _names.TryGetValue(Value, out string stName) ? stName : base.GetString();
    }

    /// <summary>The named background colour (its style's colour names).</summary>
    internal class NamedColorBackgroundValueNode : ValueDiffNode
    {
        internal NamedColorBackgroundValueNode(VisualDiffContentProvider provider, IDiffGenericModificationsTable modifications, object[] namedColor)
            : base(provider, modifications, namedColor, delegate(IVisualObject voModify, object value) { ((IBackgroundSettings2)((_3S.ElreVia.VisualElem.IVisualElemList3)voModify.VisualElemList).Background).NamedBackgroundColor = (object[])value; })
        {
        }

        public override string GetString() => Value is object[] names ? string.Join(", ", names.Select(n => Convert.ToString(n))) : string.Empty;
    }

    /// <summary>
    /// The lines of the visualization's interface declaration. The left side's list takes the lines inserted and
    /// deleted, and a line's accepted text; it writes the declaration anew each time.
    /// </summary>
    internal class InterfaceListNode : VisualDiffNodeBase, IDiffGenericListNode
    {
        /// <summary>The lines after the accepted insertions and deletions (null: none were).</summary>
        private List<InterfaceValueNode> _lines;

        internal InterfaceListNode(VisualDiffContentProvider provider, string stName, Icon icon) : base(provider, stName, icon)
        {
        }

        internal override void AddChild(IDiffGenericNode node)
        {
            base.AddChild(node);
            ((InterfaceValueNode)node).List = this;
        }

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            if (insertions != null || deletions != null)
            {
                _provider.InterfaceListNodeCalled = true;
                APEnvironment.CreateDiffGenericListModification().ExecuteListModifications(new LinesAdapter(this), this,
                    insertions ?? new IDiffGenericListMemberNode[0], deletions ?? new IDiffGenericListMemberNode[0]);
            }
            Write(obj);
        }

        /// <summary>Writes the declaration from the lines as they are now.</summary>
        internal void Write(IObject obj)
        {
            IEnumerable<InterfaceValueNode> lines = _lines ?? ChildNodes.OfType<InterfaceValueNode>();
            ((IVisualObject)obj).Interface.Text = string.Join("\n", lines.Select(n => (string)n.Value));
        }

        /// <summary>A line kept is its node (its text may be accepted later), a line inserted the other side's.</summary>
        private class LinesAdapter : IDiffGenericListModificationAdapter
        {
            private readonly InterfaceListNode _list;

            internal LinesAdapter(InterfaceListNode list) => _list = list;

            public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember) => listMember;

            public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
            {
                _list._lines = resultingList.Select(e => (InterfaceValueNode)(e is IDiffGenericListModificationAssignmentValue v ? v.Value
                    : ((IDiffGenericListModificationAssignmentListMember)e).ListMember)).ToList();
            }
        }
    }

    /// <summary>One line of the interface declaration.</summary>
    internal class InterfaceValueNode : VisualDiffNodeBase, IDiffGenericListMemberNode, IDiffGenericNodeWithSimpleValue
    {
        private string _stLine;

        internal InterfaceValueNode(VisualDiffContentProvider provider, IDiffGenericModificationsTable modifications, string stLine) : base(provider, null, null)
        {
            _stLine = stLine;
        }

        internal InterfaceListNode List { get; set; }

        public int VirtualIndex { get; set; }

        public object Value => _stLine;

        public void AssignValue(IObject modifiableObject, object value)
        {
            _stLine = (string)value;
            List.Write(modifiableObject);
        }

        public override bool EqualsFlat(IDiffGenericNode other) => other is InterfaceValueNode n && n._stLine == _stLine;

        public override string GetString() => _stLine;
    }

    /// <summary>
    /// A category that shows the nodes of a part's own compare (hotkeys, frame interface): the list below it is
    /// that compare's list, which takes the insertions and deletions.
    /// </summary>
    internal class ListCategoryNodeWrapper : VisualDiffNodeBase, IDiffGenericListNode
    {
        private IDiffGenericListNode _baseList;

        internal ListCategoryNodeWrapper(VisualDiffContentProvider provider, string stName, Icon icon) : base(provider, stName, icon)
        {
        }

        internal void SetBaseList(IDiffGenericListNode baseList) => _baseList = baseList;

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            _baseList?.InsertAndDeleteFromList(obj, insertions, deletions);
        }
    }
}
