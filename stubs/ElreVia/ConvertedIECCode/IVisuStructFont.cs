// Stand-in for the host platform: a font of the converted code's structures.
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IVisuStructFont
    {
    }
}
