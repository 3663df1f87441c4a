// Stand-in for the host platform: the visualization settings of the primary project, kept in the project's options.
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    /// <summary>
    /// Reads and writes two flags under the project option subkey VisualProjectSettings; a flag not
    /// stored as a bool reads as false.
    /// </summary>
    [TypeGuid("{02782464-3504-4D8B-BFEF-0B27547C4A21}")]
    public class VisualProjectSettings : IVisualProjectSettingsProvider2
    {
        private static IOptionKey Key => SystemInstances.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey("VisualProjectSettings");

        public bool UsePropertyHandling
        {
            get => Key.HasValue(nameof(UsePropertyHandling), typeof(bool)) && (bool)Key[nameof(UsePropertyHandling)];
            set => Key[nameof(UsePropertyHandling)] = value;
        }

        public bool ImplicitChecksForVisualizationPOUs
        {
            get => Key.HasValue(nameof(ImplicitChecksForVisualizationPOUs), typeof(bool)) && (bool)Key[nameof(ImplicitChecksForVisualizationPOUs)];
            set => Key[nameof(ImplicitChecksForVisualizationPOUs)] = value;
        }
    }
}
