// Stand-in for the host platform: the visualization settings of the primary project.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualProjectSettingsProvider
    {
        bool UsePropertyHandling { get; set; }
    }
}
