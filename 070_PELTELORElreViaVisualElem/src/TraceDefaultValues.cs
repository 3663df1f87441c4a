/*
 * Holds one shared default fill colour: black, labelled with the colour's own name.
 */
using System.Drawing;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    public static class TraceDefaultValues
    {
        public static readonly INamedStyleColor FillColor = new NamedStyleColor(Color.Black, Color.Black.Name);
    }
}
