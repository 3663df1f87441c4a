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
        OptionApplicationMenus,
        // Other names that 029 uses: the drive's own (customisable) menu is a normal one, the
        // extended drive menus are extended ones, and the menus of an option module's application
        // (adaptation menus 18 to 20, addressed in their own slot) are option application menus.
        Standard = Normal, Customisable = Normal, Drive = Normal, ExtendedDrive = Extended,
        ApplicationMenu = OptionApplicationMenus, TechModApplication = OptionApplicationMenus,
        Adaptation = OptionApplicationMenus, Slot = OptionApplicationMenus,
        // Other names that 024's custom-menu downloads use: the user's own (numbered) menu, downloaded as an image;
        // a menu switched off, which 029 makes none of.
        CustomUserMenu = Normal, Image = Normal, Off = 3
    }
}
