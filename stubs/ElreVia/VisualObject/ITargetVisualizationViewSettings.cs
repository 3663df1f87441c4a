// Stand-in for the host platform: the view settings of the target visualization.
namespace _3S.ElreVia.VisualObject
{
    public interface ITargetVisualizationViewSettings : ICommonVisualizationClientViewSettings
    {
        VisualClientSizeMode ClientSizeMode { get; }

        /// <summary>The display's size, where the size mode is user defined.</summary>
        System.Drawing.Size ClientSize { get; }
    }
}
