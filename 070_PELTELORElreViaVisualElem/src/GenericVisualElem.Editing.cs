using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The element's editing state (selection, editor context, sub-elements), its input
	/// configuration and the builders of its property tree, written from their callers in
	/// GenericVisualElem_Implementation.cs and VisualElem.cs.
	/// </summary>
	public partial class GenericVisualElem
	{
		/// <summary>The input actions configured for each event (event name → IInputAction[]).</summary>
		private Hashtable _htConfiguredInputs = new Hashtable();

		/// <summary>The complex inputs of the element type (input type name → ComplexInput).</summary>
		private Hashtable _htConfiguredComplexInputs = new Hashtable();

		/// <summary>The element's sub-elements by name.</summary>
		private Hashtable _subElements = new Hashtable();

		/// <summary>The root of the element's property tree; null: built again when it is asked for.</summary>
		private IPropertyViewNode _sentinel;

		private EditorContext _editorContext = new EditorContext();

		/// <summary>What the element type adds to the element (its signature's attribute 'VisualElemDelegate' names it).</summary>
		private IVisualElemDelegate _visualElemDelegate;

		/// <summary>A property's item → the id (CRC-32 of the path) of the type node it shows.</summary>
		private Hashtable m_htPropertyViewItem2TypeNodeId = new Hashtable();

		/// <summary>An object (the element's name) → its property node.</summary>
		private Hashtable m_htObject2PropertyViewNode = new Hashtable();

		private bool _bDelayedAfterSerialize;

		/// <summary>While a modification ends: the Ctrl key is not looked at.</summary>
		private bool _bIgnoreCtrl;

		/// <summary>The editor's zoom when the selection was last painted (at most 2).</summary>
		private float _fZoomFactor = 1f;

		private string _animationDuration = string.Empty;

		private string _bringToForeground = string.Empty;

		private OptimizedTypeNodeTree _originalDescriptionTree;

		private TypeNodeTree _DescriptionTreeDeprecated;

		/// <summary>Writes the description tree to a file when it is made (for debugging only).</summary>
		private static readonly bool bDebug = false;

		/// <summary>The tag of the root of a property tree made for a project compare.</summary>
		private static readonly object s_DiffPropertyMarker = new object();

		/// <summary>The element is to be painted again.</summary>
		internal bool Repaint { get; set; }

		/// <summary>The element is the first of the selected ones.</summary>
		public bool FirstSelected { get; set; }

		/// <summary>A frame: its description shows the visualizations it references.</summary>
		public bool IsFrame => Utilities.FindFirstTypeNodeByAttribute(DescriptionTree, "DisplayFrameReferencesConfiguration") != null;

		/// <summary>What a frame shows: the visualizations that the visualization nodes below the first child of its
		/// references node name (as the simplified view reads a frame); null for an element that is no frame.</summary>
		public IVisualFrameInfo FrameInformation => IsFrame ? new FrameInfo(Utilities.FindFirstTypeNodeByAttribute(DescriptionTree, "DisplayFrameReferencesConfiguration")) : null;

		private sealed class FrameInfo : IVisualFrameInfo3
		{
			private readonly VisualizationNode[] _nodes;

			internal FrameInfo(ITypeNode references)
			{
				_nodes = references.ChildCount == 0 ? new VisualizationNode[0] : references.GetChild(0).Cast<object>().OfType<VisualizationNode>().ToArray();
			}

			public string[] ContainedVisualizations => _nodes.Select(n => n.ReferencedVisualization).ToArray();

			/// <summary>The frame's visualization nodes name these visualizations, in order.</summary>
			public void UpdateReferenceNames(string[] names)
			{
				for (int i = 0; i < _nodes.Length && i < names.Length; i++)
					_nodes[i].ReferencedVisualization = names[i];
			}
		}

		/// <summary>The element's tooltip text; empty where it has none.</summary>
		public string Tooltip => GetVisualElemMember(VisualElemMember.TOOLTIP)?.Value as string ?? string.Empty;

		/// <summary>The element's static text; empty where it has none.</summary>
		public string Text => _stTemporaryText ?? GetVisualElemMember(VisualElemMember.TEXT)?.Value as string ?? string.Empty;

		public event VisualElementDescriptionChangedHandler ElementDescriptionChanged;

		private void OnElementDescriptionChanged(object sender, VisualElementDescriptionChangedEventArgs e)
		{
			ElementDescriptionChanged?.Invoke(sender, e);
		}

		/// <summary>A frame's references changed: its property tree is built again when it is next asked for.</summary>
		private void AttachToFrameInfo()
		{
			_sentinel = null;
		}

		/// <summary>The project the element is edited in: the editor's, else the primary project (-1: none).</summary>
		private int ProjectHandleFromEditorContext
		{
			get
			{
				if (_editorContext != null && _editorContext.ProjectHandle != -1)
					return _editorContext.ProjectHandle;
				return APEnvironment.Engine.Projects.PrimaryProject?.Handle ?? -1;
			}
		}

		/// <summary>The editor tells the element where it is edited (project, object, style, target profile).</summary>
		public void SetEditorContext(IVisualElemEditiorContext editorContext)
		{
			_editorContext = editorContext == null ? new EditorContext() : new EditorContext(editorContext, this);
		}

		/// <summary>The element's property tree (made when it is first asked for).</summary>
		public IPropertyViewNode PropertyTree
		{
			get
			{
				if (_sentinel == null)
					CreatePropertyTree();
				return _sentinel;
			}
		}

		/// <summary>Sets the value that a property of the element's property tree shows: the element's name, or the value of its type node.</summary>
		public void SetPropertyValue(IPropertyViewNode node, object value)
		{
			if (node == null)
				throw new ArgumentNullException(nameof(node));
			if (node.Item.DataObject is InputEditorData)
			{
				OnInputDataChanged(value, node);
				return;
			}
			if (m_htObject2PropertyViewNode[InstanceName] == node)
			{
				m_htObject2PropertyViewNode.Remove(InstanceName);
				_stName = Convert.ToString(value) ?? string.Empty;
				node.Item.DataObject = _stName;
				m_htObject2PropertyViewNode[InstanceName] = node;
				OnElementChanged(false);
				return;
			}
			ITypeNode tn = GetTypeNode(node as IPropertyViewNode2);
			if (tn == null)
				throw new ArgumentException("The property shows no value of the element", nameof(node));
			GetVisualElemMember(tn.CompletePath, true, value).Value = value;
			node.Item.DataObject = value;
			InvalidateDescriptionTree();
			OnElementChanged(false);
		}

		public IVisualElemList GetSubElements()
		{
			return GetSubElementsIntern(false);
		}

		/// <summary>The sub-elements (in the order of their names); the element type's delegate may change them first.</summary>
		internal IVisualElemList GetSubElementsIntern(bool bWithoutDelegate)
		{
			return new VisualElemList(_subElements.Cast<DictionaryEntry>().OrderBy(de => (string)de.Key, StringComparer.Ordinal).Select(de => (IVisualElem)de.Value).ToList());
		}

		/// <summary>The type node that a property of the tree shows; null for a property of no type node.</summary>
		private ITypeNode GetTypeNode(IPropertyViewNode2 node)
		{
			if (node?.Item == null || !(m_htPropertyViewItem2TypeNodeId[node.Item] is long))
				return null;
			long id = (long)m_htPropertyViewItem2TypeNodeId[node.Item];
			return FindTypeNode(DescriptionTree.TypeNodes, n => n.CRCIdNumber == id);
		}

		private static ITypeNode FindTypeNode(IEnumerable<ITypeNode> nodes, Func<ITypeNode, bool> match)
		{
			foreach (ITypeNode node in nodes)
			{
				if (match(node))
					return node;
				ITypeNode found = FindTypeNode(Enumerable.Range(0, node.ChildCount).Select(node.GetChild), match);
				if (found != null)
					return found;
			}
			return null;
		}

		private static void InsertNodeToParent(IPropertyViewNode parent, IPropertyViewNode node)
		{
			parent.AppendChild(node);
			node.ParentNode = parent;
		}

		#region property tree builders

		/// <summary>The element's name, first in the tree.</summary>
		private void AddNamePropertyViewNode()
		{
			IPropertyViewNode node = Utilities.CreatePropertyViewNode(Strings.PropertyTree_ElementName_Name, Strings.PropertyTree_ElementName_Desc,
				string.Empty, PropertyViewAccess.ReadWrite, PropertyViewType.Text, _stName, "InstanceName");
			CreatePropertyViewItem(node, node.Item, 10);
		}

		/// <summary>The element's place in the tab order: the stand-in's visual editor keeps no tab order, so none is shown.</summary>
		private void AddTabOrderViewNode(bool forDiff)
		{
		}

		/// <summary>Whether the element is drawn statically: the stand-in has no static optimization, so nothing is shown.</summary>
		private void AddStaticOptimizedInfoPropertyNode(bool forDiff)
		{
		}

		/// <summary>The ids of the text and tooltip in the text lists: the stand-in has no global text list, so none are shown.</summary>
		private void AddTextIDTooltipIDPropertyViewNodeIfNecessary(bool forDiff)
		{
		}

		/// <summary>The user management's access rights: the stand-in has no visualization user management, so nothing is shown.</summary>
		private void AddUserManagementNode()
		{
		}

		/// <summary>Antialiasing per element: the stand-in's targets have no such setting, so nothing is shown.</summary>
		private void AddAntiAliasingNode(bool forDiff)
		{
		}

		/// <summary>
		/// One property a member of the element's description: a structured member is a category
		/// holding its members, an elementary one shows the element's value at its path.
		/// </summary>
		private void AddGenericPropertyViewNodes(bool forDiff, int nProjectHandle, Guid guidOwningObject)
		{
			int nSortFlag = 100;
			foreach (ITypeNode tn in DescriptionTree.TypeNodes)
				AddTypeNodeProperty(_sentinel, tn, ref nSortFlag);
		}

		private void AddTypeNodeProperty(IPropertyViewNode parent, ITypeNode tn, ref int nSortFlag)
		{
			string stName = LocalizedProperties.Singleton.GetName(tn);
			bool bCategory = tn.ChildCount > 0;
			object value = bCategory ? null : GetVisualElemMember(tn.CompletePath)?.Value;
			IPropertyViewNode node = Utilities.CreatePropertyViewNode(string.IsNullOrEmpty(stName) ? tn.Name : stName,
				LocalizedProperties.Singleton.GetDescription(tn), LocalizedStandardCategory.GetStandardCategory(DescriptionTree),
				bCategory ? PropertyViewAccess.Read : PropertyViewAccess.ReadWrite, bCategory ? PropertyViewType.Category : PropertyViewType.Text,
				value, tn.CompletePath);
			if (node is IPropertyViewNode3 node3)
				node3.SortFlag = nSortFlag++;
			m_htPropertyViewItem2TypeNodeId[node.Item] = tn.CRCIdNumber;
			InsertNodeToParent(parent, node);
			for (int i = 0; i < tn.ChildCount; i++)
				AddTypeNodeProperty(node, tn.GetChild(i), ref nSortFlag);
		}

		/// <summary>
		/// The input configuration: a category holding one property an event with actions
		/// configured (its value the event's actions, edited as <see cref="InputEditorData"/>).
		/// </summary>
		private void AddInputPropertyViewNodes(IPropertyViewNode parent, bool bOnlyConfigured, bool forDiff)
		{
			IInputEvent[] events = InputEvents;
			if (events.Length == 0)
				return;
			IPropertyViewNode category = Utilities.CreatePropertyViewNode(Strings.PropertyTree_InputConfiguration_Name, Strings.PropertyTree_InputConfiguration_Desc,
				string.Empty, PropertyViewAccess.Read, PropertyViewType.Category, null, "InputConfiguration");
			if (category is IPropertyViewNode3 category3)
				category3.SortFlag = 80000;
			InsertNodeToParent(parent, category);
			foreach (IInputEvent ev in events)
			{
				IPropertyViewNode node = Utilities.CreatePropertyViewNode(ev.EventName, null, string.Empty, PropertyViewAccess.ReadWrite,
					PropertyViewType.Text, new InputEditorData(ev.EventName, ev.Actions), ev.EventName);
				SetFactories(node.Item, new GenericInputActionEditorFactory(), new GenericInputActionRendererFactory());
				InsertNodeToParent(category, node);
			}
		}

		#endregion

	

		/// <summary>A snapshot of the element's editing state (selection, modify point, property tables, sub-elements);
		/// set: another element's snapshot taken over.</summary>
		public IVisualElemEditState EditState
		{
			get { return new ElementEditState(this); }
			set { ((ElementEditState)value).AssignToElem(this); }
		}

		/// <summary>The element has a static text, which the editor edits in place.</summary>
		public bool SupportsText() => GetVisualElemMember(VisualElemMember.TEXT) != null;

		public IVisualElemMemberList MemberList => _memberList;

		void IVisualElem.GetModifyPoint(ref int nModifyPoint, ref System.Drawing.Point pElemPoint) => GetModifyPoint(out nModifyPoint, out pElemPoint);

		public object GetPropertyRootNode() => PropertyTree;

		/// <summary>The property node of an object of the element (the element's name, an input action…), or of the
		/// type node with the id (its CRC) given; null where the tree has none.</summary>
		public object GetPropertyNodeAsObject(object obj)
		{
			IPropertyViewNode root = PropertyTree;
			if (obj == null)
				return null;
			if (m_htObject2PropertyViewNode[obj] is IPropertyViewNode node)
				return node;
			if (!(obj is long || obj is int))
				return null;
			long id = Convert.ToInt64(obj);
			var stack = new Stack<IPropertyViewNode>();
			if (root != null)
				stack.Push(root);
			while (stack.Count > 0)
			{
				IPropertyViewNode current = stack.Pop();
				if (current.Item != null && m_htPropertyViewItem2TypeNodeId[current.Item] is long nodeId && nodeId == id)
					return current;
				for (int i = current.ChildCount - 1; i >= 0; i--)
					stack.Push(current.GetChild(i));
			}
			return null;
		}
	

		public ITypeNode GetTypeNodeByObject(object obj) => GetTypeNode(obj as IPropertyViewNode2);

		int IVisualElem6.Id
		{
			get { return _nId; }
			set { _nId = value; }
		}

		/// <summary>The group the element is nested in (the group sets it when it is given its elements); null: none.</summary>
		public IVisualElem NestedElementParent { get; internal set; }

		/// <summary>Nested elements keep their rectangles in the visualization's coordinates, so the absolute rectangle is the
		/// element's own.</summary>
		public void GetRect(ref System.Drawing.Rectangle rect, bool bOriginal, bool bNormalize, bool bAbsolute)
		{
			GetRect(ref rect, bOriginal, bNormalize);
		}
	

		/// <summary>Where the element is now, as the element it hands its editing to keeps it.</summary>
		public object CreatePositionInfoObject() => _veVisualElem.CreatePositionInfo();

		public void SetPositionInfoObject(object positionInfo)
		{
			if (!(positionInfo is PositionInfoRotatable position))
				return;
			_veVisualElem.SetPositionInfo(position);
			OnElementChanged(true);
		}
	

		/// <summary>The editor names a pasted or created element and gives it a new identification.</summary>
		string IVisualElem.InstanceName
		{
			get { return _stName; }
			set { _stName = value; }
		}

		Guid IVisualElem.Identification
		{
			get { return _guidIdentification; }
			set { _guidIdentification = value; }
		}
	

		/// <summary>A moved or resized element's region (its centre of rotation) is taken from its rectangle again; a changed
		/// content takes over the element's values; its description tree (with its values) is built again when it is next
		/// asked for. The element keeps nothing derived from its style.</summary>
		public void Update(VisualUpdateFlags flags)
		{
			if ((flags & (VisualUpdateFlags.Region | VisualUpdateFlags.ResetElementBounds)) != 0)
				UpdateCenter();
			if ((flags & VisualUpdateFlags.Content) != 0)
				UpdateChanges();
			InvalidateDescriptionTree();
		}

		/// <summary>The editor's group commands give a group its elements (and take them back).</summary>
		public void SetNestedElements(IVisualElem[] nestedElements)
		{
			NestedElements = nestedElements;
		}

		/// <summary>The frame's references (the first child of its references node) hold a visualization node for each
		/// visualization given, after what else they hold; an element without references is left as it is.</summary>
		public void SetFrameReferences(string[] visualizations)
		{
			ITypeNode references = Utilities.FindFirstTypeNodeByAttribute(DescriptionTree, "DisplayFrameReferencesConfiguration");
			if (references == null || references.ChildCount == 0 || !(references.GetChild(0) is TypeNode holder))
				return;
			List<TypeNode> others = holder.Cast<TypeNode>().Where(n => !(n is VisualizationNode)).ToList();
			holder.RemoveAllChilds();
			foreach (TypeNode node in others)
				holder.AppendChild(node);
			foreach (string stName in visualizations ?? new string[0])
			{
				var node = new VisualizationNode(stName, new TypeNodeType(stName)) { ReferencedVisualization = stName };
				holder.AppendChild(node);
				node.SetOwner(this);
			}
			AttachToFrameInfo();
			OnElementChanged(false);
		}

		/// <summary>The element's rectangle as it is now, normalized (the element keeps one rectangle: the one first
		/// drawn is the same).</summary>
		void IVisualElem.GetRect(ref System.Drawing.Rectangle rect, bool pattern)
		{
			GetRect(ref rect, pattern, true);
		}

		/// <summary>Each property node takes its value, as <see cref="SetPropertyValue"/> sets it; the values the nodes
		/// showed before, in their order (for the editor's undo).</summary>
		public ArrayList PropertiesChanged(IPropertyViewNode[] nodes, ArrayList values)
		{
			var oldValues = new ArrayList();
			for (int i = 0; i < nodes.Length && i < values.Count; i++)
			{
				oldValues.Add(nodes[i].Item.DataObject);
				SetPropertyValue(nodes[i], values[i]);
			}
			return oldValues;
		}

		/// <summary>The element's generated code has no language model guids of its own here (no element type of the
		/// stand-in allocates any), so a pasted element has none to take anew.</summary>
		public void UpdateElementSpecificLanguageModelGuids()
		{
		}

		public event EventHandler<_3S.ElreVia.VisualObject.VisualElementHotkeyConfigurationChangedEventArgs> HotkeysChanged;

		public event EventHandler<_3S.ElreVia.VisualObject.VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights> HotkeysWithAccessRightsChanged;

		/// <summary>The editor hands the element the hotkeys available and the visualization's configuration: kept in
		/// the element's editor context.</summary>
		public void SetHotkeysInformation(_3S.ElreVia.VisualObject.IAvailableHotkeysProvider availableHotkeysProvider, _3S.ElreVia.VisualObject.IHotkeysConfiguration hotkeysConfiguration)
		{
			_editorContext.SetHoteysInfo(availableHotkeysProvider, hotkeysConfiguration);
		}

		/// <summary>The access rights of the user groups: none are given here (the stand-in has no visualization user
		/// management, see <see cref="AddUserManagementNode"/>), so the element is not limited.</summary>
		private VisuAccessRightGrid _userMgmtAccessRights = new VisuAccessRightGrid();

		public VisuAccessRightGrid UserMgmtAccesRights => _userMgmtAccessRights;

		/// <summary>The element's type (its signature) carries the attribute 'RectangleType'.</summary>
		public bool RectangleType =>
			(Signature ?? LanguageModelUtilities.FindSignatureGlobally(_stTypeName))?.HasAttribute(VisualElemRepository.Attributes.RectangleType) == true;

		/// <summary>The element turned by its angle about its centre.</summary>
		public IVisualElemTransformation Transformation => _veVisualElem is VisualRectElem rect ? new VisualRectElem.Rotation(rect) : null;

		internal partial class VisualRectElem
		{
			internal sealed class Rotation : IVisualElemTransformation
			{
				private readonly VisualRectElem _elem;

				internal Rotation(VisualRectElem elem)
				{
					_elem = elem;
				}

				public bool IsRotation => _elem.Angle % 360 != 0;

				public void RotatePoint(ref System.Drawing.Point pt)
				{
					pt = _elem.Rotate(pt, 1);
				}
			}
		}

		/// <summary>The version of the element library the element was made with or last brought up to.</summary>
		[DefaultSerialization("ElementVersion")]
		[_3S.ElreVia.Core.StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string _stElementVersion = string.Empty;

		public void UpdateElementVersion(Version version)
		{
			_stElementVersion = version?.ToString() ?? string.Empty;
		}

		/// <summary>The element's sub-elements (a table's cells, a group's elements) and theirs, depth first.</summary>
		public IVisualElemList GetAllSubElements()
		{
			var all = new List<IVisualElem>();
			AddAllSubElements(this, all);
			return new VisualElemList(all);
		}

		private static void AddAllSubElements(IVisualElem elem, List<IVisualElem> all)
		{
			IEnumerable<IVisualElem> subElements = (elem as IVisualElem8)?.GetSubElements() ?? Enumerable.Empty<IVisualElem>();
			foreach (IVisualElem sub in subElements.Concat((elem as IVisualElem5)?.NestedElements ?? new IVisualElem[0]))
			{
				all.Add(sub);
				AddAllSubElements(sub, all);
			}
		}

		/// <summary>Shown instead of the element's text (<see cref="Text"/>) while it is set; null: none.</summary>
		private string _stTemporaryText;

		/// <summary>A text to show instead of the element's own; an empty one resets it only when forced.</summary>
		public void SetTemporaryText(string text, bool force)
		{
			if (!string.IsNullOrEmpty(text))
				_stTemporaryText = text;
			else if (force)
				_stTemporaryText = null;
		}

		/// <summary>Data the element type's delegate adds to the element under that name; null: none.</summary>
		public object GetAdditionalData(string stWhichData) => (_visualElemDelegate as IVisualElemDelegate2)?.GetAdditionalData(stWhichData, this);

		/// <summary>The input events the element type's delegate gives the element; null: none.</summary>
		public IInputEvent[] InternalInputEvents => (_visualElemDelegate as IVisualElemDelegate2)?.GetInternalInputEvents(_subElements, this);

		/// <summary>The element whose description tree holds the node: this one, else the sub-element (at any depth) that
		/// holds it; null where none does.</summary>
		public IVisualElem GetOwningElement(ITypeNode node)
		{
			if (node == null)
				return null;
			foreach (IVisualElem elem in new IVisualElem[] { this }.Concat(GetAllSubElements()))
			{
				if (elem.DescriptionTree != null && FindTypeNode(elem.DescriptionTree.TypeNodes, n => ReferenceEquals(n, node)) != null)
					return elem;
			}
			return null;
		}
	}
}
