// Stand-in for the host platform: a visualization as the integrated visualization runs it (generated code), with its global context and visualization manager.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IGeneratedVisualizationInstance
    {
        _3S.ElreVia.ConvertedIECCode.IGlobalContext GlobalContext { get; }

        IVisuManager VisuManager { get; }
    }
}
