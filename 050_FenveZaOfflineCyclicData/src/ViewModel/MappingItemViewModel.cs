using FenveZa.ElreVia.Common.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Properties;
using FenveZa.OfflineCyclicData.Utils;

namespace FenveZa.OfflineCyclicData.ViewModel
{
    /// <summary>
    /// View model wrapper for <see cref="IMapping"/> in view.
    /// </summary>
    public class MappingItemViewModel : ViewModelBase, IMapping
    {
        #region variables

        private IMapping _baseMapping;
        private bool _isSelected;
        private const string ControlWord = "ControlWord";
        private const string StatusWord = "StatusWord";

        #endregion

        #region public properties

        /// <summary>
        /// Gets the parent mapping collection
        /// </summary>
        public MappingCollectionViewModel MappingCollection { get; set; }

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingItemViewModel"/> class.
        /// </summary>
        /// <param name="baseMapping">The entity the view model wraps.</param>
        /// <param name="mappingCollection">The object containing this mapping</param>
        public MappingItemViewModel(IMapping baseMapping, MappingCollectionViewModel mappingCollection)
        {
            // Every IMapping member reads through _baseMapping, so it must never be null.
            if (baseMapping == null)
            {
                throw new ArgumentNullException("baseMapping");
            }

            _baseMapping = baseMapping;
            MappingCollection = mappingCollection;
        }

        #endregion

        #region IMapping members

