using FenveZa.Elrevia.Plugins.Image;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.Image
{
    /// <summary>
    /// Storing a CRC32 of the Custom Menus would allow us to change the layout of the firmware
    /// without have to change the menu version numbers (as we have historically!) 
    /// </summary>
    public interface ICustomisableMenusWithCrc32
    {
        /// <summary>
        /// Checksum of the custom menu layout, letting the layout change without bumping a menu
        /// version number.
        /// </summary>
        uint MenuCrc32 { get; }

        /// <summary>
        /// A single menu definition can apply to several modes, so the modes are given as a
        /// collection.
        /// </summary>
        IMenuObject NewCustomMenu(int number, MenuType type, MenuSubType subType, IEnumerable<ushort> modes);
        /// <summary>
        /// Produces the custom menu section as raw bytes for placing into the image.
        /// </summary>
        byte[] ComposeImage();
        int CustomMenuSize { get; }
    }
}
