/*
 * Reads and writes a device's configuration, which is stored as numbered parameters in a
 * connector's host parameter set: the list of available parameters, parameter lists for phases 2
 * to 4, function groups, and the I/O mapping parameters derived from the groups. Each list has a
 * count parameter at a fixed start ID, with its entries at the IDs after it. The readers build
 * IDNITEM or FunctionGroupItem lists from _con and cache them; the Save and Create methods write
 * lists back by reusing parameters that still match, removing stale ones and adding missing ones.
 * For major revisions above 0, CreateMapping also builds the oversampling parameters, saving
 * variable mappings by path first and restoring them afterwards. CheckModularSlave and
 * CalculateInstance decide whether this module needs an instance number and which one;
 * CheckInstance compares that number with the SI stored in each IDN, and SaveNewInstance rewrites
 * those IDNs after CheckInstance has reported a change.
 */
using System;
using System.Collections;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
 /// <summary>
 /// An instance holds one connector, the lists it has read and the module instance state; the
 /// static members work on whatever connector or parameter set they are given.
 /// </summary>
 public class Sercos3ConfigHelper
 {
  /// <summary>
  /// The readers and the instance checks use _con; the Save methods write to the connector they are
  /// passed.
  /// </summary>
  private _3S.ElreVia.DeviceObject.IConnector _con;
  /// <summary>
  /// Cache for GetAvailableIDN. It is built on the first call and returned as is afterwards. Each
  /// element is an ArrayList that holds one IDNITEM.
  /// </summary>
  private System.Collections.ArrayList _idnArray;
  /// <summary>
  /// Per-phase caches filled by GetParametersPhase2/3/4. Nothing in this class clears them, so a
  /// list read once stays the one returned, even after a save.
  /// </summary>
  private System.Collections.ArrayList _ArrayPhase2;
  private System.Collections.ArrayList _ArrayPhase3;
  private System.Collections.ArrayList _ArrayPhase4;
  /// <summary>
  /// Cache for GetFunctionGroups, built once in the same way.
  /// </summary>
  private System.Collections.ArrayList _ArrayFunctionsgroups;
  /// <summary>
  /// Zero-based module position set by CalculateInstance; the SI written into IDNs is this value
  /// plus one. It can become -1, which gives SI 0.
  /// </summary>
  private int _iModuleInstance;
  /// <summary>
  /// True when this module's IDNs must carry the instance as SI; CheckModularSlave decides it.
  /// </summary>
  private bool _bInstanceNeeded;
  /// <summary>
  /// Set by CheckInstance when a stored IDN disagrees with the current instance; only
  /// SaveNewInstance clears it.
  /// </summary>
  private bool _bInstanceChange;

  /// <summary>
  /// Binds to the given connector and computes the module instance at once. Any exception is
  /// swallowed, so _iModuleInstance and _bInstanceNeeded keep whatever CalculateInstance had set, 0
  /// and false if it set nothing.
  /// </summary>
  public Sercos3ConfigHelper(_3S.ElreVia.DeviceObject.IConnector con)
  {
   _con = con;
   if(_con != null)
   {
    try
    {
     this.CalculateInstance(_con.GetDeviceObject().MetaObject.ObjectGuid, _con.GetDeviceObject().MetaObject.ProjectHandle);
    }
    catch
    {
    }
   }
  }

  //Find the sercos morphed interface and access the data via this interface
  public Sercos3ConfigHelper(_3S.ElreVia.DeviceObject.IDeviceObject device)
  {
   // Takes the first connector whose module type is the module type constant. No instance is
   // calculated here, so ModuleInstance reads 0 until CheckInstance runs. When no connector
   // matches, _con stays null and GetAvailableIDN returns null.
   foreach(_3S.ElreVia.DeviceObject.IConnector con in device.Connectors)
   {
    if(con.ModuleType == Sercos3Constants.SERCOSMODUL_TYPE)
    {
     _con = con;
     return;
    }
   }
  }

  /// <summary>
  /// Gives the width in bits of an elementary IEC type name, matched case-insensitively. BOOL and
  /// BIT count as 1 bit, "udint" gives 32, and any other name, ARRAY and structure types included,
  /// gives 0.
  /// </summary>
  private uint GetDataSize(string stDataType)
  {
   switch(stDataType.ToUpperInvariant())
   {
    case "BOOL":
    case "BIT":
     return 1;
    case "USINT":
    case "SINT":
    case "BYTE":
     return 8;
    case "INT":
    case "UINT":
    case "WORD":
     return 16;
    case "DINT":
    case "UDINT":
    case "DWORD":
    case "REAL":
     return 32;
    case "LINT":
    case "LWORD":
    case "LREAL":
     return 64;
    default:
     return 0;
   }
  }
  /// <summary>
  /// Builds, once, the list of parameters offered by the device description. The count sits at
  /// NUMBEROFAVAILABLEPARAMS and entry i at that ID plus i + 1. Returns null without a connector
  /// and the cached list on every later call.
  /// </summary>
  public ArrayList GetAvailableIDN()
  {
   _3S.ElreVia.Core.LanguageModel.IConverterFromIEC cfIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
   if(_con == null)
    return null;
   if(_idnArray != null)
    return _idnArray;
   _idnArray = new ArrayList();
   _3S.ElreVia.Core.LanguageModel.TypeClass TypeConversion;
   object objTarget;
   // A missing or unparsable count leaves 0 entries, and the empty list is still cached.
   int iNumberOfParams = 0;
   string stValue;
   if(_con.HostParameterSet.Contains(Sercos3Constants.NUMBEROFAVAILABLEPARAMS))
   {
    stValue = _con.HostParameterSet.GetParameter(Sercos3Constants.NUMBEROFAVAILABLEPARAMS).Value;
    if(stValue != null && stValue.Length > 0)
    {
     try
     {
      iNumberOfParams = int.Parse(stValue);
     }
     catch
     {
     }
    }
   }
   for(int i = 0; i < iNumberOfParams; i++)
   {
    // An ID with no parameter is skipped; the later entries keep their own IDs.
    if(_con.HostParameterSet.Contains(Sercos3Constants.NUMBEROFAVAILABLEPARAMS + i + 1))
    {
     _3S.ElreVia.DeviceObject.IParameter param = _con.HostParameterSet.GetParameter(Sercos3Constants.NUMBEROFAVAILABLEPARAMS + i + 1);
     if(param != null)
     {
      // What goes into _idnArray is this one-item ArrayList, not the IDNITEM itself.
      System.Collections.ArrayList arrayAttribute = new System.Collections.ArrayList();
      IDNITEM idn = new IDNITEM();
      idn.stName = param.VisibleName;
      // All sub-element reads share this one try. The first exception skips the remaining fields,
      // but the item is still sized and added below. Text values have their single quotes removed.
      try
      {
       stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_DATATYPE].Value;
       if(stValue != null && stValue.Length > 0)
       {
        idn.stDataType = stValue.Replace("'", "");
       }
       stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_DEFAULTVALUE].Value;
       if(stValue != null && stValue.Length > 0)
       {
        idn.stDefault = stValue.Replace("'", "");
       }
       stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_DIMENSION].Value;
       if(stValue != null && stValue.Length > 0)
       {
        idn.stDimension = stValue.Replace("'", "");
       }
       if(param.SubElements.Contains(Sercos3Constants.AVAILABLEPARAM_SERCOSATTRIBUTE))
       {
        stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_SERCOSATTRIBUTE].Value;
        if(stValue != null && stValue.Length > 0)
        {
         try
         {
          // The attribute is an IEC integer literal, so the language-model converter parses it. A
          // literal it rejects leaves the attribute at its default.
          cfIEC.GetInteger(stValue, out objTarget, out TypeConversion);
          idn.ulSercosAttribute = System.Convert.ToUInt32(objTarget);
         }
         catch
         {
         }
        }
       }
       stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_IDN].Value;
       if(stValue != null && stValue.Length > 0)
       {
        stValue = stValue.Replace("'", "");
        // When the IDN text equals the visible name, the name is cleared to an empty string.
        if(stValue.Equals(idn.stName))
        {
         idn.stName = string.Empty;
        }
        // Splitting on '-' and '.' must give five parts: letter, parameter set, IDN, SI and SE.
        // For example, "P-0-1234.0.0" gives P, 0, 1234, 0, 0, so bPParameter is true and uiIDN is
        // 1234; any other letter gives false. Any other part count leaves EIDN unset.
        string [] arryIDN = System.Text.RegularExpressions.Regex.Split(stValue,"[-.]");
        if(arryIDN.Length == 5)
        {
         try
         {
          if(arryIDN[0] == "P" || arryIDN[0] == "p")
          {
           idn.EIDN.bPParameter = true;
          }
          else
          {
           idn.EIDN.bPParameter = false;
          }
          idn.EIDN.usParamSet = ushort.Parse(arryIDN[1]);
          idn.EIDN.uiIDN = uint.Parse(arryIDN[2]);
          // When an instance is needed, the SI in the text is ignored. IDN 1500 gets 0, and every
          // other IDN gets the one-based instance _iModuleInstance + 1.
          if(_bInstanceNeeded)
          {
           if(idn.EIDN.uiIDN != 1500)
           {
            idn.EIDN.uiSI = (uint)(_iModuleInstance + 1);
           }
           else
           {
            idn.EIDN.uiSI = 0;
           }
          }
          else
          {
           idn.EIDN.uiSI = uint.Parse(arryIDN[3]);
          }
          // A part that isn't numeric throws, and the catch leaves the later EIDN fields as they
          // were.
          idn.EIDN.uiSE = uint.Parse(arryIDN[4]);
         }
         catch
         {
         }
        }
       }
       stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_MAXVALUE].Value;
       if(stValue != null && stValue.Length > 0)
       {
        idn.stMaximum = stValue.Replace("'", "");
       }
       stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_MINVALUE].Value;
       if(stValue != null && stValue.Length > 0)
       {
        idn.stMinimum = stValue.Replace("'", "");
       }
       stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_PHASE2WRITEABLE].Value;
       if(stValue != null && stValue.Length > 0)
       {
        // The flag becomes true only for the text "true" in any letter case. Any other non-empty
        // text gives false, and an empty value keeps the default. The flags below use the same
        // test.
        idn.bPhase2Writeable = !(string.Compare(stValue, "true", System.StringComparison.OrdinalIgnoreCase) != 0);
       }
       stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_PHASE3WRITEABLE].Value;
       if(stValue != null && stValue.Length > 0)
       {
        idn.bPhase3Writeable = !(string.Compare(stValue, "true", System.StringComparison.OrdinalIgnoreCase) != 0);
       }
       stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_PHASE4WRITEABLE].Value;
       if(stValue != null && stValue.Length > 0)
       {
        idn.bPhase4Writeable = !(string.Compare(stValue, "true", System.StringComparison.OrdinalIgnoreCase) != 0);
       }
       stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_READABLE].Value;
       if(stValue != null && stValue.Length > 0)
       {
        idn.bIsReadable = !(string.Compare(stValue, "true", System.StringComparison.OrdinalIgnoreCase) != 0);
       }
       stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_REALTIME].Value;
       if(stValue != null && stValue.Length > 0)
       {
        idn.bIsMappable = !(string.Compare(stValue, "true", System.StringComparison.OrdinalIgnoreCase) != 0);
       }
       stValue = param.SubElements[Sercos3Constants.AVAILABLEPARAM_WRITABLE].Value;
       if(stValue != null && stValue.Length > 0)
       {
        idn.bIsWritable = !(string.Compare(stValue, "true", System.StringComparison.OrdinalIgnoreCase) != 0);
       }
      }
      catch{}
      // If no data type subelement was read, stDataType keeps the empty string that IDNITEM
      // starts with, and the size is 0.
      string stValueUpper = idn.stDataType.ToUpperInvariant();

      // ulSize is in bits: elementary types come from GetDataSize, and arrays are element size
      // times element count.
      idn.ulSize = GetDataSize (stValueUpper);
      if(stValueUpper.StartsWith("ARRAY"))
      {
       int iStart = stValueUpper.IndexOf ("OF");
       if(iStart > -1)
       {
        // Adding 3 skips "OF" and the space after it, so "ARRAY [0..7] OF BYTE" leaves "BYTE".
        iStart += 3;
        idn.ulSize = GetDataSize (stValueUpper.Substring(iStart));
       }
       iStart = stValueUpper.IndexOf("[");
       int iEnd = stValueUpper.IndexOf("]");
       if(iStart > -1 && iEnd > -1)
       {
        char [] splitChars = new char [] {',', '.'};
        // Splitting the bounds on ',' and '.' turns each "lo..hi" into three parts with an empty
        // middle. Up to three dimensions are multiplied in. For example, "[0..7]" gives 0, "", 7,
        // so a BYTE array is 8 * 8 = 64 bits; "[0..1,0..3]" gives six parts and 2 * 4 elements.
        string [] arrayRanges = stValueUpper.Substring(iStart+1, iEnd -iStart - 1).Split(splitChars);
        // A bound that doesn't parse stops the remaining dimensions; the size keeps what was
        // multiplied so far.
        try
        {
         if(arrayRanges.Length >= 3)
         {
          uint iLower = uint.Parse(arrayRanges[0]);
          uint iUpper = uint.Parse(arrayRanges[2]);
          idn.ulSize = idn.ulSize * (iUpper - iLower + 1);
         }
         if(arrayRanges.Length >= 6)
         {
          uint iLower = uint.Parse(arrayRanges[3]);
          uint iUpper = uint.Parse(arrayRanges[5]);
          idn.ulSize = idn.ulSize * (iUpper - iLower + 1);
         }
         if(arrayRanges.Length >= 9)
         {
          uint iLower = uint.Parse(arrayRanges[6]);
          uint iUpper = uint.Parse(arrayRanges[8]);
          idn.ulSize = idn.ulSize * (iUpper - iLower + 1);
         }

        }
        catch
        {
        }
       }
      }
      arrayAttribute.Add(idn);
      _idnArray.Add(arrayAttribute);
     }
    }
   }
   return _idnArray;
  }
  /// <summary>
  /// Reads one phase's list from _con. The count sits at iStartID. Entry i has its structure
  /// parameter at iStartID + 1 + 2i and its value at the next ID; its command and data mask sit at
  /// those two IDs plus NUMBERPARAMSDATAMASKOFFSET. For example, entry 1 uses iStartID + 3 and
  /// iStartID + 4. SaveParameterPhase writes the same layout.
  /// </summary>
  private System.Collections.ArrayList GetParameterPhase(int iStartID)
  {
   System.Collections.ArrayList arrayPhase = new System.Collections.ArrayList();
   int iNumber = 0;
   string stValue;
   _3S.ElreVia.Core.LanguageModel.IConverterFromIEC cfIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
   if(_con.HostParameterSet.Contains(iStartID))
   {
    stValue = _con.HostParameterSet.GetParameter(iStartID).Value;
    if(!string.IsNullOrEmpty(stValue))
    {
     // A count that isn't an integer leaves 0, and the result is an empty list.
     int.TryParse(stValue, out iNumber);
    }
   }
   for(int i = 0; i < iNumber; i++)
   {
    int id = iStartID + 1 + i*2;
    if(_con.HostParameterSet.Contains(id))
    {
     _3S.ElreVia.DeviceObject.IParameter paramInstanceAttr = _con.HostParameterSet.GetParameter(id);
     _3S.ElreVia.DeviceObject.IParameter paramValue = _con.HostParameterSet.GetParameter(id + 1);
     _3S.ElreVia.DeviceObject.IParameter paramMask = _con.HostParameterSet.GetParameter(id + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
     _3S.ElreVia.DeviceObject.IParameter paramCmd = _con.HostParameterSet.GetParameter(id + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
     // An entry without a structure parameter is dropped. The value, mask and command parameters
     // are each optional.
     if(paramInstanceAttr != null)
     {
      IDNITEM idn = new IDNITEM();
      idn.stName = paramInstanceAttr.VisibleName;
      idn.stComment = paramInstanceAttr.Description;
      if(paramValue != null)
      {
       idn.stValue = paramValue.Value;
       // A custom item on the value parameter marks a list value. Its name is kept as the list
       // type, and SaveParameterPhase writes it back.
       if(paramValue.CustomItems.Count > 0)
       {
        _3S.ElreVia.DeviceObject.ICustomItem item = paramValue.CustomItems[0];
        idn.stListType = item.Name;
        if(!string.IsNullOrEmpty(idn.stListType))
        {
         idn.bIsList = true;
        }
       }
       // Brackets are stripped, so array values are kept as comma-separated text;
       // SaveParameterPhase adds them back for ARRAY types.
       idn.stValue = idn.stValue.Replace("[", "");
       idn.stValue = idn.stValue.Replace("]", "");
       idn.stDataType = paramValue.BaseType;
      }
      if (paramMask != null)
      {
       idn.stDataMask = paramMask.Value;
       idn.stDataMask = idn.stDataMask.Replace("[", "");
       idn.stDataMask = idn.stDataMask.Replace("]", "");
      }
      if(paramCmd != null)
      {
       byte iCommand;
       byte.TryParse(paramCmd.Value, out iCommand);
       // The command byte holds the IDNCOMMAND in its low four bits and the after-module flag in
       // bit 0x80. For example, 0x81 gives command value 1 with bAfterModuleParams set. Text that
       // isn't a byte gives 0.
       idn.command = (IDNCOMMAND)(iCommand & 0x0F);
       idn.bAfterModuleParams = (iCommand & 0x80) > 0;
      }
      stValue = paramInstanceAttr.SubElements[Sercos3Constants.SERCOSPARAMETER_IDN].Value;
      if(!string.IsNullOrEmpty(stValue))
      {
       uint objEIDN = 0;
       object objTarget;
       _3S.ElreVia.Core.LanguageModel.TypeClass TypeConversion;
       try
       {
        cfIEC.GetInteger(stValue, out objTarget, out TypeConversion);
        objEIDN = System.Convert.ToUInt32(objTarget);
        idn.EIDN.Bin = objEIDN;
        // With an instance needed, every IDN except 1500 gets SI _iModuleInstance + 1. Otherwise,
        // IDN 1500 included, SI is forced to 0 when the connector's device is of the module type.
        // In every other case the stored SI stays.
        if(_bInstanceNeeded && idn.EIDN.uiIDN != 1500)
        {
         idn.EIDN.uiSI = (uint)(_iModuleInstance + 1);
        }
        else if(_con.GetDeviceObject().DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE)
        {
          idn.EIDN.uiSI = 0;
        }
       }
       catch
       {
       }
      }
      stValue = paramInstanceAttr.SubElements[Sercos3Constants.SERCOSPARAMETER_SIZE].Value;
      if(!string.IsNullOrEmpty(stValue))
      {
       // Size and jump line become 0 when they don't parse.
       uint.TryParse(stValue, out idn.ulSize);
      }
      stValue = paramInstanceAttr.SubElements[Sercos3Constants.SERCOSPARAMETER_ABORTIFERROR].Value;
      if(!string.IsNullOrEmpty(stValue))
      {
       idn.bAbortWhenError = !(string.Compare(stValue, "true", System.StringComparison.OrdinalIgnoreCase) != 0);
      }
      stValue = paramInstanceAttr.SubElements[Sercos3Constants.SERCOSPARAMETER_JUMPTOLINE].Value;
      if(!string.IsNullOrEmpty(stValue))
      {
       idn.bJumpLineWhenError = !(string.Compare(stValue, "true", System.StringComparison.OrdinalIgnoreCase) != 0);
      }
      stValue = paramInstanceAttr.SubElements[Sercos3Constants.SERCOSPARAMETER_LINE].Value;
      if(!string.IsNullOrEmpty(stValue))
      {
       uint.TryParse(stValue, out idn.uiJumpLine);
      }
      if(paramInstanceAttr.SubElements.Contains(Sercos3Constants.SERCOSPARAMETER_SERCOSATTRIBUTE))
      {
       stValue = paramInstanceAttr.SubElements[Sercos3Constants.SERCOSPARAMETER_SERCOSATTRIBUTE].Value;
       if(!string.IsNullOrEmpty(stValue))
       {
        object objTarget;
        _3S.ElreVia.Core.LanguageModel.TypeClass TypeConversion;
        try
        {
         cfIEC.GetInteger(stValue, out objTarget, out TypeConversion);
         idn.ulSercosAttribute = System.Convert.ToUInt32(objTarget);
        }
        catch
        {
        }
       }
      }
      // A zero size forces Execute, and SaveParameterPhase then creates no value or mask parameter
      // for the entry.
      if(idn.ulSize == 0)
       idn.command = IDNCOMMAND.Execute;
      // uiLine is the slot number i + 1, so a missing slot leaves a gap in the line numbers.
      idn.uiLine = (uint)(i + 1);
      arrayPhase.Add(idn);
     }
    }
   }
   return arrayPhase;
  }
  /// <summary>
  /// Each phase getter reads its list on the first call and returns that same ArrayList afterwards,
  /// so later calls see any edits a caller made to it.
  /// </summary>
  public ArrayList GetParametersPhase2()
  {
   if(_ArrayPhase2 != null)
    return _ArrayPhase2;
   _ArrayPhase2 = GetParameterPhase(Sercos3Constants.NUMBERPARAMSPHASE2);
   return _ArrayPhase2;
  }
  public ArrayList GetParametersPhase3()
  {
   if(_ArrayPhase3 != null)
    return _ArrayPhase3;
   _ArrayPhase3 = GetParameterPhase(Sercos3Constants.NUMBERPARAMSPHASE3);
   return _ArrayPhase3;
  }
  public ArrayList GetParametersPhase4()
  {
   if(_ArrayPhase4 != null)
    return _ArrayPhase4;
   _ArrayPhase4 = GetParameterPhase(Sercos3Constants.NUMBERPARAMSPHASE4);
   return _ArrayPhase4;
  }
  /// <summary>
  /// Writes a phase list to con in the layout GetParameterPhase reads. A parameter is kept when it
  /// still matches and replaced when name, description or type changed. It is removed when the item
  /// no longer needs it and created when missing. Then all values and structure fields are written.
  /// Every parameter goes into the section named stSection.
  /// </summary>
  private void SaveParameterPhase(_3S.ElreVia.DeviceObject.IConnector con, int iStartID, System.Collections.ArrayList arrayPhase, string stSection)
  {
   _3S.ElreVia.Core.LanguageModel.IConverterToIEC ctIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, _3S.ElreVia.Core.LanguageModel.DisplayMode.NonRelevant);
   int iNumberOfParams = 0;
   string stValue;
   _3S.ElreVia.DeviceObject.IParameterSet2 hostset = null;
   _3S.ElreVia.DeviceObject.IStringTable hoststringtable = null;
   _3S.ElreVia.DeviceObject.IParameterSection2 psection = null;
   _3S.ElreVia.DeviceObject.IStringRef refName, refDesc;
   _3S.ElreVia.DeviceObject.IParameter param = null;
   _3S.ElreVia.DeviceObject.IParameter paramInstAttr = null;
   _3S.ElreVia.DeviceObject.IParameter paramData = null;
   _3S.ElreVia.DeviceObject.IParameter paramCmd =null;;
   _3S.ElreVia.DeviceObject.IParameter paramDataMask = null ;

   try
   {
    // hostset is null when the set isn't an IParameterSet2; the exception from reading its string
    // table is swallowed.
    hostset = con.HostParameterSet as _3S.ElreVia.DeviceObject.IParameterSet2;
    hoststringtable = hostset.StringTable;
   }
   catch
   {
   }
   if(hostset != null)
   {
    // A null section stops the save before anything is written.
    psection = SectionHelper.GetOrCreateSection(hostset, null, stSection);
    if(psection == null)
     return;
    }
   if(con.HostParameterSet.Contains(iStartID))
   {
    param = con.HostParameterSet.GetParameter(iStartID);
    stValue = param.Value;
    if(stValue != null && stValue.Length > 0)
    {
     try
     {
      iNumberOfParams = int.Parse(stValue);
     }
     catch
     {
     }
    }
    // When the list got shorter, the structure and value IDs of entries past its new end are
    // removed.
    for(int i = arrayPhase.Count; i < iNumberOfParams; i++)
    {
     int id = iStartID + 1 + i*2;
     con.HostParameterSet.RemoveParameter(id);
     con.HostParameterSet.RemoveParameter(id+1);
    }
   }
   else
   {
    try
    {
     // A new count parameter is a read-only DWORD named after the section.
     refName = hoststringtable.CreateStringRef("", "", string.Format("{0} {1}", strings.ParameterNumber, stSection));
     refDesc = hoststringtable.CreateStringRef("", "", "");
     param = hostset.AddParameter(iStartID, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.Read, 
       _3S.ElreVia.DeviceObject.AccessRight.Read, _3S.ElreVia.DeviceObject.ChannelType.None, "std:DWORD", psection);
    }
    catch
    {
    }      
   }
   if(param != null)
   {
    // The count always equals arrayPhase.Count and is written before the entries.
    param.Value = arrayPhase.Count.ToString();          
   }
   for(int i = 0; i < arrayPhase.Count; i++)
   {
    int id = iStartID + 1 + i*2;
    bool bInstAttrAvailable = con.HostParameterSet.Contains(id);
    bool bValueAvailable = con.HostParameterSet.Contains(id+1);
    bool bValueMaskAvailable = con.HostParameterSet.Contains(id + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
    bool bCommandAvailable = con.HostParameterSet.Contains(id + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
    IDNITEM idn = (IDNITEM)arrayPhase[i];
    // First, parameters the item no longer needs are removed. Execute items keep no value. Execute
    // items and items with an empty mask keep no mask. Ignore items that don't run after the
    // module parameters keep no command parameter.
    if(bValueAvailable && idn.command == IDNCOMMAND.Execute)
    {
     con.HostParameterSet.RemoveParameter(id+1);
     bValueAvailable = false;
    }
    if(bValueMaskAvailable && (idn.command == IDNCOMMAND.Execute || string.IsNullOrEmpty(idn.stDataMask)))
    {
     con.HostParameterSet.RemoveParameter(id+1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
     bValueMaskAvailable = false;
    }
    if(bCommandAvailable && idn.command == IDNCOMMAND.Ignore && !idn.bAfterModuleParams)
    {
     con.HostParameterSet.RemoveParameter(id+ Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
     bCommandAvailable = false;
    }
    // Here param is the structure at id and paramInstAttr the value at id + 1. If either one's
    // name or description, or the value's base type, differs from the item, all four IDs of the
    // entry are dropped and rebuilt below.
    if(bInstAttrAvailable & bValueAvailable)
    {
     param = con.HostParameterSet.GetParameter(id);
     paramInstAttr = con.HostParameterSet.GetParameter(id + 1);
     if(param.VisibleName != idn.stName
      || param.Description != idn.stComment
      || paramInstAttr.VisibleName != idn.stName
      || paramInstAttr.Description != idn.stComment
      || paramInstAttr.BaseType != idn.stDataType)
     {
      try
      {
       con.HostParameterSet.RemoveParameter(id);
       con.HostParameterSet.RemoveParameter(id+1);
       if(bValueMaskAvailable)
       {
        con.HostParameterSet.RemoveParameter(id+ 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
       }
       if(bCommandAvailable)
       {
        con.HostParameterSet.RemoveParameter(id + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
       }
       bInstAttrAvailable = false;
       bValueAvailable = false;
       bValueMaskAvailable = false;
       bCommandAvailable = false;
      }
      catch
      {
      }      
     }
    }
    // The locals are reset so nothing from the previous entry carries into this one.
    param = null; paramInstAttr = null; paramCmd = null; paramData = null; paramDataMask = null;
    if(!bInstAttrAvailable)
    {
     refName = hoststringtable.CreateStringRef("", "", idn.stName);
     refDesc = hoststringtable.CreateStringRef("", "", idn.stComment);
     // The structure parameter uses the local StructSercosParameter type; its sub-elements receive
     // IDN, size and error handling further down.
     param = hostset.AddParameter(id, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.Read, 
       _3S.ElreVia.DeviceObject.AccessRight.Read, _3S.ElreVia.DeviceObject.ChannelType.None, 
       "localTypes:StructSercosParameter", psection);
    }
    if(!bValueAvailable && idn.command != IDNCOMMAND.Execute)
    {
     refName = hoststringtable.CreateStringRef("", "", idn.stName);
     refDesc = hoststringtable.CreateStringRef("", "", idn.stComment);
     // The value parameter takes the item's type with the std: prefix, so "UINT" becomes
     // "std:UINT". The mask parameter below uses the same type.
     paramInstAttr = hostset.AddParameter(id+1, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.Read, 
      _3S.ElreVia.DeviceObject.AccessRight.Read, _3S.ElreVia.DeviceObject.ChannelType.None, "std:" +idn.stDataType, psection);
    } 
    if(!bValueMaskAvailable && idn.command != IDNCOMMAND.Execute && !string.IsNullOrEmpty(idn.stDataMask))
    {
     refName = hoststringtable.CreateStringRef("", "", idn.stName);
     refDesc = hoststringtable.CreateStringRef("", "", idn.stComment);
     paramDataMask = hostset.AddParameter(id + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.Read, 
      _3S.ElreVia.DeviceObject.AccessRight.Read, _3S.ElreVia.DeviceObject.ChannelType.None, "std:" +idn.stDataType, psection);
    }
    if(!bCommandAvailable)
    {
     // The command parameter is a USINT named after the item with "_Command" appended. It exists
     // only when the command isn't Ignore or the after-module flag is set, the same rule the
     // removal above uses.
     if(idn.command != IDNCOMMAND.Ignore || idn.bAfterModuleParams)
     {
      refName = hoststringtable.CreateStringRef("", "", idn.stName + "_Command");
      refDesc = hoststringtable.CreateStringRef("", "", idn.stComment);
      paramCmd = hostset.AddParameter(id + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.Read, 
       _3S.ElreVia.DeviceObject.AccessRight.Read, _3S.ElreVia.DeviceObject.ChannelType.None, "std:" +"USINT", psection);
     }
    }
    // All parameters are fetched again, so new and kept ones get their values written the same
    // way.
    param = con.HostParameterSet.GetParameter(id);
    paramInstAttr = con.HostParameterSet.GetParameter(id + 1);
    paramDataMask = con.HostParameterSet.GetParameter(id + 1  + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
    if(idn.command != IDNCOMMAND.Ignore || idn.bAfterModuleParams)
    {
     // "id+ +" adds the offset with a unary plus, so this is the command ID.
     paramCmd =   con.HostParameterSet.GetParameter(id+ + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET);
    }
    if(paramInstAttr != null)
    {
     try
     {
      // For a list value, the custom items are replaced by one "<listtype/>" entry. For ARRAY
      // types the comma-separated text is wrapped in brackets, so "1,2,3" becomes "[1,2,3]".
      paramInstAttr.Value = idn.stValue;
      if(idn.bIsList)
      {
       _3S.ElreVia.DeviceObject.ICustomItemList2 items = paramInstAttr.CustomItems as _3S.ElreVia.DeviceObject.ICustomItemList2;
       items.Clear();
       items.Add(string.Format("<{0}/>", idn.stListType), -1);
      }
      if(idn.stDataType.ToUpperInvariant().Contains("ARRAY"))
      {
       string stValueArray = idn.stValue.Replace("[", "").Replace("]", "");
       paramInstAttr.Value = "[" + stValueArray + "]";
      }
     }
     catch {}
    }
    // The mask gets the same bracket handling as the value.
    if(paramDataMask != null)
    {
     try
     {
      paramDataMask.Value = idn.stDataMask;
      if(idn.stDataType.ToUpperInvariant().Contains("ARRAY"))
      {
       string stValueArray = idn.stDataMask.Replace("[", "").Replace("]", "");
       paramDataMask.Value = "[" + stValueArray + "]";
      }
     }
     catch {}
    }
    if(paramCmd != null)
    {
     try
     {
      // The byte is encoded the way GetParameterPhase decodes it: the command in the low bits,
      // plus 0x80 when the item runs after the module parameters. Command 1 with the flag gives
      // 129.
      byte iCommand = (byte)idn.command;
      if(idn.bAfterModuleParams)
      {
       iCommand |= 0x80;
      }
      paramCmd.Value = iCommand.ToString();
     }
     catch { }
    }
    if(param != null)
    {
     try
     {
      // With an instance needed, SI becomes the one-based instance. IDN 1500, IDN1101 and IDN1830
      // keep the SI the item holds.
      if(_bInstanceNeeded && idn.EIDN.uiIDN != 1500 && idn.EIDN.uiIDN != Sercos3Constants.IDN1101 && idn.EIDN.uiIDN != Sercos3Constants.IDN1830)
      {
       idn.EIDN.uiSI = (uint)(_iModuleInstance+1);
      }
      // Execute items are stored with size 0, the same rule GetParameterPhase applies when
      // reading.
      if(idn.command == IDNCOMMAND.Execute)
      {
       idn.ulSize = 0;
      }
      // IDN and attribute are written as UDINT IEC literals so GetParameterPhase can parse them
      // back with the converter. Flags use bool.ToString, which its case-insensitive "true" test
      // accepts.
      string stIDN = ctIEC.GetInteger(idn.EIDN.Bin, _3S.ElreVia.Core.LanguageModel.TypeClass.UDInt);
      param.SubElements[Sercos3Constants.SERCOSPARAMETER_IDN].Value = stIDN;
      param.SubElements[Sercos3Constants.SERCOSPARAMETER_SIZE].Value = idn.ulSize.ToString();
      param.SubElements[Sercos3Constants.SERCOSPARAMETER_ABORTIFERROR].Value = idn.bAbortWhenError.ToString();
      param.SubElements[Sercos3Constants.SERCOSPARAMETER_JUMPTOLINE].Value = idn.bJumpLineWhenError.ToString();
      param.SubElements[Sercos3Constants.SERCOSPARAMETER_LINE].Value = idn.uiJumpLine.ToString();
      param.SubElements[Sercos3Constants.SERCOSPARAMETER_SERCOSATTRIBUTE].Value = ctIEC.GetInteger(idn.ulSercosAttribute, _3S.ElreVia.Core.LanguageModel.TypeClass.UDInt);
     }
     catch
     {
     }
    }
   }
  }
  /// <summary>
  /// Each phase saver ignores a null list and passes its phase's start ID and a fixed section name.
  /// An empty list still rewrites the count to 0 and removes the old entries.
  /// </summary>
  public void SaveParametersPhase2(_3S.ElreVia.DeviceObject.IConnector con, System.Collections.ArrayList arrayphase)
  {
   if(arrayphase == null)
    return;
   SaveParameterPhase(con, Sercos3Constants.NUMBERPARAMSPHASE2, arrayphase, "Parameters for Phase 2");
  }
  public void SaveParametersPhase3(_3S.ElreVia.DeviceObject.IConnector con, System.Collections.ArrayList arrayphase)
  {
   if(arrayphase == null)
    return;
   SaveParameterPhase(con, Sercos3Constants.NUMBERPARAMSPHASE3, arrayphase, "Parameters for Phase 3");
  }
  public void SaveParametersPhase4(_3S.ElreVia.DeviceObject.IConnector con, System.Collections.ArrayList arrayphase)
  {
   if(arrayphase == null)
    return;
   SaveParameterPhase(con, Sercos3Constants.NUMBERPARAMSPHASE4, arrayphase, "Parameters for Phase 4");
  }
  /// <summary>
  /// Maps a channel width in bits to the IEC type of one channel. 1 gives BIT; 8, 16 and 32 give
  /// BYTE, WORD and DWORD; other multiples of 8 give byte arrays, so 24 gives "ARRAY [0..2] of
  /// BYTE". 0 gives an empty string, and widths that aren't multiples of 8 give BIT.
  /// </summary>
  public static string GetFunctionDataType(uint uiChannelWidth)
  {
   if(uiChannelWidth == 1)
    return "BIT";
   if(uiChannelWidth % 8 == 0)
   {
    switch(uiChannelWidth)
    {
     case 0:
      return "";
     case 8:
      return "BYTE";
     case 16:
      return "WORD";
     case 32:
      return "DWORD";
     default:
      return string.Format("ARRAY [0..{0:D}] of BYTE", uiChannelWidth/8 - 1);
    }
   }
   return "BIT";
  }
  /// <summary>
  /// I/O layout used for major revision 0, one direction per call. Byte-aligned widths get one ID
  /// per channel. Other widths get one BIT per bit, padded with Dummy bits to a multiple of 8. The
  /// first pass computes the count stored at first, which must match the IDs the second pass
  /// creates.
  /// </summary>
  internal static void CreateIOMappingOld(_3S.ElreVia.DeviceObject.IConnector con, System.Collections.ArrayList arrayFG, _3S.ElreVia.DeviceObject.ChannelType chtype)
  {
   _3S.ElreVia.DeviceObject.IParameterSet2 hostset = null;
   _3S.ElreVia.DeviceObject.IStringTable hoststringtable = null;
   _3S.ElreVia.DeviceObject.IParameterSection2 ionameSec = null;
   _3S.ElreVia.DeviceObject.IParameterSection2 psection = null;
   _3S.ElreVia.DeviceObject.IStringRef refName, refDesc;
   _3S.ElreVia.DeviceObject.IParameter param = null;
   try
   {
    hostset = con.HostParameterSet as _3S.ElreVia.DeviceObject.IParameterSet2;
    hoststringtable = hostset.StringTable;
   }
   catch
   {
   }
   if(hostset != null)
   {
    ionameSec = SectionHelper.GetOrCreateSection(hostset, null, strings.SectionInputOutput);
    if(ionameSec == null)
     return;
   }
   int iSize = 0;
   int first = 0;
   if(chtype == _3S.ElreVia.DeviceObject.ChannelType.Input)
    first = Sercos3Constants.INPUTSTARTADDRESS;
   else
    first = Sercos3Constants.OUTPUTSTARTADDRESS;

   // The first pass counts IDs for the chosen direction and skips disabled groups. For example, 3
   // channels of width 3 give 9 bits, rounded up to 16 IDs, and 4 channels of width 8 give 4 IDs.
   for(int i = 0; i < arrayFG.Count; i++)
   {
    FunctionGroupItem data = (FunctionGroupItem)arrayFG[i];
    if(chtype == _3S.ElreVia.DeviceObject.ChannelType.Input && data.PDIn.uiChannelWidth > 0 && (data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
    {
     int channelWidth = data.PDIn.uiChannelWidth;
     if(channelWidth%8 != 0)
     {
      int iChannel = data.PDIn.uiChannelNbr * channelWidth;
      if(iChannel%8 != 0)
      {
       iChannel = ((iChannel + 7)/8)*8;
      }
      iSize += iChannel;
     }
     else
     {
      iSize += data.PDIn.uiChannelNbr;
     }
    }
    if(chtype == _3S.ElreVia.DeviceObject.ChannelType.Output && data.PDOut.uiChannelWidth > 0 && (data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0 )
    {
     int channelWidth = data.PDOut.uiChannelWidth;
     if(channelWidth%8 != 0)
     {
      int iChannel = data.PDOut.uiChannelNbr * channelWidth;
      if(iChannel%8 != 0)
      {
       iChannel = ((iChannel + 7)/8)*8;
      }
      iSize += iChannel;
     }
     else
     {
      iSize += data.PDOut.uiChannelNbr;
     }
    }
   }

   const string stFormat = "{0}. {1}";
   int iNumberChannels = 0; 
   // When the stored count was larger, the IDs past the new count are removed. Entries start at
   // first + 1.
   if(con.HostParameterSet.Contains(first))
   {
    param = con.HostParameterSet.GetParameter(first);
    if(!string.IsNullOrEmpty(param.Value))
    {
     int.TryParse(param.Value, out iNumberChannels);
    }
    for(int i = iSize; i < iNumberChannels; i++)
    {
     int id = first + 1 + i;
     if(con.HostParameterSet.Contains(id))
     {
      con.HostParameterSet.RemoveParameter(id);
     }
    }
   }
   else
   {
    try
    {
     refName = hoststringtable.CreateStringRef("", "", strings.ParameterNumber + " " + strings.SectionInputOutput);
     refDesc = hoststringtable.CreateStringRef("", "", "");
     param = hostset.AddParameter(first, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.Read, 
       _3S.ElreVia.DeviceObject.AccessRight.Read, _3S.ElreVia.DeviceObject.ChannelType.None, "std:DWORD", ionameSec);
    }
    catch
    {
    }
   }
   if(param != null)
   {
    param.Value = iSize.ToString();          
   }
   // The second pass reuses iSize as a running counter: entry n gets ID first + n and the visible
   // name "n. group name".
   iSize = 0;

   for(int i = 0; i < arrayFG.Count; i++)
   {
    FunctionGroupItem data = (FunctionGroupItem)arrayFG[i];
    // A section named after each group is fetched or created, even when the group adds no entries
    // in this direction.
    psection = SectionHelper.GetOrCreateSection(hostset, null, data.stName);
    if(data.PDOut.uiChannelWidth > 0 && chtype == _3S.ElreVia.DeviceObject.ChannelType.Output && (data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0 ||
     data.PDIn.uiChannelWidth > 0 && chtype == _3S.ElreVia.DeviceObject.ChannelType.Input && (data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
    {
     int iNumberOfChannels = chtype == _3S.ElreVia.DeviceObject.ChannelType.Input? data.PDIn.uiChannelNbr: data.PDOut.uiChannelNbr;
     string chType = chtype == _3S.ElreVia.DeviceObject.ChannelType.Input? GetFunctionDataType(data.PDIn.uiChannelWidth) 
      : GetFunctionDataType(data.PDOut.uiChannelWidth);
     int iWidth = chtype == _3S.ElreVia.DeviceObject.ChannelType.Input? data.PDIn.uiChannelWidth: data.PDOut.uiChannelWidth;
     // A width that isn't a multiple of 8 is flattened into single bits, so 3 channels of width 5
     // become 15 BIT entries.
     if(iWidth % 8 != 0)
     {
      chType = "BIT";
      iNumberOfChannels *= iWidth;
      iWidth = 1;
     }
     int a = 0;
     for(a = 0; a < iNumberOfChannels; a++)
     {
      try
      {
       bool bEqual = true;
       iSize++;
       string visName = string.Format(stFormat, iSize, data.stName);
       // An existing parameter is kept only if its visible name matches and its type ends with the
       // channel type; otherwise it is removed and recreated.
       if(con.HostParameterSet.Contains(first + iSize))
       {
        param = con.HostParameterSet.GetParameter(first + iSize);
        string paramType = string.Empty;
        if(param is _3S.ElreVia.DeviceObject.IParameter10)
        {
         paramType = (param as _3S.ElreVia.DeviceObject.IParameter10).ParamType;
        }
        else if((param as _3S.ElreVia.DeviceObject.IDataElement2).HasBaseType)
        {
         paramType = param.BaseType;
        }
        if(param.VisibleName != visName || !(paramType.EndsWith(chType)))
        {
         bEqual = false;
         con.HostParameterSet.RemoveParameter(first + iSize);
        }
       }
       else 
        bEqual = false;
       if(!bEqual)
       {
        // Bit entries get string references and the group's section; wider entries use the simpler
        // AddParameter overload, which takes no section.
        if(iWidth == 1)
        {
         refName = hoststringtable.CreateStringRef("", "", visName);
         refDesc = hoststringtable.CreateStringRef("", "", "");
         param = hostset.AddParameter(first + iSize, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.ReadWrite, 
           _3S.ElreVia.DeviceObject.AccessRight.ReadWrite, chtype, "std:" + chType, psection);
        }
        else
        {
         param = hostset.AddParameter (first + iSize, visName, _3S.ElreVia.DeviceObject.AccessRight.ReadWrite, 
           _3S.ElreVia.DeviceObject.AccessRight.ReadWrite, chtype, "std:" + chType);
        }
       }
      }
      catch
      {
      }
     }
     // Bit groups are padded with Dummy entries up to the next multiple of 8, so 15 bits get one
     // Dummy to reach 16, as the first pass counted.
     if(iWidth == 1 && iNumberOfChannels % 8 != 0)
     {
      iNumberOfChannels = (iNumberOfChannels+7)/8*8;
      for(;a < iNumberOfChannels;a++)
      {
       try
       {
        bool bEqual = true;
        iSize++;
        string visName = string.Format(stFormat, iSize, "Dummy");
        if(con.HostParameterSet.Contains(first + iSize))
        {
         param = con.HostParameterSet.GetParameter(first + iSize);
         string paramType = string.Empty;
         if(param is _3S.ElreVia.DeviceObject.IParameter10)
         {
          paramType = (param as _3S.ElreVia.DeviceObject.IParameter10).ParamType;
         }
         else if((param as _3S.ElreVia.DeviceObject.IDataElement2).HasBaseType)
         {
          paramType = param.BaseType;
         }
         if(param.VisibleName != visName || !(paramType.EndsWith(chType)))
         {
          bEqual = false;
          con.HostParameterSet.RemoveParameter(first + iSize);
         }
        }
        else 
         bEqual = false;
        if(!bEqual)
        {
         refName = hoststringtable.CreateStringRef("", "", visName);
         refDesc = hoststringtable.CreateStringRef("", "", "");
         param = hostset.AddParameter(first + iSize, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.ReadWrite, 
           _3S.ElreVia.DeviceObject.AccessRight.ReadWrite, chtype, "std:" + chType, psection);
        }
       }
       catch
       {
       }
      }
     }
    }
   }
  }
  /// <summary>
  /// Layout for newer device descriptions, taking one channel direction at a time. The count stored
  /// at first covers the IDs of DiagIn/DiagOut and the process data, and for inputs one monitoring
  /// entry per started group of 8 channels for each enabled direction. For example, 12 input channels
  /// give 2 monitoring entries. It must match what CreateIoMappingFunctionData creates afterwards.
  /// </summary>
  internal static void CreateIOMapping(_3S.ElreVia.DeviceObject.IConnector con, System.Collections.ArrayList arrayFG, _3S.ElreVia.DeviceObject.ChannelType chtype)
  {
   _3S.ElreVia.DeviceObject.IParameter param = null;
   _3S.ElreVia.DeviceObject.IParameterSet2 hostset = null;
   _3S.ElreVia.DeviceObject.IStringTable hoststringtable = null;
   _3S.ElreVia.DeviceObject.IParameterSection2 ionameSec = null;
   int iSize = 0;
   try
   {
    hostset = con.HostParameterSet as _3S.ElreVia.DeviceObject.IParameterSet2;
    hoststringtable = hostset.StringTable;
   }
   catch
   {
   }
   if(hostset != null)
   {
    ionameSec = SectionHelper.GetOrCreateSection(hostset, null, strings.SectionInputOutput);
    if(ionameSec == null)
     return;
   }
   // For inputs, monitoring entries are counted for both PDIn and PDOut; outputs get none. The
   // creation pass below follows the same order.
   for (int i = 0; i < arrayFG.Count; i++)
   {
    FunctionGroupItem data = (FunctionGroupItem)arrayFG[i];
    if (chtype == _3S.ElreVia.DeviceObject.ChannelType.Input)
    {
     if (data.DiagIn.uiChannelWidth > 0)
     {
      iSize += GetNumberOfIoMappingIDs(data.DiagIn);
     }
     if (data.PDIn.uiChannelWidth > 0 && (data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
     {
      iSize += GetNumberOfIoMappingIDs(data.PDIn);
      if (data.IoMonitoring.bEnabled)
      {
       iSize += (data.PDIn.uiChannelNbr + 7) / 8;
      }
     }
     if (data.PDOut.uiChannelWidth > 0 && (data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
     {
      if (data.IoMonitoring.bEnabled)
      {
       iSize += (data.PDOut.uiChannelNbr + 7) / 8;
      }
     }
    }
    if (chtype == _3S.ElreVia.DeviceObject.ChannelType.Output)
    {
     if (data.DiagOut.uiChannelWidth > 0)
     {
      iSize += GetNumberOfIoMappingIDs(data.DiagOut);
     }
     if (data.PDOut.uiChannelWidth > 0 && (data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
     {
      iSize += GetNumberOfIoMappingIDs(data.PDOut);
     }
    }
   }
   int first = 0;
   if (chtype == _3S.ElreVia.DeviceObject.ChannelType.Input)
    first = Sercos3Constants.INPUTSTARTADDRESS;
   else
    first = Sercos3Constants.OUTPUTSTARTADDRESS;

   const string stFormat = "{0}. {1}";
   int iNumberChannels = 0;
   _3S.ElreVia.DeviceObject.IStringRef refName, refDesc;
   if (con.HostParameterSet.Contains(first))
   {
    param = con.HostParameterSet.GetParameter(first);
    if (!string.IsNullOrEmpty(param.Value))
    {
     int.TryParse(param.Value, out iNumberChannels);
    }
    // When the count shrank, the trailing IDs beyond it are removed.
    for (int i = iSize; i < iNumberChannels; i++)
    {
     int id = first + 1 + i;
     if (con.HostParameterSet.Contains(id))
     {
      con.HostParameterSet.RemoveParameter(id);
     }
    }
   }
   else
   {
    try
    {
     refName = hoststringtable.CreateStringRef("", "", strings.ParameterNumber + " " + strings.SectionInputOutput);
     refDesc = hoststringtable.CreateStringRef("", "", "");
     param = hostset.AddParameter(first, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.Read,
       _3S.ElreVia.DeviceObject.AccessRight.Read, _3S.ElreVia.DeviceObject.ChannelType.None, "std:DWORD", ionameSec);
    }
    catch
    {
    }
   }
   if (param != null)
   {
    param.Value = iSize.ToString();
   }
   iSize = 0;
   for (int i = 0; i < arrayFG.Count; i++)
   {
    FunctionGroupItem data = (FunctionGroupItem)arrayFG[i];
    _3S.ElreVia.DeviceObject.IParameterSection2 psection = null;
    if (hostset != null)
    {
     psection = SectionHelper.GetOrCreateSection(hostset, null, data.stName);
    }
    if (chtype == _3S.ElreVia.DeviceObject.ChannelType.Input)
    {
     // DiagIn is passed whatever its width. CreateIoMappingFunctionData adds nothing for width 0
     // unless a matching multiple-channel structure exists.
     CreateIoMappingFunctionData(psection, hostset, chtype, data.DiagIn, "DiagIn", first, ref iSize);
     if ((data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
     {
      CreateIoMappingFunctionData(psection, hostset, chtype, data.PDIn, data.stName, first, ref iSize);
      if (data.IoMonitoring.bEnabled)
      {
       // There is one monitoring entry per started block of 8 channels, each a single channel as
       // wide as its block: 12 channels give widths 8 and 4.
       for (int y = data.PDIn.uiChannelNbr; y > 0; y -= 8)
       {
        FunctionGroupData monitorDataIn = new FunctionGroupData();
        monitorDataIn.uiChannelWidth = y > 8 ? (ushort)8 : (ushort)y;
        monitorDataIn.uiChannelNbr = 1;
        CreateIoMappingFunctionData(psection, hostset, chtype, monitorDataIn, strings.RealtimeIoMonitoring, first, ref iSize);
       }
      }
     }
     // Output monitoring entries are created as input channels, in the input ID range.
     if ((data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0 && data.IoMonitoring.bEnabled)
     {
      for (int y = data.PDOut.uiChannelNbr; y > 0; y -= 8)
      {
       FunctionGroupData monitorDataOut = new FunctionGroupData();
       monitorDataOut.uiChannelWidth = y > 8 ? (ushort)8 : (ushort)y;
       monitorDataOut.uiChannelNbr = 1;
       CreateIoMappingFunctionData(psection, hostset, chtype, monitorDataOut, strings.RealtimeIoMonitoring, first, ref iSize);
      }
     }
    }
    if (chtype == _3S.ElreVia.DeviceObject.ChannelType.Output)
    {
     CreateIoMappingFunctionData(psection, hostset, chtype, data.DiagOut, "DiagOut", first, ref iSize);
     if ((data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
     {
      CreateIoMappingFunctionData(psection, hostset, chtype, data.PDOut, data.stName, first, ref iSize);
     }
    }
   }
  }
  /// <summary>
  /// The number of IDs that CreateIoMappingFunctionData takes for one data block: one for each
  /// matching multiple-channel structure; otherwise one for single bits packed into a bitfield,
  /// else one per channel.
  /// </summary>
  internal static int GetNumberOfIoMappingIDs(FunctionGroupData data)
  {
   int iNumber = 0;
   foreach (MultipleChannel multiCh in data.liMultipleChannels)
   {
    if (multiCh.uiChannelNbr == data.uiChannelNbr && multiCh.uiChannelWidth == data.uiChannelWidth && !string.IsNullOrEmpty(multiCh.stStructureName))
     ++iNumber;
   }
   // Zero width or zero channels means no IDs.
   if (iNumber > 0 || data.uiChannelWidth == 0 || data.uiChannelNbr == 0)
    return iNumber;
   // For example, 12 single bits give 12 IDs, while 6, 16 or 32 single bits give 1.
   if (data.uiChannelWidth == 1 && (data.uiChannelNbr <= 8 || data.uiChannelNbr == 16 || data.uiChannelNbr == 32))
    return 1;
   return data.uiChannelNbr;
  }
  /// <summary>
  /// Creates or reuses the parameters for one data block. Each ID used adds one to iNumberChannels,
  /// so the block starts at lStartID + iNumberChannels + 1; callers pass the same counter on, so
  /// blocks follow each other. Each parameter is moved into section when one is given.
  /// </summary>
  internal static void CreateIoMappingFunctionData(_3S.ElreVia.DeviceObject.IParameterSection2 section, _3S.ElreVia.DeviceObject.IParameterSet paramset,
   _3S.ElreVia.DeviceObject.ChannelType chtype, FunctionGroupData data, string stName, long lStartID, ref int iNumberChannels)
  {
   _3S.ElreVia.DeviceObject.IParameter param = null;
   if (data.liMultipleChannels.Count > 0)
   {
    bool bCreated = false;
    foreach (MultipleChannel multiCh in data.liMultipleChannels)
    {
     // Each multiple-channel structure that matches the block's channel count and width becomes
     // one parameter of that structure type. An existing one is replaced only if it reports a
     // different ParamType.
     if (multiCh.uiChannelNbr == data.uiChannelNbr && multiCh.uiChannelWidth == data.uiChannelWidth && !string.IsNullOrEmpty(multiCh.stStructureName))
     {
      bCreated = true;
      ++iNumberChannels;
      param = null;
      if (paramset.Contains(lStartID + iNumberChannels))
      {
       param = paramset.GetParameter(lStartID + iNumberChannels);
       if (param is _3S.ElreVia.DeviceObject.IParameter10 && (param as _3S.ElreVia.DeviceObject.IParameter10).ParamType != multiCh.stStructureName)
       {
        paramset.RemoveParameter(lStartID + iNumberChannels);
        param = null;
       }
      }
      if (param == null)
      {
       try
       {
        param = paramset.AddParameter(lStartID + iNumberChannels, stName, _3S.ElreVia.DeviceObject.AccessRight.ReadWrite,
         _3S.ElreVia.DeviceObject.AccessRight.ReadWrite, chtype, multiCh.stStructureName);
       }
       catch
       { }
      }
      if (param != null && section != null && section != param.Section)
      {
       (param as _3S.ElreVia.DeviceObject.IParameter3).MoveToSection(section);
      }

     }
    }
    // If any structure matched, the block is done; otherwise it falls through to plain channels.
    if (bCreated)
     return;
   }
   // Up to 8 single bits are packed into one bitfield of that width. Exactly 16 or 32 bits become
   // one WORD or DWORD bitfield. The caller's FunctionGroupData object keeps its own counts.
   ushort uiChannelNbr = data.uiChannelNbr;
   ushort uiChannelWidth = data.uiChannelWidth;
   if (uiChannelNbr <= 8 && uiChannelWidth == 1)
   {
    uiChannelWidth = uiChannelNbr;
    uiChannelNbr = 1;
   }
   if (uiChannelNbr == 16 && uiChannelWidth == 1)
   {
    uiChannelNbr = 1;
    uiChannelWidth = 16;
   }
   if (uiChannelNbr == 32 && uiChannelWidth == 1)
   {
    uiChannelNbr = 1;
    uiChannelWidth = 32;
   }

   // A zero width returns without using an ID.
   int iDataTypeWidth = uiChannelWidth;
   if (uiChannelWidth == 0)
    return;
   for (int a = 0; a < uiChannelNbr; a++)
   {
    ++iNumberChannels;
    param = null;
    string chType = string.Empty;
    // A declared data type wins unless it is BYTE, WORD or DWORD. Those, and blocks with no type,
    // get a bitfield type by width: 8, 16 or 32, or below 8 the byte bitfield with the width as a
    // suffix, so width 4 gives BITFIELDBYTE + "4". Other widths, such as 24, get no type.
    if (!string.IsNullOrEmpty(data.stDataType) && data.stDataType.ToLowerInvariant() != "byte" && data.stDataType.ToLowerInvariant() != "word" && data.stDataType.ToLowerInvariant() != "dword")
    {
     chType = "std:" + data.stDataType;
    }
    if (string.IsNullOrEmpty(chType))
    {
     switch (iDataTypeWidth)
     {
      case 8:
       chType = Sercos3DeviceDescriptionConverter.PREFIX_LOCAL_TYPES + ":" + Sercos3DeviceDescriptionConverter.BITFIELDBYTE;
       break;
      case 16:
       chType = Sercos3DeviceDescriptionConverter.PREFIX_LOCAL_TYPES + ":" + Sercos3DeviceDescriptionConverter.BITFIELDWORD;
       break;
      case 32:
       chType = Sercos3DeviceDescriptionConverter.PREFIX_LOCAL_TYPES + ":" + Sercos3DeviceDescriptionConverter.BITFIELDDWORD;
       break;
      default:
       if (iDataTypeWidth < 8)
       {
        chType = Sercos3DeviceDescriptionConverter.PREFIX_LOCAL_TYPES + ":" + Sercos3DeviceDescriptionConverter.BITFIELDBYTE + iDataTypeWidth.ToString();
       }
       break;
     }
    }
    System.Collections.Generic.Dictionary<string, string> structMapping = new System.Collections.Generic.Dictionary<string, string>();

    // An existing parameter survives only with the same visible name and the same type, compared
    // case-insensitively; a mismatch removes it.
    if (paramset.Contains(lStartID + iNumberChannels))
    {
     param = paramset.GetParameter(lStartID + iNumberChannels);
     string paramType = string.Empty;
     if (param is _3S.ElreVia.DeviceObject.IParameter10)
     {
      paramType = (param as _3S.ElreVia.DeviceObject.IParameter10).ParamType;
     }
     else if (param is _3S.ElreVia.DeviceObject.IDataElement2 && (param as _3S.ElreVia.DeviceObject.IDataElement2).HasBaseType)
     {
      paramType = param.BaseType;
     }
     if (param.VisibleName != stName || paramType.ToLowerInvariant() != chType.ToLowerInvariant())
     {
      paramset.RemoveParameter(lStartID + iNumberChannels);
      param = null;
     }
    }
    // Without a type no parameter is created, but the ID has already been counted, so the counter
    // stays in step with GetNumberOfIoMappingIDs.
    if (param == null && !string.IsNullOrEmpty(chType))
    {
     param = paramset.AddParameter(lStartID + iNumberChannels, stName, _3S.ElreVia.DeviceObject.AccessRight.ReadWrite,
       _3S.ElreVia.DeviceObject.AccessRight.ReadWrite, chtype, chType);
    }
    if (param != null && section != null && section != param.Section)
    {
     (param as _3S.ElreVia.DeviceObject.IParameter3).MoveToSection(section);
    }
   }
  }
  /// <summary>
  /// Appends every element of the tree depth-first, children before their parent, so the root comes
  /// last.
  /// </summary>
  internal static void CollectDataElement(LList<_3S.ElreVia.DeviceObject.IDataElement> liDataElements, _3S.ElreVia.DeviceObject.IDataElement dataElement)
  {
   foreach (_3S.ElreVia.DeviceObject.IDataElement subElement in dataElement.SubElements)
   {
    CollectDataElement(liDataElements, subElement);
   }
   liDataElements.Add(dataElement);
  }
  /// <summary>
  /// Moves the first variable mapping of each element in the tree into dictMappings, keyed by a
  /// dotted path: the caller's "section.name" prefix, then one identifier per level. Taking the
  /// mapping off keeps a reused parameter from holding it twice once RestoreMappings adds it back.
  /// A repeated path overwrites the earlier entry.
  /// </summary>
  private static void StoreMappings(LDictionary<string, string> dictMappings, _3S.ElreVia.DeviceObject.IDataElement dataElement, string stPath)
  {
   if (dataElement.IoMapping.VariableMappings.Count > 0)
   {
    dictMappings[stPath] = dataElement.IoMapping.VariableMappings[0].Variable;
    dataElement.IoMapping.VariableMappings.RemoveAt(0);
   }
   foreach (_3S.ElreVia.DeviceObject.IDataElement subElement in dataElement.SubElements)
   {
    string Identifier = subElement.Identifier;
    // Under a parameter, every occurrence of the parent's identifier is removed from the child's
    // identifier, so child "AB" under "A" adds "B" to the path. RestoreMappings builds paths the
    // same way.
    if (dataElement is _3S.ElreVia.DeviceObject.IParameter && Identifier.StartsWith(dataElement.Identifier))
    {
     Identifier = Identifier.Replace(dataElement.Identifier, "");
    }
    StoreMappings(dictMappings, subElement, stPath + "." + Identifier);
   }
  }
  /// <summary>
  /// Searches the tree depth-first for the element whose path equals the stored key, adds the
  /// variable there and stops at the first hit. AddMapping's second argument is true when the
  /// variable name has no dot.
  /// </summary>
  private static bool RestoreMappings(System.Collections.Generic.KeyValuePair<string, string> mapping, _3S.ElreVia.DeviceObject.IDataElement dataElement, string stPath)
  {
   if (stPath == mapping.Key)
   {
    dataElement.IoMapping.VariableMappings.AddMapping(mapping.Value, !mapping.Value.Contains("."));
    return true;
   }
   foreach (_3S.ElreVia.DeviceObject.IDataElement subElement in dataElement.SubElements)
   {
    string Identifier = subElement.Identifier;
    if (dataElement is _3S.ElreVia.DeviceObject.IParameter && Identifier.StartsWith(dataElement.Identifier))
    {
     Identifier = Identifier.Replace(dataElement.Identifier, "");
    }
    if (RestoreMappings(mapping, subElement, stPath + "." + Identifier))
     return true;
   }
   return false;
  }
  /// <summary>
  /// Tries every stored mapping against this parameter's tree. The caller runs this for each I/O
  /// parameter, so a mapping whose path exists nowhere any more is not restored.
  /// </summary>
  internal static void RestoreMappings(LDictionary<string, string> dictMappings, _3S.ElreVia.DeviceObject.IParameter param)
  {
   foreach (System.Collections.Generic.KeyValuePair<string, string> mapping in dictMappings)
   {
    string stPath = param.VisibleName;
    if (param.Section != null)
    {
     stPath = param.Section.Name + "." + stPath;
    }
    RestoreMappings(mapping, param, stPath);
   }
  }
  /// <summary>
  /// Rebuilds the whole I/O mapping. Major revision 0 uses the old per-channel layout. Otherwise
  /// the existing mappings are saved, the function group and oversampling parameters are recreated,
  /// the mappings are restored, the counts are stored, and trailing stale IDs are removed. An
  /// exception while the parameters are recreated stops that silently, possibly partway through;
  /// the mappings are restored and the counts stored all the same.
  /// </summary>
  internal static void CreateMapping(_3S.ElreVia.DeviceObject.IConnector con, System.Collections.ArrayList arrayFG, OversamplingData ovsData)
  {
   uint majorRevision = 0;
   if (con.HostParameterSet.Contains(Sercos3Constants.SDDMAJORREVISION))
   {
    _3S.ElreVia.DeviceObject.IParameter param = con.HostParameterSet.GetParameter(Sercos3Constants.SDDMAJORREVISION);
    if (!string.IsNullOrEmpty(param.Value))
    {
     uint.TryParse(param.Value, out majorRevision);
    }
   }

   // Revision 0 maps outputs, then inputs, with the old layout; nothing below runs, oversampling
   // included.
   if (majorRevision == 0)
   {
    CreateIOMappingOld(con, arrayFG, _3S.ElreVia.DeviceObject.ChannelType.Output);
    CreateIOMappingOld(con, arrayFG, _3S.ElreVia.DeviceObject.ChannelType.Input);
    return;
   }

   // The two counters number the input and output IDs from their start addresses. Every block and
   // oversampling entry advances them, and their final values become the stored counts.
   long lStartIdInput = Sercos3Constants.INPUTSTARTADDRESS;
   long lStartIdOutput = Sercos3Constants.OUTPUTSTARTADDRESS;
   int iInputCount = 0;
   int iOutputCount = 0;
   try
   {
    _3S.ElreVia.DeviceObject.IParameterSet2 hostset = con.HostParameterSet as _3S.ElreVia.DeviceObject.IParameterSet2;
    _3S.ElreVia.DeviceObject.IStringTable hoststringtable = hostset.StringTable;
    if (hostset != null)
    {
     LDictionary<string, string> dictMappings = new LDictionary<string, string>();
     // Mappings are saved from every parameter with a channel type before anything is rebuilt.
     // They are keyed by section and visible name, so they follow a channel that keeps its name
     // even if its ID moves.
     foreach (_3S.ElreVia.DeviceObject.IParameter param in hostset)
     {
      if (param.ChannelType != _3S.ElreVia.DeviceObject.ChannelType.None)
      {
       string stPath = param.VisibleName;
       if (param.Section != null)
       {
        stPath = param.Section.Name + "." + stPath;
       }
       StoreMappings(dictMappings, param, stPath);
      }
     }
     // An error while the parameters are built stops building them; the stored mappings are still
     // restored, and the counts saved.
     try
     {
     for (int i = 0; i < arrayFG.Count; i++)
     {
      FunctionGroupItem data = (FunctionGroupItem)arrayFG[i];
      _3S.ElreVia.DeviceObject.IParameterSection2 psection = SectionHelper.GetOrCreateSection(hostset, null, data.stName);
      string stDiagInName = "DiagIn";
      // A DiagIn block with one channel whose first structure has channel names is named after the
      // first of those names instead of "DiagIn". DiagOut below follows the same rule.
      if (data.DiagIn != null && data.DiagIn.uiChannelNbr == 1 && data.DiagIn.liMultipleChannels.Count > 0 && data.DiagIn.liMultipleChannels[0].liChannelNames.Count > 0)
      {
       stDiagInName = data.DiagIn.liMultipleChannels[0].liChannelNames[0];
      }
      CreateIoMappingFunctionData(psection, hostset, _3S.ElreVia.DeviceObject.ChannelType.Input, data.DiagIn, stDiagInName, lStartIdInput, ref iInputCount);
      if ((data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
      {
       CreateIoMappingFunctionData(psection, hostset, _3S.ElreVia.DeviceObject.ChannelType.Input, data.PDIn, data.stName, lStartIdInput, ref iInputCount);
       if (data.IoMonitoring.bEnabled)
       {
        for (int y = data.PDIn.uiChannelNbr; y > 0; y -= 8)
        {
         FunctionGroupData monitorDataIn = new FunctionGroupData();
         monitorDataIn.uiChannelWidth = y > 8 ? (ushort)8 : (ushort)y;
         monitorDataIn.uiChannelNbr = 1;
         CreateIoMappingFunctionData(psection, hostset, _3S.ElreVia.DeviceObject.ChannelType.Input, monitorDataIn, strings.RealtimeIoMonitoring, lStartIdInput, ref iInputCount);
        }
       }
      }
      // As in CreateIOMapping, output monitoring entries take input IDs.
      if ((data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0 && data.IoMonitoring.bEnabled)
      {
       for (int y = data.PDOut.uiChannelNbr; y > 0; y -= 8)
       {
        FunctionGroupData monitorDataOut = new FunctionGroupData();
        monitorDataOut.uiChannelWidth = y > 8 ? (ushort)8 : (ushort)y;
        monitorDataOut.uiChannelNbr = 1;
        CreateIoMappingFunctionData(psection, hostset, _3S.ElreVia.DeviceObject.ChannelType.Input, monitorDataOut, strings.RealtimeIoMonitoring, lStartIdInput, ref iInputCount);
       }
      }
      stDiagInName = "DiagOut";
      if (data.DiagOut != null && data.DiagOut.uiChannelNbr == 1 && data.DiagOut.liMultipleChannels.Count > 0 && data.DiagOut.liMultipleChannels[0].liChannelNames.Count > 0)
      {
       stDiagInName = data.DiagOut.liMultipleChannels[0].liChannelNames[0];
      }
      CreateIoMappingFunctionData(psection, hostset, _3S.ElreVia.DeviceObject.ChannelType.Output, data.DiagOut, stDiagInName, lStartIdOutput, ref iOutputCount);
      if ((data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
      {
       CreateIoMappingFunctionData(psection, hostset, _3S.ElreVia.DeviceObject.ChannelType.Output, data.PDOut, data.stName, lStartIdOutput, ref iOutputCount);
      }
     }
     if (ovsData != null)
     {
      LList<string> collectedSignals = new LList<string>();
      foreach (OVSDomainData domain in ovsData.DomainList)
      {
       // A domain with no samples adds nothing, not even its control and status words.
       if (domain.NumberOfSamples > 0)
       {
        bool bControl = domain.ControlStatus;
        _3S.ElreVia.DeviceObject.IParameterSection2 psection = SectionHelper.GetOrCreateSection(hostset, null, domain.DomainName);
        foreach (OVSSignalData signal in domain.Signals)
        {
         bool bIsAvailable = false;
         // A checked signal is mapped only when an enabled group with channels has the signal's
         // IDN in its PDIn or PDOut.
         for (int i = 0; i < arrayFG.Count; ++i)
         {
          FunctionGroupItem data = (FunctionGroupItem)arrayFG[i];
          if (data.PDIn.EIDN.Equals(signal.IDN) && data.PDIn.uiChannelNbr > 0 && (data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
          {
           bIsAvailable = true;
          }
          if (data.PDOut.EIDN.Equals(signal.IDN) && data.PDOut.uiChannelNbr > 0 && (data.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
          {
           bIsAvailable = true;
          }
         }
         if (signal.Checked)
         {
          if (bIsAvailable)
          {
           collectedSignals.Add(signal.SymbolicName);
           _3S.ElreVia.DeviceObject.ChannelType chType = _3S.ElreVia.DeviceObject.ChannelType.None;
           long lStartId = 0;
           // A signal marked as both input and output advances both counters and is created as an
           // output.
           if (signal.IsInput)
           {
            chType = _3S.ElreVia.DeviceObject.ChannelType.Input;
            ++iInputCount;
            lStartId = lStartIdInput + iInputCount;
           }
           if (signal.IsOutput)
           {
            chType = _3S.ElreVia.DeviceObject.ChannelType.Output;
            ++iOutputCount;
            lStartId = lStartIdOutput + iOutputCount;
           }
           if (chType != _3S.ElreVia.DeviceObject.ChannelType.None)
           {
            string stSignalType = string.Empty;
            // The length in bits picks the element type: 1 is BOOL, 8 BYTE, 16 WORD, 32 DWORD and
            // 64 LWORD.
            switch (signal.Length)
            {
             case 1: stSignalType = "BOOL";
              break;
             case 8: stSignalType = "BYTE";
              break;
             case 16: stSignalType = "WORD";
              break;
             case 32: stSignalType = "DWORD";
              break;
             case 64: stSignalType = "LWORD";
              break;
             default:
              // This throws for unsupported lengths, and the catch around the rebuild of the
              // parameters then stops it here.
              throw new System.Exception("OVS signal length not supported!");
            }
            string stParamType = string.Empty;
            // Single-bit signals use a structure of BIT components named Sample0 onward. There is
            // one type per sample count, padded to a multiple of 8, and the padding components get
            // no offline access. For example, 5 samples give 8 components, with Sample5 to Sample7
            // hidden.
            if (signal.Length == 1)
            {
             _3S.ElreVia.DeviceObject.IDeviceObject14 deviceobject = con.GetDeviceObject() as _3S.ElreVia.DeviceObject.IDeviceObject14;
             if (deviceobject != null && deviceobject.TypeDefinitions != null)
             {
              _3S.ElreVia.DeviceObject.IStringTable devicestringtable = deviceobject.StringTable;
              stParamType = "localTypes:TestStructBits" + domain.NumberOfSamples;
              ushort nrSamplesMultipleOf8 = (ushort)(((domain.NumberOfSamples + 7) / 8) * 8);
              _3S.ElreVia.DeviceObject.ITypeStructureUnion type = null;
              _3S.ElreVia.DeviceObject.ITypeDefinition typedefbase;
              if (deviceobject.TypeDefinitions.Types.TryGetValue(stParamType, out typedefbase))
              {
               type = typedefbase as _3S.ElreVia.DeviceObject.ITypeStructureUnion;
              }
              if (type == null)
              {
               string[] namespaceparts = stParamType.Split(':');
               type = deviceobject.TypeDefinitions.AddStructureType(namespaceparts[0], namespaceparts[1]);
              }
              // The type's components are rebuilt whenever their count differs from the padded
              // sample count.
              if (type.TypeComponents == null || type.TypeComponents.Count != nrSamplesMultipleOf8)
              {
               if (type.TypeComponents != null)
               {
                type.TypeComponents.Clear();
               }
               for (int i = 0; i < nrSamplesMultipleOf8; ++i)
               {
                string sampleName = string.Format("Sample{0}", i);
                var refSampleName = devicestringtable.CreateStringRef("localStrings", sampleName, sampleName);
                var typeComp = type.AddComponent(sampleName, "std:BIT", refSampleName, "");
                if (i >= domain.NumberOfSamples)
                {
                 typeComp.OfflineAccess = _3S.ElreVia.DeviceObject.AccessRight.None;
                }
               }
              }
             }
            }
            else
            {
             // Other lengths become an array with one element per sample, so 4 samples of 16 bits
             // give "std:ARRAY[0..3] OF WORD".
             stParamType = string.Format("std:ARRAY[0..{0}] OF {1}", domain.NumberOfSamples - 1, stSignalType);
            }
            _3S.ElreVia.DeviceObject.IParameter parameter = null;
            if (hostset.Contains(lStartId))
            {
             parameter = hostset.GetParameter(lStartId);
             // An existing parameter is replaced when it reports a different type or sits in
             // another section.
             if (parameter is _3S.ElreVia.DeviceObject.IParameter10 && (parameter as _3S.ElreVia.DeviceObject.IParameter10).ParamType != stParamType || parameter.Section != psection)
             {
              hostset.RemoveParameter(lStartId);
              parameter = null;
             }
            }
            if (parameter == null)
            {
             _3S.ElreVia.DeviceObject.IStringRef refName = hoststringtable.CreateStringRef("", "", signal.SymbolicName);
             _3S.ElreVia.DeviceObject.IStringRef refDesc = hoststringtable.CreateStringRef("", "", "");
             parameter = hostset.AddParameter(lStartId, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.ReadWrite,
              _3S.ElreVia.DeviceObject.AccessRight.ReadWrite, chType, stParamType, psection);
            }
            if (parameter != null)
            {
             // The name is set on every run, so an existing parameter follows a renamed signal.
             // Sub-elements are numbered from 1 with the sample name format.
             if (parameter is _3S.ElreVia.DeviceObject.IParameter3)
             {
              _3S.ElreVia.DeviceObject.IStringRef refName = hoststringtable.CreateStringRef("", "", signal.SymbolicName);
              (parameter as _3S.ElreVia.DeviceObject.IParameter3).SetName(refName);
             }
             int iCounter = 1;
             foreach (_3S.ElreVia.DeviceObject.IDataElement subEle in parameter.SubElements)
             {
              if (subEle is _3S.ElreVia.DeviceObject.IDataElement4)
              {
               _3S.ElreVia.DeviceObject.IStringRef refName = hoststringtable.CreateStringRef("", "", string.Format(strings.VisibleNameSample, iCounter));
               (subEle as _3S.ElreVia.DeviceObject.IDataElement4).SetName(refName);
              }
              ++iCounter;
             }
            }
           }
          }
         }
        }
        // The words come as a pair: an output and an input of the bitfield word type, after the
        // domain's signals; each counter grows by one.
        if (bControl)
        {
         ++iInputCount;
         ++iOutputCount;
         string stStrudralaTiatatus = "localTypes:TBitFieldWord";
         _3S.ElreVia.DeviceObject.IParameter parameter = null;
         if (hostset.Contains(lStartIdOutput + iOutputCount))
         {
          parameter = hostset.GetParameter(lStartIdOutput + iOutputCount);
          if (parameter is _3S.ElreVia.DeviceObject.IParameter10 && (parameter as _3S.ElreVia.DeviceObject.IParameter10).ParamType != stStrudralaTiatatus || parameter.Section != psection)
          {
           hostset.RemoveParameter(lStartIdOutput + iOutputCount);
           parameter = null;
          }
         }
         if (parameter == null)
         {
          _3S.ElreVia.DeviceObject.IStringRef refName = hoststringtable.CreateStringRef("", "", strings.VisibleNameOVSControl);
          _3S.ElreVia.DeviceObject.IStringRef refDesc = hoststringtable.CreateStringRef("", "", "");
          parameter = hostset.AddParameter(lStartIdOutput + iOutputCount, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.ReadWrite,
           _3S.ElreVia.DeviceObject.AccessRight.ReadWrite, _3S.ElreVia.DeviceObject.ChannelType.Output, stStrudralaTiatatus, psection);
          // Sub-elements 8 and 15 get the flow-control and quit-error names, and only when the
          // parameter is first created.
          if (parameter != null && parameter.HasSubElements && parameter.SubElements.Count >= 15)
          {
           _3S.ElreVia.DeviceObject.IStringRef refNameFlow = hoststringtable.CreateStringRef("", "", strings.VisibleNameFlowControl);
           (parameter.SubElements[8] as _3S.ElreVia.DeviceObject.IDataElement4).SetName(refNameFlow);
           _3S.ElreVia.DeviceObject.IStringRef refNameError = hoststringtable.CreateStringRef("", "", strings.VisibleNameQuitError);
           (parameter.SubElements[15] as _3S.ElreVia.DeviceObject.IDataElement4).SetName(refNameError);
          }
         }
         parameter = null;
         if (hostset.Contains(lStartIdInput + iInputCount))
         {
          parameter = hostset.GetParameter(lStartIdInput + iInputCount);
          if (parameter is _3S.ElreVia.DeviceObject.IParameter10 && (parameter as _3S.ElreVia.DeviceObject.IParameter10).ParamType != stStrudralaTiatatus || parameter.Section != psection)
          {
           hostset.RemoveParameter(lStartIdInput + iInputCount);
           parameter = null;
          }
         }
         if (parameter == null)
         {
          _3S.ElreVia.DeviceObject.IStringRef refName = hoststringtable.CreateStringRef("", "", strings.VisibleNameOVSStatus);
          _3S.ElreVia.DeviceObject.IStringRef refDesc = hoststringtable.CreateStringRef("", "", "");
          parameter = hostset.AddParameter(lStartIdInput + iInputCount, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.ReadWrite,
           _3S.ElreVia.DeviceObject.AccessRight.ReadWrite, _3S.ElreVia.DeviceObject.ChannelType.Input, stStrudralaTiatatus, psection);
          // The status word names its sub-element 8 from VisibleNameOVSStop, and only when the
          // parameter is first created.
          if (parameter != null && parameter.HasSubElements && parameter.SubElements.Count >= 8)
          {
           _3S.ElreVia.DeviceObject.IStringRef refNameOvs = hoststringtable.CreateStringRef("", "", strings.VisibleNameOVSStop);
           (parameter.SubElements[8] as _3S.ElreVia.DeviceObject.IDataElement4).SetName(refNameOvs);
          }
         }
        }
       }
      }
      // Every I/O element outside the oversampling sections is collected, sub-elements included.
      LList<_3S.ElreVia.DeviceObject.IDataElement> liDataElements = new LList<_3S.ElreVia.DeviceObject.IDataElement>();

      foreach (_3S.ElreVia.DeviceObject.IParameter param in hostset)
      {
       bool bIsInSection = false;
       foreach (OVSDomainData domain in ovsData.DomainList)
       {
        if (param.Section != null && domain.DomainName == param.Section.Name)
        {
         bIsInSection = true;
         break;
        }
       }
       if (!bIsInSection && param.ChannelType != _3S.ElreVia.DeviceObject.ChannelType.None)
       {
        CollectDataElement(liDataElements, param);
       }
      }
      string stPrefix = strings.VisibleNameOversampledPrefix;
      // Elements named like a collected signal get the oversampled prefix. Prefixed ones whose
      // bare name is no longer collected lose it. So a group channel named like a checked signal
      // carries the prefix until the signal is unchecked.
      foreach (_3S.ElreVia.DeviceObject.IDataElement dataElement in liDataElements)
      {
       if (dataElement.VisibleName.StartsWith(stPrefix))
       {
        string stNewName = dataElement.VisibleName.Substring(stPrefix.Length);
        if (!collectedSignals.Contains(stNewName))
        {
         _3S.ElreVia.DeviceObject.IStringRef refName = hoststringtable.CreateStringRef("", "", stNewName);
         (dataElement as _3S.ElreVia.DeviceObject.IDataElement4).SetName(refName);
        }
       }
       else
       {
        if (collectedSignals.Contains(dataElement.VisibleName))
        {
         _3S.ElreVia.DeviceObject.IStringRef refName = hoststringtable.CreateStringRef("", "", stPrefix + dataElement.VisibleName);
         (dataElement as _3S.ElreVia.DeviceObject.IDataElement4).SetName(refName);
        }
       }
      }
     }
     }
     catch { }
     // Mappings are restored after the rebuild and renaming, matched on the new paths.
     foreach (_3S.ElreVia.DeviceObject.IParameter param in hostset)
     {
      if (param.ChannelType != _3S.ElreVia.DeviceObject.ChannelType.None)
      {
       RestoreMappings(dictMappings, param);
      }
     }
     // The counts are written. Then the IDs right after the last used one are removed one by one
     // until the first missing ID: with 10 inputs, start + 11, start + 12 and so on go until a
     // gap.
     SaveNbrChannels(hostset, lStartIdInput, iInputCount);
     SaveNbrChannels(hostset, lStartIdOutput, iOutputCount);
     ++iInputCount;
     ++iOutputCount;
     while (hostset.Contains(lStartIdInput + iInputCount))
     {
      hostset.RemoveParameter(lStartIdInput + iInputCount);
      ++lStartIdInput;
     }
     while (hostset.Contains(lStartIdOutput + iOutputCount))
     {
      hostset.RemoveParameter(lStartIdOutput + iOutputCount);
      ++lStartIdOutput;
     }
    }
   }
   catch { }
  }
  /// <summary>
  /// Writes the ID count into the parameter at lParameterId. A missing parameter is created as a
  /// read-only DWORD in the I/O section; if creation fails, the count isn't written.
  /// </summary>
  internal static void SaveNbrChannels(_3S.ElreVia.DeviceObject.IParameterSet2 paramset, long lParameterId, int iNumberChannels)
  {
   _3S.ElreVia.DeviceObject.IParameter param = null;
   if (paramset.Contains(lParameterId))
   {
    param = paramset.GetParameter(lParameterId);
   }
   else
   {
    try
    {
     _3S.ElreVia.DeviceObject.IStringTable hoststringtable = paramset.StringTable;
     _3S.ElreVia.DeviceObject.IParameterSection2 ionameSec = SectionHelper.GetOrCreateSection(paramset, null, strings.SectionInputOutput);
     _3S.ElreVia.DeviceObject.IStringRef refName = hoststringtable.CreateStringRef("", "", strings.ParameterNumber + " " + strings.SectionInputOutput);
     _3S.ElreVia.DeviceObject.IStringRef refDesc = hoststringtable.CreateStringRef("", "", "");
     param = paramset.AddParameter(lParameterId, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.Read,
       _3S.ElreVia.DeviceObject.AccessRight.Read, _3S.ElreVia.DeviceObject.ChannelType.None, "std:DWORD", ionameSec);
    }
    catch
    {
    }
   }
   if (param != null)
   {
    param.Value = iNumberChannels.ToString();
   }
  }
  /// <summary>
  /// Writes the function group list to con. The count sits at FUNCTIONGROUPSTARTID and group i's
  /// basic entry at FUNCTIONGROUPSTARTID + i + 1. With a major revision above 0, an extended entry
  /// at FUNCTIONGROUPSTARTIDEXTENDED + i + 1 is written too, and GetFunctionGroups reads that one
  /// first.
  /// </summary>
  public void SaveFunctionsGroups(_3S.ElreVia.DeviceObject.IConnector con, System.Collections.ArrayList arrayFG)
  {
   _3S.ElreVia.Core.LanguageModel.IConverterToIEC ctIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, _3S.ElreVia.Core.LanguageModel.DisplayMode.NonRelevant);
   _3S.ElreVia.DeviceObject.IParameterSet2 hostset = null;
   _3S.ElreVia.DeviceObject.IStringTable hoststringtable = null;
   _3S.ElreVia.DeviceObject.IParameterSection2 psection = null;
   _3S.ElreVia.DeviceObject.IStringRef refName, refDesc;
   _3S.ElreVia.DeviceObject.IParameter param = null;
   try
   {
    hostset = con.HostParameterSet as _3S.ElreVia.DeviceObject.IParameterSet2;
    hoststringtable = hostset.StringTable;
   }
   catch
   {
   }
   if(hostset != null)
   {
    psection = SectionHelper.GetOrCreateSection(hostset, null, strings.SectionFunctionGroups);
    if(psection == null)
     return;
   } 
   uint majorRevision = 0, minorRevision = 0;
   if(con.HostParameterSet.Contains(Sercos3Constants.SDDMAJORREVISION))
   {
    param = con.HostParameterSet.GetParameter(Sercos3Constants.SDDMAJORREVISION);
    if(!string.IsNullOrEmpty(param.Value))
    {
     uint.TryParse(param.Value, out majorRevision);
    }      
   }
   if(con.HostParameterSet.Contains(Sercos3Constants.SDDMINORREVISION))
   {
    param = con.HostParameterSet.GetParameter(Sercos3Constants.SDDMINORREVISION);
    if(!string.IsNullOrEmpty(param.Value))
    {
     uint.TryParse(param.Value, out  minorRevision);
    }      
   }
   int id = Sercos3Constants.FUNCTIONGROUPSTARTID;
   int iNumberOfFunctionGroups = 0;
   if(con.HostParameterSet.Contains(id))
   {
    param = con.HostParameterSet.GetParameter(id);
    if(!string.IsNullOrEmpty(param.Value))
    {
     int.TryParse(param.Value, out iNumberOfFunctionGroups);
    }      
    // When the list shrank, the basic and extended entries past its end are removed.
    for(int i = arrayFG.Count; i < iNumberOfFunctionGroups; i++)
    {
     int iIndex = id + i + 1;
     if(con.HostParameterSet.Contains(iIndex))
     {
      con.HostParameterSet.RemoveParameter(iIndex);
     }
     if(con.HostParameterSet.Contains(Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + i + 1))
     {
      con.HostParameterSet.RemoveParameter(Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + i + 1);
     }
    }
   }
   else
   {
    try
    {
     refName = hoststringtable.CreateStringRef("", "", strings.ParameterNumber + " " + strings.SectionFunctionGroups);
     refDesc = hoststringtable.CreateStringRef("", "", "");
     param = hostset.AddParameter(id, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.Read, 
       _3S.ElreVia.DeviceObject.AccessRight.Read, _3S.ElreVia.DeviceObject.ChannelType.None, "std:DWORD", psection);
    }
    catch
    {
    }      
   }
   if(param != null)
   {
    param.Value = arrayFG.Count.ToString();          
   }
   _3S.ElreVia.DeviceObject.IParameter paramExt = null;
   for(int i = 0; i < arrayFG.Count; i++)
   {
    // The basic and extended entries of a group share the index i, offset from their own start
    // IDs.
    int iIndex = id + 1 + i;
    int iIndexExtended = Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + i + 1;
    bool bAvailable = con.HostParameterSet.Contains(iIndex);
    FunctionGroupItem data = (FunctionGroupItem)arrayFG[i];
    if(bAvailable)
    {
     param = con.HostParameterSet.GetParameter(iIndex);
     // A basic entry whose visible name no longer matches is removed along with its extended
     // entry, and both are then written fresh.
     if(param.VisibleName != data.stName)
     {
      try
      {
       con.HostParameterSet.RemoveParameter(iIndex);
       if(con.HostParameterSet.Contains(iIndexExtended))
       {
        con.HostParameterSet.RemoveParameter(iIndexExtended);
       }
       bAvailable = false;
      }
      catch{}      
     }
    }
    param = null;
    if(!bAvailable)
    {
     refName = hoststringtable.CreateStringRef("", "", data.stName);
     refDesc = hoststringtable.CreateStringRef("", "", "");
     param = hostset.AddParameter(iIndex, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.Read, 
       _3S.ElreVia.DeviceObject.AccessRight.Read, _3S.ElreVia.DeviceObject.ChannelType.None, "localTypes:StructInOutChannel", psection);
    }
    else
    {
     param = con.HostParameterSet.GetParameter(iIndex);
    }
    if(param != null)
    {
     try
     {
      string stIDN = ctIEC.GetInteger(data.EIDN.Bin, _3S.ElreVia.Core.LanguageModel.TypeClass.UDInt);
      param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGFG].Value = data.uiConfigFG.ToString();
      // The writeable and the write-protect sub-elements both receive uiConfigWriteable, whichever
      // of them exists.
      if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE))    
       param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE].Value = data.uiConfigWriteable.ToString();
      if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEPROTECT))    
       param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEPROTECT].Value = data.uiConfigWriteable.ToString();
      param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = stIDN;
      param.SubElements[Sercos3Constants.FUNCTIONGROUP_INCHANNELNBR].Value = data.PDIn.uiChannelNbr.ToString();
      param.SubElements[Sercos3Constants.FUNCTIONGROUP_INCHANNELWIDTH].Value = data.PDIn.uiChannelWidth.ToString();
      param.SubElements[Sercos3Constants.FUNCTIONGROUP_INSERCOSATTRIBUTE].Value = ctIEC.GetInteger(data.PDIn.ulSercosAttribute, _3S.ElreVia.Core.LanguageModel.TypeClass.UDInt);

      param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTCHANNELNBR].Value = data.PDOut.uiChannelNbr.ToString();
      param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTCHANNELWIDTH].Value = data.PDOut.uiChannelWidth.ToString();
      param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTSERCOSATTRIBUTE].Value = ctIEC.GetInteger(data.PDOut.ulSercosAttribute, _3S.ElreVia.Core.LanguageModel.TypeClass.UDInt);
     }
     catch
     {
     }
    }
    // Unlike the basic block, this one has no try around it, so an exception here reaches the
    // caller. An existing extended entry is reused without a name check.
    if(majorRevision > 0)
    {
     paramExt = null;
     if(con.HostParameterSet.Contains(iIndexExtended))
     {
      paramExt = con.HostParameterSet.GetParameter(iIndexExtended);
     }
     else
     {
      refName = hoststringtable.CreateStringRef("", "", data.stName);
      refDesc = hoststringtable.CreateStringRef("", "", "");
      paramExt = hostset.AddParameter(iIndexExtended, refName, refDesc, _3S.ElreVia.DeviceObject.AccessRight.Read, 
       _3S.ElreVia.DeviceObject.AccessRight.Read, _3S.ElreVia.DeviceObject.ChannelType.None, "localTypes:StructExtendedChannel", psection);
     }
     if(paramExt != null)
     {
      string stIDN = ctIEC.GetInteger(data.EIDN.Bin, _3S.ElreVia.Core.LanguageModel.TypeClass.UDInt);
      paramExt.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGFG].Value = data.uiConfigFG.ToString();
      if(paramExt.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE))
       paramExt.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE].Value = data.uiConfigWriteable.ToString();
      paramExt.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = stIDN;
      if(paramExt.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_REMOVABLE))
       paramExt.SubElements[Sercos3Constants.FUNCTIONGROUP_REMOVABLE].Value = data.bRemovable.ToString();
      if(paramExt.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_REPLACE))
       paramExt.SubElements[Sercos3Constants.FUNCTIONGROUP_REPLACE].Value = data.bReplace.ToString();
      if(paramExt.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_PDOUT))
      {
       _3S.ElreVia.DeviceObject.IDataElement sub = paramExt.SubElements[Sercos3Constants.FUNCTIONGROUP_PDOUT];
       // Each block's data type is stored as the sub-element's description, which
       // ReadFunctionGroupData reads back as stDataType. An empty type leaves the old description.
       if(sub is _3S.ElreVia.DeviceObject.IDataElement4 && !string.IsNullOrEmpty(data.PDOut.stDataType))
       {
        refDesc = hoststringtable.CreateStringRef("", "", data.PDOut.stDataType);
        (sub as _3S.ElreVia.DeviceObject.IDataElement4).SetDescription(refDesc);
       }
       SaveFunctionGroupData(sub, data.PDOut);
      }
      if(paramExt.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_PDIN))
      {
       _3S.ElreVia.DeviceObject.IDataElement sub = paramExt.SubElements[Sercos3Constants.FUNCTIONGROUP_PDIN];
       if(sub is _3S.ElreVia.DeviceObject.IDataElement4 && !string.IsNullOrEmpty(data.PDIn.stDataType))
       {
        refDesc = hoststringtable.CreateStringRef("", "", data.PDIn.stDataType);
        (sub as _3S.ElreVia.DeviceObject.IDataElement4).SetDescription(refDesc);
       }
       SaveFunctionGroupData(sub, data.PDIn);
      }
      if(paramExt.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_DIAGOUT))
      {
       _3S.ElreVia.DeviceObject.IDataElement sub = paramExt.SubElements[Sercos3Constants.FUNCTIONGROUP_DIAGOUT];
       if(sub is _3S.ElreVia.DeviceObject.IDataElement4 && !string.IsNullOrEmpty(data.DiagOut.stDataType))
       {
        refDesc = hoststringtable.CreateStringRef("", "", data.DiagOut.stDataType);
        (sub as _3S.ElreVia.DeviceObject.IDataElement4).SetDescription(refDesc);
       }
       SaveFunctionGroupData(sub, data.DiagOut);
      }
      if(paramExt.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_DIAGIN))
      {
       _3S.ElreVia.DeviceObject.IDataElement sub = paramExt.SubElements[Sercos3Constants.FUNCTIONGROUP_DIAGIN];
       if(sub is _3S.ElreVia.DeviceObject.IDataElement4 && !string.IsNullOrEmpty(data.DiagIn.stDataType))
       {
        refDesc = hoststringtable.CreateStringRef("", "", data.DiagIn.stDataType);
        (sub as _3S.ElreVia.DeviceObject.IDataElement4).SetDescription(refDesc);
       }
       SaveFunctionGroupData(sub, data.DiagIn);
      }
     }
    }
   }
  }
  /// <summary>
  /// Fills one data block from a sub-element: IDN, channel count and width with their defaults, and
  /// the two configurable flags. Values that don't parse become 0 or false through TryParse; an IDN
  /// that doesn't parse leaves EIDN as it was.
  /// </summary>
  private void ReadFunctionGroupData(_3S.ElreVia.DeviceObject.IDataElement dataelement, FunctionGroupData data)
  {
   _3S.ElreVia.Core.LanguageModel.IConverterFromIEC cfIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
   data.stDataType = dataelement.Description;
   _3S.ElreVia.Core.LanguageModel.TypeClass TypeConversion;
   object objTarget;
   string stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
   if(!string.IsNullOrEmpty(stValue))
   {
    uint objEIDN = 0;
    try
    {
     cfIEC.GetInteger(stValue, out objTarget, out TypeConversion);
     objEIDN = System.Convert.ToUInt32(objTarget);
     data.EIDN.Bin = objEIDN;
    }
    catch
    {
    }
   }

   if(dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CHANNELNBR))
   {
    stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CHANNELNBR].Value;
    if(!string.IsNullOrEmpty(stValue))
    {
     ushort.TryParse(stValue, out data.uiChannelNbr);
    }
    stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CHANNELNBR].DefaultValue;
    if(!string.IsNullOrEmpty(stValue))
    {
     ushort.TryParse(stValue, out data.uiChannelNbrDefault);
    }
   }
   if(dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CHANNELWIDTH))
   {
    stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CHANNELWIDTH].Value;
    if(!string.IsNullOrEmpty(stValue))
    {
     ushort.TryParse(stValue, out data.uiChannelWidth);
    }
    stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CHANNELWIDTH].DefaultValue;
    if(!string.IsNullOrEmpty(stValue))
    {
     ushort.TryParse(stValue, out data.uiChannelWidthDefault);
    }
   }
   if(dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCC))
   {
    stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCC].Value;
    if(!string.IsNullOrEmpty(stValue))
    {
     bool.TryParse(stValue, out data.bConfigurableAsCC);     
    }
   }
   if(dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER))
   {
    stValue = dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER].Value;
    if(!string.IsNullOrEmpty(stValue))
    {
     bool.TryParse(stValue, out data.bConfigurableOutsideContainer);
    }
   }
   // With no stored type, widths 8, 16 and 32 get BYTE, WORD or DWORD; every other width keeps the
   // empty type.
   if (string.IsNullOrEmpty(data.stDataType))
   {
    switch (data.uiChannelWidth)
    {
     default:
      return;
     case 8:
      data.stDataType = "BYTE";
      return;
     case 16:
      data.stDataType = "WORD";
      return;
     case 32:
      break;
    }
    data.stDataType = "DWORD";
   }
  }
  /// <summary>
  /// Writes the block's IDN as a UDINT literal, plus the count, width and flags where their
  /// sub-elements exist. The defaults and the data type aren't written here.
  /// </summary>
  private void SaveFunctionGroupData(_3S.ElreVia.DeviceObject.IDataElement dataelement, FunctionGroupData data)
  {
   string stIDN = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, _3S.ElreVia.Core.LanguageModel.DisplayMode.NonRelevant)
    .GetInteger(data.EIDN.Bin, _3S.ElreVia.Core.LanguageModel.TypeClass.UDInt);
   dataelement.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = stIDN;
   if(dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CHANNELNBR))
   {
    dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CHANNELNBR].Value = data.uiChannelNbr.ToString();
   }
   if(dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CHANNELWIDTH))
   {
    dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CHANNELWIDTH].Value = data.uiChannelWidth.ToString();
   }
   if(dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCC))
   {
    dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCC].Value = data.bConfigurableAsCC.ToString();
   }
   if(dataelement.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER))
   {
    dataelement.SubElements[Sercos3Constants.FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER].Value = data.bConfigurableOutsideContainer.ToString();
   }
  }
  /// <summary>
  /// Reads the function groups once and caches them. For each index the extended entry is used when
  /// present, else the basic entry. Group numbers are the one-based index, so a missing entry
  /// leaves a gap in the numbering.
  /// </summary>
  public System.Collections.ArrayList GetFunctionGroups()
  {
   if(_ArrayFunctionsgroups != null)
    return _ArrayFunctionsgroups;
   int iNumberOfFunctionGroups = 0;
   string stValue;
   _3S.ElreVia.Core.LanguageModel.IConverterFromIEC cfIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
   _ArrayFunctionsgroups = new System.Collections.ArrayList();
   _3S.ElreVia.Core.LanguageModel.TypeClass TypeConversion;
   object objTarget;
   int iIndex = Sercos3Constants.FUNCTIONGROUPSTARTID;
   if(_con.HostParameterSet.Contains(iIndex))
   {
    stValue = _con.HostParameterSet.GetParameter(iIndex).Value;
    if(stValue != null && stValue.Length > 0)
    {
     try
     {
      iNumberOfFunctionGroups = int.Parse(stValue);
     }
     catch
     {
     }
    }
   }
   for(int i = 0; i < iNumberOfFunctionGroups; i++)
   {
    // iIndex moves in step with i, so the basic entry is at FUNCTIONGROUPSTARTID + i + 1.
    iIndex++;
    if(_con.HostParameterSet.Contains(Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + i + 1))
    {
     _3S.ElreVia.DeviceObject.IParameter param = _con.HostParameterSet.GetParameter(Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + i + 1);
     if(param != null)
     {
      FunctionGroupItem item = new FunctionGroupItem();
      try
      {
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGFG].Value;
       if(!string.IsNullOrEmpty(stValue))
       {
        ushort.TryParse(stValue, out item.uiConfigFG);
       }
       if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE))
       {
        stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE].Value;
        if(!string.IsNullOrEmpty(stValue))
        {
         ushort.TryParse(stValue, out item.uiConfigWriteable);
        }
       }
       // When both sub-elements exist, the write-protect value overrides the writeable one.
       if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEPROTECT))
       {
        stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEPROTECT].Value;
        if(!string.IsNullOrEmpty(stValue))
        {
         ushort.TryParse(stValue, out item.uiConfigWriteable);
        }
       }
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
       if(!string.IsNullOrEmpty(stValue))
       {
        uint objEIDN = 0;
        try
        {
         cfIEC.GetInteger(stValue, out objTarget, out TypeConversion);
         objEIDN = System.Convert.ToUInt32(objTarget);
         item.EIDN.Bin = objEIDN;
        }
        catch
        {
        }
       }
       if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_REMOVABLE))
       {
        stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_REMOVABLE].Value;
        if(!string.IsNullOrEmpty(stValue))
        {
         bool.TryParse(stValue, out item.bRemovable);
        }
        
       }
       if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_REPLACE))
       {
        stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_REPLACE].Value;
        if(!string.IsNullOrEmpty(stValue))
        {
         bool.TryParse(stValue, out item.bReplace);
        }
       }      
       if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_PDOUT))
       {
        _3S.ElreVia.DeviceObject.IDataElement sub = param.SubElements[Sercos3Constants.FUNCTIONGROUP_PDOUT];
        ReadFunctionGroupData(sub, item.PDOut);
       }
       if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_PDIN))
       {
        _3S.ElreVia.DeviceObject.IDataElement sub = param.SubElements[Sercos3Constants.FUNCTIONGROUP_PDIN];
        ReadFunctionGroupData(sub, item.PDIn);
       }
       if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_DIAGOUT))
       {
        _3S.ElreVia.DeviceObject.IDataElement sub = param.SubElements[Sercos3Constants.FUNCTIONGROUP_DIAGOUT];
        ReadFunctionGroupData(sub, item.DiagOut);
       }
       if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_DIAGIN))
       {
        _3S.ElreVia.DeviceObject.IDataElement sub = param.SubElements[Sercos3Constants.FUNCTIONGROUP_DIAGIN];
        ReadFunctionGroupData(sub, item.DiagIn);
       }
       if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_IOMONITORING))
       {
        _3S.ElreVia.DeviceObject.IDataElement sub = param.SubElements[Sercos3Constants.FUNCTIONGROUP_IOMONITORING];
        // The monitoring IDNs and the container flag are read only from the extended entry; the
        // basic layout has none.
        if(sub.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_IN))
        {
         stValue = sub.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_IN].Value;
         if(!string.IsNullOrEmpty(stValue))
         {
          try
          {
           cfIEC.GetInteger(stValue, out objTarget, out TypeConversion);
           uint objEIDN = System.Convert.ToUInt32(objTarget);
           item.IoMonitoring.EIDN_IN.Bin = objEIDN;
          }
          catch
          {
          }
         }
        }
        if(sub.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_OUT))
        {
         stValue = sub.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_OUT].Value;
         if(!string.IsNullOrEmpty(stValue))
         {
          try
          {
           cfIEC.GetInteger(stValue, out objTarget, out TypeConversion);
           uint objEIDN = System.Convert.ToUInt32(objTarget);
           item.IoMonitoring.EIDN_OUT.Bin = objEIDN;
          }
          catch
          {
          }
         }
        }
        if(sub.SubElements.Contains(Sercos3Constants.FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER))
        {
         stValue = sub.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER].Value;
         if(!string.IsNullOrEmpty(stValue))
         {
          bool.TryParse(stValue, out item.IoMonitoring.bConfigurableOutsideContainer);
         }
        }

       }
      }
      catch
      {
      }
      // The first custom item may hold XML with a FunctionGroupData root. Its PDIn, PDOut, DiagIn
      // and DiagOut children add multiple-channel structures. Malformed XML is swallowed, and the
      // item keeps what was read so far.
      if(param.CustomItems != null && param.CustomItems.Count > 0)
      {
       try
       {
        System.Xml.XmlDocument doc  = new System.Xml.XmlDocument();
        doc.LoadXml(param.CustomItems[0].Data);
        if(doc.DocumentElement.Name == "FunctionGroupData")
        {
         foreach(System.Xml.XmlNode node in doc.DocumentElement.ChildNodes)
         {
          if(node.Name == Sercos3DeviceDescriptionConverter.SERCOS_FUNCTIONGROUP_PDIN)
          {
           GetAdditionalFunctionGroupData(node, item.PDIn);
          }
          if(node.Name == Sercos3DeviceDescriptionConverter.SERCOS_FUNCTIONGROUP_PDOUT)
          {
           GetAdditionalFunctionGroupData(node, item.PDOut);
          }
          if(node.Name == Sercos3DeviceDescriptionConverter.SERCOS_FUNCTIONGROUP_DIAGIN)
          {
           GetAdditionalFunctionGroupData(node, item.DiagIn);
          }
          if(node.Name == Sercos3DeviceDescriptionConverter.SERCOS_FUNCTIONGROUP_DIAGOUT)
          {
           GetAdditionalFunctionGroupData(node, item.DiagOut);
          }
         }
        }
       }
       catch
       {
       }
      }
      // The item is added, and the basic entry is not looked at for this index.
      item.stName = param.VisibleName;
      item.uiFunctionGroupNumber = (ushort)(i + 1);
      _ArrayFunctionsgroups.Add(item);
      continue;
     }
    }
    if(_con.HostParameterSet.Contains(iIndex))
    {
     _3S.ElreVia.DeviceObject.IParameter param = _con.HostParameterSet.GetParameter(iIndex);
     if(param != null)
     {
      FunctionGroupItem item = new FunctionGroupItem();
      try
      {
       // The basic entry is parsed with ushort.Parse, so one bad value skips the remaining fields,
       // name included. The item is still added with its group number.
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGFG].Value;
       if(stValue != null && stValue.Length > 0)
       {
        item.uiConfigFG = ushort.Parse(stValue);
       }
       if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE))
       {
        stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEABLE].Value;
        if(stValue != null && stValue.Length > 0)
        {
         item.uiConfigWriteable = ushort.Parse(stValue);
        }
       }
       if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEPROTECT))
       {
        stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_CONFIGWRITEPROTECT].Value;
        if(stValue != null && stValue.Length > 0)
        {
         item.uiConfigWriteable = ushort.Parse(stValue);
        }
       }
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
       if(stValue != null && stValue.Length > 0)
       {
        uint objEIDN = 0;
        try
        {
         cfIEC.GetInteger(stValue, out objTarget, out TypeConversion);
         objEIDN = System.Convert.ToUInt32(objTarget);
         item.EIDN.Bin = objEIDN;
        }
        catch
        {
        }
       }
       // The basic layout stores only the process data counts, widths, their defaults and
       // attributes; diagnostics and monitoring aren't in it.
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_INCHANNELNBR].Value;
       if(stValue != null && stValue.Length > 0)
       {
        item.PDIn.uiChannelNbr = ushort.Parse(stValue);
       }
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_INCHANNELWIDTH].Value;
       if(stValue != null && stValue.Length > 0)
       {
        item.PDIn.uiChannelWidth = ushort.Parse(stValue);
       }
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_INCHANNELNBR].DefaultValue;
       if(stValue != null && stValue.Length > 0)
       {
        item.PDIn.uiChannelNbrDefault = ushort.Parse(stValue);
       }
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_INCHANNELWIDTH].DefaultValue;
       if(stValue != null && stValue.Length > 0)
       {
        item.PDIn.uiChannelWidthDefault = ushort.Parse(stValue);
       }
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_INSERCOSATTRIBUTE].Value;
       if(stValue != null && stValue.Length > 0)
       {
        try
        {
         cfIEC.GetInteger(stValue, out objTarget, out TypeConversion);
         item.PDIn.ulSercosAttribute =  System.Convert.ToUInt32(objTarget);
        }
        catch
        {
        }
       }
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTCHANNELNBR].Value;
       if(stValue != null && stValue.Length > 0)
       {
        item.PDOut.uiChannelNbr = ushort.Parse(stValue);
       }
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTCHANNELWIDTH].Value;
       if(stValue != null && stValue.Length > 0)
       {
        item.PDOut.uiChannelWidth = ushort.Parse(stValue);
       }
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTCHANNELNBR].DefaultValue;
       if(stValue != null && stValue.Length > 0)
       {
        item.PDOut.uiChannelNbrDefault = ushort.Parse(stValue);
       }
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTCHANNELWIDTH].DefaultValue;
       if(stValue != null && stValue.Length > 0)
       {
        item.PDOut.uiChannelWidthDefault= ushort.Parse(stValue);
       }
       stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_OUTSERCOSATTRIBUTE].Value;
       if(stValue != null && stValue.Length > 0)
       {
        try
        {
         cfIEC.GetInteger(stValue, out objTarget, out TypeConversion);
         item.PDOut.ulSercosAttribute = System.Convert.ToUInt32(objTarget);
        }
        catch
        {
        }
       }
       item.stName = param.VisibleName;
      }
      catch
      {
      }
      item.uiFunctionGroupNumber = (ushort)(i + 1);
      _ArrayFunctionsgroups.Add(item);
     }
    }
   }
   return _ArrayFunctionsgroups;
  }
  /// <summary>
  /// Turns each Channel child into a MultipleChannel. StructureName, ChannelNbr and ChannelWidth
  /// must be present, since a missing one throws to the caller's catch. Channel names and global
  /// conditions come from elements two levels below the Channel node.
  /// </summary>
  private void GetAdditionalFunctionGroupData(System.Xml.XmlNode node, FunctionGroupData funcdata)
  {
   foreach(System.Xml.XmlNode child in node.ChildNodes)
   {
    if(child.Name == "Channel")
    {
     MultipleChannel channel = new MultipleChannel();
     channel.stStructureName = child.Attributes["StructureName"].Value;
     ushort.TryParse(child.Attributes["ChannelNbr"].Value, out channel.uiChannelNbr);
     ushort.TryParse(child.Attributes["ChannelWidth"].Value, out channel.uiChannelWidth);
     if(child.Attributes["UniqueName"] != null)
     {
      channel.stUniqueName = child.Attributes["UniqueName"].Value;
     }
     foreach(System.Xml.XmlNode subchild in child.ChildNodes)
     {
      foreach(System.Xml.XmlNode elem in subchild.ChildNodes)
      {
       if(elem.Name == "ChannelName")
        channel.liChannelNames.Add(elem.InnerText);
       if(elem.Name == "GlobalCondition")
        channel.liGlobalConditions.Add(elem.InnerText);
      }
     }
     funcdata.liMultipleChannels.Add(channel);
    }
   }
  }
  /// <summary>
  /// Gives the one-based instance when one is needed and 0 otherwise, so _iModuleInstance 2 reads
  /// as 3.
  /// </summary>
  public int ModuleInstance
  {
   get{
    if(_bInstanceNeeded)
    {
     return _iModuleInstance + 1;
    }
    return 0;
   }
  }
  /// <summary>
  /// check if the modular slave module instance
  /// is needed
  /// </summary>
  private void CheckModularSlave()
  {
   _3S.ElreVia.Core.Objects.IMetaObject mobject = _con.GetDeviceObject().MetaObject;
   // The flag starts true and stays true when there is no parent or the parent can't be read.
   _bInstanceNeeded = true;
   if(mobject != null && mobject.ParentObjectGuid != System.Guid.Empty)
   {
    if(APEnvironment.ObjectMgr.ExistsObject(mobject.ProjectHandle, mobject.ParentObjectGuid))
    {
     _3S.ElreVia.Core.Objects.IMetaObject parentMobject = APEnvironment.ObjectMgr.GetObjectToRead(mobject.ProjectHandle, mobject.ParentObjectGuid);
     if(parentMobject != null)
     {
      if(parentMobject.Object is _3S.ElreVia.DeviceObject.IDeviceObject)
      {
       _3S.ElreVia.DeviceObject.IDeviceObject masterdevice = (_3S.ElreVia.DeviceObject.IDeviceObject)parentMobject.Object;
       if(masterdevice != null)
       {
        // A module directly under a master, or under a device that has a master-type connector,
        // needs no instance.
        if(masterdevice.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE)
        {
         _bInstanceNeeded = false;
         return;
        }
        foreach (_3S.ElreVia.DeviceObject.IConnector con in masterdevice.Connectors)
        {
         if(con.ModuleType == Sercos3Constants.SERCOSMASTER_TYPE)
         {
          _bInstanceNeeded = false;
          return;
         }
        }
       }
       // Under a slave, a child connector of a non-slave module type ends the check with false.
       // Otherwise each parent connector's adapters are checked: only the first fixed adapter
       // passes, and any non-fixed adapter or any later adapter sets the flag back to true.
       if(masterdevice != null && masterdevice.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
       {
        _bInstanceNeeded = false;
        bool bIsFirstModule = false;
        foreach (_3S.ElreVia.DeviceObject.IConnector con in masterdevice.Connectors)
        {
         if (con.ConnectorRole == _3S.ElreVia.DeviceObject.ConnectorRole.Child && con.ModuleType != Sercos3Constants.SERCOSSLAVE_TYPE) // modular slave connector can be downstream or upstream
         {
          return;
         }
         if(con.ConnectorRole == _3S.ElreVia.DeviceObject.ConnectorRole.Parent)
         {
          foreach(_3S.ElreVia.DeviceObject.IAdapter adapter in con.Adapters)
          {
           if(typeof (_3S.ElreVia.DeviceObject.IFixedAdapter).IsAssignableFrom(adapter.GetType()) == false || bIsFirstModule == true)
           {
            _bInstanceNeeded = true;
           }
           else
           {
            bIsFirstModule = true;
           }
          }
         }
        }
       }
      }
      else if(parentMobject.Object is _3S.ElreVia.DeviceObject.IExplicitConnector)
      {
       foreach (_3S.ElreVia.DeviceObject.IAdapter adapter in (((_3S.ElreVia.DeviceObject.IExplicitConnector)(parentMobject.Object)) as _3S.ElreVia.DeviceObject.IConnector).Adapters)
       {
        if(typeof (_3S.ElreVia.DeviceObject.IFixedAdapter).IsAssignableFrom(adapter.GetType()) == false)
        {
         _bInstanceNeeded = true;
        }
       }
      }
      else
      {
       // Any other parent object type means no instance.
       _bInstanceNeeded = false;
      }
     }
    }
   }
  }

  /// <summary>
  /// Asks the language model whether the object is excluded from the build.
  /// </summary>
  private static bool IsExcludedFromBuild(_3S.ElreVia.Core.Objects.IMetaObject metaObject)
  {
   return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);
  }

  /// <summary>
  /// Calculate the instance of the moduleslave in the array
  /// </summary>
  private void CalculateInstance(System.Guid guidObject, int nProjectHandle)
  {
   System.Guid parentID = System.Guid.Empty;
   if(!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle,guidObject))
    return;
   _3S.ElreVia.Core.Objects.IMetaObject mobject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle,guidObject);
   if(mobject == null)
    return;
   parentID = mobject.ParentObjectGuid;
   // When the object doesn't exist, _iModuleInstance keeps its old value; otherwise it is reset to
   // 0 before the search.
   _iModuleInstance = 0;
   CheckModularSlave();
   if(_bInstanceNeeded)
   {
    if(parentID != System.Guid.Empty)
    {
     _3S.ElreVia.Core.Objects.IMetaObject parentmobject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle,parentID);
     _3S.ElreVia.DeviceObject.IDeviceObject parentdevice = null;
     if(parentmobject.Object is _3S.ElreVia.DeviceObject.IDeviceObject)
     {
      parentdevice = (_3S.ElreVia.DeviceObject.IDeviceObject)parentmobject.Object;
     }
     // The parent may be a device or an explicit connector. If it isn't the slave, the grandparent
     // is tried, one level up only.
     if(parentmobject.Object is _3S.ElreVia.DeviceObject.IExplicitConnector)
     {
      parentdevice = (((_3S.ElreVia.DeviceObject.IExplicitConnector)parentmobject.Object) as _3S.ElreVia.DeviceObject.IConnector).GetDeviceObject();
     }
     if(parentdevice.DeviceIdentification.Type != Sercos3Constants.SERCOSSLAVE_TYPE)
     {
      parentmobject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle,parentmobject.ParentObjectGuid);
      if(parentmobject != null && parentmobject.Object is _3S.ElreVia.DeviceObject.IDeviceObject)
      {
       parentdevice = (_3S.ElreVia.DeviceObject.IDeviceObject)parentmobject.Object;
      }
     }

     if(parentdevice != null && parentdevice.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
     {
      int iPos = -1;
      int iCount = 0;
      bool bFirstSlotFound = false;

      // Walks the slave's parent connectors and their adapters in order. iCount counts the module
      // slots ahead of this module: it drops to -1 at the first slot or fixed adapter. Each
      // enabled module adds the slot count of every adapter that doesn't hold this module;
      // disabled or excluded modules add nothing.
      foreach(_3S.ElreVia.DeviceObject.IConnector con in parentdevice.Connectors)
      {
       if(con.ConnectorRole == _3S.ElreVia.DeviceObject.ConnectorRole.Parent)
       {
        foreach(_3S.ElreVia.DeviceObject.IAdapter adapter in con.Adapters)
        {
         for(int i = 0; i < adapter.Modules.Length; i++)
         {
          if (adapter is _3S.ElreVia.DeviceObject.ISlotAdapter || adapter is _3S.ElreVia.DeviceObject.IFixedAdapter)
          {
           if (false == bFirstSlotFound)
           {
            bFirstSlotFound = true;
            iCount = -1;
           }
          }
          if(adapter.Modules[i] != System.Guid.Empty)
          {
           // Found directly in an adapter, the index is iCount at this point. If the first slot
           // adapter holds A and then this module, and A is enabled with adapters totalling 2
           // slots, the result is -1 + 2 = 1, written as SI 2.
           if(adapter.Modules[i] == guidObject)
           {
            if(adapter is _3S.ElreVia.DeviceObject.IFixedAdapter && bFirstSlotFound == false)
            {
             _iModuleInstance = -1;
             return;
            }
            _iModuleInstance = iCount;
           }
           _3S.ElreVia.Core.Objects.IMetaObject mobject2 = null;
           if(APEnvironment.ObjectMgr.ExistsObject(nProjectHandle,adapter.Modules[i]))
           {
            mobject2 = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle,adapter.Modules[i]);
           }
           if(mobject2 != null && mobject2.Object is _3S.ElreVia.DeviceObject.IDeviceObject)
           {
            _3S.ElreVia.DeviceObject.IDeviceObject objectmodule = (_3S.ElreVia.DeviceObject.IDeviceObject)mobject2.Object;
            bool isExcludedFromBuildGlobal = false;

            isExcludedFromBuildGlobal = objectmodule.Disable;
            if (IsExcludedFromBuild(mobject2))
            {
             isExcludedFromBuildGlobal = true;
            }
            if(!isExcludedFromBuildGlobal)
            {
             foreach(object conobj in objectmodule.Connectors)
             {
              foreach(_3S.ElreVia.DeviceObject.IAdapter moduleadapter in ((_3S.ElreVia.DeviceObject.IConnector)conobj).Adapters)
              {
               // Found inside a module's adapter, the index is the position there plus the slots
               // counted so far.
               iPos = System.Array.IndexOf(moduleadapter.Modules,guidObject);
               if(iPos >= 0)
               {
                _iModuleInstance = iPos + iCount;
               }
               else
               {
                iCount += moduleadapter.Modules.Length;
               }
              }
             }
            }
           }
          }
         }
        }
       }
      }
     }
    }
   }
  }
  /// <summary>
  /// Recomputes whether this module needs an instance number and compares it with the SI already
  /// stored in each function group IDN. _iModuleInstance keeps the zero-based index that
  /// CalculateInstance leaves, as the phase readers and writers expect; the scan compares with the
  /// one-based value that is written into SI. It returns true only when at least one stored IDN
  /// disagrees; the flag stays set until SaveNewInstance consumes it.
  /// </summary>
  public bool CheckInstance()
  {
   CheckModularSlave();
   if(_bInstanceNeeded)
   {
    _3S.ElreVia.Core.Objects.IMetaObject mobject = _con.GetDeviceObject().MetaObject;
    CalculateInstance(mobject.ObjectGuid,mobject.ProjectHandle);
   }
   else
   {
    _iModuleInstance = 0;
    return false;
   }
   _3S.ElreVia.Core.LanguageModel.IConverterFromIEC cfIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
   int iNumber = 0;
   // eidn is shared by all iterations, so an entry whose IDN doesn't parse is compared using the
   // last value that did.
   EIDN eidn = new EIDN();

   int iBaseID = Sercos3Constants.FUNCTIONGROUPSTARTID;
   int iID;
   do
   {
    // Walks the basic function group entries from FUNCTIONGROUPSTARTID + 1 until the first missing
    // ID.
    iID = iBaseID + 1 + iNumber;
    if(_con.HostParameterSet.Contains(iID))
    {
     _3S.ElreVia.DeviceObject.IParameter param = _con.HostParameterSet.GetParameter(iID);
     if(param != null)
     {
      try
      {
       string stValue = param.SubElements[Sercos3Constants.SERCOSPARAMETER_IDN].Value;
       if(stValue != null && stValue.Length > 0)
       {
        uint objIDN = 0;
        _3S.ElreVia.Core.LanguageModel.TypeClass TypeConversion;
        object objTarget;
        try
        {
         cfIEC.GetInteger(stValue, out objTarget, out TypeConversion);
         objIDN = System.Convert.ToUInt32(objTarget);
         eidn.Bin = objIDN;
        }
        catch
        {
        }
       }
       // IDN 1500 is always expected with SI 0, so any non-zero SI on it counts as a change. Every
       // other non-zero IDN must carry the current instance, the zero-based index plus one (the
       // third module in the rack has SI 3).
       if(eidn.uiIDN == 1500)
       {
        if(eidn.uiSI != 0)
        {
         _bInstanceChange = true;
        }
       }
       else if(eidn.uiSI != _iModuleInstance + 1 && eidn.uiIDN != 0)
       {
        _bInstanceChange = true;
       }
      }
      catch
      {
      }
     }
    }
    iNumber++;
   }
   while(_con.HostParameterSet.Contains(iID));
   if(_bInstanceChange)
   {
    return true;
   }
   return false;
  }
  /// <summary>
  /// Rewrites one IEC integer IDN literal with the one-based instance as SI and returns it as a
  /// UDINT literal; IDN 1500 and IDN 0 keep their SI. Empty input gives an empty string. A literal
  /// that doesn't parse returns the literal of a new, unset EIDN.
  /// </summary>
  private string CalcIdnWithInstance(string stIDN)
  {
   if(!string.IsNullOrEmpty(stIDN))
   {
    _3S.ElreVia.Core.LanguageModel.IConverterToIEC ctIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, _3S.ElreVia.Core.LanguageModel.DisplayMode.NonRelevant);
    _3S.ElreVia.Core.LanguageModel.IConverterFromIEC cfIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
    _3S.ElreVia.Core.LanguageModel.TypeClass TypeConversion;
    object objTarget;
    EIDN eidn = new EIDN();
    try
    {
     uint objIDN = 0;
     try
     {
      cfIEC.GetInteger(stIDN, out objTarget, out TypeConversion);
      objIDN = System.Convert.ToUInt32(objTarget);
      eidn.Bin = objIDN;
      if(eidn.uiIDN != 1500 && eidn.uiIDN != 0)
      {
       eidn.uiSI = (uint)(_iModuleInstance+1);
      }
     }
     catch
     {
     }
     return(ctIEC.GetInteger(eidn.Bin, _3S.ElreVia.Core.LanguageModel.TypeClass.UDInt));
    }
    catch
    {
    }
   }
   return string.Empty;
  }
  /// <summary>
  /// This Function Calculates the IDN with the current Instance
  /// </summary>
  private void SavePhaseParametersNewInstance(_3S.ElreVia.DeviceObject.IConnector con, int iStartID)
  {
   _3S.ElreVia.DeviceObject.IParameter param;
   int iNumber = 0;
   int id;
   do
   {
    // Visits a phase list's structure parameters at iStartID + 1, + 3, and so on until the first
    // missing one; only those with a non-empty Value are rewritten.
    id = iStartID + 1 + iNumber*2;
    bool bOffsetSet = false;
    string stList = string.Empty;
    uint uiOffset = 0;
    uint length = 0;
    if(con.HostParameterSet.Contains(id))
    {
     param = con.HostParameterSet.GetParameter(id);
     if(param != null && !string.IsNullOrEmpty(param.Value))
     {
      string stValue = param.SubElements[Sercos3Constants.SERCOSPARAMETER_IDN].Value;
      param.SubElements[Sercos3Constants.SERCOSPARAMETER_IDN].Value = this.CalcIdnWithInstance(stValue);
      uint.TryParse(param.SubElements[Sercos3Constants.SERCOSPARAMETER_SIZE].Value, out length);
      // The first custom item is scanned as text for Offset="..." and List="...". Only a List
      // found there triggers the array rewrite; Offset defaults to 0.
      if(param.CustomItems != null && param.CustomItems.Count > 0)
      {
       string stData = param.CustomItems[0].Data;
       int pos = stData.IndexOf("Offset=");
       if(pos >= 0)
       {
        int begin = stData.IndexOf('"', pos)+1;
        int end = stData.IndexOf('"', begin);
        if(begin >= 0 && end >= 0)
        {
         uint.TryParse(stData.Substring(begin, end - begin), out uiOffset);
        }
       }
       pos = stData.IndexOf("List=");
       if(pos >= 0)
       {
        int begin = stData.IndexOf('"', pos) + 1;
        int end = stData.IndexOf('"', begin);
        if(begin >= 0 && end >= 0)
        {
         stList = stData.Substring(begin, end - begin);
         bOffsetSet = true;
        }
       }
      }
     }
    }
    if(bOffsetSet)
    {
     if(con.HostParameterSet.Contains(id + 1))
     {
      param = con.HostParameterSet.GetParameter(id+ 1);
      if(param != null && !string.IsNullOrEmpty(param.Value))
      {
       // The list becomes EIDNs with the new instance, written as 4-byte DWORDs into the value's
       // bytes from the offset on. With offset 8, three entries fill bytes 8 to 19. The byte array
       // has the stored size.
       System.Collections.Generic.List<PossibleValueAsEIDN> list = Sercos3XMLFileHelper.GetEIDNList(stList, (byte)(_iModuleInstance + 1));
       byte[] alignedData = new byte[length];
       alignedData = SercosPropritaryParameterSet.ConvertStringToArray(param.Value, length);


       for (int i = 0; i < list.Count; i++)
       {
        PrmDataUtil.SetValue(alignedData, uiOffset + i * 4, new DataType("DWORD",4,false), (long)list[i].eidn.Bin);
       }
       param.Value = SercosPropritaryParameterSet.ConvertArrayToString(alignedData);
      }
     }
    }
    iNumber++;
   }
   while(con.HostParameterSet.Contains(id));
  }
  /// <summary>
  /// Applies an instance change that CheckInstance found, giving the new SI to the basic and
  /// extended group IDNs, their block and monitoring IDNs, the replaced-group arrays and the phase
  /// 2 to 4 lists. Without the flag it does nothing.
  /// </summary>
  public void SaveNewInstance(_3S.ElreVia.DeviceObject.IConnector con)
  {
   if(_bInstanceChange == true)
   {
    _bInstanceChange = false;
    int id = Sercos3Constants.FUNCTIONGROUPSTARTID;
    // This recalculates the zero-based index; CalcIdnWithInstance adds one itself.
    this.CalculateInstance(con.GetDeviceObject().MetaObject.ObjectGuid,con.GetDeviceObject().MetaObject.ProjectHandle);
    int iNumber = 0;
    int iIndex;
    _3S.ElreVia.DeviceObject.IParameter param;
    do
    {
     // Basic and extended entries are visited in step by iNumber. The loop test sees iIndex after
     // it was set to the extended ID, so the walk goes on while extended entries exist.
     iIndex = id + 1 + iNumber;
     if(con.HostParameterSet.Contains(iIndex))
     {
      param = con.HostParameterSet.GetParameter(iIndex);
      if(param != null)
      {
       string stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
       param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = this.CalcIdnWithInstance(stValue);
      }
     }

     iIndex = Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED + 1 + iNumber;
     if(con.HostParameterSet.Contains(iIndex))
     {
      param = con.HostParameterSet.GetParameter(iIndex);
      string stValue = param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
      param.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = this.CalcIdnWithInstance(stValue);
      if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_PDOUT))
      {
       _3S.ElreVia.DeviceObject.IDataElement sub = param.SubElements[Sercos3Constants.FUNCTIONGROUP_PDOUT];
       stValue = sub.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
       sub.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = this.CalcIdnWithInstance(stValue);
      }
      if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_PDIN))
      {
       _3S.ElreVia.DeviceObject.IDataElement sub = param.SubElements[Sercos3Constants.FUNCTIONGROUP_PDIN];
       stValue = sub.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
       sub.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = this.CalcIdnWithInstance(stValue);
      }
      if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_DIAGOUT))
      {
       _3S.ElreVia.DeviceObject.IDataElement sub = param.SubElements[Sercos3Constants.FUNCTIONGROUP_DIAGOUT];
       stValue = sub.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
       sub.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = this.CalcIdnWithInstance(stValue);
      }
      if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_DIAGIN))
      {
       _3S.ElreVia.DeviceObject.IDataElement sub = param.SubElements[Sercos3Constants.FUNCTIONGROUP_DIAGIN];
       stValue = sub.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value;
       sub.SubElements[Sercos3Constants.FUNCTIONGROUP_IDN].Value = this.CalcIdnWithInstance(stValue);
      }
      if(param.SubElements.Contains(Sercos3Constants.FUNCTIONGROUP_IOMONITORING))
      {
       _3S.ElreVia.DeviceObject.IDataElement sub = param.SubElements[Sercos3Constants.FUNCTIONGROUP_IOMONITORING];
       stValue = sub.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_IN].Value;
       sub.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_IN].Value = this.CalcIdnWithInstance(stValue);
       stValue = sub.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_OUT].Value;
       sub.SubElements[Sercos3Constants.FUNCTIONGROUPIOMONITORING_IDN_OUT].Value = this.CalcIdnWithInstance(stValue);

      }
     }
     iNumber++;
    }
    while(con.HostParameterSet.Contains(iIndex));
    // These two parameters hold IEC arrays of IDNs, which are rewritten element by element.
    if(con.HostParameterSet.Contains(Sercos3Constants.REPLACEDFGEIDN))
    {
     string stValue = con.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGEIDN).Value;
     con.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGEIDN).Value = this.CalcIdnWithInstanceForArray(stValue);
    }
    if(con.HostParameterSet.Contains(Sercos3Constants.REPLACEDFGPARAMEIDN))
    {
     string stValue = con.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGPARAMEIDN).Value; 
     con.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGPARAMEIDN).Value = this.CalcIdnWithInstanceForArray(stValue);
    }
    this.SavePhaseParametersNewInstance(con, Sercos3Constants.NUMBERPARAMSPHASE2);
    this.SavePhaseParametersNewInstance(con, Sercos3Constants.NUMBERPARAMSPHASE3);
    this.SavePhaseParametersNewInstance(con, Sercos3Constants.NUMBERPARAMSPHASE4);
   }
  }
  /// <summary>
  /// Applies CalcIdnWithInstance to each element of an IEC array literal and rebuilds it with
  /// brackets, so "[a,b]" gives "[a',b']". Empty input gives "[]", and so does null, since the
  /// exception is caught.
  /// </summary>
  internal string CalcIdnWithInstanceForArray(string stArray)
  {
   string stIDNs = "[";
   bool bComma = false;
   try
   {
    string [] arrayAll = stArray.Replace("[", "").Replace("]", "").Split(',');
    foreach(string stIDN in arrayAll)
    {
     if(bComma)
     {
      stIDNs += ",";
     }
     stIDNs += this.CalcIdnWithInstance(stIDN);
     bComma = true;
    }
   }   
   catch
   {
   }
   stIDNs += "]";
   return stIDNs;
  }
  /// <summary>
  /// Parses an IEC array literal of integers into uint values, one per comma-separated element;
  /// "[3,5]" gives {3, 5}. An element that doesn't parse stays 0.
  /// </summary>
  internal static uint[] GetArrayValues(string stIecArray)
  {
   string[] arrayAll = stIecArray.Replace("[", "").Replace("]", "").Split(',');
   uint[] parsedArray = new uint[arrayAll.Length];
   _3S.ElreVia.Core.LanguageModel.IConverterFromIEC cfIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
   _3S.ElreVia.Core.LanguageModel.TypeClass TypeConversion;
   object objTarget;
   for (int i = 0; i < arrayAll.Length; ++i)
   {
    try
    {
     cfIEC.GetInteger(arrayAll[i], out objTarget, out TypeConversion);
     parsedArray[i] = System.Convert.ToUInt32(objTarget);
    }
    catch
    {
    }
   }
   return parsedArray;
  }
  /// <summary>
  /// Reads the topology-by-index flag from the master's connectors. When several connectors have
  /// it, the last one decides, and text that isn't a bool reads as false.
  /// </summary>
  internal static bool TopologyAddressByIndex(_3S.ElreVia.DeviceObject.IDeviceObject masterdevice)
  {
   bool bIsUsed = false;
   foreach (_3S.ElreVia.DeviceObject.IConnector con in masterdevice.Connectors)
   {
    if (con.HostParameterSet.Contains (Sercos3Constants.SERCOS_MASTERTOPOLOGYBYINDEX))
    {
     bool.TryParse(con.HostParameterSet.GetParameter (Sercos3Constants.SERCOS_MASTERTOPOLOGYBYINDEX).Value, out bIsUsed);
    }
   }
   return bIsUsed;
  }
  /// <summary>
  /// The address is the object's index plus one, so index 0 gives address 1.
  /// </summary>
  internal static ushort GetTopologyAddressByIndex(_3S.ElreVia.DeviceObject.IDeviceObject slavedevice)
  {
   return (ushort)(slavedevice.MetaObject.Index + 1);
  }
 }
}
