using System;
using System.Diagnostics;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.Image
{
  /// <summary>
  /// Structure containing the "menu_param_info" information.
  /// </summary>
  internal class ParameterInformation
  {
    /// <summary>
    /// Saves location of variable in NV.
    /// </summary>
    /// <param name="ramLocation">Location index.</param>
    internal void SetRamLocation(uint ramLocation)
    {
      // The RAM location takes bits 0-9, so the range is 0..1023. A larger value trips the
      // assertion and leaves the entry unchanged.
      Trace.Assert(ramLocation <= 1023);

      if (ramLocation <= 1023)
      {
        // Clears bits 0-9 before OR-ing, so a new location replaces the old one instead of merging
        // bits with it.
        _menuParamInfoTableEntry &= 0xfffffc00;
        _menuParamInfoTableEntry |= ramLocation;
      }
    }
    
    /// <summary>
    /// Gets position of variable in RAM.
    /// </summary>
    internal uint GetRamLocation()
    {
      // 1023 is 0x3FF, the mask for bits 0-9.
      return _menuParamInfoTableEntry & 1023;
    }
      
    /// <summary>
    /// Sets the RAM type of this variable (RAMType).
    /// </summary>
    /// <param name="type">RamType.</param>
    internal void SetRamType(RAMType type)
    {
      uint ramType = (uint)type;
      // The cast is unsigned, so the check for >= 0 always holds; only the upper bound of 3 limits
      // the two-bit field.
      Trace.Assert(ramType <= 3);
      Trace.Assert(ramType >= 0);
      if (ramType <= 3)
      {
        // RAM type takes bits 10-11 (mask 0xC00, which is 3072). For example, type 2 gives 0x800.
        _menuParamInfoTableEntry &= 0xfffff3ff;
        _menuParamInfoTableEntry |= ramType << 10;
      }
    }
    
    /// <summary>
    /// Returns the RAM Type used for this variable.
    /// </summary>
    internal RAMType GetRamType()
    {
      return (RAMType)((_menuParamInfoTableEntry & 3072) >> 10);
    }
    
    /// <summary>
    /// Sets the RAM group size (RAMGroup).
    /// </summary>
    internal void SetRamGroup(RAMGroup group)
    {
      uint ramGroup = (uint)group;
      Trace.Assert(ramGroup <= 7);
      Trace.Assert(ramGroup >= 0);
      if (ramGroup <= 7)
      {
        // RAM group takes bits 12-14 (mask 0x7000, which is 28672), so values 0..7 fit.
        _menuParamInfoTableEntry &= 0xffff8fff;
        _menuParamInfoTableEntry |= ramGroup << 12;
      }
    }

    /// <summary>
    /// Gets the data size (RAMGroup).
    /// </summary>
    internal RAMGroup GetRamGroup()
    {
      return (RAMGroup)((_menuParamInfoTableEntry & 28672) >> 12);
    }

    /// <summary>
    /// Sets the Attribute Offset associated with this variable.
    /// </summary>
    internal void SetAttributeOffset(uint location)
    {
      // Attribute offset takes bits 15-23 (mask 0xFF8000, which is 16744448), so 0..511 fit. A
      // larger value is dropped silently, with no assertion.
      if (location <= 511)
      {
        _menuParamInfoTableEntry &= 0xff007fff;
        _menuParamInfoTableEntry |= location << 15;
      }
    }

    /// <summary>
    /// Gets the Attribute Offset associated with this variable.
    /// </summary>
    internal uint GetAttributeOffset()
    {
      return (_menuParamInfoTableEntry & 16744448) >> 15;
    }
      
    /// <summary>
    /// Gets the bytes required to be written to the application.
    /// </summary>
    internal byte[] GetBytes()
    {
      // Writes the low 24 bits big-endian; bits 24-31 are never written. For example, entry
      // 0x00ABCDEF gives bytes AB CD EF.
      return new byte[3]{ (byte)((_menuParamInfoTableEntry >> 16) & 255),
                            (byte)((_menuParamInfoTableEntry >> 8) & 255),
                            (byte)(_menuParamInfoTableEntry & 255)};
    }
    
    uint _menuParamInfoTableEntry;
  }

  /// <summary>
  /// Parameter saved within a menu object.
  /// </summary>
  [TypeGuidAttribute("{59DC785F-FD77-461F-8CA1-101A56928E46}")]
  public class ParameterObject : GenericObject, IParameterObject, IEquatable<ParameterObject>
  {
    internal ParameterObject(IMenuObject menu, int number, RAMGroup group, RAMType type)
    {
      _parentMenu = menu;
      _number = number;
      _group = group;
      _type = type;
      // Default name pads the number to three digits: number 7 gives "P007".
      _name = "P" + _number.ToString("d3");
    }

    /// <summary>
    /// Parent Menu object.
    /// </summary>
    internal IMenuObject ParentMenu { get { return _parentMenu; } set { _parentMenu = value; } }
    
    /// <summary>
    /// Mnemonic Collection name.
    /// </summary>
    [DefaultSerializationAttribute("MnemonicCollectionName")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    string MnemonicCollectionName { get { return _mnemonicCollectionName; } set { _mnemonicCollectionName = value; } }
    
    internal ushort FormatIndex
    { 
      get
      {
        // 65535 marks an unassigned index; the assertion fires if it is read before assignment.
        Trace.Assert(_formatIndex != 65535);
        return _formatIndex;
      }
      set { _formatIndex = value; }
    }

    internal ushort AttributeIndex
    { 
      get
      {
        Trace.Assert(_attributeIndex != 65535);
        return _attributeIndex;
      }
      set { _attributeIndex = value; }
    }
    
    internal ushort RamLocation
    { 
      get
      {
        Trace.Assert(_ramLocation != 65535);
        return _ramLocation;
      }
      set { _ramLocation = value; }
    }
    
    /// <summary>
    /// Name of the parameter (of form p###).
    /// </summary>
    [DefaultSerializationAttribute("Name")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public string Name { get { return _name; } set { _name = value; } }
    
    /// <summary>
    /// Error message if the name is invalid, empty if it is valid.
    /// </summary>
    public string IsNameValid
    {
      get
      {
        string error;
        // Project-wide name rules are checked first. A duplicate-name check follows only if those
        // pass, and it ignores case.
        FenveZa.MachineControlStudio.Common.Helpers.ProjectHelper.IsValidObjectName(Name, out error);
        if (error.Length == 0)
        {
          foreach (IParameterObject p in ParentMenu.Parameters)
          {
            // Parameters are told apart by Number, so a parameter does not clash with itself. Two
            // parameters that share a Number are not compared.
            if (p.Number != Number &&
                p.Name.ToLower() == Name.ToLower())
            {
              error = "Variable name \"" + Name + "\" already exists for menu number " + p.Number;
              break;
            }
          }
        }
        return error;
      }
    }
    
    /// <summary>
    /// Caption of the parameter.
    /// </summary>
    [DefaultSerializationAttribute("Caption")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public string Caption { get { return _caption; } set { _caption = value; } }
    
    /// <summary>
    /// Tooltip of the parameter.
    /// </summary>
    [DefaultSerializationAttribute("Tooltip")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public string Tooltip { get { return _tooltip; } set { _tooltip = value; } }

    /// <summary>
    /// Help of this parameter, which is external help file memory map file name.
    /// </summary>
    [DefaultSerializationAttribute("Help")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public string Help { get { return _help; } set { _help = value; } }
    
    /// <summary>
    /// Unit index of parameter.  This index relates to the webhelp file index for the published unit.
    /// </summary>
    [DefaultSerializationAttribute("Unit")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public int Unit { get { return _unit; } set { _unit = value; } }

    /// <summary>
    /// Number represents the parameter number in the system.
    /// </summary>
    [DefaultSerializationAttribute("Number")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public int Number { get { return _number; } }
    
    /// <summary>
    /// Error message if the number is out of range, empty if it is valid.
    /// </summary>
    public string IsNumberValid
    {
      get
      {
        string error = "";
        // Both bounds are static and default to 0, so until they are set only number 0 is valid.
        if (Number < LowestParameterNumber || Number > HighestParameterNumber)
        {
          error = "Parameter number " + Number + " is invalid; valid range is " + LowestParameterNumber +
            " to " + HighestParameterNumber + ".";
        }
        return error;
      }
    }

    /// <summary>
    /// Group this parameter resides in.
    /// </summary>
    [DefaultSerializationAttribute("Group")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public RAMGroup Group { get { return _group; } set { _group = value; } }

    /// <summary>
    /// Type this parameter is stored as in memory.
    /// </summary>
    [DefaultSerializationAttribute("Type")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public RAMType Type { get { return _type; } set { _type = value; } }
    
    /// <summary>
    /// True if values are signed.
    /// </summary>
    [DefaultSerializationAttribute("Signed")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool Signed { get { return _signed; } set { _signed = value; } }

    /// <summary>
    /// True if values are floating point.
    /// </summary>
    [DefaultSerializationAttribute("FloatingPoint")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool FloatingPoint { get { return _floatingPoint; } set { _floatingPoint = value; } }
    
    /// <summary>
    /// True if the "writable"  "can be written to".
    /// </summary>
    [DefaultSerializationAttribute("Writable")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool Writable { get { return _writable; } set { _writable = value; } }

    /// <summary>
    /// True if this parameter is a "destination", meaning its
    /// value will not be updated automatically due to the
    /// use of function blocks.
    /// </summary>
    [DefaultSerializationAttribute("Destination")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool Destination { get { return _destination; } set { _destination = value; } }

    /// <summary>
    /// True if this parameter is "filtered", meaning it will
    /// be smoothed across NVMGR CheckRAMMenu ticks.  Default
    /// value is false.
    /// </summary>
    [DefaultSerializationAttribute("Filtered")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool Filtered { get { return _filtered; } set { _filtered = value; } }

    /// <summary>
    /// True if the value of this parameter is not to be cloned.
    /// </summary>
    [DefaultSerializationAttribute("NotCloned")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool NotCloned { get { return _notCloned; } set { _notCloned = value; } }

    /// <summary>
    /// True if the value of this parameter is not a default setting, but
    /// instead must be set by hand after power-up as no default.
    /// </summary>
    [DefaultSerializationAttribute("NoDefault")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool NoDefault { get { return _noDefault; } set { _noDefault = value; } }

    /// <summary>
    /// True if the value of this parameter is not "readable".
    /// </summary>
    [DefaultSerializationAttribute("NotReadable")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool NotReadable { get { return _notReadable; } set { _notReadable = value; } }
    
    /// <summary>
    /// True if the value of this parameter is not to be "visible" in the UI (not user visible).
    /// </summary>
    [DefaultSerializationAttribute("NotVisible")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool NotVisible { get { return _notVisible; } set { _notVisible = value; } }

    /// <summary>
    /// True if the value of this parameter is "pseudo read-only", meaning that it is
    /// writable, but only set by the drive.
    /// </summary>
    [DefaultSerializationAttribute("PseudoReadOnly")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool PseudoReadOnly { get { return _pseudoReadOnly; } set { _pseudoReadOnly = value; } }

    /// <summary>
    /// True if a special password is needed to write to the value.  Parameter cannot
    /// be read as part of a stream load or over the network.
    /// </summary>
    [DefaultSerializationAttribute("Protected")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool Protected { get { return _protected; } set { _protected = value; } }

    /// <summary>
    /// True if the min/max is loaded based on the drive rating ("hidden" in iTools).
    /// </summary>
    [DefaultSerializationAttribute("RatingDependent")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool RatingDependent { get { return _ratingDependent; } set { _ratingDependent = value; } }

    /// <summary>
    /// True if the parameter can be used a "variable" in the UI as a variable -
    /// i.e. can it be added to a variable mapping grid, trended, etc.
    /// </summary>
    [DefaultSerializationAttribute("Variable")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public bool Variable { get { return _variable; } set { _variable = value; } }

    /// <summary>
    /// The display format of this parameter (used by HMIEditor):
    /// DISPLAY_DEFAULT, DISPLAY_TIME, DISPLAY_VERSION, DISPLAY_IPADDRESS, DISPLAY_MACADDRESS,
    /// DISPLAY_TIMEDATE, DISPLAY_FLOATSTRING, DISPLAY_TIMESHORT, DISPLAY_TIMELONG,
    /// DISPLAY_TIMEDATELONG, DISPLAY_TIMEDATESHORT, DISPLAY_MULTIBIT, DISPLAY_STRING,
    /// DISPLAY_TIME_SS_CC, DISPLAY_TIME_SSS_L, DISPLAY_IP4, DISPLAY_MAC, DISPLAY_LETTER,
    /// DISPLAY_LOG_ADDR, DISPLAY_DATE, DISPLAY_DATE_ONLY, DISPLAY_TIME_ONLY, DISPLAY_DAYMONTH,
    /// DISPLAY_DAYWEEK, DISPLAY_IP6, DISPLAY_IEC_TIME, DISPLAY_IEC_DATE, DISPLAY_CLOCK, DISPLAY_IEC_ET
    /// DISPLAY_INT_DEC, DISPLAY_UINT_DEC, DISPLAY_SINT_DEC, DISPLAY_INT_BIN, DISPLAY_INT_HEX,
    /// DISPLAY_BOOL_DEC, DISPLAY_BOOL_OFF_ON
    /// </summary>
    [DefaultSerializationAttribute("DisplayFormat")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public int DisplayFormat { get { return _displayFormat; } set { _displayFormat = value; } }
      
    /// <summary>
    /// Decimal Places of this parameter.  For floating point this is the
    /// number of places after the decimal.  For non-fp this is the "power" of
    /// the representation (i.e. 10^_decimalPlaces).
    /// </summary>
    [DefaultSerializationAttribute("DecimalPlaces")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public int DecimalPlaces { get { return _decimalPlaces; } set { _decimalPlaces = value; } }

    /// <summary>
    /// ArraySize of this parameter, saved in menu_info_table.  Default is 1.
    /// </summary>
    [DefaultSerializationAttribute("ArraySize")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public ushort ArraySize { get { return _arraySize; } set { _arraySize = value; } }

    /// <summary>
    /// Error message if ArraySize is invalid, empty if it is valid.
    /// </summary>
    public string IsArraySizeValid
    {
      get
      {
        string size = "";
        // Zero is the only array size rejected here; the field defaults to 1.
        if (0 == _arraySize)
        {
          size = "ArraySize cannot be zero";
        }
        return size;
      }
    }

    /// <summary>
    /// Min value of this parameter, as something akin to an enumeration.
    /// String is used instead of int because it is convenient during
    /// yaml-to-code generation and later yaml-to-elrevia generation.
    /// Min should not be used when generating code from this object model;
    /// it is only currently used for UI design and backward compatibility.
    /// Must be convertable by "Convert" to the same type as the data.
    /// </summary>
    [DefaultSerializationAttribute("Min")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public string Min
    {
      get { return _min; }
      set
      {
        _min = value;
        // A non-empty collection name makes setting Min create or fetch that collection and extend
        // it to cover the new range. An unconvertible value then throws from AddRange.
        if (MnemonicCollectionName.Length > 0)
        {
          // Changing Mnemonic Collection based on Min may not be best idea.
          ((MnemonicCollection)ParentMenu.NewMnemonicCollection(MnemonicCollectionName)).AddRange(this);
        }
      }
    }

    /// <summary>
    /// Error message if Min is invalid, empty if it is valid.
    /// </summary>
    public string IsMinValid
    {
      get { return CheckRange(Min); }
    }

    /// <summary>
    /// Max value of this parameter, as something akin to an enumeration.
    /// String is used instead of int because it is convenient during
    /// yaml-to-code generation and later yaml-to-elrevia generation.
    /// Max should not be used when generating code from this object model;
    /// it is only currently used for UI design and backward compatibility.
    /// Must be convertable by "Convert" to the same type as the data.
    /// </summary>
    [DefaultSerializationAttribute("Max")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public string Max
    {
      get { return _max; }
      set
      {
        _max = value;
        if (MnemonicCollectionName.Length > 0)
        {
          // Changing Mnemonic Collection based on Max may not be best idea.
          ((MnemonicCollection)ParentMenu.NewMnemonicCollection(MnemonicCollectionName)).AddRange(this);
        }
      }
    }

    /// <summary>
    /// Error message if Max is invalid, empty if it is valid.
    /// </summary>
    public string IsMaxValid
    {
      get { return CheckRange(Max); }
    }

    /// <summary>
    /// Default value of this parameter, as something akin to an enumeration.
    /// String is used instead of int because it is convenient during
    /// yaml-to-code generation and later yaml-to-elrevia generation.
    /// Must be convertable by "Convert" to the same type as the data.
    /// </summary>
    [DefaultSerializationAttribute("Default")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public string Default { get { return _default; } set { _default = value; } }
    
    /// <summary>
    /// Error message if Default is invalid, empty if it is valid.
    /// </summary>
    public string IsDefaultValid
    {
      get
      {
        // The type check runs first, then the range checks; only the first error found is
        // reported.
        string error = CheckRange(Default);
        // GreaterOrEqual returns true when either side fails to convert, so a Min that is not
        // valid does not block Default here.
        if (error.Length == 0 && !GreaterOrEqual(Default, Min))
        {
          error = "Value less than minimum";
        }
        if (error.Length == 0 && !GreaterOrEqual(Max, Default))
        {
          error = "Value greater than maximum";
        }
        return error;
      }
    }
    
    /// <summary>
    /// Returns the Mnemonic collection object associated with this parameter.
    /// Null if no MnemonicCollectionName exists.
    /// </summary>
    public IMnemonicCollection MnemonicCollection
    {
      get
      {
        IMnemonicCollection mc = null;
        if (MnemonicCollectionName.Length > 0)
        {
          mc = ParentMenu.GetMnemonicCollection(MnemonicCollectionName);
        }
        return mc;
      }
    }
    
    /// <summary>
    /// Sets the name for the mnemonic collection associated with this parameter.
    /// </summary>
    public void SetMnemonicCollectionName(string name)
    {
      MnemonicCollectionName = name;
      // Binding a name also extends the collection to this parameter's current Min..Max.
      if (MnemonicCollectionName.Length > 0)
      {
        ((MnemonicCollection)ParentMenu.NewMnemonicCollection(MnemonicCollectionName)).AddRange(this);
      }
    }
    
    /// <summary>
    /// Equals function.
    /// </summary>
    /// <param name="other">Object to be tested.</param>
    /// <returns>True if equal, false otherwise.</returns>
    public bool Equals(ParameterObject other)
    {
      if (((object)other) == null)
      {
        return false;
      }

      // Parameters compare by Number alone, since the hash code is _number.
      if (this.GetHashCode() != other.GetHashCode())
      {
        return false;
      }

      return true;
    }

    string CheckRange(string value)
    {
      string message = "";

      // Each size is checked with a conversion of that width and signedness, so values out of
      // range come back as overflow messages. A RAMType or RAMGroup not listed here passes with no
      // message.
      switch (Group)
      {
      case RAMGroup.RAM1:
        try
        {
          int v = Convert.ToInt32(value);
          // A 1-bit value must be 0 or 1.
          if (v > 1)
          {
            message = "1 bit value is above maximum";
          }
          else if (v < 0)
          {
            message = "1 bit value is below minimum";
          }
        }
        catch (Exception e)
        {
          message = "1 bit value cannot be converted: " + e.Message;
        }
        break;
      case RAMGroup.RAM8:
        try
        {
          if (Signed)
          {
            Convert.ToSByte(value);
          }
          else
          {
            Convert.ToByte(value);
          }
        }
        catch (Exception e)
        {
          message = "8 bit value cannot be converted: " + e.Message;
        }
        break;
      case RAMGroup.RAM16:
        try
        {
          if (Signed)
          {
            Convert.ToInt16(value);
          }
          else
          {
            Convert.ToUInt16(value);
          }
        }
        catch (Exception e)
        {
          message = "16 bit value cannot be converted: " + e.Message;
        }
        break;
      case RAMGroup.RAM32:
        try
        {
          // Floating point is honoured only for 32- and 64-bit sizes; for 8 and 16 bits the flag
          // is ignored.
          if (FloatingPoint)
          {
            Convert.ToSingle(value);
          }
          else if (Signed)
          {
            Convert.ToInt32(value);
          }
          else
          {
            Convert.ToUInt32(value);
          }
        }
        catch (Exception e)
        {
          message = "32 bit value cannot be converted: " + e.Message;
        }
        break;
      case RAMGroup.RAM64:
        try
        {
          if (FloatingPoint)
          {
            Convert.ToDouble(value);
          }
          else if (Signed)
          {
            Convert.ToInt64(value);
          }
          else
          {
            Convert.ToUInt64(value);
          }
        }
        catch (Exception e)
        {
          message = "64 bit value cannot be converted: " + e.Message;
        }
        break;
      }

      return message;
    }
    
    /// <summary>
    /// Returns true when either argument fails to convert, so range ordering is only enforced
    /// between values that are well formed.
    /// </summary>
    bool GreaterOrEqual(string max, string min)
    {
      bool pass = true;
      switch (Group)
      {
      case RAMGroup.RAM1:
        try
        {
          // A 1-bit value is compared as Int32, so any integers compare here even outside 0..1.
          if (Convert.ToInt32(max) < Convert.ToInt32(min))
          {
            pass = false;
          }
        }
        catch
        {
        }
        break;
      case RAMGroup.RAM8:
        try
        {
          if (Signed)
          {
            if (Convert.ToSByte(max) < Convert.ToSByte(min))
            {
              pass = false;
            }
          }
          else
          {
            if (Convert.ToByte(max) < Convert.ToByte(min))
            {
              pass = false;
            }
          }
        }
        catch
        {
        }
        break;
      case RAMGroup.RAM16:
        try
        {
          if (Signed)
          {
            if (Convert.ToInt16(max) < Convert.ToInt16(min))
            {
              pass = false;
            }
          }
          else
          {
            if (Convert.ToUInt16(max) < Convert.ToUInt16(min))
            {
              pass = false;
            }
          }
        }
        catch
        {
        }
        break;
      case RAMGroup.RAM32:
        try
        {
          if (FloatingPoint)
          {
            if (Convert.ToSingle(max) < Convert.ToSingle(min))
            {
              pass = false;
            }
          }
          else if (Signed)
          {
            if (Convert.ToInt32(max) < Convert.ToInt32(min))
            {
              pass = false;
            }
          }
          else
          {
            if (Convert.ToUInt32(max) < Convert.ToUInt32(min))
            {
              pass = false;
            }
          }
        }
        catch
        {
        }
        break;
      case RAMGroup.RAM64:
        try
        {
          if (FloatingPoint)
          {
            if (Convert.ToDouble(max) < Convert.ToDouble(min))
            {
              pass = false;
            }
          }
          else if (Signed)
          {
            if (Convert.ToInt64(max) < Convert.ToInt64(min))
            {
              pass = false;
            }
          }
          else
          {
            if (Convert.ToUInt64(max) < Convert.ToUInt64(min))
            {
              pass = false;
            }
          }
        }
        catch
        {
        }
        break;
      }

      return pass;
    }

    /// <summary>
    /// Equals method.
    /// </summary>
    /// <param name="obj">Object to be tested.</param>
    /// <returns>True if equal, false otherwise.</returns>
    public override bool Equals(object obj)
    {
      if (obj == null)
        return base.Equals(obj);

      if (!(obj is ParameterObject))
        throw new InvalidCastException("The 'object' argument is not a ParameterObject object.");

      return Equals(obj as ParameterObject);
    }

    /// <summary>
    /// Returns a hash code for the ParameterObject object.
    /// </summary>
    /// <returns>Hash code for the ParameterObject object.</returns>
    public override int GetHashCode()
    {
      return _number;
    }

    /// <summary>
    /// == operator.
    /// </summary>
    /// <param name="object1">Object to be tested.</param>
    /// <param name="object2">Object to be tested.</param>
    /// <returns>True if equal, false otherwise.</returns>
    public static bool operator ==(ParameterObject object1, ParameterObject object2)
    {
      if (((object)object1) == null)
      {
        if (((object)object2) == null)
        {
          return true;
        }

        return false;
      }

      return object1.Equals(object2);
    }

    /// <summary>
    /// != operator.
    /// </summary>
    /// <param name="object1">Object to be tested.</param>
    /// <param name="object2">Object to be tested.</param>
    /// <returns>True if not equal, false if equal.</returns>
    public static bool operator !=(ParameterObject object1, ParameterObject object2)
    {
      if (((object)object1) == null)
      {
        if (((object)object2) == null)
        {
          return false;
        }

        return true;
      }

      return !(object1.Equals(object2));
    }

    /// <summary>
    /// Lowest valid parameter number globally.
    /// </summary>
    public static int LowestParameterNumber
    {
      get { return _lowestParameterNumber; }
      set { _lowestParameterNumber = value; }
    }

    /// <summary>
    /// Highest valid parameter number globally.
    /// </summary>
    public static int HighestParameterNumber
    {
      get { return _highestParameterNumber; }
      set { _highestParameterNumber = value; }
    }

    IMenuObject _parentMenu;
    string _name = "";
    string _caption = "";
    string _tooltip = "";
    string _help = "";
    int _number;
    ushort _arraySize = 1;
    RAMGroup _group;
    RAMType _type;
    int _unit;
    string _default = "0";
    string _max = "0";
    string _min = "0";
    bool _signed;
    bool _floatingPoint;
    bool _writable = true;
    bool _destination;
    bool _filtered;
    bool _notCloned;
    bool _noDefault;
    bool _notReadable;
    bool _notVisible;
    bool _pseudoReadOnly;
    bool _protected;
    bool _ratingDependent;
    bool _variable;
    int _displayFormat;
    int _decimalPlaces;
    string _mnemonicCollectionName = "";
    ushort _formatIndex = 65535;
    ushort _attributeIndex = 65535;
    ushort _ramLocation = 65535;
    static int _lowestParameterNumber;
    static int _highestParameterNumber;
  }
}
