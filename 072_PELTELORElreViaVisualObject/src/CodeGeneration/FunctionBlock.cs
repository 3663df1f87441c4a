using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>A function block the code generation writes into the language model, with its methods and the interfaces it implements.</summary>
    internal class FunctionBlock : GeneralPOU
    {
        private readonly List<Method> _methods = new List<Method>();
        private readonly List<IExpression> _interfaces = new List<IExpression>();
        private readonly List<IStatement> _declarationMessages = new List<IStatement>();

        internal FunctionBlock(string stName)
            : base(stName)
        {
        }

        protected override string Keyword => "FUNCTION_BLOCK";

        protected override string Header => _interfaces.Count == 0 ? string.Empty : " IMPLEMENTS " + string.Join(", ", _interfaces);

        /// <summary>
        /// Whether the block leaves the objects it refers to out of the link-always list. The host here has no such list,
        /// so the flag changes nothing.
        /// </summary>
        internal bool IgnoreLinkAlways { get; set; }

        internal void AddMethod(Method method)
        {
            _methods.Add(method);
        }

        /// <summary>The method of that name (case-insensitive, as IEC names); null if the block has none.</summary>
        internal Method GetMethod(string stName)
        {
            return _methods.FirstOrDefault(m => string.Equals(m.Name, stName, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Removes the method of that name, if the block has it.</summary>
        internal void RemoveMethod(string stName)
        {
            _methods.RemoveAll(m => string.Equals(m.Name, stName, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Adds the interface (its name, e.g. VisuElems.IVisualisationAccessRights) to those the block implements.</summary>
        internal void AddInterface(IExpression interfaceExpr)
        {
            _interfaces.Add(interfaceExpr);
        }

        /// <summary>A message statement the build reports on the block's declaration.</summary>
        internal void AddDeclarationMessage(IStatement message)
        {
            _declarationMessages.Add(message);
        }

        /// <summary>
        /// Adds the block, its declaration and implementation (after the declaration's messages), and its methods to the
        /// language model. The host here has no up-to-date check of generated POUs, so omitUpToDateCheck changes nothing.
        /// </summary>
        internal void AddToLanguageModel(ILanguageModelBuilder builder, ILanguageModel languageModel, bool omitUpToDateCheck)
        {
            IStatement implementation = Implementation;
            if (_declarationMessages.Count > 0)
            {
                ISequenceStatement2 sequence = builder.CreateSequenceStatement(null);
                _declarationMessages.ForEach(sequence.AddStatement);
                if (implementation != null)
                {
                    sequence.AddStatement(implementation);
                }
                implementation = sequence;
            }
            languageModel.AddPou(LanguageModelGuid, MessageGuid, Name, Interface, implementation);
            foreach (Method method in _methods)
            {
                method.AddToLanguageModel(languageModel, LanguageModelGuid);
            }
        }
    }
}
