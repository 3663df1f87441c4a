using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The inputs of a visualization's generated code: which elements handle a tap, and the instances of the
    /// elements' complex inputs, which live in the input block (GenInp) of the visualization's function block.
    /// </summary>
    internal class CodeGenerationInputs
    {
        /// <summary>The name of the complex input that makes an element handle the mouse-down (tap).</summary>
        private const string TAP_INPUT = "Tap";

        internal CodeGenerationInputs(LanguageModelHelper lmHelp)
        {
            Debug.Assert(lmHelp != null, "lmHelp != null");
            CreatedComplexInputInstances = new ComplexInputInstances(lmHelp);
        }

        /// <summary>The complex input instances created so far, by element and input implementation.</summary>
        internal ComplexInputInstances CreatedComplexInputInstances { get; }

        /// <summary>Whether the element has a tap configured among its complex inputs.</summary>
        internal bool IsTapElement(IVisualElem elem)
        {
            Debug.Assert(elem != null, "elem != null");
            IComplexInput[] inputs = elem.InputConfiguration?.ComplexInputs;
            return inputs != null && inputs.Any(input => string.Equals(input.Name, TAP_INPUT, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The instances of the complex inputs in the input block: one an element and input implementation, named
        /// after both, so that elements that use the same implementation get instances of their own.
        /// </summary>
        internal class ComplexInputInstances
        {
            private readonly LanguageModelHelper _lmHelp;
            private readonly Dictionary<Tuple<Guid, string>, string> _instances = new Dictionary<Tuple<Guid, string>, string>();

            internal ComplexInputInstances(LanguageModelHelper lmHelp)
            {
                _lmHelp = lmHelp;
            }

            /// <summary>The instances created, their names by element and input implementation.</summary>
            internal IDictionary<Tuple<Guid, string>, string> Instances => _instances;

            /// <summary>
            /// The access to the element's instance of the input implementation in the input block (e.g.
            /// GenInp.Tap_1d2c...); the instance is created on first access.
            /// </summary>
            internal IExpression CreateInstanceAccess(IExpression inputBlock, Guid elemId, string stImplementationName)
            {
                Debug.Assert(inputBlock != null, "inputBlock != null");
                Debug.Assert(stImplementationName != null, "stImplementationName != null");

                var key = Tuple.Create(elemId, stImplementationName);
                string stInstance;
                if (!_instances.TryGetValue(key, out stInstance))
                {
                    stInstance = string.Format("{0}_{1}", stImplementationName.Replace('.', '_'), elemId.ToString("N"));
                    _instances.Add(key, stInstance);
                }
                return _lmHelp.Builder.CreateCompoAccessExpression(null, inputBlock, _lmHelp.CreateVarExpr(stInstance));
            }
        }
    }
}