        /// <summary>
        /// Gets or sets the mapping type. Types are Slot, CAN, Ethernet, IEC and Null.
        /// </summary>
        public MappingType Type
        {
            get => _baseMapping.Type;

            set
            {
                if (_baseMapping.Type != value)
                {
                    // GetWriteableMapping can replace _baseMapping with a different instance from
                    // the collection, so the mapping must be re-read after this call and the null
                    // check below is needed.
                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        _baseMapping.Type = value;

                        OnPropertyChanged("Type");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the mapping name.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public string Name
        {
            get => _baseMapping.Name;

            set
            {
                if (_baseMapping.Name != value)
                {
                    if (!ProjectHelper.IsValidObjectName(value))
                    {
                        throw new ValidationException(Resources.Invalid_name_entered);
                    }
                    
                    // Validation runs before the writeable copy is fetched, so a rejected name
                    // leaves the stored mapping untouched.
                    if (MappingCollection.ContainsName(value, out string contextName))
                    {
                        throw new ValidationException(contextName);
                    }

                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        // A mapping that is not Null and has an owner or an IEC object type is
                        // treated as device-created. Renaming it detaches it by clearing those
                        // fields and the description, so the new name turns it into an ordinary
                        // user mapping.
                        var isExIeCMapping = (_baseMapping.Type != MappingType.Empty) &&
                                             ((_baseMapping.Owner != Guid.Empty) ||
                                              (_baseMapping.IecObjectType != null));

                        if (isExIeCMapping)
                        {
                            _baseMapping.IecObjectType = null;
                            _baseMapping.Owner = Guid.Empty;
                            _baseMapping.Description = null;
                        }

                        _baseMapping.Name = value;
                    }
                }

                // This is raised even when the value is unchanged, so a binding that reverts an
                // edit still refreshes the view.
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets a description of the mapping's purpose.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public string Description
        {
            get => _baseMapping.Description;

            set
            {
                if (_baseMapping.Description != value)
                {
                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        _baseMapping.Description = value;

                        OnPropertyChanged("Description");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the slot the mapping's data can be found in.
        /// </summary>
        public int Slot
        {
            get => _baseMapping.Slot;

            set
            {
                if (_baseMapping.Slot != value)
                {
                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        _baseMapping.Slot = value;

                        OnPropertyChanged("Slot");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the menu the data can be found in.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public int Menu
        {
            get => _baseMapping.Menu;

            set
            {
                if (_baseMapping.Menu != value)
                {
                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        _baseMapping.Menu = value;

                        OnPropertyChanged("Menu");
                    }
                }
            }
        }

        /// <summary>
        /// Gets the menu string that is displayed in the menu column
        /// </summary>
        public string MenuString
        {
            get
            {
                // Menus 70 to 79 in slot 255 get a letter suffix. For example, Slot 255 with Menu
                // 73 shows "73 (_S)". Any other combination shows just the number.
                if ((Slot == 255) && (Menu >= 70) && (Menu <= 79))
                {
                    // Virtual menu of the cyclic data
                    var cyclicMenuLetter = string.Empty;
                    switch (Menu)
                    {
                        case 70:
                            cyclicMenuLetter = "_P";
                            break;
                        case 71:
                            cyclicMenuLetter = "_Q";
                            break;
                        case 72:
                            cyclicMenuLetter = "_R";
                            break;
                        case 73:
                            cyclicMenuLetter = "_S";
                            break;
                        case 74:
                            cyclicMenuLetter = "_T";
                            break;
                        case 75:
                            cyclicMenuLetter = "_U";
                            break;
                        case 76:
                            cyclicMenuLetter = "_V";
                            break;
                        case 77:
                            cyclicMenuLetter = "_W";
                            break;
                        case 78:
                            cyclicMenuLetter = "_X";
                            break;
                        case 79:
                            cyclicMenuLetter = "_Y";
                            break;
                    }

                    return $"{Menu} ({cyclicMenuLetter})";
                }

                return Menu.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the parameter the mapping's data can be found in.
        /// </summary>
        public int Param
        {
            get => _baseMapping.Param;

            set
            {
                if (_baseMapping.Param != value)
                {
                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        _baseMapping.Param = value;

                        OnPropertyChanged("Param");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the index location for CAN mappings.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public ushort CanIndex
        {
            get => _baseMapping.CanIndex;

            set
            {
                if (_baseMapping.CanIndex != value)
                {
                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        var wasExIecMapping = _baseMapping.Type != MappingType.Empty &&
                                              _baseMapping.CanIndex != 0 &&
                                              (_baseMapping.Owner != Guid.Empty ||
                                               _baseMapping.IecObjectType != null);

                        _baseMapping.CanIndex = value;
                        OnPropertyChanged("CanIndex");

                        // If this is an ExIec Mapping increment the name
                        if (wasExIecMapping)
                        {
                            // The check uses the state from before the index changed, so a mapping
                            // that already carried a non-zero CAN index and an owner or IEC object
                            // type is renamed. Assigning through Name also clears the IEC object
                            // type, owner and description, so the renamed mapping stops counting
                            // as one created by a device.
                            Name = GetUniqueExIecMappingName(_baseMapping.Name);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the sub index location for CAN mappings.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public byte CanSubIndex
        {
            get => _baseMapping.CanSubIndex;

            set
            {

                if (_baseMapping.CanSubIndex != value)
                {
                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        // A sub index of zero still counts when the mapping is named ControlWord
                        // or StatusWord, so those two entries are renamed even though their sub
                        // index was zero.
                        var wasExIecMapping = _baseMapping.Type != MappingType.Empty &&
                                              (_baseMapping.Owner != Guid.Empty || _baseMapping.IecObjectType != null) &&
                                              (_baseMapping.CanSubIndex != 0 ||
                                               (_baseMapping.CanSubIndex == 0 &&
                                                ((_baseMapping.Name == ControlWord || _baseMapping.Name == StatusWord))));

                        _baseMapping.CanSubIndex = value;
                        OnPropertyChanged("CanSubIndex");

                        // If this is an ExIec Mapping increment the name
                        if (wasExIecMapping)
                        {
                            // Setting Name runs the name validation and the duplicate check again.
                            // If the generated name fails either check, a ValidationException is
                            // thrown after the sub index has already been stored.
                            Name = GetUniqueExIecMappingName(_baseMapping.Name);
                        }
                    }
                }
            } 
        }

        /// <summary>
        /// Gets or sets the mapping index into the mapping collection /
        /// </summary>
        public int Index
        {
            get => _baseMapping.Index;

            set
            {
                if (_baseMapping.Index != value)
                {
                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        _baseMapping.Index = value;

                        OnPropertyChanged("Index");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this mapping is mapped to null (i.e. disabled)
        /// </summary>
        public bool IsNullMapping
        {
            get => _baseMapping.IsNullMapping;

            set
            {
                if (_baseMapping.IsNullMapping != value)
                {
                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        _baseMapping.IsNullMapping = value;

                        OnPropertyChanged("IsNullMapping");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the id of the custom IEC Object
        /// </summary>
        public string IecObjectType
        {
            get => _baseMapping.IecObjectType;

            set
            {
                if (_baseMapping.IecObjectType != value)
                {
                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        _baseMapping.IecObjectType = value;

                        OnPropertyChanged("IecObjectType");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the mask used for the mappings bits
        /// </summary>
        public uint Mask
        {
            get => _baseMapping.Mask;

            set
            {
                if (_baseMapping.Mask != value)
                {
                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        _baseMapping.Mask = value;

                        OnPropertyChanged("Mask");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the guid of the device that created this mapping
        /// </summary>
        public Guid Owner
        {
            get => _baseMapping.Owner;

            set
            {
                if (_baseMapping.Owner != value)
                {
                    GetWriteableMapping();
                    if (_baseMapping != null)
                    {
                        _baseMapping.Owner = value;

                        OnPropertyChanged("Owner");
                    }
                }
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Resets the mapping to the defaults
        /// </summary>
        public void Reset()
        {
            GetWriteableMapping();
            _baseMapping?.Reset();

            Refresh();
        }

        /// <summary>
        /// Converts the Mapping into a 4 byte array
        /// </summary>
        /// <returns>the byte array</returns>
        public byte[] ToBytes()
        {
            return _baseMapping.ToBytes();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Converts the CanIndex into as a string
        /// </summary>
        public string CanIndexStr
        {
            get => $"0x{CanIndex:X4}";

            set
            {
                try
                {
                    // Input may carry a "0x" prefix or be bare hex, and both are parsed as hex. A
                    // bare "0x" is ignored and the value is left unchanged. "0x1A00" sets the
                    // index to 6656.
                    if (value.StartsWith("0x"))
                    {
                        if (value.Length > 2)
                        {
                            CanIndex = ushort.Parse(value.Substring(2), NumberStyles.HexNumber);
                        }
                    }
                    else
                    {
                        CanIndex = ushort.Parse(value, NumberStyles.HexNumber);
                    }
                }
                catch (OverflowException)
                {
                    // A value wider than 16 bits, such as "0x10000", is rejected here.
                    throw new ValidationException("Index value must be 16bit");
                }

                OnPropertyChanged("CanIndexStr");
            }
        }
        
        /// <summary>
        /// Converts the CanSubIndex into as a string
        /// </summary>
        public string CanSubIndexStr
        {
            get => $"0x{CanSubIndex:X2}";

            set
            {
                try
                {
                    if (value.StartsWith("0x"))
                    {
                        if (value.Length > 2)
                        {
                            CanSubIndex = byte.Parse(value.Substring(2), NumberStyles.HexNumber);
                        }
                    }
                    else
                    {
                        CanSubIndex = byte.Parse(value, NumberStyles.HexNumber);
                    }
                }
                catch (OverflowException)
                {
                    // A value wider than 8 bits, such as "0x100", is rejected here.
                    throw new ValidationException("Sub Index value must be 8bit");
                }

                OnPropertyChanged("CanSubIndexStr");
            }
        }

        /// <summary>
        /// Gets the tooltip to display for this mapping
        /// </summary>
        public string ToolTip
        {
            get
            {
                // Disabled mappings show a fixed hint instead of a location.
                if (!IsNullMapping)
                {
                    return GetLinkTooltip(GenerateGvl());
                }
                else
                {
                    return "The mapping has been disabled. Use the context menu to enable the data to be received.";
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the mapping is selected in the view
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;

            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;

                OnPropertyChanged("IsSelected");
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Gets a new mapping object if it is writeable allowing a change. Otherwise, 'IsWriteable'
        /// is set to false and the current instance is used.
        /// </summary>
        private void GetWriteableMapping()
        {
            // When the collection is not writeable, the current instance is kept and the setters
            // write straight to it.
            if (MappingCollection.IsWriteable)
            {
                _baseMapping = MappingCollection.GetWriteableMapping(Index);
            }
        }

        /// <summary>
        /// Gets whether ELREVIA variables should be generated automatically
        /// </summary>
        /// <returns>The flag</returns>
        private bool GenerateGvl()
        {
            var parentDevice = MappingCollection?.ParentDevice;
            return parentDevice != null && parentDevice.DeviceCapabilities.AutoGvlGeneration;
        }

        /// <summary>
        /// Returns the GVL name for the link
        /// </summary>
        /// <returns>the GVL name</returns>
        private string GetGvlName()
        {
            if (MappingCollection != null)
            {
                // Rx mappings use the IN GVL and all others use OUT.
                return MappingCollection.IsRxMapping ? "IN" : "OUT";
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the tooltip for a mapping
        /// </summary>
        /// <param name="gvl">whether the data has been allocated to a GVL</param>
        /// <returns>the tooltip</returns>
        private string GetLinkTooltip(bool gvl)
        {
            // Devices that generate GVLs automatically show the GVL variable path first. The menu
            // is padded to 2 digits and the parameter to 3, so menu 5 and parameter 7 become
            // "M05.P007".
            if (gvl)
            {
                return string.Format("To access the network data use '{0}.Link{1}_{2}'. (The data can also be found in M{3}.P{4})",
                    GetGvlName(), MappingCollection.ParentLink.LinkId, Name, Menu.ToString("D2"), Param.ToString("D3"));
            }

            if (Type == MappingType.Can401)
            {
                return "The data mapping Index " + CanIndexStr + " Sub Index " + CanSubIndexStr + ")";
            }

            if (Type == MappingType.NameOnly)
            {
                return "Refer to menu 10 on the Ethernet module for where the data can be found";
            }
            return string.Format("The data can be found in S{0:D2}.M{1:D2}.P{2:D3})", Slot, Menu, Param);
        }

        /// <summary>
        /// Gets a unique name beginning with CustomMapping+Integer.
        /// </summary>
        /// <param name="currentName">The object's current name to determine whether it should be updated to unique.</param>
        /// <returns>New CustomMapping name.</returns>
        private string GetUniqueExIecMappingName(string currentName)
        {
            var defaultExIecMappingName = "CustomMapping";

            // If "CustomMapping1" is free, it is always returned. Otherwise this picks the lowest
            // missing number starting from 1. For example, taken numbers {1,2,4} give
            // "CustomMapping3", and {1,2,3} give "CustomMapping4". The currentName argument is not
            // used.
            if (MappingCollection.ContainsName(defaultExIecMappingName+"1", out string contextName))
            {
                var numOfCustomMappings = new List<int>();
                foreach (MappingItemViewModel mapping in MappingCollection)
                {
                    // Null mappings are skipped, so their numbers can be reused. Names that
                    // contain the prefix but have extra text after it fail TryParse and are
                    // ignored.
                    if ((mapping.Type != MappingType.Empty) &&
                        mapping.Name.Contains(defaultExIecMappingName) &&
                        int.TryParse(mapping.Name.Replace(defaultExIecMappingName, ""), out int x))
                    {
                        numOfCustomMappings.Add(x);
                    }
                }

                for (int i = 1; i <= numOfCustomMappings.Count; i++)
                {
                    if (!numOfCustomMappings.Contains(i))
                    {
                        return defaultExIecMappingName+(i);
                    }
                }

                return defaultExIecMappingName + (numOfCustomMappings.Count + 1);
            }
        
            return defaultExIecMappingName + "1";
        }

        /// <summary>
        /// Fakes the properties being set to new values to force an update in the view.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal void Refresh()
        {
            GetWriteableMapping();
            // Change notifications are raised for every public property, including derived ones
            // like MenuString, CanIndexStr and ToolTip, so the whole row redraws after Reset.
            var properties = GetType().GetProperties();
            foreach (var prop in properties)
            {
                OnPropertyChanged(prop.Name);
            }
        }

        #endregion
    }
}
