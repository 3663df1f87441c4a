// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputVariable
    {
        /// <summary>The variable's value in the running application (the integrated visualization).</summary>
        _3S.ElreVia.Core.Online.IOnlineVarRef OnlineVarRef { get; }

        string Name { get; }

        IInputVariableType RequiredType { get; }

        _3S.ElreVia.OnlineExpressionInterpreter.IOnlineExpression OnlineExpression { get; }

        object Tag { get; }
    }
}
