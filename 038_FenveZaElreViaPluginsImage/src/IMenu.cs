using System;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.Image
{
    /// <summary>
    /// Menus are grouped as standard, option or custom; only custom ones are created through
    /// NewCustomMenu.
    /// </summary>
    public enum MenuType
    {
        Standard,
        Option,
        Custom,
        AdvancedUser,
        // The name 016's boot-image generator uses for a custom menu.
        CustomRecord = Custom,
        // The name 024's custom-menu downloads use for it.
        RAMUserMenu = Custom,
    }
    /// <summary>
    /// Finer grouping of a menu within its type.
    /// </summary>
    public enum MenuSubType
    {
        Core,
        Applications,
        Derivative,
        UserProgram,
        OptionSetup,
        OptionApplication,
        Parameter,
        // The name 016's boot-image generator uses for a menu of the user program.
        Custom = UserProgram,
        // 029's custom menus: the sub type follows from the menu number.
        ByMenuNumber = 7,
        // 024's custom-menu downloads: the menu objects a drive loads (all; those of drives that take
        // menus without a parameter file; those that a parameter file installs).
        MT_ALL, MT_MAX, MT_SD
    }

    /// <summary>
    /// Represents a customisable AND standard menu. Both structures are the same.
    /// </summary>
    public interface IMenuObject
    {
        // Menu Properties
        string Name { get; set; }
        /// <summary>
        /// Caption, Tooltip and Help are display text, kept apart from the name used for
        /// validation.
        /// </summary>
        string Caption { get; set; }
        string Tooltip { get; set; }
        string Help { get; set; }        

        // Validation Routines
        string IsNameValid { get; }
        /// <summary>
        /// Each validation property returns a message string rather than a bool, so callers can
        /// show why a value fails.
        /// </summary>
        string IsNumberValid { get; }
        string IsMemoryValid { get; }

        // Menu Data
        int Number { get; }
        MenuType Type { get; }
        MenuSubType SubType { get; }        

        // Parameters
        IEnumerable<IParameterObject> Parameters { get; }
        IParameterObject GetParameter(int number);
        void RemoveParameter(int number);
        void RemoveParameter(IParameterObject parameter);
        /// <summary>
        /// Group and type decide how and where the parameter value is held in RAM.
        /// </summary>
        IParameterObject NewParameter(int number, RAMGroup group, RAMType type);

        // Modes
        IEnumerable<ushort> Modes { get; }
        /// <summary>
        /// Adds one more mode that this menu applies to.
        /// </summary>
        void AddMode(ushort mode);

        // Mnemonic Collections
        IEnumerable<IMnemonicCollection> MnemonicCollections { get; }
        IMnemonicCollection GetMnemonicCollection(string name);
        void RemoveMnemonicCollection(string name);
        void RemoveMnemonicCollection(IMnemonicCollection mnemonicCollection);
        IMnemonicCollection NewMnemonicCollection(string name);

        /// <summary>
        /// The menu structure and its strings are composed as separate buffers, and Parse takes
        /// them back in the same pair.
        /// </summary>
        byte[] ComposeCustomMenu();
        byte[] ComposeCustomStrings();

        /// <summary>
        /// Parse the custom menu details
        /// </summary>
        /// <param name="customMenu">Customisable menu buffer</param>
        /// <param name="customStrings">Strings Buffer</param>
        void Parse(byte[] customMenu, byte[] customStrings);

        /// <summary>
        /// Gets the application strings guid.
        /// </summary>
        /// <value>The application strings guid.</value>
        Guid ApplicationGuid { get; set; }
    }
}
