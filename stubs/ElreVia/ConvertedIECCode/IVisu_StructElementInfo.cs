// Stand-in for the host platform: the information an element of the converted code gives about itself.
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IVisu_StructElementInfo
    {
    }
}
