// Stand-in for the host platform: a point of the converted code's structures.
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IVisuStructPoint
    {
    }
}
