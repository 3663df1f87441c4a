/*
 * Dumps a type-node tree as nested XML elements through the visitor pattern. Each visit overload
 * names the element after the node's kind and passes the node to Write. Write adds the name and
 * type attributes and then makes every child accept this same visitor, so each child's element
 * nests inside its parent's.
 */
using System.Xml;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>Writes a type-node tree as XML (one element a node, with its name and type), for debugging.</summary>
	internal sealed class XmlDumpGeneratorVisitor : ITypeNodeVisitor
	{
		private readonly XmlWriter _writer;

		internal XmlDumpGeneratorVisitor(XmlWriter writer)
		{
			_writer = writer;
		}

		private void Write(string stKind, ITypeNode node)
		{
			_writer.WriteStartElement(stKind);
			_writer.WriteAttributeString("name", node.Name);
			// A node without a type gets an empty type attribute.
			_writer.WriteAttributeString("type", node.Type?.Name ?? string.Empty);
			for (int i = 0; i < node.ChildCount; i++)
				node.GetChild(i).Accept(this);
			_writer.WriteEndElement();
		}

		public void visit(IPointerTypeNode node) => Write("Pointer", node);

		public void visit(IDynamicArrayNode node) => Write("DynamicArray", (ITypeNode)node);

		public void visit(IVisualizationNode node) => Write("Visualization", node);

		public void visit(IBasicTypeNode node) => Write("Basic", node);

		public void visit(IArrayTypeNode node) => Write("Array", node);

		public void visit(IStructuredTypeNode node) => Write("Structured", node);
	}
}
