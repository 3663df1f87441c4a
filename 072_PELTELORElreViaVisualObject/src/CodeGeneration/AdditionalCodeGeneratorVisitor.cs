using System.Collections.Generic;
using System.Diagnostics;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Walks the type nodes of an element's description and asks each additional generation for the code of each
    /// node: the complete ST statements, in the order of the nodes, which the element's initialization gets.
    /// </summary>
    internal class AdditionalCodeGeneratorVisitor : ITypeNodeVisitor
    {
        private readonly List<IAdditionalGeneration> _generations;
        private readonly List<string> _generatedExpressions = new List<string>();
        private Obsolete.StatementQueue _optStatementQueue;

        internal AdditionalCodeGeneratorVisitor(CodeGenContext context, IVisualElem elem, string elemInstance,
            List<IAdditionalGeneration> generations, DynamicInstancesList_Base dynamicInstances)
        {
            Debug.Assert(context != null, "context != null");
            Debug.Assert(elem != null, "elem != null");
            Debug.Assert(elemInstance != null, "elemInstance != null");
            Debug.Assert(generations != null, "generations != null");
            Context = context;
            Element = elem;
            ElementInstance = elemInstance;
            _generations = generations;
            DynamicInstances = dynamicInstances;
        }

        internal CodeGenContext Context { get; }

        internal IVisualElem Element { get; }

        /// <summary>The element's instance as the generated code reaches it.</summary>
        internal string ElementInstance { get; }

        internal DynamicInstancesList_Base DynamicInstances { get; }

        internal IEnumerable<string> GeneratedExpressions => _generatedExpressions;

        /// <summary>The queue the generated statements are also added to (a table's), else null.</summary>
        internal void SetStatementQueue(Obsolete.StatementQueue statementQueue)
        {
            _optStatementQueue = statementQueue;
        }

        public void visit(IPointerTypeNode node) => Handle(node);

        public void visit(IDynamicArrayNode node) => Handle(node);

        public void visit(IVisualizationNode node) => Handle(node);

        public void visit(IBasicTypeNode node) => Handle(node);

        public void visit(IArrayTypeNode node) => Handle(node);

        public void visit(IStructuredTypeNode node) => Handle(node);

        private void Handle(ITypeNode node)
        {
            foreach (IAdditionalGeneration generation in _generations)
            {
                string stCode = generation.Generate(node, this);
                if (!string.IsNullOrEmpty(stCode))
                {
                    _generatedExpressions.Add(stCode);
                    _optStatementQueue?.AddStatement(stCode);
                }
            }
            for (int i = 0; i < node.ChildCount; i++)
            {
                node.GetChild(i).Accept(this);
            }
        }
    }
}
