// Stand-in for the host platform: a renderer that draws a visualization object.
using System.Drawing;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualizationRenderer
    {
        /// <summary>The visualization to draw.</summary>
        void Initialize(IMetaObject metaObject);

        void Paint(Graphics g);
    }
}
