// Stand-in for the host platform: the view settings of the web visualization.
namespace _3S.ElreVia.VisualObject
{
    public interface IWebVisualizationViewSettings : ICommonVisualizationClientViewSettings
    {
        /// <summary>The start page's file name the browser asks for.</summary>
        string HtmFileName { get; }

        /// <summary>The visualization that logs a user in first; empty for none.</summary>
        string LoginVisu { get; }

        VisualClientSizeMode ClientSizeMode { get; }

        /// <summary>The client's size, where the size mode gives one.</summary>
        System.Drawing.Size ClientSize { get; }
    }
}
