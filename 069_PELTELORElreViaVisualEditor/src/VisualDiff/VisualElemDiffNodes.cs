namespace PELTELOR.ElreVia.VisualEditor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.ProjectCompare;
    using _3S.ElreVia.VisualElem;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// The elements of a visualization. The left side's list takes the elements inserted (copies of the other
    /// side's) and deleted (found by their id).
    /// </summary>
    internal class VisualElemListDiffNode : VisualDiffNodeBase, IDiffGenericListNode
    {
        internal VisualElemListDiffNode(VisualDiffContentProvider provider, IVisualElem parent, string stName, Icon icon) : base(provider, stName, icon)
        {
        }

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            IVisualElemList list = ((IVisualObject)obj).VisualElemList;
            foreach (VisualElemDiffNode node in deletions)
            {
                IVisualElem elem = VisualDiffUtilities.FindElement(list, node.ElementId);
                if (elem != null)
                    list.Remove(elem);
            }
            foreach (VisualElemDiffNode node in insertions.OrderBy(n => n.VirtualIndex))
                list.Insert(Math.Min(node.VirtualIndex, list.Count), (IVisualElem)((ICloneable)node.Element).Clone());
        }
    }

    /// <summary>An element (the same on both sides when its type and id are), its properties below it.</summary>
    internal class VisualElemDiffNode : VisualDiffNodeBase, IDiffGenericListMemberNode
    {
        internal VisualElemDiffNode(VisualDiffContentProvider provider, IVisualElem elem)
            : base(provider, elem.InstanceName + " (" + elem.ElementName + ")", null)
        {
            Element = elem;
        }

        internal IVisualElem Element { get; }

        internal int ElementId => (Element as IVisualElem6)?.Id ?? -1;

        public int VirtualIndex { get; set; }

        public override bool EqualsFlat(IDiffGenericNode other) => other is VisualElemDiffNode n && n.Element.ElementName == Element.ElementName && n.ElementId == ElementId;
    }

    /// <summary>A property of an element (by its path in the element's description), written into the element of the same id.</summary>
    internal class PropertyValueNode : VisualDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        private readonly int _nElementId;
        private readonly string _stPath;
        private readonly ITypeNodeAttributes _attributes;

        internal PropertyValueNode(VisualDiffContentProvider provider, int nElementId, ITypeNode typeNode, object value) : base(provider, typeNode.CompletePath, null)
        {
            _nElementId = nElementId;
            _stPath = typeNode.CompletePath;
            _attributes = typeNode.Attributes;
            Value = value;
        }

        public object Value { get; }

        internal bool HasAttribute(string stName) => _attributes != null && _attributes.HasAttribute(stName);

        public void AssignValue(IObject modifiableObject, object value)
        {
            IVisualElem elem = VisualDiffUtilities.FindElement(((IVisualObject)modifiableObject).VisualElemList, _nElementId);
            IVisualElemMember member = elem?.GetVisualElemMember(_stPath);
            if (member != null)
                member.Value = value;
        }

        public override bool EqualsFlat(IDiffGenericNode other) => other is PropertyValueNode p && p._stPath == _stPath && Equals(Convert.ToString(p.Value), Convert.ToString(Value));

        public override string GetString() => _stPath + " = " + Convert.ToString(Value);
    }

    /// <summary>
    /// The properties of a description node whose change is critical (a complex property's listener, a table's
    /// columns): they are accepted together, never one by one.
    /// </summary>
    internal class CriticalPropertiesDiffNode : VisualDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        internal CriticalPropertiesDiffNode(VisualDiffContentProvider provider, string stName) : base(provider, stName, null)
        {
        }

        /// <summary>The values of the properties below it, by their nodes' text.</summary>
        public object Value => ChildNodes.OfType<PropertyValueNode>().ToList();

        public void AssignValue(IObject modifiableObject, object value)
        {
            var others = ((List<PropertyValueNode>)value).ToDictionary(p => p.GetString().Split('=')[0]);
            foreach (PropertyValueNode node in ChildNodes.OfType<PropertyValueNode>())
            {
                if (others.TryGetValue(node.GetString().Split('=')[0], out PropertyValueNode other))
                    node.AssignValue(modifiableObject, other.Value);
            }
        }

        public override bool EqualsFlat(IDiffGenericNode other) => base.EqualsFlat(other)
            && other.ChildNodes.Select(c => c.GetString()).SequenceEqual(ChildNodes.Select(c => c.GetString()));
    }

    /// <summary>The elements of a dynamic array property (the plain element tree of this compare shows none as such).</summary>
    internal class DynamicArrayDiffNode : VisualDiffNodeBase
    {
        internal DynamicArrayDiffNode(VisualDiffContentProvider provider, string stName) : base(provider, stName, null)
        {
        }
    }

    /// <summary>A parameter of a frame reference (the plain element tree of this compare shows none as such).</summary>
    internal class FrameParameterDiffNode : VisualDiffNodeBase
    {
        internal FrameParameterDiffNode(VisualDiffContentProvider provider, string stName) : base(provider, stName, null)
        {
        }
    }

    /// <summary>The input actions of an element's event (the plain element tree of this compare shows none as such).</summary>
    internal class VisualInputActionListDiffNode : VisualDiffNodeBase
    {
        internal VisualInputActionListDiffNode(VisualDiffContentProvider provider, string stName) : base(provider, stName, null)
        {
        }
    }
}
