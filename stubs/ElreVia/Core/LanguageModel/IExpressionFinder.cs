// Stand-in for the host platform: finds the parts of an ST expression.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IExpressionFinder
    {
        /// <summary>The variable accesses of the expression (e.g. "PLC_PRG.bError"), in order.</summary>
        ICollection<IExpression> FindVariableAccesses(string stExpression, bool bIncludeComponentAccesses);
    }
}
