/*
 * Holds the persistent GUIDs that give the generated alarm class function block and its four
 * methods stable identities in the language model. Each field starts as a fresh GUID, is stored
 * under its serialization name and is only read through the getters. AlarmClassSTCodeGenerator
 * writes these GUIDs as the id and pou-id attributes of the XML elements it generates, so repeated
 * generation for the same stored object reuses them.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
  //---------------------------------------------------------------------------
  // AlarmClassLanguageModelData
  //---------------------------------------------------------------------------
  [TypeGuid("{88C58489-27F3-4716-8D69-2E873ECB2A7C}")]
  [StorageVersion(AlarmConfigurationObject.AC_VERS_NO_p3_4_3_0)]
  internal sealed class AlarmClassLanguageModelData : GenericObject2
  {
    #region fields
    /// <summary>
    /// Serves both as the id of the generated pou element and as the pou-id of each method element,
    /// which ties the methods to the function block.
    /// </summary>
    [DefaultSerialization("FbInstanceGuid")]
    [StorageVersion(AlarmConfigurationObject.AC_VERS_NO_p3_4_3_0)]
    [DefaultDuplication(DuplicationMethod.Guid)]
    private Guid _fbInstanceGuid = Guid.NewGuid();

    [DefaultSerialization("SetAlarmNotifiablesGuid")]
    [StorageVersion(AlarmConfigurationObject.AC_VERS_NO_p3_4_3_0)]
    [DefaultDuplication(DuplicationMethod.Guid)]
    private Guid _methodSetAlarmNotifiablesGuid = Guid.NewGuid();

    [DefaultSerialization("SetDisplayOptionsGuid")]
    [StorageVersion(AlarmConfigurationObject.AC_VERS_NO_p3_4_3_0)]
    [DefaultDuplication(DuplicationMethod.Guid)]
    private Guid _methodSetDisplayOptionsGuid = Guid.NewGuid();

    [DefaultSerialization("FB_InitGuid")]
    [StorageVersion(AlarmConfigurationObject.AC_VERS_NO_p3_4_3_0)]
    [DefaultDuplication(DuplicationMethod.Guid)]
    private Guid _methodFB_InitGuid = Guid.NewGuid();

    /// <summary>
    /// Read only when the generator emits FB_Reinit, which happens for compiler 3.5.6 and later.
    /// </summary>
    [DefaultSerialization("FB_ReinitGuid")]
    [StorageVersion(AlarmConfigurationObject.AC_VERS_NO_p3_5_6_0)]
    [StorageIgnorable]
    [DefaultDuplication(DuplicationMethod.Guid)]
    private Guid _methodFB_ReinitGuid = Guid.NewGuid(); 
    #endregion

    #region constructors
    public AlarmClassLanguageModelData()
		{
    }
    #endregion

    #region properties
    internal Guid FbInstanceGuid
    {
      get { return _fbInstanceGuid; }
    }

    internal Guid MethodSetAlarmNotifiablesGuid
    {
      get { return _methodSetAlarmNotifiablesGuid; }
    }

    internal Guid MethodSetDisplayOptionsGuid
    {
      get { return _methodSetDisplayOptionsGuid; }
    }

    internal Guid MethodFB_InitGuid
    {
      get { return _methodFB_InitGuid; }
    }

    internal Guid MethodFB_ReinitGuid
    {
      get { return _methodFB_ReinitGuid; }
    } 
    #endregion
  }
}
