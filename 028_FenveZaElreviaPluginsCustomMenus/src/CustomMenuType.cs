using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>This enum contains the three different CustomMenu
    /// types.</summary>
    [TypeGuid("{9BC6CA95-4E4D-4818-BFD5-24C50130A1ED}")]
    public enum CustomMenuType
    {
        /// <summary>
        /// Normal menu
        /// </summary>
        Normal,
        /// <summary>
        ///  Extended menu
        /// </summary>
        Extended,
        /// <summary>
        ///  Options Applications menu
        /// </summary>
        OptionApplicationMenus
    }
}
