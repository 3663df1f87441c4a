namespace PELTELOR.ElreVia.VisualEditor
{
    using System.Collections;
    using _3S.ElreVia.ProjectCompare;
    using _3S.ElreVia.VisualElem;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// The element nodes of a visualization's diff tree: an element with one node a property of its description
    /// (a description node with a critical attribute groups its properties), and writing a node into an object.
    /// </summary>
    internal static class VisualDiffUtilities
    {
        internal static IDiffGenericNode CreateNodeForElem(VisualDiffContentProvider provider, IDiffGenericModificationsTable modifications, IVisualObject vo, IVisualElem elem, Hashtable htImages, bool bInit, bool bLeft)
        {
            var node = new VisualElemDiffNode(provider, elem);
            ITypeNodeTree tree = elem.DescriptionTree;
            if (tree != null)
            {
                foreach (ITypeNode typeNode in tree.TypeNodes)
                    AddPropertyNodes(provider, node, node.ElementId, elem, typeNode);
            }
            return node;
        }

        private static void AddPropertyNodes(VisualDiffContentProvider provider, VisualDiffNodeBase parent, int nElementId, IVisualElem elem, ITypeNode typeNode)
        {
            VisualDiffNodeBase target = parent;
            if (typeNode.Attributes != null && provider.HasCriticalNodeAttribute(typeNode.Attributes))
            {
                target = new CriticalPropertiesDiffNode(provider, typeNode.CompletePath);
                parent.AddChild(target);
            }
            if (typeNode.ChildCount == 0)
            {
                IVisualElemMember member = elem.GetVisualElemMember(typeNode.CompletePath);
                if (member != null)
                    target.AddChild(new PropertyValueNode(provider, nElementId, typeNode, member.Value));
                return;
            }
            for (int i = 0; i < typeNode.ChildCount; i++)
                AddPropertyNodes(provider, target, nElementId, elem, typeNode.GetChild(i));
        }

        /// <summary>Writes the node's value (a property's, or a critical group's) into the object.</summary>
        internal static void AssignModifications(IDiffGenericNode node, IVisualObject vo, bool bLeft)
        {
            if (node is IDiffGenericNodeWithSimpleValue value)
                value.AssignValue(vo, value.Value);
        }

        internal static IVisualElem FindElement(IVisualElemList list, int nId)
        {
            foreach (IVisualElem elem in list)
            {
                if (elem is IVisualElem6 e6 && e6.Id == nId)
                    return elem;
            }
            return null;
        }
    }
}
