// Stand-in for the host platform: an input event handed to an element of the converted code.
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IVisuStructEvent
    {
    }
}
