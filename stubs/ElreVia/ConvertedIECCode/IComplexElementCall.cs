// Stand-in for the host platform: a complex element's call in the converted IEC code of a visualization.
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IComplexElementCall
    {
    }
}
