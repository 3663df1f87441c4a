// Stand-in for the host platform: a renderer that scales what it draws.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface ITransformingRenderer
    {
        int TransformInt(int value);
        double TransformDouble(double value);
        Rectangle TransformRectangle(Rectangle rect);
    }
}
