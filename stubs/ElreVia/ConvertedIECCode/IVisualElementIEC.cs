// Stand-in for the host platform: an element of a visualization as converted code.
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IVisualElementIEC
    {
    }
}
