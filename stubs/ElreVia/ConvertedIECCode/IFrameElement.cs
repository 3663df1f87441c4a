// Stand-in for the host platform: a frame instance that tells the index it shows for a client and how many visualizations it holds.
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IFrameElement : IFrameElementBase
    {
        short GetVisuIndex(_3S.ElreVia.VisuGenerated.IVisuClientData clientData, IGlobalContext globalContext);

        short __getVisualizationCount(IGlobalContext globalContext);
    }
}
