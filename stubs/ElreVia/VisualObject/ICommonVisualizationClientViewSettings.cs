// Stand-in for the host platform: the view settings of a visualization client (target or web visualization).
namespace _3S.ElreVia.VisualObject
{
    public interface ICommonVisualizationClientViewSettings
    {
        /// <summary>The visualization the client starts with.</summary>
        string StartVisu { get; }
    }
}
