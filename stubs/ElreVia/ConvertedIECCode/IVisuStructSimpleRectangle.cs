// Stand-in for the host platform: a rectangle of the converted code's structures (two points).
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IVisuStructSimpleRectangle
    {
    }
}
