// Stand-in for the host platform: the visualization settings of the primary project, with the implicit checks of visualization POUs.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualProjectSettingsProvider2 : IVisualProjectSettingsProvider
    {
        bool ImplicitChecksForVisualizationPOUs { get; set; }
    }
}
