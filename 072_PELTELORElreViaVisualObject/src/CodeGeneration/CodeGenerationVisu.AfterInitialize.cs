/*
 * Builds the after-initialize code of a visualization. Every frame element gets a call that sets
 * its path element info, with THIS^ as parent, the instance name as the single path element and an
 * empty path. The calls run only when ParentVisuVar is below zero. If no element is a frame, the
 * empty sequence is returned without any IF around it. A second helper walks hierarchical
 * properties to find property nodes whose static or generic initial value is missing.
 */
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    ///<summary>
    /// Provides the code generation of Visualizations, the main part
    ///</summary>
    internal partial class CodeGenerationVisu
    {
        private partial class ElementInfoHelper
        {
            /// <summary>
            /// Shortcuts that reach the owning generator's context, so that ElementInfoHelper uses
            /// the same LMHelp and builder as the rest of code generation.
            /// </summary>
            private LanguageModelHelper LMHelp
            {
                get { return _codeGen._context.LMHelp; }
            }

            private ILanguageModelBuilder3 LMBuilder
            {
                get { return _codeGen._context.LMHelp.Builder; }
            }
        }

        private class AfterInitializeHelper
        {
            private CodeGenerationVisu _codeGen;

            public AfterInitializeHelper(CodeGenerationVisu codeGen)
            {
                Debug.Assert(codeGen != null, "codeGen != null");
                _codeGen = codeGen;
            }

            public IStatement MethodCode
            {
                get
                {
                    var controlled = SetFramePath;
                    Debug.Assert(controlled != null, "controlled != null");
                    // With no frames the empty sequence is returned as is, so no IF with an empty
                    // body is generated.
                    if (controlled.Statements.Length == 0)
                        return controlled;

                    // Guard expression ParentVisuVar < 0, compared against the shared zero
                    // literal.
                    IExpression condition = _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.Less, _codeGen.LMHelp.CreateVarExpr(_codeGen._variables.ParentVisuVar), _codeGen.LMHelp.Value_0_Literal);
                    return _codeGen.LMBuilder.CreateIfStatement(null, condition, controlled);
                }
            }

            private ISequenceStatement2 SetFramePath
            {
                get
                {
                    var sequence = _codeGen.LMHelp.CreateSequenceStatement();
                    // Calls are emitted in the order of AllElementsFlat, one per element whose
                    // IsFrame is set.
                    foreach (var info in _codeGen._context.AllElementsFlat)
                    {
                        var elem = info.Element;
                        if (!elem.IsFrame)
                            continue;

                        // Index expression derived from the frame's instance name, passed as the
                        // first call argument.
                        var frameIndex = _codeGen._instanceNameHelp.GetArrayInstanceNameExpr(elem.InstanceName);
                        var parentVisu = _codeGen.LMHelp.ThisDeref /* THIS^ */;
                        var single = _codeGen.LMBuilder.CreateLiteralExpression(null, elem.InstanceName);
                        var path = _codeGen.LMBuilder.CreateLiteralExpression(null, string.Empty);

                        // Argument order is frame index, THIS^, instance name literal, empty path
                        // literal, then the zero literal.
                        sequence.AddStatement(_codeGen.LMHelp.CreateFunctionCallStatement(_codeGen._context.Identifiers.Visu_FctCallFrameSetPathElementInfo, frameIndex, parentVisu, single, path, _codeGen.LMHelp.Value_0_Literal));
                    }
                    return sequence;
                }
            }
        }

        private class HierarchialNodeHelper
        {
            private readonly IHierarchicalProperties _hierarchicalProperties;

            public HierarchialNodeHelper(IHierarchicalProperties hierarchicalProperties)
            {
                _hierarchicalProperties = hierarchicalProperties;
            }

            /// <summary>
            /// Yields nothing when no properties were given. An explicit stack seeded with
            /// StandardEntries replaces recursion. A node is checked before its children are
            /// pushed, so it is yielded before its descendants, and the last-pushed child is
            /// visited first.
            /// </summary>
            public IEnumerable<IHierarchicalPropertiesNodeBase> FindIncompleteNodes()
            {
                if (_hierarchicalProperties == null)
                    yield break;

                var helperStack = new Stack<IHierarchicalPropertiesNodeBase>(_hierarchicalProperties.StandardEntries);
                while (helperStack.Any())
                {
                    var node = helperStack.Pop();
                    if (InitValueMissing(node))
                        yield return node;

                    foreach (var child in node.Children)
                        helperStack.Push(child);
                }
            }

            /// <summary>
            /// Only property nodes that have both a variable and a canonical type can count. For
            /// static or generic mapping, a null value counts as missing, and so does a string
            /// value that is empty or whitespace. A non-string non-null value and every other
            /// mapping type never count as missing.
            /// </summary>
            private bool InitValueMissing(IHierarchicalPropertiesNodeBase nodeBase)
            {
                if (!(nodeBase is IHierarchicalPropertyNode))
                    return false;

                if (string.IsNullOrEmpty(nodeBase.DataEntry.Variable) || string.IsNullOrEmpty(nodeBase.DataEntry.CanonicalVariableType))
                    return false;

                if (nodeBase.DataEntry.MappingType == MappingType.Static || nodeBase.DataEntry.MappingType == MappingType.Generic)
                {
                    if (nodeBase.DataEntry.GenericValue.Value == null)
                        return true;
                    if (nodeBase.DataEntry.GenericValue.ValueIsString)
                        return string.IsNullOrWhiteSpace(nodeBase.DataEntry.GenericValue.Value as string);
                }

                return false;
            }
        }
    }
}
