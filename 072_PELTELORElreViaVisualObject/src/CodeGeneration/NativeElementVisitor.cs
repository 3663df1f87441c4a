using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The native elements of a visualization (elements whose repository entry has the attribute NativeElement):
    /// each is an instance of its type under its instance name, whose members are set directly from the values of
    /// its description's basic type nodes: a constant value once at initialization, an expression (a node that
    /// accepts one) at each update. Nodes with the attribute VisuBlobInit hand the element blob init data.
    /// </summary>
    internal class NativeElementVisitor : ITypeNodeVisitor
    {
        internal const string ATTRIBUTE_BLOBINIT = "VisuBlobInit";

        /// <summary>A native element and the basic type nodes of its description, in their order.</summary>
        private class NativeElementInfo
        {
            internal FlatVisualElementEntry Entry;
            internal readonly List<IBasicTypeNode> Nodes = new List<IBasicTypeNode>();
        }

        private readonly List<NativeElementInfo> _elements = new List<NativeElementInfo>();
        private NativeElementInfo _current;

        /// <param name="optClientAnimations">The client animations (overlay visualization) or null: native elements take no part in them.</param>
        internal NativeElementVisitor(ClientAnimationBuilder optClientAnimations)
        {
        }

        /// <summary>The element whose description is visited next; visiting it again collects its nodes anew.</summary>
        internal FlatVisualElementEntry CurrentFlatVisualElementEntry
        {
            get { return _current?.Entry; }
            set
            {
                Debug.Assert(value != null, "value != null");
                _current = _elements.Find(info => ReferenceEquals(info.Entry.Element, value.Element));
                if (_current == null)
                {
                    _current = new NativeElementInfo { Entry = value };
                    _elements.Add(_current);
                }
                else
                {
                    _current.Entry = value;
                    _current.Nodes.Clear();
                }
            }
        }

        /// <summary>Native elements use no instance lazies in their assignments.</summary>
        internal bool UsingInitInstanceLazies => false;

        internal bool UsingUpdateInstanceLazies => false;

        public void visit(IBasicTypeNode node)
        {
            _current?.Nodes.Add(node);
            VisitChildren(node);
        }

        public void visit(IPointerTypeNode node) => VisitChildren(node);

        public void visit(IDynamicArrayNode node) => VisitChildren(node);

        public void visit(IVisualizationNode node) => VisitChildren(node);

        public void visit(IArrayTypeNode node) => VisitChildren(node);

        public void visit(IStructuredTypeNode node) => VisitChildren(node);

        private void VisitChildren(ITypeNode node)
        {
            for (int i = 0; i < node.ChildCount; i++)
            {
                node.GetChild(i).Accept(this);
            }
        }

        /// <summary>The instance of the current element.</summary>
        internal string GetCurrentNativeElementInstance(CodeGenContext context)
        {
            Debug.Assert(_current != null, "_current != null");
            return _current.Entry.Element.InstanceName;
        }

        internal IExpression GetArrayInstanceNameExpr(IVisualElem elem, CodeGenContext context)
        {
            return context.LMHelp.CreateVarExpr(elem.InstanceName);
        }

        /// <summary>The instances of the native elements visited.</summary>
        internal IEnumerable<VarInfo> GetDeclarations(CodeGenContext context)
        {
            var result = new List<VarInfo>();
            foreach (NativeElementInfo info in _elements)
            {
                result.Add(VarInfo.Create(info.Entry.Element.InstanceName, info.Entry.Element.TypeName));
            }
            return result;
        }

        /// <summary>The blob init data of the element: one entry per type node with the attribute VisuBlobInit (its value the init id).</summary>
        internal IEnumerable<VisuBlobInitCodeBuilder> GetBlobInitBuilder(IVisualElem elem, CodeGenContext context)
        {
            var result = new List<VisuBlobInitCodeBuilder>();
            ITypeNodeTree tree = context.DescriptionTrees.GetTypeNodeTree(elem.Identification);
            if (tree != null)
            {
                foreach (ITypeNode node in tree.TypeNodes)
                {
                    AddBlobInitBuilders(node, result);
                }
            }
            return result;
        }

        private static void AddBlobInitBuilders(ITypeNode node, List<VisuBlobInitCodeBuilder> result)
        {
            int nInitId;
            if (node.Attributes != null && node.Attributes.HasAttribute(ATTRIBUTE_BLOBINIT)
                && int.TryParse(node.Attributes.GetAttributeValue(ATTRIBUTE_BLOBINIT), NumberStyles.Integer, CultureInfo.InvariantCulture, out nInitId))
            {
                object value = (node as IBasicTypeNode)?.Value;
                result.Add(new VisuBlobInitCodeBuilder(nInitId, node.Type.Name, value == null ? null : ToIecConstant(value)));
            }
            for (int i = 0; i < node.ChildCount; i++)
            {
                AddBlobInitBuilders(node.GetChild(i), result);
            }
        }

        /// <summary>The assignments of the constant values of all native elements.</summary>
        internal ISequenceStatement2 GetInitAssignments(CallerLocation location, CodeGenContext context)
        {
            return GetAssignments(context, false);
        }

        /// <summary>The assignments of the expressions of all native elements.</summary>
        internal ISequenceStatement2 GetUpdateAssignments(CallerLocation location, CodeGenContext context)
        {
            return GetAssignments(context, true);
        }

        private ISequenceStatement2 GetAssignments(CodeGenContext context, bool bExpressions)
        {
            var sb = new StringBuilder();
            foreach (NativeElementInfo info in _elements)
            {
                foreach (IBasicTypeNode node in info.Nodes)
                {
                    if (node.Value == null || node.AcceptsExpression != bExpressions)
                        continue;
                    string stValue = bExpressions ? (node.Value as string)?.Trim() : ToIecConstant(node.Value);
                    if (string.IsNullOrEmpty(stValue))
                        continue;
                    sb.AppendFormat("{0}.{1} := {2};\r\n", info.Entry.Element.InstanceName, node.CompletePath, stValue);
                }
            }
            ISequenceStatement2 result = context.LMHelp.CreateSequenceStatement();
            if (sb.Length > 0)
            {
                result.AddStatement(context.LMHelp.Builder.ParseSTSnippet(sb.ToString(), true));
            }
            return result;
        }

        /// <summary>The value as an IEC constant: TRUE/FALSE, a number, a string literal; null for any other value.</summary>
        private static string ToIecConstant(object value)
        {
            if (value is bool)
                return (bool)value ? "TRUE" : "FALSE";
            if (value is string)
                return "'" + ((string)value).Replace("$", "$$").Replace("'", "$'") + "'";
            if (value is IFormattable && (value is int || value is long || value is short || value is byte || value is sbyte
                || value is uint || value is ulong || value is ushort || value is float || value is double || value is decimal))
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            return null;
        }
    }
}
