using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The description of an element as a tree of type nodes: one top node for each variable of the
	/// element's signature (structures and function blocks with their members, where a signature
	/// provider resolves them), or for each entry of an HTML5 control's hierarchical properties.
	/// </summary>
	public class TypeNodeTree : ITypeNodeTree
	{
		private readonly List<TypeNode> _nodes = new List<TypeNode>();
		private readonly ISignatureProvider _signProvider;
		private readonly IElementIdProvider _elementIdProvider;

		public TypeNodeTree(ISignature sign)
			: this(sign, null, null)
		{
		}

		/// <summary>A tree without nodes (an element whose signature is not known).</summary>
		internal TypeNodeTree()
		{
		}

		public TypeNodeTree(ISignature sign, ISignatureProvider signProvider, IElementIdProvider elementIdProvider)
		{
			_signProvider = signProvider;
			_elementIdProvider = elementIdProvider;
			AddVariables(sign, null, new HashSet<int>());
		}

		public TypeNodeTree(IHierarchicalProperties hierarchicalProperties, string stTypeName, ITypeNodeTree tntStandardNodes, IElementIdProvider elementIdProvider)
		{
			_elementIdProvider = elementIdProvider;
			var root = new StructuredTypeNode(stTypeName, new TypeNodeType(stTypeName));
			Append(null, root);
			// The standard nodes of every element come first, then the control's own properties.
			if (tntStandardNodes != null)
				foreach (ITypeNode node in tntStandardNodes.TypeNodes)
					Append(root, Copy(node));
			foreach (IHierarchicalPropertiesNodeBase entry in hierarchicalProperties.StandardEntries ?? Enumerable.Empty<IHierarchicalPropertiesNodeBase>())
				AddEntry(root, entry);
		}

		public ITypeNode[] TypeNodes => _nodes.ToArray();

		/// <summary>The tree takes the nodes of the signature compiled anew (the element's values stay with the element).</summary>
		public void MergeWithLanguageModel(ISignature newRootSign)
		{
			if (newRootSign == null)
				throw new ArgumentNullException(nameof(newRootSign));
			_nodes.Clear();
			AddVariables(newRootSign, null, new HashSet<int>());
		}

		public void Accept(ITypeNodeVisitor visitor)
		{
			foreach (TypeNode node in _nodes.ToArray())
				node.Accept(visitor);
		}

		private void AddVariables(ISignature sign, TypeNode parent, HashSet<int> signaturesOnPath)
		{
			foreach (IVariable variable in sign.All ?? new IVariable[0])
			{
				ICompiledType type = variable.CompiledType ?? variable.Type;
				TypeNode node;
				ISignature memberSign = null;
				switch (type?.Class ?? TypeClass.Unknown)
				{
					case TypeClass.Userdef:
						if (type is IUserdefType userdef && _signProvider != null)
							memberSign = _signProvider.GetSignatureById(userdef.SignatureId);
						node = new StructuredTypeNode(variable.Name, new TypeNodeType(memberSign?.OrgName ?? IecName(TypeClass.Userdef)));
						break;
					case TypeClass.Array:
						node = new ArrayTypeNode(variable.Name, new TypeNodeType(IecName(TypeClass.Array)));
						break;
					case TypeClass.Pointer:
					case TypeClass.Reference:
						node = new PointerTypeNode(variable.Name, new TypeNodeType(IecName(type.Class)));
						break;
					default:
						node = new BasicTypeNode(variable.Name, new TypeNodeType(IecName(type?.Class ?? TypeClass.Unknown)));
						break;
				}
				foreach (string stAttribute in variable.Attributes ?? new string[0])
					node.Attributes.AddAttribute(stAttribute, variable.GetAttributeValue(stAttribute));
				Append(parent, node);
				// A structure that contains itself (through a pointer's signature) is not unfolded again.
				if (memberSign != null && signaturesOnPath.Add(memberSign.Id))
				{
					AddVariables(memberSign, node, signaturesOnPath);
					signaturesOnPath.Remove(memberSign.Id);
				}
			}
		}

		/// <summary>The type class's IEC name (INT, DWORD, …): of its names, the one written in capitals alone.</summary>
		private static string IecName(TypeClass typeClass)
		{
			return Enum.GetNames(typeof(TypeClass)).FirstOrDefault(n => n == n.ToUpperInvariant() && !n.Contains("_")
				&& (TypeClass)Enum.Parse(typeof(TypeClass), n) == typeClass) ?? typeClass.ToString().ToUpperInvariant();
		}

		private void AddEntry(TypeNode parent, IHierarchicalPropertiesNodeBase entry)
		{
			var children = (entry.Children ?? Enumerable.Empty<IHierarchicalPropertiesNodeBase>()).ToList();
			string stName = entry.DataEntry?.Name ?? string.Empty;
			var type = new TypeNodeType(entry.DataEntry?.VariableType ?? string.Empty);
			TypeNode node = children.Count == 0 ? (TypeNode)new BasicTypeNode(stName, type) : new StructuredTypeNode(stName, type);
			Append(parent, node);
			foreach (IHierarchicalPropertiesNodeBase child in children)
				AddEntry(node, child);
		}

		private TypeNode Copy(ITypeNode node)
		{
			TypeNode copy = node is IBasicTypeNode ? new BasicTypeNode(node.Name, node.Type)
				: node is IArrayTypeNode ? new ArrayTypeNode(node.Name, node.Type)
				: node is IPointerTypeNode ? new PointerTypeNode(node.Name, node.Type)
				: (TypeNode)new StructuredTypeNode(node.Name, node.Type);
			if (node.Attributes is TypeNodeAttributes attributes)
				copy.Attributes.CopyFrom(attributes);
			for (int i = 0; i < node.ChildCount; i++)
				copy.AppendChild(Copy(node.GetChild(i)));
			return copy;
		}

		/// <summary>Adds the node below the parent (at the top without one) and gives it its id: the
		/// element's id provider's, else its index below the parent.</summary>
		private void Append(TypeNode parent, TypeNode node)
		{
			if (parent == null)
			{
				node.Id = _nodes.Count;
				_nodes.Add(node);
			}
			else
				parent.AppendChild(node);
			if (_elementIdProvider != null)
				node.Id = _elementIdProvider.GetId(node.CompletePath);
		}
	}

	/// <summary>A node of a type-node tree.</summary>
	public abstract class TypeNode : ITypeNode, INodeWithDescription
	{
		private readonly List<TypeNode> _children = new List<TypeNode>();

		protected TypeNode(string stName, ITypeNodeType type)
		{
			Name = stName;
			Type = type;
		}

		public string Name { get; }

		public ITypeNodeType Type { get; }

		public ITypeNode Parent { get; private set; }

		public TypeNodeAttributes Attributes { get; } = new TypeNodeAttributes();

		ITypeNodeAttributes ITypeNode.Attributes => Attributes;

		public long Id { get; internal set; }

		public long IdNumber => Id;

		public string CompletePath => Parent == null ? Name : Parent.CompletePath + "." + Name;

		public int ChildCount => _children.Count;

		/// <summary>The CRC-32 of the node's path: the id the element's value of it is stored under.</summary>
		public long CRCIdNumber => GenericVisualElem.MemberId(CompletePath);

		/// <summary>A copy of the node and the nodes below it.</summary>
		public TypeNode Clone() => CopyAs(Name);

		public ITypeNode GetChild(int nIndex) => _children[nIndex];

		public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

		public abstract void Accept(ITypeNodeVisitor visitor);

		/// <summary>The text list entry of the node's description: its attribute 'DescriptionTextId' (null: none).</summary>
		public string DescriptionTextId => Attributes.HasAttribute(VisualElemRepository.Attributes.DescriptionTextId)
			? Attributes.GetAttributeValue(VisualElemRepository.Attributes.DescriptionTextId) : null;

		/// <summary>Adds the child; its id is its index below this node.</summary>
		internal void AppendChild(TypeNode child)
		{
			child.Parent = this;
			child.Id = _children.Count;
			_children.Add(child);
		}

		/// <summary>Takes all children away.</summary>
		internal void RemoveAllChilds() => _children.Clear();

		/// <summary>The element whose description tree holds the node, and the nodes below it.</summary>
		internal GenericVisualElem Owner { get; private set; }

		/// <summary>A copy of the node and the nodes below it, under the name given.</summary>
		internal TypeNode CopyAs(string stName)
		{
			TypeNode copy = this is BasicTypeNode ? new BasicTypeNode(stName, Type)
				: this is ArrayTypeNode ? new ArrayTypeNode(stName, Type)
				: this is PointerTypeNode ? new PointerTypeNode(stName, Type)
				: this is DynamicArrayNode ? new DynamicArrayNode(stName, Type)
				: (TypeNode)new StructuredTypeNode(stName, Type);
			copy.Attributes.CopyFrom(Attributes);
			foreach (TypeNode child in _children)
				copy.AppendChild(child.CopyAs(child.Name));
			return copy;
		}

		internal void SetOwner(GenericVisualElem owner)
		{
			Owner = owner;
			foreach (TypeNode child in _children)
				child.SetOwner(owner);
		}

		public override string ToString() => Name + " : " + Type?.Name;
	}

	public sealed class BasicTypeNode : TypeNode, IBasicTypeNode
	{
		private object _value;

		public BasicTypeNode(string stName, ITypeNodeType type) : base(stName, type)
		{
		}

		/// <summary>The node's value; a change drops the owner's cached description tree.</summary>
		public object Value
		{
			get { return _value; }
			set
			{
				_value = value;
				Owner?.InvalidateDescriptionTree();
			}
		}

		public bool AcceptsExpression => Attributes.HasAttribute(VisuUtilities.Attributes.ExpressionAllowed);

		public override void Accept(ITypeNodeVisitor visitor) => visitor.visit(this);
	}

	public sealed class StructuredTypeNode : TypeNode, IStructuredTypeNode
	{
		public StructuredTypeNode(string stName, ITypeNodeType type) : base(stName, type)
		{
		}

		public override void Accept(ITypeNodeVisitor visitor) => visitor.visit(this);
	}

	public sealed class ArrayTypeNode : TypeNode, IArrayTypeNode
	{
		public ArrayTypeNode(string stName, ITypeNodeType type) : base(stName, type)
		{
		}

		public override void Accept(ITypeNodeVisitor visitor) => visitor.visit(this);
	}

	/// <summary>A node whose elements the user adds (a table's columns): each made from the child template.</summary>
	public sealed class DynamicArrayNode : TypeNode, IDynamicArrayNode
	{
		public DynamicArrayNode(string stName, ITypeNodeType type) : base(stName, type)
		{
		}

		internal TypeNode ChildTemplate { get; set; }

		/// <summary>Appends the elements "[n]", "[n+1]", … after the n there are, each a copy of the template.</summary>
		public void AddChildren(int nCount)
		{
			for (int i = 0; i < nCount; i++)
			{
				string stName = "[" + ChildCount + "]";
				TypeNode child = ChildTemplate != null ? ChildTemplate.CopyAs(stName) : new StructuredTypeNode(stName, Type);
				AppendChild(child);
				child.SetOwner(Owner);
			}
		}

		public override void Accept(ITypeNodeVisitor visitor) => visitor.visit(this);
	}

	public sealed class PointerTypeNode : TypeNode, IPointerTypeNode
	{
		public PointerTypeNode(string stName, ITypeNodeType type) : base(stName, type)
		{
		}

		public override void Accept(ITypeNodeVisitor visitor) => visitor.visit(this);

		/// <summary>The pointer points to an animation: its base (its child) is a structure whose type names one.</summary>
		public bool IsPointerToAnimation =>
			ChildCount > 0 && GetChild(0) is IStructuredTypeNode && (GetChild(0).Type?.Name ?? string.Empty).IndexOf("Animation", StringComparison.OrdinalIgnoreCase) >= 0;
	}

	/// <summary>The IEC type of a type node, by its name.</summary>
	internal sealed class TypeNodeType : ITypeNodeType
	{
		public TypeNodeType(string stName)
		{
			Name = stName;
		}

		public string Name { get; }

		public override string ToString() => Name;
	}

	/// <summary>The attributes of a type node, found whatever the case of their names.</summary>
	public sealed class TypeNodeAttributes : ITypeNodeAttributes4
	{
		private readonly CaseInsensitiveHashtable _attributes = new CaseInsensitiveHashtable();

		public bool HasAttribute(string stName) => _attributes.ContainsKey(stName);

		public string GetAttributeValue(string stName) => (string)_attributes[stName];

		public void AddAttribute(string stName, string stValue) => _attributes[stName] = stValue;

		public void RemoveAttribute(string stName) => _attributes.Remove(stName);

		public TypeNodeAttributes Clone()
		{
			var clone = new TypeNodeAttributes();
			clone.CopyFrom(this);
			return clone;
		}

		internal void CopyFrom(TypeNodeAttributes other)
		{
			foreach (DictionaryEntry entry in other._attributes)
				_attributes[entry.Key] = entry.Value;
		}

		/// <summary>A node keeps one set of attributes, the same for every language-model version.</summary>
		public bool HasAttribute(string stName, int nLanguageModelVersion, out bool bHasAttribute) => bHasAttribute = HasAttribute(stName);
	}
}
