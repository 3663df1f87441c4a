using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The element's own data: its name, type, identification, the object it belongs to and its
	/// values (<see cref="VisualElemMember"/>), each stored under the CRC-32 of its path (the id of
	/// its type node), e.g. "m_nIsotropicType" under 3549563837.
	/// The type guid is invented: none is in the repository; the host finds the element component by it.
	/// </summary>
	[_3S.ElreVia.Core.Components.TypeGuid("{1E3FD95E-C12F-492B-8FF7-A69F3AB8D3DC}")]
	public partial class GenericVisualElem : GenericObject2, IVisualElem6, IVisualElemMemberProvider
	{
		[DefaultSerialization("InstanceName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string _stName = string.Empty;

		[DefaultSerialization("TypeName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string _stTypeName = string.Empty;

		[DefaultSerialization("Identification")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private Guid _guidIdentification = Guid.Empty;

		[DefaultSerialization("Id")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private int _nId;

		private Guid _guidOwningObject = Guid.Empty;

		private VisualElemMemberList _memberList = new VisualElemMemberList();

		public GenericVisualElem()
		{
			_veVisualElem = new VisualRectElem(this, _memberList, false);
		}

		/// <summary>
		/// Makes the element of the type that the init data names (by its name, or by its
		/// signature): a new identification, the identifier as instance name, and, when it is
		/// initialised by default, a value of each elementary member of the signature at the
		/// default of its type; a sub-element type sets its enumeration member.
		/// </summary>
		public void Init(IVisualElemInitData initData)
		{
			if (initData == null)
				throw new ArgumentNullException(nameof(initData));

			_stTypeName = (initData as IVisualElemInitData2)?.TypeName ?? initData.Signature?.OrgName ?? string.Empty;
			_stName = initData.Identifier ?? string.Empty;
			_guidOwningObject = initData.OwningObjectGuid;
			_guidIdentification = Guid.NewGuid();
			_memberList = new VisualElemMemberList();
			// An element named by its type alone reads its type's signature from the repository.
			_signature = initData.Signature ?? (_stTypeName.Length > 0 ? LanguageModelUtilities.FindSignatureGlobally(_stTypeName) : null);
			_descriptionTree = null;
			_originalDescriptionTree = null;
			_sentinel = null;

			if (_signature != null && initData.InitByDefault)
			{
				foreach (ITypeNode node in new TypeNodeTree(_signature).TypeNodes)
					AddDefaultMembers(node);
			}
			if (initData.SubElementType != null)
				GetVisualElemMember(initData.SubElementType.EnumMemberName, true, null).Value = initData.SubElementType.EnumValue;
			_veVisualElem = NewVisualElem(initData.InitByDefault);
		}

		/// <summary>
		/// The element it hands its editing to: a table (VisuFbElemTable) the table, with the paths of its row
		/// header's width, its row header shown and its row height; any other a rectangle.
		/// </summary>
		private RotatableVisualElem NewVisualElem(bool bInit) => _stTypeName == "VisuFbElemTable"
			? new VisualTableElem(this, _memberList, bInit, "RowHeaderWidth", VisualElemMember.SHOW_ROW_HEADER, VisualElemMember.ROW_HEIGHT)
			: (RotatableVisualElem)new VisualRectElem(this, _memberList, bInit);

		private void AddDefaultMembers(ITypeNode node)
		{
			if (node is IBasicTypeNode)
			{
				GetVisualElemMember(node.CompletePath, true, DefaultValue(node.Type?.Name));
				return;
			}
			for (int i = 0; i < node.ChildCount; i++)
				AddDefaultMembers(node.GetChild(i));
		}

		/// <summary>The IEC default of an elementary type: FALSE, 0, an empty string; null for others.</summary>
		private static object DefaultValue(string stIecType)
		{
			switch (stIecType)
			{
				case "BOOL": return false;
				case "STRING": case "WSTRING": return string.Empty;
				case "REAL": return 0f;
				case "LREAL": return 0d;
				case "SINT": case "INT": case "DINT": case "LINT": case "USINT": case "UINT": case "UDINT": case "ULINT":
				case "BYTE": case "WORD": case "DWORD": case "LWORD":
					return 0;
				default: return null;
			}
		}

		/// <summary>The id of a member: the CRC-32 of its path.</summary>
		internal static long MemberId(string stPath)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.ASCII.GetBytes(stPath))
			{
				crc ^= b;
				for (int i = 0; i < 8; i++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}

		#region IVisualElem

		public string TypeName => _stTypeName;

		public string InstanceName => _stName;

		/// <summary>The name the element repository gives the element's type; the type name where no source installs it.</summary>
		public string ElementName => APEnvironment.VisualElementRepository.FindInstalledElement(_stTypeName)?.Name ?? _stTypeName;

		public Guid Identification => _guidIdentification;

		public int Id => _nId;

		public virtual Guid OwningObjectGuid
		{
			get { return _guidOwningObject; }
			set { _guidOwningObject = value; }
		}

		public IVisualElemMember GetVisualElemMember(string stPath)
		{
			return GetVisualElemMember(stPath, false, null);
		}

		public IVisualElemMember GetVisualElemMember(string stPath, bool bCreate, object initValue)
		{
			if (string.IsNullOrEmpty(stPath))
				return null;
			long id = MemberId(stPath);
			IVisualElemMember member = _memberList.GetVisualElemMemberByTypeNodeId(id);
			if (member == null && bCreate)
			{
				var newMember = new VisualElemMember(id, stPath, initValue);
				newMember.SetOwner(this);
				newMember.ParentElement = this;
				_memberList.Add(newMember);
				member = newMember;
			}
			return member;
		}

		#endregion

		/// <summary>The element it hands its editing to (hit test, move, resize, selection painting).</summary>
		private RotatableVisualElem _veVisualElem;

		/// <summary>How the element paints by itself: as the element it hands its editing to does (a table while it is resized).</summary>
		public SpecialPaintMode PaintMode => (_veVisualElem as IVisualElemSpecialPainting)?.PaintMode ?? SpecialPaintMode.None;

		public void Paint(SpecialPaintMode paintInfo, System.Drawing.Graphics g)
		{
			(_veVisualElem as IVisualElemSpecialPainting)?.Paint(paintInfo, g);
		}

		/// <summary>The signature the element was made from (not stored).</summary>
		private ISignature _signature;

		internal ISignature Signature => _signature;

		/// <summary>The element's description tree with its values, built when it is asked for.</summary>
		private TypeNodeTree _descriptionTree;

		/// <summary>
		/// The element's signature as a type-node tree, each elementary node holding the element's
		/// value at its path; without a signature, a tree without nodes (one tree for every target type;
		/// no prefix is put before the paths).
		/// </summary>
		private ITypeNodeTree GetDescriptionTreeWithPrefixHelp(VisualTargetType targetType, string stPrefix)
		{
			{
				if (_descriptionTree == null)
				{
					TypeNodeTree tree = _signature != null ? new TypeNodeTree(_signature) : new TypeNodeTree();
					foreach (TypeNode node in tree.TypeNodes)
					{
						FillValues(node);
						node.SetOwner(this);
					}
					_descriptionTree = tree;
				}
				return _descriptionTree;
			}
		}

		private void FillValues(TypeNode node)
		{
			if (node is BasicTypeNode basic)
				basic.Value = GetVisualElemMember(node.CompletePath)?.Value;
			foreach (TypeNode child in node)
				FillValues(child);
		}

		/// <summary>A value changed: the description tree is built again when it is next asked for.</summary>
		internal void InvalidateDescriptionTree()
		{
			_descriptionTree = null;
		}

		/// <summary>The values as they are stored; read back, each value belongs to this element again.</summary>
		[DefaultSerialization("Members")]
		[StorageVersion("3.3.0.0")]
		private List<VisualElemMember> StoredMembers
		{
			get { return _memberList.ToList(); }
			set
			{
				_descriptionTree = null;
				_memberList = new VisualElemMemberList();
				foreach (VisualElemMember member in value ?? new List<VisualElemMember>())
				{
					member.SetOwner(this);
					member.ParentElement = this;
					_memberList.Add(member);
				}
			}
		}

		/// <summary>A copy has copies of the values and of a group's elements, which belong to the copy.</summary>
		public override object Clone()
		{
			var clone = (GenericVisualElem)base.Clone();
			clone.StoredMembers = _memberList.Select(m => (VisualElemMember)m.Clone()).ToList();
			clone._veVisualElem = clone.NewVisualElem(false);
			clone.NestedElements = NestedElements?.Select(e => (IVisualElem)((ICloneable)e).Clone()).ToArray();
			clone._htConfiguredInputs = (System.Collections.Hashtable)_htConfiguredInputs.Clone();
			clone._htConfiguredComplexInputs = new System.Collections.Hashtable();
			clone._subElements = (System.Collections.Hashtable)_subElements.Clone();
			clone._sentinel = null;
			clone.m_htPropertyViewItem2TypeNodeId = new System.Collections.Hashtable();
			clone.m_htObject2PropertyViewNode = new System.Collections.Hashtable();
			return clone;
		}
	}

	/// <summary>An element's values, found by the id of their type node.</summary>
	internal sealed class VisualElemMemberList : IEnumerable<VisualElemMember>, IVisualElemMemberList
	{
		private readonly List<VisualElemMember> _members = new List<VisualElemMember>();

		public IVisualElemMember GetVisualElemMemberByTypeNodeId(long id)
		{
			return _members.FirstOrDefault(m => m.Id == id);
		}

		internal void Add(IVisualElemMember member)
		{
			_members.Add((VisualElemMember)member);
		}

		public void Remove(IVisualElemMember member)
		{
			_members.Remove((VisualElemMember)member);
		}

		public int Count => _members.Count;

		public IVisualElemMember this[int nIndex] => _members[nIndex];

		public IEnumerator<VisualElemMember> GetEnumerator() => _members.GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public partial class GenericVisualElem
	{
		/// <summary>A group's elements as they are stored; read back, each knows the group as its parent again.</summary>
		[DefaultSerialization("NestedElements")]
		[StorageVersion("3.3.0.0")]
		private IVisualElem[] StoredNestedElements
		{
			get { return NestedElements; }
			set { NestedElements = value; }
		}
	}
}
