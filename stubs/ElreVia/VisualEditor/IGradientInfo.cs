// Stand-in for the host platform: the gradient a renderer fills with (the drawing state keeps it as it is).
namespace _3S.ElreVia.VisualEditor
{
    public interface IGradientInfo
    {
    }
}
