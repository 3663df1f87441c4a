// Stand-in for the host platform: the visualization options of the primary project (kept in the project's options)
// that the visualization's code generation reads.
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;

namespace _3S.ElreVia.VisualObject
{
    public class VisualOptionsWatcher
    {
        public static VisualOptionsWatcher Singleton { get; } = new VisualOptionsWatcher();

        private static IOptionKey Key => SystemInstances.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey("VisualOptions");

        /// <summary>Texts are WSTRINGs (the compiler define VISU_USEWSTRING is set).</summary>
        public bool UseUnicodeStrings
        {
            get => Key.HasValue(nameof(UseUnicodeStrings), typeof(bool)) && (bool)Key[nameof(UseUnicodeStrings)];
            set => Key[nameof(UseUnicodeStrings)] = value;
        }

        /// <summary>The overlay visualization is generated (the compiler define of the overlay is set).</summary>
        public bool UseOverlay
        {
            get => Key.HasValue(nameof(UseOverlay), typeof(bool)) && (bool)Key[nameof(UseOverlay)];
            set => Key[nameof(UseOverlay)] = value;
        }

        /// <summary>Every element property is sent with its property info (the option "general property support").</summary>
        public bool GeneralPropertySupport
        {
            get => Key.HasValue(nameof(GeneralPropertySupport), typeof(bool)) && (bool)Key[nameof(GeneralPropertySupport)];
            set => Key[nameof(GeneralPropertySupport)] = value;
        }

        /// <summary>
        /// The fonts whose download the user has decided on, by name (true: downloaded), kept while the host runs.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, bool> FontDownloadActivationInfo { get; } =
            new System.Collections.Generic.Dictionary<string, bool>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>When the user file of the user management is downloaded.</summary>
        public VisuUserDataDownload UserDataDownload
        {
            get => Key.HasValue(nameof(UserDataDownload), typeof(int)) ? (VisuUserDataDownload)(int)Key[nameof(UserDataDownload)] : VisuUserDataDownload.ConditionalDownload;
            set => Key[nameof(UserDataDownload)] = (int)value;
        }
    }
}
