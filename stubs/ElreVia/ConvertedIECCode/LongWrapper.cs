// Stand-in for the host platform: a DWORD that converted code passes by reference.
namespace _3S.ElreVia.ConvertedIECCode
{
    public class LongWrapper
    {
    }
}
