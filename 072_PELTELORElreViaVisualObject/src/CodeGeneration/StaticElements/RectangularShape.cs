using System.Drawing;
using System.Globalization;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements
{
    /// <summary>
    /// A rectangle as a static shape: an instance of the elements library's rectangle shape, initialized with the
    /// rectangle's corners.
    /// </summary>
    internal class RectangularShape : IRectangularShape, IShape
    {
        /// <summary>The shape's type in the elements library.</summary>
        internal const string SHAPE_TYPE = "VisuElems.VisuFbRectangleShape";

        private ShapeVariable _variable;

        public Rectangle Rectangle { get; set; }

        public void Initialize(int nIndex)
        {
            string stInit = string.Format(CultureInfo.InvariantCulture, "(rRect := (iLeft := {0}, iTop := {1}, iRight := {2}, iBottom := {3}))",
                Rectangle.Left, Rectangle.Top, Rectangle.Right, Rectangle.Bottom);
            _variable = new ShapeVariable("s_staticShape" + nIndex.ToString(CultureInfo.InvariantCulture), SHAPE_TYPE, stInit);
        }

        /// <summary>The shape's instance; null until initialized.</summary>
        public IShapeVariableToDeclare Variable => _variable;

        public IShapeVariableToDeclare OptionalHelperVariable => null;

        private class ShapeVariable : IShapeVariableToDeclare
        {
            public ShapeVariable(string stName, string stType, string stInitialization)
            {
                VariableName = stName;
                Type = stType;
                Initialization = stInitialization;
            }

            public string VariableName { get; }

            public string Type { get; }

            public string Initialization { get; }
        }
    }
}
