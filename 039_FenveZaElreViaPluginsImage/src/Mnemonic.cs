using System;
using System.Collections.Generic;
using System.Diagnostics;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.Image
{
  /// <summary>
  /// Mnemonic.
  /// </summary>
  [TypeGuidAttribute("{5C91E06D-8C50-4F8F-AB63-7DAC1D72EA2C}")]
  public class Mnemonic : GenericObject, IMnemonic, IEquatable<Mnemonic>
  {
    /// <summary>
    /// Constructor simply sets the value member and typical uses
    /// will not have a name value (try not to use it).
    /// </summary>
    /// <param name="value">Value the mnemonic represents.</param>
    public Mnemonic(int value)
    {
      _value = value;
    }

    /// <summary>
    /// Name of the mnemonic.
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
        // An empty name fails first, so the length and dot checks below only run on a non-empty
        // name.
        string openParen = (Name.Length > 0) ? "" : "Mnemonic name is empty";
        if (openParen.Length == 0)
        {
          openParen = (Name.Length > MaximumNameLength) ?
            "Mnemonic name is too long, maximum length is " + MaximumNameLength + "." : "";
        }
        // At most one '.' is allowed. The second search starts just past the first dot; when that
        // first dot sits at or beyond MaximumNameLength - 1 the second search is skipped.
        if (openParen.Length == 0)
        {
          int i = Name.IndexOf('.', 0);
          if (i >= 0 && i + 1 < MaximumNameLength)
          {
            i = Name.IndexOf('.', i + 1);
            if (i >= 0)
            {
              openParen = "Mnemonic name contains more than one '.' character";
            }
          }
        }
        return openParen;
      }
    }

    /// <summary>
    /// Value of this element.
    /// </summary>
    [DefaultSerializationAttribute("Value")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public int Value { get { return _value; } set { _value = value; } }

    /// <summary>
    /// Equals function.
    /// </summary>
    /// <param name="other">Object to be tested.</param>
    /// <returns>True if equal, false otherwise.</returns>
    public bool Equals(Mnemonic other)
    {
      if (((object)other) == null)
      {
        return false;
      }

      // Equality compares the Name text only (the value is not compared), so mnemonics with the
      // same text share one entry in the composed mnemonic table.
      if (!string.Equals(_name, other._name))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Equals method.
    /// </summary>
    /// <param name="obj">Object to be tested.</param>
    /// <returns>True if equal, false otherwise.</returns>
    public override bool Equals(object obj)
    {
      // A null argument is passed to the base Equals; any non-Mnemonic argument throws instead of
      // returning false.
      if (obj == null)
        return base.Equals(obj);

      if (!(obj is Mnemonic))
        throw new InvalidCastException("The 'object' argument is not a Mnemonic object.");

      return Equals(obj as Mnemonic);
    }

    /// <summary>
    /// Returns a hash code for the Mnemonic object.
    /// </summary>
    /// <returns>Hash code for the Mnemonic object.</returns>
    public override int GetHashCode()
    {
      // Hashes the name alone, so changing Name while the object sits in a hashed collection loses
      // it there.
      return _name.GetHashCode();
    }

    /// <summary>
    /// == operator.
    /// </summary>
    /// <param name="object1">Object to be tested.</param>
    /// <param name="object2">Object to be tested.</param>
    /// <returns>True if equal, false otherwise.</returns>
    public static bool operator ==(Mnemonic object1, Mnemonic object2)
    {
      // Casts to object so the null checks use reference comparison and do not re-enter this
      // operator.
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
    public static bool operator !=(Mnemonic object1, Mnemonic object2)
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

    internal ushort TableOffset
    {
      get
      {
        // 65535 marks an offset that has not been assigned yet; reading it before assignment trips
        // the assertion but still returns 65535.
        if (_tableOffset == 65535)
        {
          // Called too early?
          Trace.Assert(false, "Table offset not assigned.");
        }
        return _tableOffset;
      }
      set { _tableOffset = value; }
    }

    internal ushort IdTableOffset
    {
      get
      {
        if (_idTableOffset == 65535)
        {
          // Called too early?
          Trace.Assert(false, "Id table offset not assigned.");
        }
        return _idTableOffset;
      }
      set { _idTableOffset = value; }
    }

    internal ushort GlobalId
    {
      get
      {
        // A global id of zero means it has not been assigned yet; the getter asserts but still
        // returns 0.
        if (_globalId == 0)
        {
          // Called too early?
          Trace.Assert(false, "Global id not assigned.");
        }
        return _globalId;
      }
      set { _globalId = value; }
    }

    /// <summary>
    /// Maximum object name length of mnemonics (default 16).
    /// If you change it from the default you must update the V2 Supervisor
    /// to remove the limitations on control word names.
    /// </summary>
    public static int MaximumNameLength
    {
      get { return _MaximumNameLength; }
      set { _MaximumNameLength = value; }
    }

    /// <summary>
    /// Shared by every mnemonic; changing it changes IsNameValid for all instances at once.
    /// </summary>
    static private int _MaximumNameLength = 16;

    int _value;
    ushort _globalId;
    string _name = "";
    ushort _tableOffset = 65535;
    ushort _idTableOffset = 65535;
  }

  /// <summary>
  /// A collection of mnemonics.
  /// </summary>
  [TypeGuidAttribute("{453CEF85-2080-4D24-9A24-3E4B726AA532}")]
  public class MnemonicCollection : GenericObject, IMnemonicCollection, IEquatable<MnemonicCollection>
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="menu">Menu object that owns this parameter.</param>
    /// <param name="name">Name of the mnemonic grouping.</param>
    public MnemonicCollection(IMenuObject menu, string name)
    {
      _parentMenu = menu;
      _name = name;
    }

    /// <summary>
    /// Parent Menu object.
    /// </summary>
    internal IMenuObject ParentMenu { get { return _parentMenu; } set { _parentMenu = value; } }

    /// <summary>
    /// Equals function.
    /// </summary>
    /// <param name="other">Object to be tested.</param>
    /// <returns>True if equal, false otherwise.</returns>
    public bool Equals(MnemonicCollection other)
    {
      if (((object)other) == null)
      {
        return false;
      }

      // Collections are equal when their names hash alike; the contents are not compared.
      if (this.GetHashCode() != other.GetHashCode())
      {
        return false;
      }

      return true;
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

      if (!(obj is MnemonicCollection))
        throw new InvalidCastException("The 'object' argument is not a MnemonicCollection object.");

      return Equals(obj as MnemonicCollection);
    }

    /// <summary>
    /// Returns a hash code for the MnemonicCollection object.
    /// </summary>
    /// <returns>Hash code for the MnemonicCollection object.</returns>
    public override int GetHashCode()
    {
      // Hashes the name alone; _name starts as "" but the constructor can set it to null, and then
      // this throws.
      return _name.GetHashCode();
    }

    /// <summary>
    /// == operator.
    /// </summary>
    /// <param name="object1">Object to be tested.</param>
    /// <param name="object2">Object to be tested.</param>
    /// <returns>True if equal, false otherwise.</returns>
    public static bool operator ==(MnemonicCollection object1, MnemonicCollection object2)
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
    public static bool operator !=(MnemonicCollection object1, MnemonicCollection object2)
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
    /// Name of this collection.
    /// </summary>
    [DefaultSerializationAttribute("Name")]
    [DefaultDuplication(DuplicationMethod.DeepCopy)]
    public string Name { get { return _name; } set { _name = value; } }
    
    /// <summary>
    /// IMnemonics that make up this collection.
    /// </summary>
    public IEnumerable<IMnemonic> Mnemonics { get { return _mnemonics; } }
    
    /// <summary>
    /// Returns the Mnemonic for a given value.
    /// </summary>
    /// <param name="value">Value of mnemonic to retreive.</param>
    /// <returns>Mnemonic for the given value (null if not in this collection).</returns>
    public IMnemonic GetMnemonic(int value)
    {
      IMnemonic mn = null;
      
      foreach (IMnemonic m in _mnemonics)
      {
        if (m.Value == value)
        {
          mn = m;
          break;
        }
      }

      return mn;
    }

    /// <summary>
    /// Returns true if the collection is used by one or more parameters..
    /// </summary>
    public bool IsUsed
    {
      get
      {
        bool isUsed = false;
        foreach (IParameterObject p in ParentMenu.Parameters)
        {
          // Reference comparison is used so that a different collection with the same name is not
          // counted as a use.
          if ((object)this == (object)p.MnemonicCollection)
          {
            isUsed = true;
            break;
          }
        }
        return isUsed;
      }
    }

    /// <summary>
    /// Gets the minimum value of this collection.
    /// </summary>
    public int GetMin
    {
      get
      {
        // When no parameter uses this collection the result stays int.MaxValue, and GetMax
        // likewise stays int.MinValue.
        int min = int.MaxValue;
        foreach (IParameterObject p in ParentMenu.Parameters)
        {
          if ((object)this == (object)p.MnemonicCollection)
          {
            // Convert.ToInt32 throws on text that is not an integer, and rounds a fractional value
            // to the nearest integer.
            int cMin = Convert.ToInt32(p.Min);
            if (cMin < min)
            {
              min = cMin;
            }
          }
        }
        return min;
      }
    }

    /// <summary>
    /// Gets the maximum value of this collection.
    /// </summary>
    public int GetMax
    {
      get
      {
        int max = int.MinValue;
        foreach (IParameterObject p in ParentMenu.Parameters)
        {
          if ((object)this == (object)p.MnemonicCollection)
          {
            int cMax = Convert.ToInt32(p.Max);
            if (cMax > max)
            {
              max = cMax;
            }
          }
        }
        return max;
      }
    }

    /// <summary>
    /// Constricts this collection to only values that are within
    /// the minimum and maximum range of all parameters that use this collection.
    /// </summary>
    public void ConstrictRange()
    {
      // With no users min stays above max, so every mnemonic fails the range test below and the
      // collection is emptied.
      int min = int.MaxValue;
      int max = int.MinValue;
      foreach (IParameterObject p in ParentMenu.Parameters)
      {
        if ((object)this == (object)p.MnemonicCollection)
        {
          int cMax = Convert.ToInt32(p.Max);
          int cMin = Convert.ToInt32(p.Min);
          if (cMin < min)
          {
            min = cMin;
          }
          if (cMax > max)
          {
            max = cMax;
          }
        }
      }

      // Walks backwards so that removing an entry does not shift the entries still to be visited.
      for (int index = _mnemonics.Count - 1; index >= 0; --index)
      {
        IMnemonic m = _mnemonics[index];
        if (m.Value < min || m.Value > max)
        {
          // Removes the entry at this index.
          _mnemonics.RemoveAt(index);
        }
      }
    }

    static int Compare(IMnemonic a, IMnemonic b)
    {
      if (a.Value > b.Value)
      {
        return 1;
      }
      if (a.Value < b.Value)
      {
        return -1;
      }

      return 0;
    }

    /// <summary>
    /// Adds a range of values to the mnemonic list based on a parameter's max/min value.
    /// If Max or Min are not integer values they will be snapped to the range limits.
    /// </summary>
    /// <param name="parameter">Parameter whose Max and Min will be used to automatically
    /// create mnemonics (Value).  Enabled will be ignored.</param>
    public void AddRange(IParameterObject parameter)
    {
      // Throws if Min or Max is not text that converts to Int32; a fractional value is rounded to
      // the nearest integer, not clamped.
      int parameterMax = Convert.ToInt32(parameter.Max);
      int parameterMin = Convert.ToInt32(parameter.Min);

      int minNow = int.MaxValue;
      int maxNow = int.MinValue;
      bool isEmpty = false;
      if (_mnemonics.Count > 0)
      {
        foreach (IMnemonic m in _mnemonics)
        {
          if (m.Value < minNow)
          {
            minNow = m.Value;
          }
          if (m.Value > maxNow)
          {
            maxNow = m.Value;
          }
        }
      }
      else
      {
        // An empty list takes the parameter's own range as its current extent, so neither
        // extension below runs and the isEmpty block fills the range instead.
        minNow = parameterMin;
        maxNow = parameterMax;
        isEmpty = true;
      }

      // Only values outside the current extent are added. For example, existing 2..4 with
      // parameter range 0..6 adds 5, 6, 0 and 1; gaps inside 2..4 are not filled.
      if (parameterMax > maxNow)
      {
        // If parameterMax is int.MaxValue, i overflows after the last pass and the loop never
        // ends.
        for (int i = maxNow + 1; i <= parameterMax; ++i)
        {
          IMnemonic mn = new Mnemonic(i);
          _mnemonics.Add(mn);
        }
      }

      if (parameterMin < minNow)
      {
        for (int i = parameterMin; i < minNow; ++i)
        {
          IMnemonic mn = new Mnemonic(i);
          _mnemonics.Add(mn);
        }
      }

      // An inverted range (Min > Max) on an empty list adds nothing.
      if (isEmpty && parameterMin <= parameterMax)
      {
        for (int i = parameterMin; i <= parameterMax; ++i)
        {
          IMnemonic mn = new Mnemonic(i);
          _mnemonics.Add(mn);
        }
      }


      // New values are appended at both ends, so sorting by Value restores ascending order.
      _mnemonics.Sort(Compare);
    }

    IMenuObject _parentMenu;
    string _name = "";
    /// <summary>
    /// Duplication copies the list by reference, so a duplicated collection shares its mnemonic
    /// list with the original.
    /// </summary>
    [DefaultSerializationAttribute("Mnemonics")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    List<IMnemonic> _mnemonics = new List<IMnemonic>();
  }
}
