using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>This enum contains the four different drive modes.</summary>
    [TypeGuidAttribute("{40348783-EE4C-457F-8FB9-86A45FEC393F}"), StorageVersion("1.0.0.0")]
    public enum ModeOptions
    {
        /// <summary>
        /// The order of these values matches the OpenLoop, RFC_A, RFC_S and Regen flags on
        /// ICustomMenu.
        /// </summary>
        Open_loop,
        RFC_A,
        RFC_S,
        Regen
    }

}
