// Stand-in for the host platform: the view settings of a visualization client (target or web visualization).
namespace _3S.ElreVia.VisualObject
{
    public interface ICommonVisualizationClientViewSettings
    {
        /// <summary>The visualization the client starts with.</summary>
        string StartVisu { get; }

        /// <summary>Whether the visualization is scaled to the display.</summary>
        bool BestFit { get; }

        /// <summary>The client's update rate in milliseconds.</summary>
        int UpdateRate { get; }

        /// <summary>The size in bytes of the buffer the client and the runtime exchange their data in.</summary>
        int CommBufferSize { get; }
    }
}
