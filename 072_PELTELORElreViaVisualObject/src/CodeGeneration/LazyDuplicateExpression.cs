using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// An expression to be placed in several generated statements (the access path of the type node being assigned):
    /// the first use takes the expression itself, each later use a copy, as one expression stands at one place of the
    /// language model's tree only.
    /// </summary>
    internal class LazyDuplicateExpression
    {
        private readonly IExpression _expression;
        private readonly LanguageModelHelper _lmHelp;
        private bool _bUsed;

        internal LazyDuplicateExpression(IExpression expression, LanguageModelHelper lmHelp)
        {
            Debug.Assert(expression != null, "expression != null");
            Debug.Assert(lmHelp != null, "lmHelp != null");
            _expression = expression;
            _lmHelp = lmHelp;
        }

        /// <summary>The expression at its first use, a copy of it at every later one.</summary>
        internal IExpression DuplicatedExpression
        {
            get
            {
                if (!_bUsed)
                {
                    _bUsed = true;
                    return _expression;
                }
                return _lmHelp.Duplicate(_expression);
            }
        }
    }
}
