// Stand-in for the host platform: the web visualization's configuration XML writer.
using System;

namespace _3S.ElreVia.VisuGenerated
{
    public interface IWebVisualizationXmlGenerator
    {
    }
}
