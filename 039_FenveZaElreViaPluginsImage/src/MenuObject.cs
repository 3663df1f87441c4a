namespace FenveZa.Elrevia.Plugins.Image
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;

    using FenveZa.Elrevia.Plugins.Image.Implementation;
    using FenveZa.Elrevia.Plugins.Image.Implementation.Strings;
    using FenveZa.Elrevia.Plugins.CustomMenus;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using FenveZa.MachineControlStudio.Common.Utils;

    /// <summary>
    /// Describes an area of memory within the drive that is associated with the parameters in the menu.
    /// </summary>
    [ TypeGuid( "{73457A47-7242-4432-9C70-82DB0D509278}" ) ]
    public class MenuObject : GenericObject, IMenuObject, IEquatable< MenuObject >
    {
        /// <summary>
        /// Gets or sets a value indicating whether Menu zero contains a parameter zero.
        /// </summary>
        public static bool MenuHasParameterZero
        {
            get
            {
                return _menuHasParameterZero;
            }

            set
            {
                _menuHasParameterZero = value;
            }
        }

        /// <summary>
        /// Gets or sets the lowest menu number from the configured parameter database.
        /// </summary>
        public static int LowestMenuNumber
        {
            get
            {
                return _lowestMenuNumber;
            }

            set
            {
                _lowestMenuNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the highest menu number from the configured parameter database.
        /// </summary>
        public static int HighestMenuNumber
        {
            get
            {
                return _highestMenuNumber;
            }

            set
            {
                _highestMenuNumber = value;
            }
        }

        /// <summary>
        /// Gets the maximum available parameter RAM location.
        /// </summary>
        /// <param name="group">The parameter RAM group.</param>
        /// <param name="type">The parameter type.</param>
        /// <returns>The maximum available RAM location.</returns>
        internal static int GetMaximumLocation( RAMGroup group, RAMType type )
        {
            int result = 0;

            if ( group == RAMGroup.Group64bit )
            {
                if ( type == RAMType.PowerDownSave )
                {
                    result = _64bitPowerDownSaveMax;
                }
                else if ( type == RAMType.UserSave )
                {
                    result = _64bitUserSaveMax;
                }
                else if ( type == RAMType.Volatile )
                {
                    result = _64bitVolatileMax;
                }
            }
            else if ( group == RAMGroup.Group32bit )
            {
                if ( type == RAMType.PowerDownSave )
                {
                    result = _32bitPowerDownSaveMax;
                }
                else if ( type == RAMType.UserSave )
                {
                    result = _32bitUserSaveMax;
                }
                else if ( type == RAMType.Volatile )
                {
                    result = _32bitVolatileMax;
                }
            }
            else if ( group == RAMGroup.Group16bit )
            {
                if ( type == RAMType.PowerDownSave )
                {
                    result = _16bitPowerDownSaveMax;
                }
                else if ( type == RAMType.UserSave )
                {
                    result = _16bitUserSaveMax;
                }
                else if ( type == RAMType.Volatile )
                {
                    result = _16bitVolatileMax;
                }
            }
            else if ( group == RAMGroup.Group8bit )
            {
                if ( type == RAMType.PowerDownSave )
                {
                    result = _8bitPowerDownSaveMax;
                }
                else if ( type == RAMType.UserSave )
                {
                    result = _8bitUserSaveMax;
                }
                else if ( type == RAMType.Volatile )
                {
                    result = _8bitVolatileMax;
                }
            }
            else if ( group == RAMGroup.Group1bit )
            {
                if ( type == RAMType.PowerDownSave )
                {
                    result = _1bitPowerDownSaveMax;
                }
                else if ( type == RAMType.UserSave )
                {
                    result = _1bitUserSaveMax;
                }
                else if ( type == RAMType.Volatile )
                {
                    result = _1bitVolatileMax;
                }
            }

            // A group or type not listed here gives 0, and AllocateRamLocations then reports an
            // overflow for any parameter of that kind.
            return result;
        }

        /// <summary>
        /// Sets the maximum allowable RAM location.
        /// </summary>
        /// <param name="group">The parameter RAM group.</param>
        /// <param name="type">The parameter type.</param>
        /// <param name="max">The maximum available RAM location.</param>
        internal static void SetMaximumLocation( RAMGroup group, RAMType type, int max )
        {
            if ( group == RAMGroup.Group64bit )
            {
                if ( type == RAMType.PowerDownSave )
                {
                    _64bitPowerDownSaveMax = max;
                    return;
                }

                if ( type == RAMType.UserSave )
                {
                    _64bitUserSaveMax = max;
                    return;
                }

                if ( type == RAMType.Volatile )
                {
                    _64bitVolatileMax = max;
                    return;
                }
            }
            else if ( group == RAMGroup.Group32bit )
            {
                if ( type == RAMType.PowerDownSave )
                {
                    _32bitPowerDownSaveMax = max;
                    return;
                }

                if ( type == RAMType.UserSave )
                {
                    _32bitUserSaveMax = max;
                    return;
                }
                if ( type == RAMType.Volatile )
                {
                    _32bitVolatileMax = max;
                    return;
                }
            }
            else if ( group == RAMGroup.Group16bit )
            {
                if ( type == RAMType.PowerDownSave )
                {
                    _16bitPowerDownSaveMax = max;
                    return;
                }

                if ( type == RAMType.UserSave )
                {
                    _16bitUserSaveMax = max;
                    return;
                }
                if ( type == RAMType.Volatile )
                {
                    _16bitVolatileMax = max;
                    return;
                }
            }
            else if ( group == RAMGroup.Group8bit )
            {
                if ( type == RAMType.PowerDownSave )
                {
                    _8bitPowerDownSaveMax = max;
                    return;
                }

                if ( type == RAMType.UserSave )
                {
                    _8bitUserSaveMax = max;
                    return;
                }

                if ( type == RAMType.Volatile )
                {
                    _8bitVolatileMax = max;
                    return;
                }
            }
            else if ( group == RAMGroup.Group1bit )
            {
                if ( type == RAMType.PowerDownSave )
                {
                    _1bitPowerDownSaveMax = max;
                    return;
                }

                if ( type == RAMType.UserSave )
                {
                    _1bitUserSaveMax = max;
                    return;
                }

                if ( type == RAMType.Volatile )
                {
                    _1bitVolatileMax = max;
                }
            }
        }
        
        /// <summary>
        /// The name of the menu.
        /// </summary>
        private string _name = "UserMenu";

        /// <summary>
        /// The caption of the menu as displayed on the keypad.
        /// </summary>
        private string _caption = string.Empty;

        /// <summary>
        /// The tooltip that appears in the parameter navigation window.
        /// </summary>
        private string _tooltip = string.Empty;

        /// <summary>
        /// The help string that will invoke the drive's help page of menu parameters in the parameter navigation window.
        /// </summary>
        private string _help = string.Empty;

        /// <summary>
        /// The default type of the menu to be created
        /// </summary>
        private MenuType _menuType = MenuType.AdvancedUser;

        /// <summary>
        /// The default subtype of the menu to be created.
        /// </summary>
        private MenuSubType _menuSubType = MenuSubType.Parameter;

        /// <summary>
        /// The lowest configured menu number.
        /// </summary>
        private static int _lowestMenuNumber = 30;

        /// <summary>
        /// The highest configured menu number.
        /// </summary>
        private static int _highestMenuNumber = 30;

        /// <summary>
        /// Implementation of a flag indicating whether menu zero has a configured parameter zero.
        /// </summary>
        private static bool _menuHasParameterZero = true;

        /// <summary>
        /// The binary machine maximum available power down save RAM location for a 64 bit parameters.
        /// </summary>
        private static int _64bitPowerDownSaveMax = 0;

        /// <summary>
        /// The binary machine maximum available power down save RAM location for a 32 bit parameters.
        /// </summary>
        private static int _32bitPowerDownSaveMax = 1;

        /// <summary>
        /// The binary machine maximum available power down save RAM location for 16 bit parameters.
        /// </summary>
        private static int _16bitPowerDownSaveMax = 1;

        /// <summary>
        /// The binary machine maximum available power down save RAM location for an 8 bit parameters.
        /// </summary>
        private static int _8bitPowerDownSaveMax = 0;

        /// <summary>
        /// The binary machine maximum available power down save RAM location for an 1 bit parameters.
        /// </summary>
        private static int _1bitPowerDownSaveMax = 0;

        /// <summary>
        /// The binary machine maximum available user save RAM location for 64 bit parameters.
        /// </summary>
        private static int _64bitUserSaveMax = 0;

        /// <summary>
        /// The binary machine maximum available user save RAM location for 32 bit parameters.
        /// </summary>
        private static int _32bitUserSaveMax = 4;

        /// <summary>
        /// The binary machine maximum available user Save RAM location for 16 bit parameters.
        /// </summary>
        private static int _16bitUserSaveMax = 32;

        /// <summary>
        /// The binary machine maximum available user save RAM location for 8 bit parameters.
        /// </summary>
        private static int _8bitUserSaveMax = 16;

        /// <summary>
        /// The binary machine maximum available user save RAM location for 1 bit parameters.
        /// </summary>
        private static int _1bitUserSaveMax = 16;
        
        /// <summary>
        /// The binary machine maximum available volatile RAM location for 64 bit parameters.
        /// </summary>
        private static int _64bitVolatileMax = 0;

        /// <summary>
        /// The binary machine maximum available volatile RAM location for 32 bit parameters.
        /// </summary>
        private static int _32bitVolatileMax = 4;

        /// <summary>
        /// The binary machine maximum available volatile RAM location for 16 bit parameters.
        /// </summary>
        private static int _16bitVolatileMax = 32;

        /// <summary>
        /// The binary machine maximum available Volatile RAM location for 8 bit parameters.
        /// </summary>
        private static int _8bitVolatileMax = 16;

        /// <summary>
        /// The binary machine maximum available Volatile RAM location for 1 bit parameters.
        /// </summary>
        private static int _1bitVolatileMax = 16;

        /// <summary>
        /// The image object to which this menu belongs.
        /// </summary>
        private IImageObject _parentImage;

        /// <summary>
        /// The menu number.
        /// </summary>
        private int _number;
        
        /// <summary>
        /// The list of drive parameters associated with this menu.
        /// </summary>
        [ DefaultSerialization( "Parameters" ), DefaultDuplication( DuplicationMethod.Deep ) ]
        private List< IParameterObject > _parameters = new List< IParameterObject >();

        /// <summary>
        /// The list of custom modes into which this menu will appear.
        /// </summary>
        [ DefaultSerialization( "Modes" ), DefaultDuplication( DuplicationMethod.Deep ) ]
        private List< ushort > _modes = new List< ushort >();

        /// <summary>
        /// The list of custom mnemonic collections associated with this menus custom parameters.
        /// </summary>
        [ DefaultSerialization( "MnemonicCollections" ), DefaultDuplication( DuplicationMethod.Deep ) ]
        private List< IMnemonicCollection > _mnemonicCollections = new List< IMnemonicCollection >();

        /// <summary>
        /// An array to hold the lengths of the attribute tables, indexed by RAM group.
        /// </summary>
        private int[] _attributeBlockLength = new int[ 6 ];

        /// <summary>
        /// The length of the mnemonic id table in bytes.
        /// </summary>
        private int _mnemonicIdTableLength;

        /// <summary>
        /// The length of the mnemonic table in bytes.
        /// </summary>
        private int _mnemonicTableLength;

        /// <summary>
        /// The length of the format table in bytes.
        /// </summary>
        private int _formatTableLength;

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuObject"/> class.
        /// </summary>
        /// <param name="parentImage">The containing image.</param>
        /// <param name="number">The menu number.</param>
        /// <param name="type">The type of the menu to be created.</param>
        /// <param name="subType">The subtype of the menu to be created.</param>
        /// <param name="modes">The modes into which this menu will appear.</param>
        public MenuObject( IImageObject parentImage, int number, MenuType type, MenuSubType subType, IEnumerable< ushort > modes )
        {
            _parentImage = parentImage;
            _number = number;
            _menuType = type;
            _menuSubType = subType;
            // "d2" pads the number to at least two digits. For example, menu 5 is named "M05" and
            // menu 30 is named "M30".
            _name = "M" + _number.ToString( "d2" );
            foreach ( ushort mode in modes )
            {
                AddMode( mode );
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuObject"/> class, not belonging to an image object.
        /// </summary>
        /// <param name="number">The menu number.</param>
        /// <param name="type">The menu type.</param>
        /// <param name="subType">The menu sub type.</param>
        /// <param name="modes">The modes into which this menu will appear.</param>
        public MenuObject( int number, MenuType type, MenuSubType subType, IEnumerable< ushort > modes )
            : this( null, number, type, subType, modes )
        {
        }

        /// <summary>
        /// Gets or sets the image object to which this menu belongs.
        /// </summary>
        internal IImageObject ParentImage
        {
            get
            {
                return _parentImage;
            }

            set
            {
                _parentImage = value;
            }
        }

        /// <summary>
        /// Gets the number of modes into which this menu will appear.
        /// </summary>
        internal int ModeCount
        {
            get
            {
                return _modes.Count;
            }
        }

        /// <summary>
        /// Gets or sets the application unique identity.
        /// </summary>
        public Guid ApplicationGuid { get; set; }

        /// <summary>
        /// Gets or sets the name of the object.
        /// </summary>
        [ DefaultSerialization( "Name" ), DefaultDuplication( DuplicationMethod.Shallow ) ]
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets a message describing why the menu name is invalid, or an empty string if it is valid.
        /// </summary>
        public string IsNameValid
        {
            get
            {
                string message = string.Empty;
                // check if the name is a valid object name
                ProjectHelper.IsValidObjectName( Name, out message );

                if ( message.Length == 0 && ParentImage != null )
                {
                    // Names are compared case-insensitively with ToLower, and the comparison skips
                    // any menu with the same number, so a menu is not reported as clashing with
                    // itself.
                    foreach ( var menu in ParentImage.CustomMenus )
                    {
                        if ( menu.Number != Number && menu.Name.ToLower() == Name.ToLower() )
                        {
                            message = "Variable name \"" + Name + "\" already exists for menu number " + menu.Number;
                            break;
                        }
                    }
                }

                return message;
            }
        }

        /// <summary>
        /// Gets or sets the caption of the object as displayed on the keypad.
        /// </summary>
        [ DefaultSerialization( "Caption" ), DefaultDuplication( DuplicationMethod.Shallow ) ]
        public string Caption
        {
            get
            {
                return _caption;
            }

            set
            {
                _caption = value;
            }
        }

        /// <summary>
        /// Gets or sets the tooltip of the object as displayed in the parameter navigation window.
        /// </summary>
        [ DefaultSerialization( "Tooltip" ), DefaultDuplication( DuplicationMethod.Shallow ) ]
        public string Tooltip
        {
            get
            {
                return _tooltip;
            }

            set
            {
                _tooltip = value;
            }
        }

        /// <summary>
        /// Gets or sets the help string of the object as displayed in the parameter navigation window.
        /// </summary>
        [ DefaultSerialization( "Help" ), DefaultDuplication( DuplicationMethod.Shallow ) ]
        public string Help
        {
            get
            {
                return _help;
            }

            set
            {
                _help = value;
            }
        }

        /// <summary>
        /// Gets the menu number.
        /// </summary>
        [ DefaultSerialization( "Number" ), DefaultDuplication( DuplicationMethod.Shallow ) ]
        public int Number
        {
            get
            {
                return _number;
            }
        }

        /// <summary>
        /// Gets a message describing why the menu number is invalid, or an empty string if it is valid.
        /// </summary>
        public string IsNumberValid
        {
            get
            {
                string message = string.Empty;
                // Both bounds are inclusive. With the defaults of 30 and 30, only menu 30 is
                // valid.
                if ( Number < LowestMenuNumber || Number > HighestMenuNumber )
                {
                    message = "Menu number " + Number + " is invalid; valid range is " + LowestMenuNumber + " to " + HighestMenuNumber + ".";
                }

                return message;
            }
        }

        /// <summary>
        /// Gets the menu type.
        /// </summary>
        /// <remarks>The value of this property is the value of the MenuType enumeration.</remarks>
        [ DefaultSerialization( "Type" ), DefaultDuplication( DuplicationMethod.Shallow ) ]
        public MenuType Type
        {
            get
            {
                return _menuType;
            }
        }

        /// <summary>
        /// Gets the menu subtype.
        /// </summary>
        /// <remarks>The value of this property is the value of the MenuSubType enumeration.</remarks>
        [ DefaultSerialization( "SubType" ), DefaultDuplication( DuplicationMethod.Shallow ) ]
        public MenuSubType SubType
        {
            get
            {
                return _menuSubType;
            }
        }

        /// <summary>
        /// Gets an enumeration of the parameters that are configured in this menu.
        /// </summary>
        IEnumerable< IParameterObject > IMenuObject.Parameters
        {
            get
            {
                return _parameters;
            }
        }

        /// <summary>
        /// Returns a reference to the parameter object.
        /// </summary>
        /// <param name="number">The parameter number.</param>
        /// <returns>The paraemter object.</returns>
        public IParameterObject GetParameter( int number )
        {
            IParameterObject result = null;

            // search for the required parameter
            foreach ( IParameterObject parameter in _parameters )
            {
                if ( parameter.Number == number )
                {
                    // we have found our parameter, so return it
                    result = parameter;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Removes a parameter from the menu.
        /// </summary>
        /// <param name="number">The number of the parameter to remove.</param>
        public void RemoveParameter( int number )
        {
            IParameterObject parameter = GetParameter( number );
            if ( parameter != null )
            {
                _parameters.Remove( parameter );
            }
        }

        /// <summary>
        /// Removes a parameter from the menu.
        /// </summary>
        /// <param name="parameter">The parameter to remove.</param>
        public void RemoveParameter( IParameterObject parameter )
        {
            if ( parameter != null )
            {
                _parameters.Remove( parameter );
            }
        }

        /// <summary>
        /// Adds a new parameter to a custom menu.
        /// </summary>
        /// <param name="number">The parameter number within the drive.</param>
        /// <param name="group">The memory group within the parameter menu block that is associated with this parameter.</param>
        /// <param name="type">The type within the group that is associated with this parameter.</param>
        /// <returns>The parameter object.</returns>
        public IParameterObject NewParameter( int number, RAMGroup group, RAMType type )
        {
            IParameterObject result = GetParameter( number );
            if ( result != null )
            {
                // An existing parameter keeps its number and object identity, and only its group
                // and type are replaced. Duplicate numbers are never added.
                if ( result.Group != group || result.Type != type )
                {
                    result.Group = group;
                    result.Type = type;
                }
            }
            else
            {
                result = new ParameterObject( this, number, group, type );
                _parameters.Add( result );

                // the parameter list must be kept sorted by parameter number
                _parameters.Sort( CompareParameters ); 
            }

            return result;
        }

        /// <summary>
        /// Gets all the modes into which this menu will appear.
        /// </summary>
        IEnumerable< ushort > IMenuObject.Modes
        {
            get
            {
                return _modes;
            }
        }

        /// <summary>
        /// Associates this custom menu into a custom mode.
        /// </summary>
        /// <param name="mode">The custom mode number to which this menu will be associated.</param>
        public void AddMode( ushort mode )
        {
            // check that the mode number is within the valid range
            if ( ( mode == 0 ) || ( mode > CustomMenuInfo.MaximumModeNumber ) )
            {
                throw new InvalidOperationException( "Mode number " + mode + " is out of range." );
            }

            // check this mode is not already in the list
            bool isPresent = false;
            foreach ( ushort modeItem in _modes )
            {
                if ( modeItem == mode )
                {
                    isPresent = true;
                    break;
                }
            }

            // if not present, then add it to the list of modes
            if ( !isPresent )
            {
                _modes.Add( mode );
            }
        }
        
        /// <summary>
        /// Gets an enumeration of the mnemonic collections that are configured in this menu.
        /// </summary>
        IEnumerable< IMnemonicCollection > IMenuObject.MnemonicCollections
        {
            get
            {
                return _mnemonicCollections;
            }
        }

        /// <summary>
        /// Returns a reference to the mnemonic collection.
        /// </summary>
        /// <param name="name">The mnemonic collection name.</param>
        /// <returns>The mnemonic collection.</returns>
        public IMnemonicCollection GetMnemonicCollection( string name )
        {
            IMnemonicCollection result = null;

            // search for the required mnemonic collection
            foreach ( IMnemonicCollection item in _mnemonicCollections )
            {
                if ( item.Name == name )
                {
                    // we have found our mnemonic collection, so return it
                    result = item;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Removes a mnemonic collection from the menu.
        /// </summary>
        /// <param name="name">The name of the mnemonic collection to remove.</param>
        public void RemoveMnemonicCollection( string name )
        {
            IMnemonicCollection mnemonicCollection = GetMnemonicCollection( name );
            if ( mnemonicCollection != null )
            {
                _mnemonicCollections.Remove( mnemonicCollection );
            }
        }

        /// <summary>
        /// Removes a mnemonic collection from the menu.
        /// </summary>
        /// <param name="mnemonicCollection">The mnemonic collection to remove.</param>
        public void RemoveMnemonicCollection( IMnemonicCollection mnemonicCollection )
        {
            if ( mnemonicCollection != null )
            {
                _mnemonicCollections.Remove( mnemonicCollection );
            }
        }

        /// <summary>
        /// Adds a new mnemonic collection to the menu.
        /// </summary>
        /// <param name="name">The mnemonic collection name.</param>
        /// <returns>The mnemonic collection.</returns>
        public IMnemonicCollection NewMnemonicCollection( string name )
        {
            IMnemonicCollection result = GetMnemonicCollection( name );
            if ( result == null )
            {
                result = new MnemonicCollection( this, name );
                _mnemonicCollections.Add( result );
            }
            
            return result;
        }

        /// <summary>
        /// Gets a message describing any RAM allocation overflow, or an empty string if the memory allocation is valid.
        /// </summary>
        public string IsMemoryValid
        {
            get
            {
                string message = string.Empty;
                // Walks every RAMGroup value from Group1bit to Group64bit and every RAMType from
                // Volatile to PowerDownSave, so these loops depend on those enum members being
                // numbered contiguously. All overflow messages are collected, joined with
                // newlines.
                for ( RAMGroup group = RAMGroup.Group1bit; group <= RAMGroup.Group64bit; group++ )
                {
                    for ( RAMType type = RAMType.Volatile; type <= RAMType.PowerDownSave; type++ )
                    {
                        string memResult = AllocateRamLocations( group, type );

                        if ( memResult.Length > 0 )
                        {
                            if ( message.Length > 0 )
                            {
                                message += "\n";
                            }

                            message += memResult;
                        }
                    }
                }

                return message;
            }
        }

        /// <summary>
        /// Composes the DPL code to instantiate this personal menu.
        /// </summary>
        /// <returns>A byte array containing the derived custom menu data.</returns>
        public byte[] ComposeCustomMenu()
        {
            ByteArrayMerger customMenu = new ByteArrayMerger();

            // accumulate the total length of the composed structure
            int runningTotal = 0;

            // create the header
            ByteArrayMerger header = ComposeHeader();
            customMenu.Add( "Header", header.Bytes );
            runningTotal += header.Length;

            // derive the customised data values
            header.Set( "CustomisedData1", ByteHelper.GetBytes( (ushort)_number ) );
            header.Set( "CustomisedData2", ByteHelper.GetBytes( (ushort)_menuSubType ) );
            
            // initialise the measurement blocks
            ComposeInitialisation();

            // The result string is not used here, but the property has a side effect: it runs
            // AllocateRamLocations for every group and type. That sets each parameter's
            // RamLocation, which ComposeAttributes checks and ComposeParameterInformation writes.
            // It must run after ComposeInitialisation resets the locations and before
            // ComposeAttributes.
            string result = IsMemoryValid;

            // compose the string table
            ByteArrayMerger mnemonics = ComposeMnemonics();

            // compose the format table
            ByteArrayMerger format = ComposeFormat();

            // compose the attribute table
            ByteArrayMerger attributes = ComposeAttributes();

            // compose the parameter information block
            ByteArrayMerger parameterInformation = ComposeParameterInformation();
            customMenu.Add( "ParameterInformation", parameterInformation.Bytes );
            runningTotal += parameterInformation.Length;

            // resolve the attributes table
            if ( attributes.Length > 0 )
            {
                // Offsets are relative to the start of the image, so runningTotal must already
                // include the header and the parameter information block. Tables are appended in
                // the order attributes, format, mnemonics, and each Resolve call has to happen
                // before that table's length is added.
                ResolveAttributes( runningTotal, header );
                customMenu.Add( "Attributes", attributes.Bytes );
                runningTotal += attributes.Length;
            }

            // resolve the format table
            if ( format.Length > 0 )
            {
                ResolveFormat( runningTotal, header );
                customMenu.Add( "Format", format.Bytes );
                runningTotal += format.Length;
            }

            // resolve the string tables
            if ( mnemonics.Length > 0 )
            {
                ResolveMnemonics( runningTotal, header );
                customMenu.Add( "Mnemonics", mnemonics.Bytes );
                runningTotal += mnemonics.Length;
            }

            // put padding to 32 bit boundary
            customMenu.AddPadding( 4 );

            // finally resolve the header issies
            ResolveCustomMenu( customMenu, header );

            return customMenu.Bytes;
        }

        /// <summary>
        /// Composes the array part that is saved in non-volatile memory.
        /// </summary>
        /// <returns>The array part that is saved in non-volatile memory.</returns>
        public byte[] ComposeCustomStrings()
        {
            try
            {
                ByteArrayMerger stb = StringTableBuilder.BuildStringData( StringTableIsoCodes.en, StringTableHeaderVersion.V1, StringTableFormat.V1, this );
                return stb.Bytes;
            }
            catch ( Exception )
            {
                // Any failure while building the string data gives an empty array, not an
                // exception.
                return new byte[ 0 ];
            }
        }

        /// <summary>
        /// Parses byte arrays from a drive.
        /// </summary>
        /// <param name="customMenu">The custom menu byte array.</param>
        /// <param name="customStrings">The custom strings byte array.</param>
        public void Parse( byte[] customMenu, byte[] customStrings )
        {
            throw new NotSupportedException( "Parsing a custom menu is not supported." );
        }

        /// <summary>
        /// Compares this menu with another to see if they are equal
        /// </summary>
        /// <param name="other">The menu to compare with.</param>
        /// <returns>True if the objects are equal.</returns>
        public bool Equals( MenuObject other )
        {
            if ( ReferenceEquals( other, null ) )
            {
                return false;
            }

            // making an assumption here that the menu contents never change.
            if ( this.GetHashCode() != other.GetHashCode() )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares this menu with another to see if they are equal
        /// </summary>
        /// <param name="obj">The menu to compare with.</param>
        /// <returns>True if the objects are equal.</returns>
        public override bool Equals( object obj )
        {
            if ( obj == null )
            {
                return base.Equals( obj );
            }

            if ( !( obj is MenuObject ) )
            {
                // Any non-null object of another type is not equal to a menu.
                return false;
            }

            return this.Equals( obj as MenuObject );
        }

        /// <summary>
        /// Gets the hashcode for this object.
        /// </summary>
        /// <returns>Returns the menu number.</returns>
        public override int GetHashCode()
        {
            return Number;
        }

        /// <summary>
        /// Compares if two menu object are equal or not.
        /// </summary>
        /// <param name="object1">The first menu object.</param>
        /// <param name="object2">The second menu object.</param>
        /// <returns>True, if both are equal.</returns>
        public static bool operator ==( MenuObject object1, MenuObject object2 )
        {
            if ( ReferenceEquals( object1, null ) )
            {
                // Two null references are equal; null and a non-null menu are not.
                return ReferenceEquals( object2, null ) ? true : false;
            }
            
            return object1.Equals( object2 );
        }

        /// <summary>
        /// Compares if two menu object are not equal.
        /// </summary>
        /// <param name="object1">The first menu object.</param>
        /// <param name="object2">The second menu object.</param>
        /// <returns>True, if two objects are not equal.</returns>
        public static bool operator !=( MenuObject object1, MenuObject object2 )
        {
            if ( ReferenceEquals( object1, null ) )
            {
                return ReferenceEquals( object2, null ) ? false : true;
            }

            return !( object1.Equals( object2 ) );
        }

        /// <summary>
        /// This function will set the ParentMenu of every ParameterObject to this.
        /// </summary>
        public override void AfterDeserialize()
        {
            foreach ( var paraObject in _parameters )
            {
                ( ( ParameterObject )paraObject ).ParentMenu = this;
            }

            foreach ( var mnemonicCollection in _mnemonicCollections )
            {
                ( ( MnemonicCollection )mnemonicCollection ).ParentMenu = this;
            }
        }

        /// <summary>
        /// Removes a mode from the target menu.
        /// </summary>
        /// <param name="mode">The identity of the mode that will be removed from the target menu.</param>
        internal void RemoveMode( ushort mode )
        {
            _modes.Remove( mode );
        }

        /// <summary>
        /// Compares two parameter objects and determines their relative ordering.
        /// </summary>
        /// <param name="a">The first parameter object to compare.</param>
        /// <param name="b">The second parameter object to compare.</param>
        /// <returns>Less than zero if a is less than b, zero if a equals b and greater than zero if a is greater than b.</returns>
        private static int CompareParameters( IParameterObject a, IParameterObject b )
        {
            if ( a.Number > b.Number )
            {
                return 1;
            }
            else if ( a.Number < b.Number )
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Compares two attribute objects and determines their relative ordering, used in the context of sorting.
        /// </summary>
        /// <param name="a">The first attribute to compare.</param>
        /// <param name="b">The second attribute to compare.</param>
        /// <returns>Less than zero if a is less than b, zero if a equals b and greater than zero if a is greater than b.</returns>
        private static int CompareAttributes( AttributeBase a, AttributeBase b )
        {
            if ( a.RamGroup > b.RamGroup )
            {
                return 1;
            }
            else if ( a.RamGroup < b.RamGroup )
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Allocate unique RAM locations for parameters.
        /// </summary>
        /// <param name="group">The RAM memory group to allocate.</param>
        /// <param name="type">The RAM memory type to allocate.</param>
        /// <returns>A string containing any error message.</returns>
        private string AllocateRamLocations( RAMGroup group, RAMType type )
        {
            // initial response
            string result = string.Empty;

            //// get the hard limit as per the MAX's header file
            int limit = GetMaximumLocation( group, type );

            ushort count = 0;
            foreach ( ParameterObject parameter in _parameters )
            {
                // to be added to this RAM group
                if ( parameter.Group == group && parameter.Type == type )
                {
                    // precheck for menu 50 parameters
                    ushort ramLocation;
                    // Menus 50 to 59 take their RAM location from the allocator registered for
                    // ApplicationGuid instead of numbering parameters in sequence. If no allocator
                    // is registered, the location is 0. count is not incremented on this path, so
                    // the overflow check below never fires for these menus.
                    if ( ( _number >= 50 ) && ( _number <= 59 ) )
                    {
                        ramLocation = 0;
                        ExtendedMenuRamAllocator allocator = RamAllocationManager.GetAllocatorForApplication( ApplicationGuid );
                        if ( allocator != null )
                        {
                            ramLocation = allocator.GetLocation( type, group );
                        }
                    }
                    else
                    {
                        // Other menus number the parameters of each group/type pair in sequence
                        // from 0, in parameter-number order because _parameters is kept sorted.
                        // For example, three 16-bit user-save parameters get locations 0, 1 and 2.
                        ramLocation = count++;
                    }

                    parameter.RamLocation = ramLocation;
                }
            }

            // check to see if the target can handle having this many parameters of this group and type
            if ( count > limit )
            {
                // With limit 4, five parameters of the same group and type give "Menu cannot
                // contain more than 4 parameters …".
                result = "Menu cannot contain more than " + limit + " parameters of ram group " + group.ToString() + " and ram type " + type.ToString() + ".";
            }

            return result;
        }

        /// <summary>
        /// Gets the number of parameters within the user menu for the specific ram group and ram type
        /// </summary>
        /// <param name="group">The parameter ram group.</param>
        /// <param name="type">The parameter ram type.</param>
        /// <returns>The parameter count.</returns>
        private int ParameterRamCount( RAMGroup group, RAMType type )
        {
            int result = 0;

            foreach ( IParameterObject parameter in _parameters )
            {
                if ( parameter.Group == group && parameter.Type == type )
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the highest used parameter number within the user menu.
        /// </summary>
        /// <returns>The highest used parameter number.</returns>
        private int HighestUsedParameterNumber()
        {
            int result = -1;

            // except that if the list is empty, then HighestParameter will be -1
            if ( _parameters.Count > 0 )
            {
                // otherwise, if the Parameters list is in order, then HighestParameter will be the most recently inserted parameter
                result = _parameters[ _parameters.Count - 1 ].Number;
            }

            return result;
        }

        /// <summary>
        /// Prepares parameter object for composition by initialising temporary members.
        /// </summary>
        private void ComposeInitialisation()
        {
            //// Initialise the location in ram for each parameter
            foreach ( ParameterObject parameter in _parameters )
            {
                parameter.RamLocation = ushort.MaxValue;
                parameter.AttributeIndex = ushort.MaxValue;
                parameter.FormatIndex = ushort.MaxValue;
            }
        }

        /// <summary>
        /// Composes the header of the Custom Menu.
        /// </summary>
        /// <returns>A byte array containing the header.</returns>
        private ByteArrayMerger ComposeHeader()
        {
            ByteArrayMerger result = new ByteArrayMerger();
            // Length and Checksum hold 0 until ResolveCustomMenu fills them in. The checksum skips
            // these first 6 bytes, so the field sizes (ushort, then uint) must not change.
            result.Add( "Length",  ByteHelper.GetBytes( (ushort)0 ) );
            result.Add( "Checksum", ByteHelper.GetBytes( (uint)0 ) );
            result.Add( "VersionNumber", ByteHelper.GetBytes( (ushort)1 ) );
            result.Add( "Spare0", ByteHelper.GetBytes( (ushort)0x5330 ) );
            result.Add( "CustomisedData1",  ByteHelper.GetBytes( (ushort)0 ) );
            result.Add( "CustomisedData2",  ByteHelper.GetBytes( (ushort)0 ) );
            result.Add( "Spare1",  ByteHelper.GetBytes( (ushort)0x5331 ) );
            result.Add( "Spare2", ByteHelper.GetBytes( (ushort)0x5332 ) );
            result.Add( "StartOf64BitAttributeTable", ByteHelper.GetBytes( (ushort)0 ) );
            result.Add( "StartOf32BitAttributeTable", ByteHelper.GetBytes( (ushort)0 ) );
            result.Add( "StartOf16BitAttributeTable", ByteHelper.GetBytes( (ushort)0 ) );
            result.Add( "StartOf8BitAttributeTable", ByteHelper.GetBytes( (ushort)0 ) );
            result.Add( "StartOf1BitAttributeTable", ByteHelper.GetBytes( (ushort)0 ) );
            result.Add( "Spare3", ByteHelper.GetBytes( (ushort)0x5333 ) );
            result.Add( "Spare4", ByteHelper.GetBytes( (ushort)0x5334 ) );
            result.Add( "StartOfFormatTable", ByteHelper.GetBytes( (ushort)0 ) );
            result.Add( "Spare5", ByteHelper.GetBytes( (ushort)0x5335 ) );
            result.Add( "Spare6", ByteHelper.GetBytes( (ushort)0x5336 ) );
            result.Add( "StartOfStringIdTable", ByteHelper.GetBytes( (ushort)0 ) );
            result.Add( "StartOfStringTable", ByteHelper.GetBytes( (ushort)0 ) );
            result.Add( "Spare7", ByteHelper.GetBytes( (ushort)0x5337 ) );
            result.Add( "StartOfDefaultDifferenceInformationBlock",  ByteHelper.GetBytes( (ushort)0 ) );
            // The location counts are taken when the header is built and are not recomputed later,
            // so parameters added after this call are not included in them.
            result.Add( "LocationCount64BitVolatile", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group64bit, RAMType.Volatile ) ) );
            result.Add( "LocationCount64BitUserSave", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group64bit, RAMType.UserSave ) ) );
            result.Add( "LocationCount64BitPowerDownSave", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group64bit, RAMType.PowerDownSave ) ) );
            result.Add( "LocationCount32BitVolatile", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group32bit, RAMType.Volatile ) ) );
            result.Add( "LocationCount32BitUserSave", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group32bit, RAMType.UserSave ) ) );
            result.Add( "LocationCount32BitPowerDownSave", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group32bit, RAMType.PowerDownSave ) ) );
            result.Add( "LocationCount16BitVolatile", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group16bit, RAMType.Volatile ) ) );
            result.Add( "LocationCount16BitUserSave", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group16bit, RAMType.UserSave ) ) );
            result.Add( "LocationCount16BitPowerDownSave", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group16bit, RAMType.PowerDownSave ) ) );
            result.Add( "LocationCount8BitVolatile", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group8bit, RAMType.Volatile ) ) );
            result.Add( "LocationCount8BitUserSave", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group8bit, RAMType.UserSave ) ) );
            result.Add( "LocationCount8BitPowerDownSave", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group8bit, RAMType.PowerDownSave ) ) );
            result.Add( "LocationCount1BitVolatile", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group1bit, RAMType.Volatile ) ) );
            result.Add( "LocationCount1BitUserSave", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group1bit, RAMType.UserSave ) ) );
            result.Add( "LocationCount1BitPowerDownSave", ByteHelper.GetBytes( (ushort)ParameterRamCount( RAMGroup.Group1bit, RAMType.PowerDownSave ) ) );
            result.Add( "Spare8", ByteHelper.GetBytes( (ushort)0x5338 ) );
            result.Add( "Spare9", ByteHelper.GetBytes( (ushort)0x5339 ) );
            return result;
        }

        /// <summary>
        /// Compose the parameter information.
        /// </summary>
        /// <returns>A byte array of parameter information.</returns>
        private ByteArrayMerger ComposeParameterInformation()
        {
            // the container to hold the ARRAY [0..Max] OF PARAMETER INFORMATION section
            ByteArrayMerger result = new ByteArrayMerger();

            // establish the highest parameter in the user menu.
            int highestParameter = HighestUsedParameterNumber();
            // The parameter information array runs from 0 to the highest parameter number, so its
            // size is set by the highest number, not by how many parameters there are. An empty
            // menu (-1), or a highest number of 255 or more, produces no block at all, not even
            // the HighestParameterNumber word.
            if ( ( highestParameter >= 0 ) && ( highestParameter < 255 ) )
            {
                // write out the highest ParameterObject number
                result.Add( "HighestParameterNumber", ByteHelper.GetBytes( (ushort)highestParameter ) );

                // write out the parameter information block
                for ( int block = 0; block <= highestParameter; block++ )
                {
                    // Numbers with no configured parameter still get a default
                    // ParameterInformation entry, so that entry N stays at position N. For
                    // example, parameters 0 and 3 produce four entries, with 1 and 2 left as
                    // defaults.
                    IParameterObject parameter = GetParameter( block );
                    ParameterInformation info = new ParameterInformation();
                    if ( parameter != null )
                    {
                        info.SetAttributeOffset( ( ( ParameterObject )parameter ).AttributeIndex );
                        info.SetRamGroup( ( ( ParameterObject )parameter ).Group );
                        info.SetRamType( ( ( ParameterObject )parameter ).Type );
                        info.SetRamLocation( ( ( ParameterObject )parameter ).RamLocation );
                    }

                    result.Add( "Parameter" + block, info.GetBytes() );
                }
            }

            return result;
        }

        /// <summary>
        /// Compose the attributes.
        /// </summary>
        /// <returns>A byte array of attributes.</returns>
        private ByteArrayMerger ComposeAttributes()
        {
            // the container to hold the attribute data
            ByteArrayMerger result = new ByteArrayMerger();

            // initialise the attribute block lengths
            for ( RAMGroup block = RAMGroup.RamGroupUnknown; block <= RAMGroup.Group64bit; block++ )
            {
                // Indexed by (int)RAMGroup. ResolveAttributes reads slots 1 to 5 as 1, 8, 16, 32
                // and 64 bit, so the array size of 6 and that mapping depend on the enum values.
                _attributeBlockLength[ ( int )block ] = 0;
            }

            // in this block we need to create a list of Attributes and send messages to the relevant ParameterInformations so that they can associate themselves with the relevent index 
            List< AttributeBase > attributeList = new List< AttributeBase >();
            foreach ( ParameterObject parameter in _parameters )
            {
                // compose the attribute for the parameter
                AttributeBase newAttribute = null;
                if ( parameter.FormatIndex == ushort.MaxValue )
                {
                    throw new OperationCanceledException( "Format entry not found for parameter " + parameter.Number );
                }

                if ( parameter.RamLocation == ushort.MaxValue )
                {
                    throw new OperationCanceledException( "Ram location not found for parameter " + parameter.Number );
                }

                // A group with no case here (for example RamGroupUnknown) leaves newAttribute
                // null. Such a parameter gets no attribute and keeps AttributeIndex at
                // ushort.MaxValue.
                switch ( parameter.Group )
                {
                    case RAMGroup.Group1bit: newAttribute = new Attribute1Bit();
                        break;

                    case RAMGroup.Group8bit: newAttribute = new Attribute8Bit();
                        break;

                    case RAMGroup.Group16bit: newAttribute = new Attribute16Bit();
                        break;

                    case RAMGroup.Group32bit: newAttribute = new Attribute32Bit();
                        break;

                    case RAMGroup.Group64bit: newAttribute = new Attribute64Bit();
                        break;
                }

                if ( newAttribute != null )
                {
                    // populate the attribute
                    newAttribute.Populate( parameter );

                    // search for an attribute in the list of attributes
                    bool found = false;
                    foreach ( AttributeBase att in attributeList )
                    {
                        // Parameters whose populated attributes compare equal share one table
                        // entry, so the table holds only distinct attributes. The first parameter
                        // seen for an entry creates it.
                        if ( newAttribute.Equals( att ) )
                        {
                            // associate the parameter with the existing attribute
                            att.AddParameter( parameter );
                            found = true;
                            break;
                        }
                    }

                    // if this attribute has not been found in the table then add it
                    if ( !found )
                    {
                        // add the new attribute to the table
                        attributeList.Add( newAttribute );

                        // tell the parameter info that it is residing at this location
                        newAttribute.AddParameter( parameter );
                    }
                }
            }

            // sort the attribute list into ram group order -- Note, the sorting can not be by index since areas without parameters will need to be considered
            attributeList.Sort( CompareAttributes );

            ushort attributeIndex = 0;
            RAMGroup attributeRamGroup = RAMGroup.RamGroupUnknown;

            foreach ( AttributeBase attribute in attributeList )
            {
                // Attribute indices restart at 0 for each RAM group, because each group has its
                // own table whose start offset is stored in the header. For example, two 16-bit
                // and one 32-bit attribute get indices 0, 1 and 0.
                if ( attribute.RamGroup != attributeRamGroup )
                {
                    attributeIndex = 0;
                    attributeRamGroup = attribute.RamGroup;
                }

                // set the parameter info indexes
                attribute.AttributeIndex = attributeIndex;

                // record the length of this block
                _attributeBlockLength[ ( int )attributeRamGroup ] += attribute.Length;
                result.Add( "Attribute" + attributeRamGroup + attributeIndex, attribute.GetBytes() );

                attributeIndex++; 
            }

            return result;
        }

        /// <summary>
        /// Compose the format information.
        /// </summary>
        /// <returns>A byte array of format information.</returns>
        private ByteArrayMerger ComposeFormat()
        {
            // the format block
            ByteArrayMerger result = new ByteArrayMerger();

            // update all the PARAMETER OBJECT's FORMAT information
            _formatTableLength = 0;
            List< Format > formatList = new List< Format >();
            ushort formatIndex = 0;

            // derive the first format entries
            foreach ( ParameterObject parameter in _parameters )
            {
                Format format = new Format();

                if ( !( parameter.Signed ) && ( parameter.Group != RAMGroup.Group1bit ) )
                {
                    format.SetBU();
                }

                // for 1bit parameters store which state is the default state
                if ( ( parameter.Group == RAMGroup.Group1bit ) && ( parameter.Default == "1" ) )
                {
                    format.SetBU();
                }

                if ( parameter.FloatingPoint )
                {
                    format.SetFL();
                }

                if ( parameter.MnemonicCollection != null )
                {
                    format.SetTE();
                }

                if ( parameter.Destination )
                {
                    format.SetDE();
                }

                if ( parameter.Filtered )
                {
                    format.SetFI();
                }

                if ( parameter.NotCloned )
                {
                    format.SetNC();
                }

                if ( parameter.NoDefault )
                {
                    format.SetND();
                }

                if ( parameter.NotReadable )
                {
                    format.SetNR();
                }

                if ( parameter.NotVisible )
                {
                    format.SetNV();
                }

                if ( parameter.PseudoReadOnly )
                {
                    format.SetPR();
                }

                if ( parameter.Protected )
                {
                    format.SetPT();
                }

                if ( parameter.RatingDependent )
                {
                    format.SetRA();
                }

                if ( parameter.Variable )
                {
                    format.SetVM();
                }

                if ( parameter.Writable )
                {
                    format.SetW();
                }

                format.SetDF( ( uint )parameter.DisplayFormat );
                format.SetDP( ( uint )parameter.DecimalPlaces );
                format.SetUnits( ( uint )parameter.Unit );

                // now search the list to see if an identical format entry has been found
                bool found = false;
                foreach ( Format formatTemp in formatList )
                {
                    // Identical format words are stored once. FormatIndex values count up from 0
                    // in order of first appearance, so the table is written in index order.
                    if ( formatTemp.Equals( format ) )
                    {
                        found = true;

                        // connect the parameter object to this format entry
                        parameter.FormatIndex = formatTemp.FormatIndex;
                        break;
                    }
                }

                // add the item to the list if not found
                if ( !found )
                {
                    format.FormatIndex = formatIndex++;
                    parameter.FormatIndex = format.FormatIndex;
                    formatList.Add( format );
                }
            }

            // now write all the format table items
            foreach ( Format formatItem in formatList )
            {
                result.Add( "Format" + formatItem.FormatIndex, ByteHelper.GetBytes( formatItem.GetBytes ) );
            }

            // finally record the length of the format table
            _formatTableLength = result.Length;
            return result;
        }

        /// <summary>
        /// Compose the mnemonics.
        /// </summary>
        /// <returns>A byte array of mnemonics.</returns>
        private ByteArrayMerger ComposeMnemonics()
        {
            // the container for the mnemonics
            ByteArrayMerger result = new ByteArrayMerger();

            ushort globalId = ushort.MaxValue;
            ushort tableOffset = 0;
            ushort idTableOffset = 0;
            List< Mnemonic > table = new List< Mnemonic >();

            _mnemonicIdTableLength = 0;
            _mnemonicTableLength = 0;

            foreach ( IMnemonicCollection mnemonicCollection in _mnemonicCollections )
            {
                if ( mnemonicCollection.IsUsed )
                {
                    foreach ( Mnemonic mnemonic in mnemonicCollection.Mnemonics )
                    {
                        // search for existing mnemonic with the same text
                        Mnemonic mnemonicMatch = null;
                        foreach ( Mnemonic match in table )
                        {
                            // The == comparison finds an existing entry with the same text, so
                            // repeated text is stored once. The duplicate reuses that entry's
                            // TableOffset and GlobalId but still gets its own 2-byte id-table
                            // slot.
                            if ( match == mnemonic )
                            {
                                mnemonicMatch = match;
                                break;
                            }
                        }

                        if ( mnemonicMatch == null )
                        {
                            mnemonic.TableOffset = tableOffset;
                            // Global ids are handed out counting down from ushort.MaxValue, one
                            // for each distinct string.
                            mnemonic.GlobalId = globalId--;
                            table.Add( mnemonic );
                            // TableOffset advances by the full encoded entry length, including the
                            // id and length prefix, not just the text. This must match the bytes
                            // added in the loop below, or the offsets in the id table will be
                            // wrong.
                            tableOffset += ( ushort )UTF8.IdLengthUtf8String( mnemonic.GlobalId, mnemonic.Name, 0 ).Length;
                        }
                        else
                        {
                            mnemonic.TableOffset = mnemonicMatch.TableOffset;
                            mnemonic.GlobalId = mnemonicMatch.GlobalId;
                        }

                        mnemonic.IdTableOffset = idTableOffset;
                        // Each id-table entry is a 2-byte offset into the string table, and these
                        // are all added before any string bytes. _mnemonicIdTableLength below
                        // therefore equals 2 times the number of mnemonics used.
                        result.Add( "Id" + mnemonic.IdTableOffset, ByteHelper.GetBytes( mnemonic.TableOffset ) );
                        idTableOffset += 2;
                    }
                }
            }

            // the tables were not empty so we need to resolve them
            if ( table.Count > 0 )
            {
                _mnemonicIdTableLength = result.Length;

                // add each of the mnemonics
                foreach ( Mnemonic mnemonic in table )
                {
                    result.Add( "String" + mnemonic.Name, UTF8.IdLengthUtf8String( mnemonic.GlobalId, mnemonic.Name, 0 ) );
                }

                // The string table length is what remains after the id table. For example, 3 ids
                // (6 bytes) and 20 bytes of strings give 6 and 20.
                _mnemonicTableLength = result.Length - _mnemonicIdTableLength; 

                // sanity check
                Trace.Assert( _mnemonicIdTableLength > 0 );
                Trace.Assert( _mnemonicTableLength > 0 );
            }
            else
            {
                _mnemonicIdTableLength = 0;
                _mnemonicTableLength = 0;
            }

            return result;
        }

        /// <summary>
        /// Resolves the attributes table issues.
        /// </summary>
        /// <param name="offset">The offset from the beginning of the parameter information block.</param>
        /// <param name="header">The header information block.</param>
        private void ResolveAttributes( int offset, ByteArrayMerger header )
        {
            // The tables are laid out in the order 1, 8, 16, 32, 64 bit, the same order as the
            // group sort in ComposeAttributes. Empty groups take no space and keep a header offset
            // of 0.
            if ( _attributeBlockLength[ 1 ] > 0 )
            {
                header.Set( "StartOf1BitAttributeTable", ByteHelper.GetBytes( ( ushort )offset ) );
                offset += _attributeBlockLength[ 1 ];
            }

            if ( _attributeBlockLength[ 2 ] > 0 )
            {
                header.Set( "StartOf8BitAttributeTable", ByteHelper.GetBytes( ( ushort )offset ) );
                offset += _attributeBlockLength[ 2 ];
            }

            if ( _attributeBlockLength[ 3 ] > 0 )
            {
                header.Set( "StartOf16BitAttributeTable", ByteHelper.GetBytes( ( ushort )offset ) );
                offset += _attributeBlockLength[ 3 ];
            }

            if ( _attributeBlockLength[ 4 ] > 0 )
            {
                header.Set( "StartOf32BitAttributeTable", ByteHelper.GetBytes( ( ushort )offset ) );
                offset += _attributeBlockLength[ 4 ];
            }

            if ( _attributeBlockLength[ 5 ] > 0 )
            {
                header.Set( "StartOf64BitAttributeTable", ByteHelper.GetBytes( ( ushort )offset ) );
                offset += _attributeBlockLength[ 5 ];
            }
        }

        /// <summary>
        /// Resolves the format table issues.
        /// </summary>
        /// <param name="offset">The offset from the beginning of the parameter information block.</param>
        /// <param name="header">The header information block.</param>
        private void ResolveFormat( int offset, ByteArrayMerger header )
        {
            if ( _formatTableLength > 0 )
            {
                header.Set( "StartOfFormatTable", ByteHelper.GetBytes( ( ushort )offset ) );
            }
        }

        /// <summary>
        /// Resolves the string table issues.
        /// </summary>
        /// <param name="offset">The offset from the beginning of the parameter information block.</param>
        /// <param name="header">The header information block.</param>
        private void ResolveMnemonics( int offset, ByteArrayMerger header )
        {
            if ( _mnemonicIdTableLength > 0 )
            {
                header.Set( "StartOfStringIdTable", ByteHelper.GetBytes( ( ushort )offset ) );
                // The string table starts right after the id table. For example, an offset of 100
                // with 6 bytes of ids gives string offsets starting at 106.
                header.Set( "StartOfStringTable", ByteHelper.GetBytes( ( ushort )( offset + _mnemonicIdTableLength ) ) );
            }
            else
            {
                header.Set( "StartOfStringIdTable", ByteHelper.GetBytes( ( ushort )0 ) );
                header.Set( "StartOfStringTable", ByteHelper.GetBytes( ( ushort )0 ) );
            }
        }

        /// <summary>
        /// Compose the entire user menu, populate its header and calculate the CRC checksum (for integrity check).
        /// </summary>
        /// <param name="data">The custom menu data in its current form.</param>
        /// <param name="header">The custom menu header.</param>
        private void ResolveCustomMenu( ByteArrayMerger data, ByteArrayMerger header )
        {
            // Copies the header with all its resolved table offsets and customised data into the
            // image before the checksum is taken; earlier Set calls only changed the separate
            // header merger.
            data.Set( "Header", header.Bytes );
            // The checksum covers bytes from offset 6 onward, which skips the 2-byte Length and
            // 4-byte Checksum fields at the start of the header, so filling those fields in
            // afterwards does not change the checksum. The header must already be copied into data
            // at this point, otherwise the table offsets set in the header since ComposeHeader
            // would be missing from the checksummed bytes.
            uint checksum = CrcHelper.CalculateCrc( data.Bytes, 6, data.Length );
            header.Set( "Length", ByteHelper.GetBytes( ( ushort )( data.Length ) ) );
            header.Set( "Checksum", ByteHelper.GetBytes( checksum ) );
            // The header is copied in a second time because Length and Checksum were set on the
            // separate header merger after the first copy.
            data.Set( "Header", header.Bytes );
        }
    }
}
