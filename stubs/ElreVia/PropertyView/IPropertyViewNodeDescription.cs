// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewNodeDescription
    {
        object Value { get; }
        System.Drawing.Rectangle Bounds { get; }
        System.Drawing.Font Font { get; }
        System.Drawing.Color ForeColor { get; }
        System.Drawing.Color BackColor { get; }
        System.Windows.Forms.HorizontalAlignment Alignment { get; }
    }
}
