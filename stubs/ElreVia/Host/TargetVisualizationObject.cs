// Stand-in for the host platform: the target visualization, a client below the visual manager that shows the
// visualizations on the controller's own display (another plug-in of the host, not in the repository; its type guid
// is the stand-in's own). It keeps its view settings.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5C1D7E2A-93B4-4F60-8A1E-6D2F0B7C4E91}")]
    public class TargetVisualizationObject : PlainObject, ITargetVisualizationObject, IVisualizationClientObject
    {
        [DefaultSerialization("ViewSettings")]
        private TargetVisualizationViewSettings _viewSettings = new TargetVisualizationViewSettings();

        public ITargetVisualizationViewSettings ViewSettings => _viewSettings;

        /// <summary>The target display shows the visualization the controller runs.</summary>
        public bool RequiresDownloadedVisualization => true;
    }
}
