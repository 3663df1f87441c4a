using System.Drawing;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements
{
    /// <summary>A shape of a rectangle (such as the visualization's background).</summary>
    internal interface IRectangularShape
    {
        Rectangle Rectangle { get; set; }
    }
}
