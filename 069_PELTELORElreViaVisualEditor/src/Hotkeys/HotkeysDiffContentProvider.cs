namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.ProjectCompare;
    using _3S.ElreVia.VisualElem;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// The diff tree of a visualization's hotkeys: one node a hotkey (by its id) in a list, below it the tree of
    /// its standard action from the element model's hotkey snippet provider. A hotkey on one side only is
    /// inserted into or deleted from the left side's list; the accepted differences are written by Finish.
    /// </summary>
    public class HotkeysDiffContentProvider : IHotkeysDiffSnippetProvider
    {
        private readonly IDiffGenericModificationsTable _modifications = APEnvironment.CreateDiffModificationsTable();
        private IHotkeysConfigurationProvider _hotkeysProvider;
        private IInputActionFromHotkeysDiffSnippetProvider _inputActionsDiff;

        public IDiffGenericContentProviderBase Parent { get; set; }

        public void Initialize(VisualObjectHotkeyConfigurationProvider provider)
        {
            _hotkeysProvider = provider ?? throw new ArgumentNullException(nameof(provider));
            _inputActionsDiff = APEnvironment.CreateInputActionsFromHotkeysDiffSnippetProvider();
            _inputActionsDiff.Parent = this;
            _inputActionsDiff.Initialize(provider);
        }

        internal IHotkeysConfiguration GetHotkeys(IObject obj) => _hotkeysProvider.GetHotkeysConfiguration(obj);

        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            var list = new HotkeysListNode(this);
            IHotkeysConfiguration hotkeys = GetHotkeys(obj);
            if (hotkeys != null)
            {
                foreach (IHotkeyInput hotkey in hotkeys.ConfiguredHotkeys)
                {
                    var node = new HotkeyDiffNode(this, hotkey);
                    IDiffGenericNode actionTree = _inputActionsDiff.GetTree(obj, new _3S.ElreVia.Host.InputActionFromHotkeysDiffSnippetContext(hotkey.Id));
                    foreach (IDiffGenericNode child in actionTree.ChildNodes)
                        node.ChildNodes.Add(child);
                    list.ChildNodes.Add(node);
                }
            }
            return list;
        }

        /// <summary>A hotkey on one side only; what lies below a hotkey is its action's snippet provider's.</summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
                throw new ArgumentNullException(nameof(selection));
            return (selection.Left == null && selection.Right is HotkeyDiffNode)
                || (selection.Right == null && selection.Left is HotkeyDiffNode);
        }

        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (!CanAcceptSingle(selection))
                return false;
            IDiffGenericListNode list = ParentViewer?.GetParentNode(selection)?.Left as IDiffGenericListNode;
            if (list == null)
                return false;
            if (selection.Left == null)
                _modifications.AcceptInsertionToList(list, (IDiffGenericListMemberNode)selection.Right);
            else
                _modifications.AcceptDeletionFromList(list, (IDiffGenericListMemberNode)selection.Left);
            return true;
        }

        public bool IsDirty() => _modifications.IsDirty() || _inputActionsDiff.IsDirty();

        public void Finish(IObject obj, bool commit)
        {
            if (commit)
                _modifications.AssignModifications(obj);
            _inputActionsDiff.Finish(obj, commit);
        }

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

        private abstract class NodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
        {
            protected NodeBase(HotkeysDiffContentProvider provider)
            {
                Provider = provider;
            }

            public IList<IDiffGenericNode> ChildNodes { get; } = new List<IDiffGenericNode>();

            public Icon Icon => null;

            public IDiffGenericContentProviderBase Provider { get; }

            public abstract bool EqualsFlat(IDiffGenericNode other);

            public abstract string GetString();
        }

        /// <summary>The hotkeys of one side: the left side's takes the hotkeys inserted and deleted.</summary>
        private class HotkeysListNode : NodeBase, IDiffGenericListNode
        {
            internal HotkeysListNode(HotkeysDiffContentProvider provider) : base(provider)
            {
            }

            public override bool EqualsFlat(IDiffGenericNode other) => other is HotkeysListNode;

            public override string GetString() => string.Empty;

            public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
            {
                IHotkeysConfiguration hotkeys = ((HotkeysDiffContentProvider)Provider).GetHotkeys(obj);
                if (hotkeys == null)
                    return;
                foreach (HotkeyDiffNode node in deletions)
                    hotkeys.RemoveHotkey(node.Hotkey.Id);
                foreach (HotkeyDiffNode node in insertions)
                    hotkeys.AddHotkey(node.Hotkey, node.Hotkey.ElementId);
            }
        }

        /// <summary>One hotkey, the same on both sides when its id is.</summary>
        private class HotkeyDiffNode : NodeBase, IDiffGenericListMemberNode
        {
            internal HotkeyDiffNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey) : base(provider)
            {
                Hotkey = hotkey;
            }

            internal IHotkeyInput Hotkey { get; }

            public int VirtualIndex { get; set; }

            public override bool EqualsFlat(IDiffGenericNode other) => other is HotkeyDiffNode h && h.Hotkey.Id == Hotkey.Id;

            /// <summary>Its id, and what it does (its standard action's text, the first node below it).</summary>
            public override string GetString() => ChildNodes.Count > 0 ? Hotkey.Id + ": " + ChildNodes[0].GetString() : Hotkey.Id.ToString();
        }
    }
}
