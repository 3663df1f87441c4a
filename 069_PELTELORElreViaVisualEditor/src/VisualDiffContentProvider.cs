using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualEditor.Hotkeys;
using PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal class VisualDiffContentProvider : IDiffGenericContentProvider, ITraceMgrPacketDiffGenericContentProvider2
    {
        #region private members

        protected readonly int _nLeftProjectHandle;
        protected readonly int _nRightProjectHandle;
        protected readonly Guid _leftObjectGuid;
        protected readonly Guid _rightObjectGuid;

        protected IDiffGenericViewer _parentViewer;
        private CompoundVisualEditor _edLeft;
        private CompoundVisualEditor _edRight;
        private List<int> _elementsToCheck = null;
        private IHotkeysDiffSnippetProvider _hotkeysDiff;
        private readonly IHierarchicalPropertiesDiffSnippetProvider _hierarchicalPropertiesDiff;
        protected readonly IDiffGenericModificationsTable _modifications;
        protected bool _bInterfaceListNodeCalled = false;
        protected InterfaceListNode _leftInterfaceListNode;
        protected IDiffGenericSnippetProvider _inputActionsFromVisuElementDiffSnippetProvider;
        protected Dictionary<int, IVisualizationNode[]> _htLeftIdNodes;
        protected Dictionary<int, IVisualizationNode[]> _htRightIdNodes;
        protected Hashtable _htUsedElementProperties = new Hashtable();

        protected Dictionary<string, List<string>> _criticalNodeAttributes = new Dictionary<string, System.Collections.Generic.List<string>>();

        protected Dictionary<IDiffGenericNode, bool> _additionalAcceptedNodes = new Dictionary<IDiffGenericNode, bool>();

        protected List<IDiffVisualElemSnippetProvider> _additionalSnippetProviders = new List<IDiffVisualElemSnippetProvider>();

        #endregion

        internal static readonly string ATTRIBUTE_COLUMN_TEMPLATE = "ColumnTemplate";
        internal static readonly string ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE = "TemplateSelectionNode";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="nLeftProjectHandle">The project handle of the left object.</param>
        /// <param name="leftObjectGuid">The guid of the left object.</param>
        /// <param name="nRightProjectHandle">The project handle of the right object.</param>
        /// <param name="rightObjectGuid">The guid of the right object.</param>
        internal VisualDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, CompoundVisualEditor edLeft, CompoundVisualEditor edRight, List<int> elementsToCheck)
        {
            _nLeftProjectHandle = nLeftProjectHandle;
            _leftObjectGuid = leftObjectGuid;
            _nRightProjectHandle = nRightProjectHandle;
            _rightObjectGuid = rightObjectGuid;
            _elementsToCheck = elementsToCheck;

            _hotkeysDiff = new HotkeysDiffContentProvider();
            _hotkeysDiff.Parent = this;
            _hotkeysDiff.Initialize(new VisualObjectHotkeyConfigurationProvider());

            _hierarchicalPropertiesDiff = new HierarchicalPropertiesDiffContentProvider();
            _hierarchicalPropertiesDiff.Parent = this;
            _hierarchicalPropertiesDiff.Initialize(new HierarchicalPropertiesProviderFromObject());

            //init critical node attributes
            List<string> list = new List<string>();
            list.Add("C8EF9CDB-E204-4382-AAAD-687D97488A83");
            list.Add("7CC6AC06-A9C0-4224-AA73-90DF22A85D18");
            _criticalNodeAttributes.Add("ComplexPropertyChangeListener", list);      

            list = new List<string>();
            list.Add("true");
            _criticalNodeAttributes.Add("VisualDiffCriticalChange", list);

            list = new List<string>();
            list.Add("");
            _criticalNodeAttributes.Add("TableColumns", list);

            _inputActionsFromVisuElementDiffSnippetProvider = APEnvironment.CreateInputActionsFromVisuElementDiffSnippetProvider();
            _inputActionsFromVisuElementDiffSnippetProvider.Parent = this;

            _edLeft = edLeft;
            _edRight = edRight;

            // Must run before GetTree, because tree building may read the frame and tab-control
            // node maps through HtLeftIdNodes and HtRightIdNodes.
            GetFrameAndTabControl(_nLeftProjectHandle, _leftObjectGuid, _edLeft, _nRightProjectHandle, _rightObjectGuid, _edRight, out _htLeftIdNodes, out _htRightIdNodes);

            //initialize the visual element nodes for the left and the right object
            GetTree(_nLeftProjectHandle, _leftObjectGuid, _edLeft, true, true);
            // Without a right editor, the right init pass is skipped and both node maps stay
            // empty.
            if (edRight != null)
            {
                GetTree(_nRightProjectHandle, _rightObjectGuid, _edRight, true, false);
            }

            // The table is created last, so the init GetTree calls above pass a null
            // _modifications to CreateNodeForElem.
            _modifications = APEnvironment.CreateDiffModificationsTable();
        }

        private void GetFrameAndTabControl(int _nLeftProjectHandle, Guid _leftObjectGuid, CompoundVisualEditor _edLeft, int _nRightProjectHandle, Guid _rightObjectGuid, CompoundVisualEditor _edRight,
                                           out Dictionary<int, IVisualizationNode[]> htLeftIdNodes, out Dictionary<int, IVisualizationNode[]> htRightIdNodes)
        {
            // With no right object there is nothing to pair, so both maps are returned empty.
            if (_edRight == null)
            {
                htLeftIdNodes = new Dictionary<int, IVisualizationNode[]>();
                htRightIdNodes = new Dictionary<int, IVisualizationNode[]>();
                return;
            }

            _edLeft.GetObjectToRead();
            _edRight.GetObjectToRead();
            IVisualObject voLeft = ((VisualEditor)_edLeft.VisualEditor).CurrentVisualObject;
            IVisualObject voRight = ((VisualEditor)_edRight.VisualEditor).CurrentVisualObject;

            Debug.Assert(voLeft != null, "vo != null");
            (_edLeft.VisualEditor as VisualEditor).AssignToElementsForReading(voLeft);
            Debug.Assert(voRight != null, "vo != null");
            (_edRight.VisualEditor as VisualEditor).AssignToElementsForReading(voRight);

            IVisualElemList leftList = voLeft.VisualElemList;
            IVisualElemList rightList = voRight.VisualElemList;

            //get all "TabControl", "Frame" and "Reference" elements
            Dictionary<int, IVisualElem6> htLeftIdElem = FindFrameAndTabControl(leftList);
            Dictionary<int, IVisualElem6> htRightIdElem = FindFrameAndTabControl(rightList);

            //diff the element ids
            List<int> toRemove = new List<int>();

            foreach (int id in htLeftIdElem.Keys)
            {
                if (!htRightIdElem.ContainsKey(id))
                {
                    //remove from list
                    toRemove.Add(id);
                }
            }

            foreach (int id in toRemove)
            {
                htLeftIdElem.Remove(id);
            }

            toRemove.Clear();
            foreach (int id in htRightIdElem.Keys)
            {
                if (!htLeftIdElem.ContainsKey(id))
                {
                    //remove from list
                    toRemove.Add(id);
                }
            }

            foreach (int id in toRemove)
            {
                htRightIdElem.Remove(id);
            }
            toRemove.Clear();

            htLeftIdNodes = FindAllVisualizationNodes(htLeftIdElem);
            htRightIdNodes = FindAllVisualizationNodes(htRightIdElem);

            // Diff the typenodes. Width, Height, Sizemode
            foreach (KeyValuePair<int, IVisualizationNode[]> id in htLeftIdNodes)
            {
                if (htRightIdNodes.ContainsKey(id.Key) == false)
                {
                    toRemove.Add(id.Key);
                    break;
                }
                // Are the number of typenodes for every updateframe the same?
                else if (id.Value.Count() != htRightIdNodes[id.Key].Count())
                {
                    toRemove.Add(id.Key);
                    continue;
                }
                else
                {
                    IVisualizationNode[] left = id.Value;
                    IVisualizationNode[] right = htRightIdNodes[id.Key];
                    // Is childcount the same for all typenodes?
                    for (int i = 0; i < left.Count(); i++)
                    {
                        if (left[i].ChildCount != right[i].ChildCount)
                        {
                            toRemove.Add(id.Key);
                            break;
                        }
                    }
                }
            }

            // An id is removed from both maps, so their key sets stay the same.
            foreach (int id in toRemove)
            {
                htLeftIdNodes.Remove(id);
                htRightIdNodes.Remove(id);
            }
        }

        private Dictionary<int, IVisualizationNode[]> FindAllVisualizationNodes(Dictionary<int, IVisualElem6> htLeftIdElem)
        {
            Dictionary<int, IVisualizationNode[]> htIdNodes = new Dictionary<int, IVisualizationNode[]>();

            foreach (IVisualElem6 elem in htLeftIdElem.Values)
            {
                // Add throws on a duplicate id, but the keys come from a dictionary that is
                // already keyed by id.
                htIdNodes.Add(elem.Id, UpdateFrameUtils.FindAllVisualizationNodes(elem.DescriptionTree.TypeNodes));
            }
            return htIdNodes;
        }

        private Dictionary<int, IVisualElem6> FindFrameAndTabControl(IVisualElemList list)
        {
            Dictionary<int, IVisualElem6> htLeftIdElem = new Dictionary<int, IVisualElem6>();
            for (int i = 0; i < list.Count; ++i)
            {
                IVisualElem6 elem = list.GetVisualElem(i) as IVisualElem6;
                if (elem != null)
                {
                    
                    // Only these three element names are collected. Other elements, and elements
                    // that do not implement IVisualElem6, are ignored.
                    if (elem.ElementName == "TabControl" || elem.ElementName == "Frame" || elem.ElementName == "Reference")
                    {
                        // Add throws if two frame, tab-control or reference elements share an id.
                        htLeftIdElem.Add(elem.Id, elem);
                    }
                }
            }
            return htLeftIdElem;
        }

        internal void AddAdditionalSnippetProvider(IDiffVisualElemSnippetProvider provider)
        {
            _additionalSnippetProviders.Add(provider);
        }

        internal IDiffGenericSnippetProvider InputActionsFromVisuElementDiffSnippetProvider
        {
            get
            {
                // If the field has been cleared, a new provider is created here, but its Parent is
                // not set as it is in the constructor.
                if (_inputActionsFromVisuElementDiffSnippetProvider == null)
                {
                    _inputActionsFromVisuElementDiffSnippetProvider = APEnvironment.CreateInputActionsFromVisuElementDiffSnippetProvider();
                }
                return _inputActionsFromVisuElementDiffSnippetProvider;
            }
        }

        /// <summary>
        /// Checks if the node attributes include one of the critical attributes.
        /// </summary>
        /// <param name="attributes">The node attribute of the type node.</param>
        /// <returns>True if a critical attribute has been found, otherwise false.</returns>
        internal bool HasCriticalNodeAttribute(ITypeNodeAttributes attributes)
        {
            foreach (string attribute in _criticalNodeAttributes.Keys)
            {
                if (attributes.HasAttribute(attribute))
                {
                    foreach (string value in _criticalNodeAttributes[attribute])
                    {
                        // The stored attribute value is compared against every listed value, and
                        // the first match wins.
                        if (String.Equals(attributes.GetAttributeValue(attribute), value, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        internal bool HasElementProperty(string elementProperty)
        {
            return _htUsedElementProperties.ContainsKey(elementProperty);
        }

        internal object GetElementProperty(string elementProperty)
        {
            return _htUsedElementProperties[elementProperty];
        }

        internal void AddElementProperty(string elementProperty, object value)
        {
            // Only the first value given for a property is kept. Later adds with the same key are
            // ignored.
            if (!_htUsedElementProperties.ContainsKey(elementProperty))
            {
                _htUsedElementProperties.Add(elementProperty, value);
            }
        }

        internal bool InterfaceListNodeCalled
        {
            get
            {
                return _bInterfaceListNodeCalled;
            }
            set
            {
                _bInterfaceListNodeCalled = value;
            }
        }

        internal CompoundVisualEditor EdLeft
        {
            get
            {
                return _edLeft;
            }
        }

        internal CompoundVisualEditor EdRight
        {
            get
            {
                return _edRight;
            }
        }

        internal Dictionary<int, IVisualizationNode[]> HtLeftIdNodes
        {
            get
            {
                return _htLeftIdNodes;
            }
        }

        internal Dictionary<int, IVisualizationNode[]> HtRightIdNodes
        {
            get
            {
                return _htRightIdNodes;
            }
        }
        #region IDiffGenericContentProvider Members

        public IDiffGenericViewer ParentViewer
        {
            get { return _parentViewer; }
            set
            {
                // The viewer is required, since parent lookups during acceptance go through it.
                if (value == null)
                {
                    throw new ArgumentNullException("ContainingViewer");
                }

                _parentViewer = value;
            }
        }

        public IDiffGenericNode GetLeftTree()
        {
            return GetTree(_nLeftProjectHandle, _leftObjectGuid, _edLeft, false, true);
        }

        public IDiffGenericNode GetRightTree()
        {
            return GetTree(_nRightProjectHandle, _rightObjectGuid, _edRight, false, false);
        }

        private IDiffGenericNode GetBackgroundNode(IVisualElemList3 elemList)
        {
            IBackgroundSettings background = elemList.Background;
            IBackgroundSettings2 background2 = background as IBackgroundSettings2;
            //background
            CategoryDiffNode nodeVisualBackground = new CategoryDiffNode(this, Strings.VisualBackground_Name, Icons.BackgroundIconSmall);
            // The setter delegate runs on the modifiable object when the change is accepted. The
            // value is cast to bool, so the stored value must be a bool.
            nodeVisualBackground.AddChild(new SettingDiffNode(this, _modifications, Strings.Diff_UseBackgroundColor, background.UseBackgroundColor, delegate(IVisualObject voModify, object value) { ((IVisualElemList3)voModify.VisualElemList).Background.UseBackgroundColor = (bool)value; }));
            // The value is cast to int when the change is written back.
            nodeVisualBackground.AddChild(new SettingDiffNode(this, _modifications, Strings.Diff_BackgroundColor, background.BackgroundColor, delegate(IVisualObject voModify, object value) { ((IVisualElemList3)voModify.VisualElemList).Background.BackgroundColor = (int)value; }));
            // The named colour row appears only when the background implements
            // IBackgroundSettings2.
            if (background2 != null)
            {
                NamedColorBackgroundValueNode namedColorValueNode = new NamedColorBackgroundValueNode(this, _modifications, background2.NamedBackgroundColor);
                nodeVisualBackground.AddChild(new SettingDiffNode(this, Strings.Diff_NamedBackgroundColor, namedColorValueNode));

            }
            return nodeVisualBackground;

        }

        private void AddGeneralNode(SentinelCategoryDiffNode category, IVisualObject vo)
        {
            CategoryDiffNode generalNode = new CategoryDiffNode(this, Strings.CategoryGeneral, null);
            // This is a hard cast, so it throws when vo does not implement IVisualObject8. The
            // null check after it only catches a null vo.
            IVisualObject8 vo8 = (IVisualObject8)vo;
            if (vo8 != null)
            {
                // The stored version number maps to a display name: 0, 1 and 2 each have their own
                // label.
                MappedValueDiffNode mappingNode = new MappedValueDiffNode(this, _modifications, vo8.VisuSizeAlgorithmVersion,
                    delegate(IVisualObject voModify, object value) { ((IVisualObject8)voModify).VisuSizeAlgorithmVersion = (int)value; },
                    new Dictionary<object, string>() {
                            {0, Strings.SizeAlgorithm_Org},
                            {1, Strings.SizeAlgorithm_RespectingLineWidths},
                            {2, Strings.SizeAlgorithm_RespectingScrollbarlocation}
                        });
                generalNode.AddChild(new SettingDiffNode(this, Strings.NodeVisuVersion, mappingNode));
            }
            category.AddChild(generalNode);
        }

        private InterfaceListNode GetInterfaceNode(IVisualObject vo)
        {
            InterfaceListNode interfaceValueNode = new InterfaceListNode(this, Strings.Diff_Interface, APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.ShowInterfaceEditorSmall.ico"));
            // The interface text becomes one node per line, split on newline only. Any carriage
            // returns stay at the ends of the lines.
            string[] iecLines = vo.Interface.Text.Split('\n');
            for (int lineIndex = 0; lineIndex < iecLines.Length; lineIndex++)
            {
                interfaceValueNode.AddChild(new InterfaceValueNode(this, _modifications, iecLines[lineIndex]));
            }
            return interfaceValueNode;
        }


        private ListCategoryNodeWrapper GetHotKeysNode(IVisualObject4 vo4)
        {
            // The hotkey list node is always added, but it is empty when the object has no hotkey
            // configuration.
            IHotkeysConfiguration hotkeys = vo4 == null ? null : vo4.Hotkeys;
            ListCategoryNodeWrapper hotKeysList = new ListCategoryNodeWrapper(this, Strings.Diff_Hotkeys, APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.ShowHotkeysEditorSmall.ico"));
            if (hotkeys != null)
            {
                IDiffGenericNode subTree = _hotkeysDiff.GetTree(vo4, null);
                Debug.Assert(subTree != null, "subTree != null");

                IDiffGenericListNode listNode = subTree as IDiffGenericListNode;
                Debug.Assert(listNode != null, "listNode != null");

                // The wrapper keeps the provider's list node as its base list, and the subtree's
                // children are added directly below the wrapper.
                hotKeysList.SetBaseList(listNode);
                //hang the contents of this subtree into our tree
                foreach (IDiffGenericNode childNode in subTree.ChildNodes)
                {
                    hotKeysList.AddChild(childNode);
                }

            }
            return hotKeysList;
        }

        private ListCategoryNodeWrapper GetHierarchicalPropertiesNode(IVisualObject vo)
        {
            IVisualObject9 vo9 = vo as IVisualObject9;
            ListCategoryNodeWrapper hierarchicalPropertiesList = new ListCategoryNodeWrapper(this, Strings.Diff_FrameInterface, APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.ShowInterfaceEditorSmall.ico"));
            // Objects that do not implement IVisualObject9 get an empty frame interface node.
            if (vo9 != null)
            {
                IDiffGenericNode subTree = _hierarchicalPropertiesDiff.GetTree(vo9, null);
                Guard.NotNull(subTree, "subTree");

                IDiffGenericListNode listNode = subTree as IDiffGenericListNode;
                Guard.NotNull(listNode, "listNode");

                hierarchicalPropertiesList.SetBaseList(listNode);
                foreach (IDiffGenericNode childNode in subTree.ChildNodes)
                {
                    hierarchicalPropertiesList.AddChild(childNode);
                }
            }
            return hierarchicalPropertiesList;
        }

        /// <summary>
        /// Resets the element bounds of the compared objects and optionally disposes the editors.
        /// </summary>
        internal void InvalidateChangedObjects(bool bDispose)
        {
            // Element bounds are reset on both objects before any disposal, so later reads compute
            // bounds again.
            if (_edLeft != null)
            {
                ((VisualEditor)_edLeft.VisualEditor).CurrentVisualObject.VisualElemList.Update(VisualUpdateFlags.ResetElementBounds);
                if (bDispose)
                    _edLeft.Dispose();
            }
            if (_edRight != null)
            {
                ((VisualEditor)_edRight.VisualEditor).CurrentVisualObject.VisualElemList.Update(VisualUpdateFlags.ResetElementBounds);
                if (bDispose)
                    _edRight.Dispose();
            }
        }

        private IDiffGenericNode GetTree(int projectHandle, Guid objectGuid, CompoundVisualEditor editor, bool bInit, bool bLeft)
        {
            IMetaObject mo = editor.GetObjectToRead();
            IVisualObject vo = ((VisualEditor)editor.VisualEditor).CurrentVisualObject;
            IVisualObject4 vo4 = vo as IVisualObject4;
            IVisualObject9 vo9 = vo as IVisualObject9;

            Debug.Assert(vo != null, "vo != null");
            VisualEditor ed = editor.VisualEditor as VisualEditor;
            ed.AssignToElementsForReading(vo);

            Hashtable htImages = ed.ImageHashtable;

            VisualElemListDiffNode elemListNode = new VisualElemListDiffNode(this, null, Strings.Diff_VisualElementList, APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.ShowVisualElemListSmall.ico"));

            if (bInit)
            {
                IVisualElemList voList = vo.VisualElemList;
                for (int i = 0; i < voList.Count; ++i)
                {
                    // A null filter means every element is compared. Otherwise only the listed
                    // element indexes are compared.
                    if (_elementsToCheck == null || _elementsToCheck.Contains(i))
                    {
                        elemListNode.AddChild(VisualDiffUtilities.CreateNodeForElem(this, _modifications, vo, voList.GetVisualElem(i), htImages, bInit, bLeft));
                    }
                }
                // The init pass returns null. The element nodes it builds are not added to any
                // tree that is returned.
                return null;
            }

            SentinelDiffNode mainNode = new SentinelDiffNode(this);
            SentinelCategoryDiffNode categoryNode = new SentinelCategoryDiffNode(this, mo.Name, Icons.VisuIconSmall);

            AddGeneralNode(categoryNode, vo);

            // This is a hard cast, so the element list must implement IVisualElemList3.
            IVisualElemList3 voList3 = (IVisualElemList3)vo.VisualElemList;
            categoryNode.AddChild(GetBackgroundNode(voList3));

            InterfaceListNode interfaceNode = GetInterfaceNode(vo);
            categoryNode.AddChild(interfaceNode);
            // Only the left interface node is kept, because Finish writes interface changes into
            // the left object.
            if (bLeft)
            {
                _leftInterfaceListNode = interfaceNode;
            }

            for (int i = 0; i < voList3.Count; ++i)
            {
                if (_elementsToCheck == null || _elementsToCheck.Contains(i))
                {
                    elemListNode.AddChild(VisualDiffUtilities.CreateNodeForElem(this, _modifications, vo, voList3.GetVisualElem(i), htImages, bInit, bLeft));
                }
            }
            categoryNode.AddChild(elemListNode);

            // The category children are added in this order: general, background, interface,
            // elements, hotkeys, frame interface.
            categoryNode.AddChild(GetHotKeysNode(vo4));
            //hierarchical properties?
            categoryNode.AddChild(GetHierarchicalPropertiesNode(vo9));
            mainNode.AddChild(categoryNode);
            return mainNode;
        }

        /// <summary>
        /// Only visual elements, interface lines and members of a right-side input action list can
        /// be inserted.
        /// </summary>
        private bool CanInsert(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");

            IDiffGenericNodePair parent = GetParentNode(node);
            // An insertion needs a parent with a left-side list to insert into. Without one,
            // nothing can be accepted.
            if (parent == null || parent.Left == null)
            {
                return false;
            }

            //check if the node is a member of the visuelemlist (we check members, if yes also facets then it will be impossible to accept the basic image editor add)
            //check if it is a member of the input action list
            return node is VisualElemDiffNode ||
                   node is InterfaceValueNode ||
                   (parent != null &&
                    parent.Right is VisualInputActionListDiffNode);
        }

        /// <summary>
        /// Unlike CanInsert, this does not require a left-side parent. Delete later asserts that
        /// parent.Left is a list node.
        /// </summary>
        private bool CanDelete(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");

            IDiffGenericNodePair parent = GetParentNode(node);
            //check if the node is a member of the visuelemlist (we check members, if yes also facets then it will be impossible to accept the basic image editor add)
            //check if it is a member of the input action list
            return node is VisualElemDiffNode ||
                   node is InterfaceValueNode ||
                   (parent != null &&
                    parent.Left is VisualInputActionListDiffNode);
        }

        #region IDiffGenericContentProviderBlockAccept Members

        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            // A node that exists only on the right is an insertion into the left list, and a node
            // only on the left is a deletion.
            if (selection.Left == null)
            {
                return CanInsert(selection.Right);
            }

            if (selection.Right == null)
            {
                return CanDelete(selection.Left);
            }

            //deny changes if a visual element belongs to a type node which is a critical change. In this case the diff viewer does not allow to change single properties.
            //It will be possible to delete or add the complete visual element.

            //Condition is fulfilled if Left and Right are VisualDiffAttributNodes in one of the following cases:
            //the property is from type DisplayableAttribute (position, rotation, color)
            //the property is a dynamic array
            //the property is a named color
            //the property is a sentinel category
            //the property is a frame parameter
            if ((selection.Left is PropertyValueNode && selection.Right is PropertyValueNode) ||
                (selection.Left is ValueDiffNode && selection.Right is ValueDiffNode) ||
                (selection.Left is DynamicArrayDiffNode && selection.Right is DynamicArrayDiffNode) ||
                (selection.Left is NamedColorBackgroundValueNode && selection.Right is NamedColorBackgroundValueNode) ||
                (selection.Left is SentinelCategoryDiffNode && selection.Right is SentinelCategoryDiffNode) ||
                (selection.Left is FrameParameterDiffNode && selection.Right is FrameParameterDiffNode))
            {
                //disable property change if parent contains critical attribute
                IDiffGenericNodePair visualDiffTypeNode = GetParentNode(selection.Left);
                while (visualDiffTypeNode != null && visualDiffTypeNode.Left != null)
                {
                    if (visualDiffTypeNode.Left is CriticalPropertiesDiffNode)
                    {
                        break;
                    }
                    visualDiffTypeNode = GetParentNode(visualDiffTypeNode.Left);
                }
                if (visualDiffTypeNode != null && visualDiffTypeNode.Left is CriticalPropertiesDiffNode)
                {
                    return false;
                }

                //disable property changes for table columns
                if (selection.Left is PropertyValueNode && ((PropertyValueNode)selection.Left).HasAttribute(ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE))
                {
                    return false;
                }

                return true; 
            }
            // Interface lines and whole critical-property groups can be accepted singly. Any other
            // pair type with both sides present is refused.
            return (selection.Left is InterfaceValueNode && selection.Right is InterfaceValueNode)
                || (selection.Left is CriticalPropertiesDiffNode && selection.Right is CriticalPropertiesDiffNode);
        }

        private IDiffGenericNodePair GetParentNode(IDiffGenericNode node)
        {
            if (node == null)
            {
                return null;
            }

            // ParentViewer must be set before any parent lookup, or this throws a null reference.
            return ParentViewer.GetParentNode(node);
        }

        private void Insert(IDiffGenericNode nodeToInsert)
        {
            Debug.Assert(nodeToInsert != null, "nodeToInsert != null");

            IDiffGenericListMemberNode listMemberNode = nodeToInsert as IDiffGenericListMemberNode;
            Debug.Assert(listMemberNode != null, "listMemberNode != null");

            IDiffGenericNodePair parent = GetParentNode(nodeToInsert);
            Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");

            // Insertions and deletions are always recorded against the left-side list.
            IDiffGenericListNode listNode = parent.Left as IDiffGenericListNode;
            Debug.Assert(listNode != null, "listNode != null");

            _modifications.AcceptInsertionToList(listNode, listMemberNode);
        }

        private void Delete(IDiffGenericNode nodeToDelete)
        {
            Debug.Assert(nodeToDelete != null, "nodeToDelete != null");

            IDiffGenericListMemberNode listMemberNode = nodeToDelete as IDiffGenericListMemberNode;
            Debug.Assert(listMemberNode != null, "listMemberNode != null");

            IDiffGenericNodePair parent = GetParentNode(nodeToDelete);
            Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");

            IDiffGenericListNode listNode = parent.Left as IDiffGenericListNode;
            Debug.Assert(listNode != null, "listNode != null");

            _modifications.AcceptDeletionFromList(listNode, listMemberNode);
        }

        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            // Insert and Delete assume that CanAcceptSingle has already passed, and they only
            // assert their structure. This method itself always returns true.
            if (selection.Left == null)
            {
                Insert(selection.Right);
            }
            else if (selection.Right == null)
            {
                Delete(selection.Left);
            }
            else
            {
                _modifications.AcceptValueModification(selection);
            }
            return true;
        }

        public bool CanAcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            bool isBlockAcceptable = false;
            //allow block accept of COCL value nodes
            if (selection.Left is PropertyValueNode &&
                selection.Right is PropertyValueNode &&
                ((PropertyValueNode)selection.Left).HasAttribute(ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE))
            {
                isBlockAcceptable = true;
            }

            return isBlockAcceptable;
        }


        /// <summary>
        /// Block diff is implemented only for "ColumnTemplate" property. Visual Editor passes just one Selection. Other modified nodes are found by Visual Editor.
        /// 
        /// For descriptions of tables (COCL_CTableModelDataModel) the block accept function has been implemented. Wrong block accept can lead to incorrect behavior of the ElreVia xml merge algorithm.
        /// If a user makes changes in the visual editor and saves the ElreVia project in different ways, the block accept is called a different number of times.
        /// ElreVia xml merge (default) works always correctly if the block accept is called 2n times. (in the current ColumnTemplate implementation possible n = 2,4,6)
        /// It works sometimes incorrectly if the block accept will be called n times (not tested for every number
        /// It works always incorrectly if the block accept will called 2n+1 times.
        /// 
        /// Details: By calling the block accept the properties will be found that exist both in the left and the right node. At the end a common selection list with these properties will be created.
        /// Possible cases for the properties of sublists:
        /// Case 1: The algorithm could find both properties that exist in the left and the right node with same parent. In this case the modification ist done for the two nodes.
        /// Case 2: The algorithm could find only one property that exist in the left and the right. In this case the modifications have to be done to the (left & right) or (left)
        /// node if either the left or the right parent node could be found.
        /// Case 3: The algorithm could find neither the left nor the right node. e.g. Two different columns in one diff-view. The left nodes belong to the column on the left, the right nodes to the row on the left.
        /// In this case no selection will be considered for the result and no modification is done.
        /// Case 4: The property of column two has been changed and user chooses "Save (Local) As ..." on column one.
        /// 
        /// </summary>
        /// <param name="selection"></param>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
        {
            Dictionary<IDiffGenericNodePair, bool> columnTemplateDiff = new Dictionary<IDiffGenericNodePair, bool>();
            // The selected pair is always recorded as a value modification, even when it is not a
            // pair of PropertyValueNode and the rest of the method is skipped.
            _modifications.AcceptValueModification(selection);

            if (selection.Left is PropertyValueNode && selection.Right is PropertyValueNode) 
            {
                // Only selected node has to be returned to make methods in visual editor easier.
                // All other ColumnTemplate-Nodes will be found by the algorithm in VisualEditor.CommonTableModelDataModelSettingsDiffDialog.FindColumnTemplate
                columnTemplateDiff.Add(selection, true);
                // Every ColumnTemplate node in the viewer is checked, but only those whose parent
                // matches the selection's grandparent on either side are returned with the
                // selection.
                foreach (IDiffGenericNodePair node in ParentViewer.FindNodes(ATTRIBUTE_COLUMN_TEMPLATE))
                {
                    IDiffGenericNodePair leftParent = GetParentNode(node.Left);
                    IDiffGenericNodePair rightParent = GetParentNode(node.Right);
                    bool connectedByTemplateSelectionNode = false;
                    bool additionalNode = true;// Needed for special blockaccept cases
                    if (leftParent != null)
                    {
                        IDiffGenericNodePair selectionLeftParent = GetParentNode(selection.Left); // category types for IEC-column
                        // Goes up two levels from the selection, so a found node counts as
                        // connected only when its direct parent equals the selection's
                        // grandparent. Both GetParentNode calls must return a pair here, or this
                        // throws.
                        selectionLeftParent = GetParentNode(selectionLeftParent.Left); // category
                        if (leftParent.Left == selectionLeftParent.Left)// Parent equal? Categories, TemplateSelection or ColumnTemplate? (Can't be equal because always different ColumnTemplates)
                        {
                            connectedByTemplateSelectionNode = true;
                            // A left-side match is already handed back to the editor through the
                            // returned list, so it is not also recorded in
                            // _additionalAcceptedNodes.
                            additionalNode = false; // select just node with corresponding parent but don't add to additionalList
                        }
                    }
                    if (rightParent != null)
                    {
                        IDiffGenericNodePair selectionRightParent = GetParentNode(selection.Right);
                        // Same two-level climb on the right side. A right-side match alone still
                        // connects the node, but leaves additionalNode true.
                        selectionRightParent = GetParentNode(selectionRightParent.Right);
                        if (rightParent.Right == selectionRightParent.Right) // Parent equal? Categories, TemplateSelection or ColumnTemplate?
                        {
                            connectedByTemplateSelectionNode = true;
                        }
                    }
                    if (connectedByTemplateSelectionNode)
                    {
                        columnTemplateDiff.Add(node, true);
                        // additionalAcceptedNodes is needed because Visual Editor doesn't know about nodes that aren't found by the algorithm (additional Left&Right Nodes CaseOne & Special blockaccept cases (also Case2))
                        // The nodes found in FindColumnTemplate (Visual Editor CommonTableModelDataModelSettingsDiffDialog) are the nodes that have been returned to the Visual Editor
                        if (additionalNode)
                        {
                            bool bLeftRight;
                            // Each further block accept on the same right node flips the stored
                            // flag. For example, a first call stores true, a second stores false
                            // and a third stores true again. Finish assigns the node only while
                            // the flag is true, so an odd number of accepts assigns it and an even
                            // number does not.
                            if(_additionalAcceptedNodes.TryGetValue(node.Right, out bLeftRight))
                            {
                                _additionalAcceptedNodes[node.Right] = !bLeftRight;// Toggle between right and left Node
                            }
                            else
                            {
                                _additionalAcceptedNodes.Add(node.Right, true);
                            }
                        }
                    }
                }
            }
            return columnTemplateDiff;
        }

        #endregion

        public bool IsDirty()
        {
            foreach( IDiffVisualElemSnippetProvider provider in _additionalSnippetProviders)
            {
                if(provider.IsDirty())
                {
                    return true;
                }
            }
            // The provider counts as dirty when any additional snippet provider, the modifications
            // table, or the hotkey, input action or hierarchical properties provider has pending
            // changes.
            return _modifications.IsDirty()
                || ((IDiffGenericContentProviderBase)_hotkeysDiff).IsDirty()
                || ((IDiffGenericContentProviderBase)_inputActionsFromVisuElementDiffSnippetProvider).IsDirty()
                || ((IDiffGenericContentProviderBase)_hierarchicalPropertiesDiff).IsDirty();
        }

        public void Finish(IObject obj, bool commit)
        {
        }

        public void Finish(bool commit)
        {
            // When there is nothing to commit, the editors are only reset and disposed. No object
            // is fetched for modification.
            if (!commit || !IsDirty())
            {
                InvalidateChangedObjects(true);
                return;
            }
            IMetaObject mo = null;
            try
            {
                // The editor is replaced by a fresh one that is reloaded from the project, so
                // changes are written to a modifiable copy rather than to the read-only editor
                // used to build the trees.
                _edLeft = new CompoundVisualEditor();
                _edLeft.SetObject(_nLeftProjectHandle, _leftObjectGuid);
                _edLeft.Reload();
                mo = _edLeft.GetObjectToModify();

                IVisualObject vo = mo.Object as IVisualObject;
                Debug.Assert(vo != null, "visualObject != null");
                // Element ids that were corrected automatically are only reported to the message
                // storage. The write-back still goes ahead.
                if (vo is IElementIdsAutomaticallyCorrected && ((IElementIdsAutomaticallyCorrected)vo).ElementIdsAutomaticallyCorrected)
                {
                    APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(_3S.ElreVia.Core.Messages.Severity.Information, String.Format(Strings.VisuAutomaticIdCorrection, mo.Name), mo.ObjectGuid, mo.ProjectHandle));
                }
                // Value, insert and delete modifications collected in the table are applied before
                // the extra column-template nodes and the sub-providers, so their later writes
                // land on top of these.
                _modifications.AssignModifications(vo);

                // In _additionalAcceptedNodes are nodes that must be assigned to the modifiable object (possibility to get two different nodes at once but possibility to toggle left/right branches)
                // These nodes will be added in front of the other nodes to the algorithm are not found by the algorithm in Visual Editor CommonTableModelTableModelPropertyDiffForm.FindColumnTemplate
                if (_additionalAcceptedNodes.Count > 0)
                {
                    // Only nodes whose flag ended as true are written into the modifiable object.
                    // Nodes whose flag toggled back to false are skipped.
                    foreach(IDiffGenericNode node in _additionalAcceptedNodes.Keys)
                    {
                        bool isLeft;
                        if (_additionalAcceptedNodes.TryGetValue(node, out isLeft))
                        {
                            if (isLeft)
                            {
                                VisualDiffUtilities.AssignModifications(node, vo, false);
                            }
                        }
                    }
                }

                _hotkeysDiff.Finish(vo, commit);

                _inputActionsFromVisuElementDiffSnippetProvider.Finish(vo, commit);

                foreach (IDiffVisualElemSnippetProvider provider in _additionalSnippetProviders)
                {
                    provider.Finish(mo.Object, commit);
                }

                _hierarchicalPropertiesDiff.Finish(vo, commit);

                // The interface list is written back here only when InterfaceListNodeCalled is
                // still false. When it is true the list is not written here.
                if (!InterfaceListNodeCalled && _leftInterfaceListNode != null)
                {
                    _leftInterfaceListNode.InsertAndDeleteFromList(vo, null, null);
                }
            }
            finally
            {
                // The object is handed back to the object manager with the commit flag even when
                // one of the steps above throws, and the editors are disposed afterwards in every
                // case.
                if (mo != null)
                {
                    APEnvironment.ObjectMgr.SetObject(mo, commit, this);
                }
                InvalidateChangedObjects(true);
            }
        }

        public ITraceMgrPacket GetPacket(IObject modifiableObject)
        {
            // Returns the packet of the first additional provider that can produce one.
            foreach (IDiffVisualElemSnippetProvider provider in _additionalSnippetProviders)
            {
                if( provider is ITraceMgrPacketDiffGenericContentProvider)
                {
                    return ((ITraceMgrPacketDiffGenericContentProvider)provider).GetPacket(modifiableObject);
                }
            }
            return null;
        }

        public ITraceMgrPacket GetPacket(IObject modifiableObject, int iElemID)
        {
            // A negative element id asks for the object-level packet instead of an element-level
            // one.
            if (0 > iElemID)
            {
                return GetPacket(modifiableObject);
            }

            foreach (IDiffVisualElemSnippetProvider provider in _additionalSnippetProviders)
            {
                if(provider is ITraceMgrPacketDiffGenericContentProvider2)
                {
                    return ((ITraceMgrPacketDiffGenericContentProvider2)provider).GetPacket(modifiableObject, iElemID);
                }
            }
            return null;
        }
        #endregion
    }
}
