// Stand-in for the host platform: a frame instance of the integrated visualization, whose shown visualization is set by its index.
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IFrameElementBase
    {
        void SetVisuIndex(_3S.ElreVia.VisuGenerated.IVisuClientData clientData, short nIndex, IGlobalContext globalContext);
    }
}
