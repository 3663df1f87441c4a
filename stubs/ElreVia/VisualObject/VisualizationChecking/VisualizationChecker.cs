// Stand-in for the host platform: the visualization checker: walks the elements of a visualization, the type nodes of
// each element and the expressions in their values (a value of a node that accepts an expression, parsed as an operand)
// and tells its reporter what it finds. A visual manager has no elements to walk; frames are not followed here.
using System.Collections;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.VisualObject.VisualizationChecking
{
    /// <summary>
    /// Initialize stores the visual object and the reporter and ignores the context and flag. Check
    /// then walks each element's type nodes depth first and reports elements, nodes and parsed
    /// expressions as the flags select. A reporter without the node or expression interface gets
    /// none of those. When TypeNodeFound returns false, that node's expression and children are
    /// skipped.
    /// </summary>
    public class VisualizationChecker
    {
        private IVisualObject _visualObject;
        private IVisualizationCheckerResultReporter _reporter;

        public void Initialize(IVisualObject visualObject, IPreCompileContext context, IVisualizationCheckerResultReporter reporter, bool bFlag)
        {
            _visualObject = visualObject;
            _reporter = reporter;
        }

        public void Initialize(IVisualManagerObject visualManager, IPreCompileContext context, IVisualizationCheckerResultReporter reporter, bool bFlag)
        {
            _visualObject = null;
            _reporter = reporter;
        }

        public void Check(VisualizationChecks checks)
        {
            if (_visualObject?.VisualElemList == null)
                return;
            foreach (IVisualElem elem in _visualObject.VisualElemList)
            {
                var reference = new FoundElement(elem);
                if ((checks & VisualizationChecks.Elements) != 0)
                    _reporter.ElementFound(reference);
                if (elem.DescriptionTree != null)
                    foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
                        Walk(reference, node, checks);
            }
        }

        private void Walk(FoundElement reference, ITypeNode node, VisualizationChecks checks)
        {
            if ((checks & VisualizationChecks.TypeNodes) != 0 && _reporter is IVisualizationCheckerResultReporterForTypeNodes nodes
                && !nodes.TypeNodeFound(reference, node))
                return;
            if ((checks & VisualizationChecks.Expressions) != 0 && _reporter is IVisualizationCheckerResultReporter3 expressions
                && node is IBasicTypeNode basic && basic.AcceptsExpression && basic.Value is string stText && stText.Trim().Length > 0)
            {
                IExprement exprement = SystemInstances.LanguageModelMgr.CreateParser(SystemInstances.LanguageModelMgr.CreateScanner(stText, false, false, false, false)).ParseOperand();
                if (exprement != null)
                    expressions.ExprementFound(new ExprementInfo(exprement), reference);
            }
            foreach (ITypeNode child in (IEnumerable)node)
                Walk(reference, child, checks);
        }

        private sealed class FoundElement : IVisualizationElementReference, IVisualizationElementExprementContext
        {
            public FoundElement(IVisualElem element)
            {
                Element = element;
            }

            public IVisualElem Element { get; }

            public IVisualizationElementReference ElementReference => this;
        }

        private sealed class ExprementInfo : IVisualizationExprementInfo
        {
            public ExprementInfo(IExprement exprement)
            {
                Exprement = exprement;
            }

            public IExprement Exprement { get; }
        }
    }
}
