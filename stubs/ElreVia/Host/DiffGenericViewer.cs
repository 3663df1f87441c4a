// Stand-in for the host platform: the generic diff viewer. It pairs the children of two nodes by
// the longest common sequence of equal nodes (EqualsFlat); between two equal pairs, left and right
// nodes of the same kind are paired in order as changed, the rest stay on one side. It numbers the
// members of list nodes in that merged order (VirtualIndex), shows the pairs as a tree and accepts
// differences through its content provider.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{4ab31b8f-5888-43b3-ae11-04940adfb1aa}")]
    public class DiffGenericViewer : UserControl, IDiffGenericViewer
    {
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill };
        private IDiffGenericContentProvider _content;

        public DiffGenericViewer()
        {
            Controls.Add(_tree);
        }

        public Control Control => this;

        public string LeftLabel { get; private set; }

        public string RightLabel { get; private set; }

        public DiffGenericNodePair Root { get; private set; }

        public void Initialize(IDiffGenericContentProvider content, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
        {
            _content = content;
            content.ParentViewer = this;
            LeftLabel = stLeftLabel;
            RightLabel = stRightLabel;
            Root = Match(content.GetLeftTree(), content.GetRightTree(), null);
            _tree.Nodes.Clear();
            _tree.Nodes.Add(TreeNodeOf(Root));
        }

        public IDiffGenericNodePair GetParentNode(IDiffGenericNodePair node) => ((DiffGenericNodePair)node).Parent;

        public IDiffGenericNodePair GetParentNode(IDiffGenericNode node) => Pairs.FirstOrDefault(p => p.Left == node || p.Right == node)?.Parent;

        /// <summary>Every pair of the tree, parents before their children.</summary>
        public IEnumerable<DiffGenericNodePair> Pairs => Root == null ? Enumerable.Empty<DiffGenericNodePair>() : Flatten(Root);

        public IEnumerable<DiffGenericNodePair> Differences => Pairs.Where(p => p.IsDifference);

        /// <summary>What the user does with "accept": the provider takes the difference if it can.</summary>
        public bool Accept(DiffGenericNodePair pair)
        {
            // A node of a part of the compare (a snippet provider's) is accepted by its own provider.
            IDiffGenericContentProviderBase provider = ((pair.Left ?? pair.Right) as IDiffGenericNodeWithProvider)?.Provider ?? _content;
            if (!provider.CanAcceptSingle(pair))
                return false;
            provider.AcceptSingle(pair);
            return true;
        }

        /// <summary>Accepts every difference that can be, the uppermost first; a node taken on one side takes its
        /// children with it, a changed node leaves the differences within it to be taken on their own.</summary>
        public int AcceptAll()
        {
            int n = 0;
            var stack = new Stack<DiffGenericNodePair>(new[] { Root });
            while (stack.Count > 0)
            {
                DiffGenericNodePair pair = stack.Pop();
                if (pair.IsDifference && Accept(pair))
                {
                    n++;
                    if (pair.Left == null || pair.Right == null)
                        continue;
                }
                for (int i = pair.Children.Count - 1; i >= 0; i--)
                    stack.Push(pair.Children[i]);
            }
            return n;
        }

        public void Finish(bool bCommit) => _content.Finish(bCommit);

        /// <summary>The tree as text: "=" equal, "*" changed, "<" left only, ">" right only.</summary>
        public string Describe()
        {
            var sb = new StringBuilder();
            Describe(Root, 0, sb);
            return sb.ToString();
        }

        private static void Describe(DiffGenericNodePair pair, int depth, StringBuilder sb)
        {
            sb.Append(new string(' ', 2 * depth)).Append(Mark(pair)).Append(' ').AppendLine(Text(pair));
            foreach (DiffGenericNodePair child in pair.Children)
                Describe(child, depth + 1, sb);
        }

        private static string Mark(DiffGenericNodePair p) => p.Left == null ? ">" : p.Right == null ? "<" : p.IsDifference ? "*" : "=";

        private static string Text(DiffGenericNodePair p)
        {
            string l = p.Left?.GetString(), r = p.Right?.GetString();
            return p.Left != null && p.Right != null && l != r ? l + " | " + r : l ?? r;
        }

        private static DiffGenericNodePair Match(IDiffGenericNode left, IDiffGenericNode right, DiffGenericNodePair parent)
        {
            var pair = new DiffGenericNodePair(left, right, parent);
            var l = left?.ChildNodes?.ToList() ?? new List<IDiffGenericNode>();
            var r = right?.ChildNodes?.ToList() ?? new List<IDiffGenericNode>();
            int index = 0;
            foreach (var (a, b) in Align(l, r))
            {
                if (a is IDiffGenericListMemberNode la)
                    la.VirtualIndex = index;
                if (b is IDiffGenericListMemberNode lb)
                    lb.VirtualIndex = index;
                index++;
                pair.Children.Add(Match(a, b, pair));
            }
            return pair;
        }

        private static IEnumerable<(IDiffGenericNode, IDiffGenericNode)> Align(List<IDiffGenericNode> l, List<IDiffGenericNode> r)
        {
            var len = new int[l.Count + 1, r.Count + 1];
            for (int i = l.Count - 1; i >= 0; i--)
                for (int j = r.Count - 1; j >= 0; j--)
                    len[i, j] = l[i].EqualsFlat(r[j]) ? len[i + 1, j + 1] + 1 : Math.Max(len[i + 1, j], len[i, j + 1]);
            var gapL = new List<IDiffGenericNode>();
            var gapR = new List<IDiffGenericNode>();
            int x = 0, y = 0;
            while (x < l.Count || y < r.Count)
            {
                if (x < l.Count && y < r.Count && l[x].EqualsFlat(r[y]) && len[x, y] == len[x + 1, y + 1] + 1)
                {
                    foreach (var p in Gap(gapL, gapR))
                        yield return p;
                    yield return (l[x++], r[y++]);
                }
                else if (y >= r.Count || (x < l.Count && len[x + 1, y] >= len[x, y + 1]))
                    gapL.Add(l[x++]);
                else
                    gapR.Add(r[y++]);
            }
            foreach (var p in Gap(gapL, gapR))
                yield return p;
        }

        private static IEnumerable<(IDiffGenericNode, IDiffGenericNode)> Gap(List<IDiffGenericNode> gapL, List<IDiffGenericNode> gapR)
        {
            for (int k = 0; k < Math.Max(gapL.Count, gapR.Count); k++)
            {
                IDiffGenericNode a = k < gapL.Count ? gapL[k] : null, b = k < gapR.Count ? gapR[k] : null;
                if (a != null && b != null && a.GetType() == b.GetType())
                    yield return (a, b);
                else
                {
                    if (a != null)
                        yield return (a, null);
                    if (b != null)
                        yield return (null, b);
                }
            }
            gapL.Clear();
            gapR.Clear();
        }

        private static IEnumerable<DiffGenericNodePair> Flatten(DiffGenericNodePair pair)
        {
            yield return pair;
            foreach (DiffGenericNodePair child in pair.Children)
                foreach (DiffGenericNodePair p in Flatten(child))
                    yield return p;
        }

        private static TreeNode TreeNodeOf(DiffGenericNodePair pair)
        {
            var node = new TreeNode(Mark(pair) + " " + Text(pair));
            foreach (DiffGenericNodePair child in pair.Children)
                node.Nodes.Add(TreeNodeOf(child));
            return node;
        }

        /// <summary>A node carries an attribute when its HasAttribute(name) says so (the stand-in asks the node's own
        /// method, whatever its access).</summary>
        public IEnumerable<IDiffGenericNodePair> FindNodes(string stAttribute) => Pairs.Where(p => HasAttribute(p.Left ?? p.Right, stAttribute));

        private static bool HasAttribute(IDiffGenericNode node, string stAttribute)
        {
            var method = node?.GetType().GetMethod("HasAttribute", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
            return method != null && (bool)method.Invoke(node, new object[] { stAttribute });
        }
    }
}
