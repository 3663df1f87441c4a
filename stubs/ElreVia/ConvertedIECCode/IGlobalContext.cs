// Stand-in for the host platform: the context that the converted code's calls take (the visualization's globals).
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IGlobalContext
    {
    }
}
