// Stand-in for the host platform: a type of the visual element model (members as the plug-ins call them).
namespace _3S.ElreVia.VisualElem
{
    public interface IXYChartPacketDiffGenericContentProvider
    {
    }
}
