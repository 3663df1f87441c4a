// Stand-in for the host platform: the frame manager of the integrated visualization: switches a client's frames to a visualization.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IFrameManagerBase
    {
        void SwitchToVisu(string stVisualization, IVisuClientData clientData, short nIndex, _3S.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
