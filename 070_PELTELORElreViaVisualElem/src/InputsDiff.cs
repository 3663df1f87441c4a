/*
 * Builds diff trees for a single input action and decides which selected differences in those
 * trees can be accepted. The action sits either on a visual element of a visual object or behind a
 * hotkey. Each provider's GetTree returns a sentinel root holding one InputActionDiffNode, whose
 * children come from the factory registered for the action's runtime type. Value assignment nodes
 * keep the snippet context, so they can find the same action again in another object. Accept
 * requests go first to a behaviour override carried by a node, then to the parent provider for
 * whole-action pairs, and are otherwise recorded as simple value assignments in a modifications
 * table that Finish writes into the target object only when commit is true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualObject;

#pragma warning disable 659
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Shared accept logic for the input action providers. Derived classes only supply
    /// GetInputAction, which maps an object and a snippet context to the action shown in the tree.
    /// The base class uses the node pairs selected in the viewer to decide whether a difference is
    /// forwarded to an override, handed to Parent, or recorded in its own modifications table.
    /// </summary>
    public abstract class InputActionsDiffSnippetProviderBase : IDiffGenericContentProviderBase, IDiffGenericContentProviderBlockAccept
    {
        /// <summary>
        /// Provider one level up. It receives the selections whose Left or Right is a whole
        /// InputActionDiffNode, so it must be set before such selections arrive.
        /// </summary>
        protected IDiffGenericContentProviderBase _parent;
        /// <summary>
        /// Collects accepted value changes until Finish applies them to an object; one table is
        /// created per provider instance in the constructor.
        /// </summary>
        protected readonly IDiffGenericModificationsTable _modifications;
        /// <summary>
        /// True only while a call is forwarded to a behaviour override. The override gets this
        /// provider as an argument, and if it calls back into the accept methods,
        /// GetBehaviourOverrideIf then returns null and the default rules run instead of forwarding
        /// to the same override again.
        /// </summary>
        private bool _duringOverride;

        protected InputActionsDiffSnippetProviderBase()
        {
            _modifications = APEnvironment.CreateDiffModificationsTable();
        }

        public bool IsDirty()
        {
            return _modifications.IsDirty();
        }

        public void Finish(IObject obj, bool commit)
        {
            // With commit false nothing is written to obj, and the recorded changes are left in
            // the table.
            if (!commit)
                return;

            _modifications.AssignModifications(obj);
        }

        public IDiffGenericContentProviderBase Parent
        {
            get { return _parent; }
            // Null is rejected because CanAcceptSingle and AcceptSingle call _parent without
            // checking it.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Parent");

                _parent = value;
            }
        }

        internal IDiffGenericModificationsTable ModificationsTable
        {
            get { return _modifications; }
        }

        /// <summary>
        /// Locates the action a tree shows inside obj from the context alone, so the same context
        /// finds the corresponding action in a different object when values are assigned.
        /// </summary>
        internal abstract IInputAction GetInputAction(IObject obj, IDiffGenericSnippetContext ctx);

        /// <summary>
        /// A pair with an InputActionDiffNode on either side stands for a whole action, which this
        /// provider does not accept itself; CanAcceptSingle and AcceptSingle pass it to Parent.
        /// </summary>
        protected bool IsSelectionHandledByParent(IDiffGenericNodePair nodePair)
        {
            Debug.Assert(nodePair != null, "nodePair != null");

            return nodePair.Left is InputActionDiffNode || nodePair.Right is InputActionDiffNode;
        }

        /// <summary>
        /// True only when both sides are value assignment nodes and their enclosing actions have
        /// the same runtime type. A value row present on one side only yields false. Only the Left
        /// node is used to climb to the action pair, and the asserts expect that pair to hold
        /// action nodes on both sides.
        /// </summary>
        protected bool IsSimpleValueAssignment(IDiffGenericNodePair nodePair)
        {
            Debug.Assert(nodePair != null, "nodePair != null");

            InputActionSimpleValueAssignmentNodeBase l = nodePair.Left as InputActionSimpleValueAssignmentNodeBase;
            InputActionSimpleValueAssignmentNodeBase r = nodePair.Right as InputActionSimpleValueAssignmentNodeBase;

            if (l != null && r != null)
            {
                var parentNodes = GetInputActionNode(nodePair.Left);

                Debug.Assert(parentNodes.Key != null, "parentNodes.Key != null");
                Debug.Assert(parentNodes.Value != null, "parentNodes.Value != null");
                Debug.Assert(parentNodes.Key.InputAction != null, "parentNodes.Key.InputAction != null");
                Debug.Assert(parentNodes.Value.InputAction != null, "parentNodes.Value.InputAction != null");

                // We can assign only if the InputActions nodes are of the same type. If not, we would muddle e.g. a MouseMove input action by a ContactOpen input action.
                if (parentNodes.Key.InputAction.GetType() == parentNodes.Value.InputAction.GetType())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolved on every access by walking the provider Parent chain, so a Parent assigned
        /// later is taken into account.
        /// </summary>
        private IDiffGenericViewer ParentViewer
        {
            get { return InputsDiffUtils.GetParentViewer(this); }
        }

        /// <summary>
        /// Climbs parent pairs from node until it reaches one whose Left is an InputActionDiffNode,
        /// and returns that Left/Right pair. When a pair's Left is empty, the climb continues
        /// through its Right. Example: for a value row under a category row under an action row,
        /// the first lookup yields the category pair and one loop step reaches the action pair.
        /// </summary>
        private KeyValuePair<InputActionDiffNode, InputActionDiffNode> GetInputActionNode(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");

            var parent = GetParentNodePair(node);
            while (parent != null && !(parent.Left is InputActionDiffNode))
            {
                var nodeTemp = parent.Left ?? parent.Right;

                Debug.Assert(nodeTemp != null, "nodeTemp != null");

                parent = GetParentNodePair(nodeTemp);
            }

            Debug.Assert(parent != null, "parent != null");
            Debug.Assert(parent.Left is InputActionDiffNode, "parent.Left is InputActionDiffNode");
            Debug.Assert(parent.Right is InputActionDiffNode, "parent.Right is InputActionDiffNode");

            return new KeyValuePair<InputActionDiffNode, InputActionDiffNode>((InputActionDiffNode) parent.Left, (InputActionDiffNode) parent.Right);
        }

        /// <summary>
        /// Returns the override carried by the Left node, or else by the Right node, so Left wins
        /// when both carry one. It returns null while a forwarded call is running.
        /// </summary>
        private IInputActionDiffBehaviourOverride GetBehaviourOverrideIf(IDiffGenericNodePair nodePair)
        {
            Debug.Assert(nodePair != null, "nodePair != null");
            if (_duringOverride)
                return null;

            IInputActionDiffBehaviourOverrideNode n = nodePair.Left as IInputActionDiffBehaviourOverrideNode;
            if (n != null)
                return n.BehaviourOverride;

            n = nodePair.Right as IInputActionDiffBehaviourOverrideNode;
            if (n != null)
                return n.BehaviourOverride;

            return null;
        }

        protected IDiffGenericNodePair GetParentNodePair(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");

            IDiffGenericViewer viewer = ParentViewer;
            Debug.Assert(viewer != null, "viewer != null");
            return viewer.GetParentNode(node);
        }

        /// <summary>
        /// Checks in a fixed order: the override first, then whole-action pairs through Parent,
        /// then matching value assignments. A pair with neither side is never acceptable.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
                throw new ArgumentNullException("selection");

            if (selection.Left == null && selection.Right == null)
                return false;

            IInputActionDiffBehaviourOverride specialBehaviour = GetBehaviourOverrideIf(selection);
            if (specialBehaviour != null)
                return ForwardCanAcceptSingle(specialBehaviour, selection);

            if (IsSelectionHandledByParent(selection))
                return _parent.CanAcceptSingle(selection);

            if (IsSimpleValueAssignment(selection))
                return true;

            return false;
        }

        /// <summary>
        /// Follows the same order as CanAcceptSingle. An empty pair falls through every check and
        /// yields false.
        /// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
                throw new ArgumentNullException("selection");

            IInputActionDiffBehaviourOverride specialBehaviour = GetBehaviourOverrideIf(selection);
            if (specialBehaviour != null)
                return ForwardAcceptSingle(specialBehaviour, selection);

            if (IsSelectionHandledByParent(selection))
                return _parent.AcceptSingle(selection);

            if (IsSimpleValueAssignment(selection))
            {
                // The change is only stored here; it reaches an object when Finish is called with
                // commit true.
                _modifications.AcceptValueModification(selection);
            }

            return false;
        }

        /// <summary>
        /// Blocks are accepted only through a behaviour override; without one this returns false.
        /// </summary>
        public bool CanAcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
                throw new ArgumentNullException("selection");

            if (selection.Left == null && selection.Right == null)
                return false;
            

            IInputActionDiffBehaviourOverride specialBehaviour = GetBehaviourOverrideIf(selection);
            return specialBehaviour != null && ForwardCanAcceptBlock(specialBehaviour, selection);
        }

        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
                throw new ArgumentNullException("selection");

            IInputActionDiffBehaviourOverride specialBehaviour = GetBehaviourOverrideIf(selection);
            if (specialBehaviour != null)
                return ForwardAcceptBlock(specialBehaviour, selection);

            // An empty array tells the caller that no pair of the block was handled.
            return new KeyValuePair<IDiffGenericNodePair,bool>[0];
        }

        /// <summary>
        /// Each Forward method sets the flag around a single override call and clears it in
        /// finally, so an exception from the override cannot leave the provider in override mode.
        /// </summary>
        private bool ForwardCanAcceptSingle(IInputActionDiffBehaviourOverride specialBehaviour, IDiffGenericNodePair selection)
        {
            Debug.Assert(specialBehaviour != null, "specialBehaviour != null");

            try
            {
                _duringOverride = true;
                return specialBehaviour.CanAcceptSingle(this, selection);
            }
            finally
            {
                _duringOverride = false;
            }
        }

        private bool ForwardAcceptSingle(IInputActionDiffBehaviourOverride specialBehaviour, IDiffGenericNodePair selection)
        {
            Debug.Assert(specialBehaviour != null, "specialBehaviour != null");

            try
            {
                _duringOverride = true;
                return specialBehaviour.AcceptSingle(this, selection);
            }
            finally
            {
                _duringOverride = false;
            }
        }

        private bool ForwardCanAcceptBlock(IInputActionDiffBehaviourOverride specialBehaviour, IDiffGenericNodePair selection)
        {
            Debug.Assert(specialBehaviour != null, "specialBehaviour != null");

            try
            {
                _duringOverride = true;
                return specialBehaviour.CanAcceptBlock(this, selection);
            }
            finally
            {
                _duringOverride = false;
            }
        }

        /// <summary>
        /// The flag is cleared as soon as AcceptBlock returns, so it is not set while the caller
        /// later enumerates the returned sequence.
        /// </summary>
        private IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> ForwardAcceptBlock(IInputActionDiffBehaviourOverride specialBehaviour, IDiffGenericNodePair selection)
        {
            Debug.Assert(specialBehaviour != null, "specialBehaviour != null");

            try
            {
                _duringOverride = true;
                return specialBehaviour.AcceptBlock(this, selection);
            }
            finally
            {
                _duringOverride = false;
            }
        }

    }

    /// <summary>
    /// Takes the action from a visual object: the context names an element, the index of an input
    /// event on that element and the index of an action within that event.
    /// </summary>
    [TypeGuid("{E3C699C5-8DA2-41D9-9E75-37D3EFB9B755}")]
    public class InputActionsFromVisuElementDiffSnippetProvider : InputActionsDiffSnippetProviderBase, IDiffGenericSnippetProvider
    {
        public InputActionsFromVisuElementDiffSnippetProvider()
        {
        }

        internal override IInputAction GetInputAction(IObject obj, IDiffGenericSnippetContext ctx)
        {
            IVisualObject visualObject = obj as IVisualObject;
            Debug.Assert(visualObject != null, "visualObject != null");

            IInputActionFromVisualElemDiffSnippetContext inputCtx = ctx as IInputActionFromVisualElemDiffSnippetContext;
            Debug.Assert(inputCtx != null, "inputCtx != null");
            
            // -1 means no parent element; only contexts that also implement the second context
            // interface can supply a parent id.
            int iParentId = -1;
            if (inputCtx is IInputActionFromVisualElemDiffSnippetContext2)
            {
                iParentId = (inputCtx as IInputActionFromVisualElemDiffSnippetContext2).ParentElementId;
            }
            string stInstanceName = String.Empty;
            // The instance name is needed only when a parent is given but the element has no id of
            // its own, so the child must be found by name. It is read by reflection from the
            // context's runtime type, and a NullReferenceException follows if that type has no
            // InstanceName property or getter.
            if (iParentId != -1 && inputCtx.ElementId == -1)
            {
                object objInstanceName = ctx.GetType().GetProperty("InstanceName").GetGetMethod().Invoke(ctx, null);
                stInstanceName = (string)objInstanceName;
            }
            IVisualElem elem = FindElementById(iParentId, inputCtx.ElementId, visualObject.VisualElemList, stInstanceName);
            Debug.Assert(elem != null, "elem != null");

            IInputConfiguration inputConfig = elem.InputConfiguration;
            // EventNr and ActionNr are plain array indexes. The asserts report out-of-range values
            // only when Debug.Assert is compiled in; otherwise the array access itself throws.
            Debug.Assert(inputConfig.InputEvents.Length > inputCtx.EventNr, "inputConfig.InputEvents.Length > inputCtx.EventNr");
            IInputEvent ev = inputConfig.InputEvents[inputCtx.EventNr];
            Debug.Assert(ev.Actions.Length > inputCtx.ActionNr, "ev.Actions.Length > inputCtx.ActionNr");
            return ev.Actions[inputCtx.ActionNr];
        }

        /// <summary>
        /// Searches a flat wrapper over vel in two passes. The first pass looks for iParentId when
        /// it is set, else for iId. The second pass runs only when no element carries that id, and
        /// it searches the direct sub-elements of each element that exposes them. Returns null when
        /// both passes fail.
        /// </summary>
        private IVisualElem FindElementById(int iParentId, int iId, IVisualElemList vel, string stInstanceName)
        {
            IFlatVisualElementList list = APEnvironment.CreateFlatVisualElementWrapper();
            list.Initialize(vel);
            int iIDToLookFor = iId;
            if (iParentId != -1)
            {
                iIDToLookFor = iParentId;
            }

            foreach (IVisualElem e in list)
            {
                IVisualElem6 ve = e as IVisualElem6;
                if (ve != null && ve.Id == iIDToLookFor)
                {
                    // With a parent id, the child is looked up among the parent's sub-elements, by
                    // iId or, when iId is -1, by a non-empty instance name. Example: iParentId 5
                    // with iId 12 finds element 5, then returns its child with id 12.
                    if (iParentId != -1)
                    {
                        IVisualElem8 ve2 = ve as IVisualElem8;
                        if (ve2 != null)
                        {
                            IVisualElemList vel2 = null;
                            // Sub-elements of a GenericVisualElem are read through
                            // GetSubElementsIntern(true) instead of GetSubElements.
                            if (ve2 is GenericVisualElem)
                                vel2 = (ve2 as GenericVisualElem).GetSubElementsIntern(true);
                            else
                                vel2 = ve2.GetSubElements();
                            foreach (IVisualElem e2 in vel2)
                            {
                                ve = e2 as IVisualElem6;
                                if (ve != null)
                                {
                                    if (iId != -1)
                                    {
                                        if (ve.Id == iId)
                                        {
                                            return ve;
                                        }
                                    }
                                    else
                                    {
                                        if (!String.IsNullOrEmpty(stInstanceName) && ve.InstanceName.Equals(stInstanceName))
                                        {
                                            return ve;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Reached when no parent id was given, or when no child matched. In that case
                    // the element carrying the searched id is returned, so in the example above
                    // element 5 comes back if it has no child 12.
                    return e as IVisualElem6;
                }
            }

            // The second pass compares only sub-elements, not the elements in the flat list
            // themselves. It uses iId or the instance name, never iParentId.
            foreach (IVisualElem e in list)
            {
                IVisualElem8 ve = e as IVisualElem8;
                if (ve != null)
                {
                    IVisualElemList vel2 = null;
                    if (ve is GenericVisualElem)
                        vel2 = (ve as GenericVisualElem).GetSubElementsIntern(true);
                    else
                        vel2 = ve.GetSubElements();
                    foreach (IVisualElem e2 in vel2)
                    {
                        IVisualElem6 veNested = e2 as IVisualElem6;
                        if (veNested != null)
                        {
                            if (iId != -1)
                            {
                                if (veNested.Id == iId)
                                {
                                    return veNested;
                                }
                            }
                            else
                            {
                                if (!String.IsNullOrEmpty(stInstanceName) && veNested.InstanceName.Equals(stInstanceName))
                                {
                                    return veNested;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Validates the arguments, then returns a sentinel root holding one action node, or no
        /// child at all if the action found is null.
        /// </summary>
        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            if (ctx == null)
                throw new ArgumentNullException("ctx");

            if (!(ctx is IInputActionFromVisualElemDiffSnippetContext))
                throw new ArgumentException("Implementation of IInputActionFromVisualElemDiffSnippetContext expected", "ctx");

            // The sentinel only groups the tree: it never matches another node flat and must not
            // be displayed.
            InputActionsSentinelNode ret = new InputActionsSentinelNode(this);

            IInputAction ia = GetInputAction(obj, ctx);

            if (ia != null)
                ret.AddChild(new InputActionDiffNode(this, ctx, ia));

            return ret;
        }
    }

    /// <summary>
    /// Takes the action from a hotkey configuration. Initialize must be called before GetTree,
    /// because GetHotkey reads the configuration through the provider stored there.
    /// </summary>
    [TypeGuid("{3DFD2224-8690-4496-B5F4-764241F03952}")]
    public class InputActionsFromHotkeysDiffSnippetProvider : InputActionsDiffSnippetProviderBase, IInputActionFromHotkeysDiffSnippetProvider
    {
        private IHotkeysConfigurationProvider _hotkeysProvider;

        public InputActionsFromHotkeysDiffSnippetProvider()
        {
        }

        public void Initialize(object hotkeysProvider)
        {
            if (hotkeysProvider == null)
                throw new ArgumentNullException("hotkeysProvider");

            // Accepts only an object that implements IHotkeysConfigurationProvider; any other
            // object throws instead of leaving the field null.
            _hotkeysProvider = hotkeysProvider as IHotkeysConfigurationProvider;
            if (_hotkeysProvider == null)
                throw new ArgumentException("Implementation of IHotkeysConfigurationProvider expected", "hotkeysProvider");
        }

        /// <summary>
        /// Only hotkeys whose action executes a standard action contribute. For any other kind this
        /// returns null, and GetTree then yields a sentinel with no children.
        /// </summary>
        internal override IInputAction GetInputAction(IObject obj, IDiffGenericSnippetContext ctx)
        {
            Debug.Assert(obj != null, "obj != null");

            IInputActionFromHotkeysDiffSnippetContext inputCtx = ctx as IInputActionFromHotkeysDiffSnippetContext;
            Debug.Assert(inputCtx != null, "inputCtx != null");

            IHotkeyInput hotkey = GetHotkey(obj, inputCtx.HotkeyId);
            Debug.Assert(hotkey != null, "hotkey != null");

            IExecuteStandardAction exStdAction = hotkey.InputAction as IExecuteStandardAction;
            if (exStdAction == null)
                return null;

            return exStdAction.InputAction;
        }

        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            if (ctx == null)
                throw new ArgumentNullException("ctx");

            if (!(ctx is IInputActionFromHotkeysDiffSnippetContext))
                throw new ArgumentException("Implementation of IInputActionFromHotkeysDiffSnippetContext expected", "ctx");

            InputActionsSentinelNode ret = new InputActionsSentinelNode(this);

            IInputAction ia = GetInputAction(obj, ctx);

            if (ia != null)
                ret.AddChild(new InputActionDiffNode(this, ctx, ia));

            return ret;
        }

        /// <summary>
        /// Fetches the configuration for obj on every call and looks up the hotkey by the context's
        /// id. A missing configuration or hotkey is caught only by the asserts.
        /// </summary>
        private IHotkeyInput GetHotkey(IObject obj, long id)
        {
            IHotkeysConfiguration cfg = _hotkeysProvider.GetHotkeysConfiguration(obj);
            Debug.Assert(cfg != null, "cfg != null");

            IHotkeyInput hk = cfg.GetHotkey(id);
            Debug.Assert(hk != null, "hk != null");

            return hk;
        }

    }

    /// <summary>
    /// Common node state: the child list filled while the tree is built, and the provider that
    /// created the node, exposed through Provider.
    /// </summary>
    internal abstract class InputActionsDiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        private readonly List<IDiffGenericNode> _children = new List<IDiffGenericNode>();
        protected readonly InputActionsDiffSnippetProviderBase _provider;

        protected InputActionsDiffNodeBase(InputActionsDiffSnippetProviderBase provider)
        {
            Debug.Assert(provider != null, "provider != null");
            _provider = provider;
        }

        internal void AddChild(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");
            _children.Add(node);
        }

        #region IDiffGenericNode interface

        /// <summary>
        /// Returns the internal list itself, so changes made through it alter the node's children.
        /// </summary>
        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public abstract string GetString();

        /// <summary>
        /// No icon unless a subclass overrides it.
        /// </summary>
        public virtual System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }

        #endregion
    }

    internal sealed class InputActionsSentinelNode : InputActionsDiffNodeBase
    {
        internal InputActionsSentinelNode(InputActionsDiffSnippetProviderBase provider)
            : base(provider)
        {
        }

        /// <summary>
        /// No node, not even another sentinel, compares flat-equal to a sentinel.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return false;
        }

        public override string GetString()
        {
            throw new InvalidOperationException("InputActionsSentinelNode must not be used for displaying to the user");
        }
    }

    /// <summary>
    /// Represents one whole action. Its name, icon and children come from the factory registered
    /// for the action's exact runtime type.
    /// </summary>
    internal class InputActionDiffNode : InputActionsDiffNodeBase, IInputActionDiffGenericNode, IDiffGenericListMemberNode
    {
        private readonly String _actionName;
        private readonly System.Drawing.Icon _icon;
        private int _virtualIndex;
        private readonly IInputAction _action;

        internal InputActionDiffNode(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
            : base(provider)
        {
            Debug.Assert(action != null, "action != null");
            _action = action;

            // The shared type-to-factory map is filled when the first node is constructed and is
            // reused by all later nodes.
            if (s_type2factory == null)
                FillType2Factory();

            IInputActionFactoryProvidingDiffGeneric factory;
            // The lookup uses the exact runtime type. An unregistered type gets the fallback name,
            // no icon and no children.
            if (s_type2factory.TryGetValue(action.GetType(), out factory))
            {
                _actionName = factory.Name;
                _icon = factory.SmallIcon;
                foreach (IDiffGenericNode nd in factory.ProvideDiffNodes(_provider, ctx, action))
                    AddChild(nd);
            }
            else
            {
                _actionName = "Unknown type of inputaction";
            }
        }

        /// <summary>
        /// Static, so one map is shared by every node and every provider.
        /// </summary>
        private static Dictionary<Type, IInputActionFactoryProvidingDiffGeneric> s_type2factory;

        /// <summary>
        /// Only factories that can provide diff nodes are included. Each is keyed by GetActionType
        /// when it offers one, otherwise by the type of a freshly created sample action.
        /// Dictionary.Add throws if two factories map to the same action type.
        /// </summary>
        private void FillType2Factory()
        {
            s_type2factory = new Dictionary<Type, IInputActionFactoryProvidingDiffGeneric>();
            foreach (IInputActionFactoryProvidingDiffGeneric factory in APEnvironment.CreateInputActionFactories().OfType<IInputActionFactoryProvidingDiffGeneric>())
            {
                IInputActionFactory2 factory2 = factory as IInputActionFactory2;
                if (factory2 != null)
                    s_type2factory.Add(factory2.GetActionType(), factory);
                else
                    s_type2factory.Add(factory.CreateInputAction().GetType(), factory);
            }
        }

        /// <summary>
        /// Compares display names only. Two actions from the same factory match flat whatever their
        /// values, and two actions of unknown type also match, because both carry the fallback
        /// name.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            InputActionDiffNode other = other_ as InputActionDiffNode;
            return other != null && other._actionName == _actionName;
        }

        public override System.Drawing.Icon Icon
        {
            get { return _icon; }
        }

        public override string GetString()
        {
            return _actionName;
        }

        public IInputAction InputAction
        {
            get { return _action; }
        }

        public int VirtualIndex
        {
            get { return _virtualIndex; }
            set { _virtualIndex = value; }
        }
    }

    /// <summary>
    /// Fixed-text node. EqualsFlat compares runtime types only, so two category nodes with
    /// different captions still match flat.
    /// </summary>
    internal abstract class InputActionTextNode : InputActionsDiffNodeBase
    {
        private String _text;

        protected InputActionTextNode(InputActionsDiffSnippetProviderBase provider, String text)
            : base(provider)
        {
            Debug.Assert(text != null, "text != null");

            _text = text;
        }

        public override string GetString()
        {
            return _text;
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return other != null && other.GetType() == GetType();
        }
    }

    internal class InputActionCategoryNode : InputActionTextNode
    {
        internal InputActionCategoryNode(InputActionsDiffSnippetProviderBase provider, String category) : base(provider, category)
        {
        }
    }

    /// <summary>
    /// Keeps the snippet context, so the node can locate the same action again in any object
    /// through the provider.
    /// </summary>
    internal abstract class InputActionModifiableDiffNodeBase : InputActionsDiffNodeBase
    {
        protected readonly IDiffGenericSnippetContext _ctx;

        protected InputActionModifiableDiffNodeBase(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx)
            : base(provider)
        {
            Debug.Assert(ctx != null, "ctx != null");
            _ctx = ctx;
        }

        protected IInputAction GetInputAction(IObject obj)
        {
            return _provider.GetInputAction(obj, _ctx);
        }
    }

    /// <summary>
    /// Value nodes of this kind are what IsSimpleValueAssignment looks for on both sides of a pair
    /// before accepting a value change.
    /// </summary>
    internal abstract class InputActionSimpleValueAssignmentNodeBase : InputActionModifiableDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        internal InputActionSimpleValueAssignmentNodeBase(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx)
            : base(provider, ctx)
        {
        }

        public abstract void AssignValue(IObject modifiableObject, object value);

        public abstract object Value { get; }
    }

    /// <summary>
    /// Holds the value shown for one side, and a delegate that writes a value into an action.
    /// </summary>
    internal class InputActionSimpleValueAssignmentNode : InputActionSimpleValueAssignmentNodeBase, IDiffGenericNodeWithSimpleValue
    {
        private InputActionValueAssignment _assignment;
        private object _value;

        internal InputActionSimpleValueAssignmentNode(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx, object value, InputActionValueAssignment assignment)
            : base(provider, ctx)
        {
            Debug.Assert(assignment != null, "assignment != null");
            _value = value;
            _assignment = assignment;
        }

        /// <summary>
        /// Uses object.Equals, so two null values match, while a boxed int 1 and a boxed long 1 do
        /// not, because Int32.Equals rejects a long.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            InputActionSimpleValueAssignmentNode other = other_ as InputActionSimpleValueAssignmentNode;

            return other != null && object.Equals(other._value, _value);
        }

        public override string GetString()
        {
            return GetString(_value);
        }

        /// <summary>
        /// Null is shown as an empty string; subclasses can replace the formatting.
        /// </summary>
        protected virtual string GetString(object value)
        {
            if (value == null)
                return string.Empty;

            return value.ToString();
        }

        /// <summary>
        /// Finds the action in modifiableObject through the stored context, not the action this
        /// node was built from, then lets the delegate write value into it.
        /// </summary>
        public override void AssignValue(IObject modifiableObject, object value)
        {
            IInputAction ia = GetInputAction(modifiableObject);
            Debug.Assert(ia != null, "action != null");
            _assignment(ia, value);
        }

        public override object Value
        {
            get { return _value; }
        }
    }

    /// <summary>
    /// Uses a format delegate instead of ToString for display. The delegate also receives null
    /// values, because this override does not check for them.
    /// </summary>
    internal class InputActionSimpleValueAssignmentNodeFormattable : InputActionSimpleValueAssignmentNode
    {
        private InputActionValueFormat _format;

        internal InputActionSimpleValueAssignmentNodeFormattable(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx, object value, InputActionValueAssignment assignment, InputActionValueFormat format)
            : base(provider, ctx, value, assignment)
        {
            Debug.Assert(format != null, "format != null");
            _format = format;
        }

        protected override string GetString(object value)
        {
            return _format(value);
        }
    }

    static class InputsDiffUtils
    {
        /// <summary>
        /// Walks the provider chain: a snippet provider moves on to its Parent, and the first
        /// content provider reached returns its viewer. Returns null if a Parent along the way is
        /// null.
        /// </summary>
        internal static IDiffGenericViewer GetParentViewer(IDiffGenericContentProviderBase provider)
        {
            Debug.Assert(provider != null, "provider != null");

            IDiffGenericContentProviderBase current = provider;
            while (current != null)
            {
                if (current is IDiffGenericContentProvider)
                    return ((IDiffGenericContentProvider)current).ParentViewer;

                if (current is IDiffGenericSnippetProvider)
                    current = ((IDiffGenericSnippetProvider)current).Parent;
            }

            return null;
        }
    }
}
