// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.OnlineExpressionInterpreter
{
    public interface IOnlineExpression
    {
        /// <summary>The expression's value in the running application.</summary>
        object Value { get; }
    }
}
