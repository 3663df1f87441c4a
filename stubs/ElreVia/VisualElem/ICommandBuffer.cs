// Stand-in for the host platform: a buffer of paint commands as the visualization's runtime sends them, for the
// command reader (ICommandReaderUtility) to read.
namespace _3S.ElreVia.VisualElem
{
    public interface ICommandBuffer
    {
    }
}
