// Stand-in for the host platform: a visualization as converted code.
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IVisualisationIEC
    {
    }
}
