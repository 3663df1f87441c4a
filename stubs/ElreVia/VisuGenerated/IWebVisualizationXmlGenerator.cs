// Stand-in for the host platform: the web visualization's configuration XML writer.
using System;

namespace _3S.ElreVia.VisuGenerated
{
    public interface IWebVisualizationXmlGenerator
    {
        /// <summary>The expression in reverse Polish notation, one snippet a token.</summary>
        System.Collections.Generic.IList<IXmlSnippet> GetRPN(string stExpression);
    }
}
