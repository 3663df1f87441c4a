/*
 * Generates one enumeration, Alm_AlarmConfiguration_Alarmgroup_IDs, over all alarm groups handed
 * to the constructor, with one member ID_<group name> per group in array order and base type
 * USINT. For compiler 3.5.1 and later, an empty or null group list yields the single member
 * ID_NoAlarmGroups, so the member list is never empty there; older compilers get an empty list.
 * GenerateCode wraps the text in data-type and interface elements under the configuration's stored
 * GUID.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
  //---------------------------------------------------------------------------
  // AlarmGroupEnumGenerator
  //---------------------------------------------------------------------------
  internal sealed class AlarmGroupEnumGenerator : AbstractEnumGenerator
  {
    #region fields
    private AlarmConfigurationObject _alarmConfigurationObject;
    /// <summary>
    /// Member order follows this array; null is accepted and treated like an empty array.
    /// </summary>
    private AlarmGroupObject[] _alarmGroups;
    #endregion

    #region constructors
    internal AlarmGroupEnumGenerator(AlarmConfigurationObject alarmConfigurationObject, AlarmGroupObject[] alarmGroups)
      : base(alarmConfigurationObject)
    {
      _alarmConfigurationObject = alarmConfigurationObject;
      _alarmGroups = alarmGroups;
    }
    #endregion

    #region properties
    internal string EnumName
    {
      get
      {
        return "Alm_AlarmConfiguration_Alarmgroup_IDs";
      }
    }
    #endregion

    #region properties
    internal string GetEnumMemberName(IAlarmGroupObject alarmGroup)
    {
      // Uses the group object's name, so a group named Motors gives ID_Motors.
      return "ID_" + alarmGroup.MetaObject.Name;
    }

    private string EnumDeclaration
    {
      get
      {
        StringBuilder stEnumDeclaration = new StringBuilder();
        // Unlike the alarm ID enumeration, this header adds AttributeGeneratedIfNecessary after
        // qualified_only, and GenerateCode writes no no-precompile-checks attribute.
        stEnumDeclaration.AppendLine(string.Format("{0}{{attribute 'qualified_only'}}{3}\r\n{2}\r\nTYPE {1}:\r\n(",
                                      _alarmConfigurationObject.MessageGuidPragma, EnumName, GetEnumIdentifyingAttribute("BE10C9AB-C8D2-477E-840E-881BB4FC7A45"), AttributeGeneratedIfNecessary));

        bool hasAlarmGroups = false;

        if (_alarmGroups != null)
        {
          for (int i = 0; i < _alarmGroups.Length; i++)
          {
            if (0 < i)
              stEnumDeclaration.Append(",");

            stEnumDeclaration.AppendLine(GetEnumMemberName(_alarmGroups[i]));
            hasAlarmGroups = true;
          }
        }
        // hasAlarmGroups becomes true on the first loop pass, so the placeholder member appears
        // only when no group was listed and the compiler is 3.5.1 or later.
        if (CompilerVersions.GE_V35_1 && !hasAlarmGroups)
        {
          stEnumDeclaration.AppendLine("ID_NoAlarmGroups");
        } 
        // USINT is an 8-bit unsigned type in IEC 61131-3 Structured Text.
        stEnumDeclaration.AppendLine("\r\n) USINT;\r\nEND_TYPE");

        return stEnumDeclaration.ToString();
      }
    }

    internal string GenerateCode(List<List<string>> codeTables)
    {
      StringWriter stringWriter = null;
      XmlTextWriter xmlTextWriter = null;

      try
      {
        stringWriter = new StringWriter();
        xmlTextWriter = new XmlTextWriter(stringWriter);

        #region Generate Type Alm_AlarmConfiguration_Alarmgroup_IDs
        xmlTextWriter.WriteStartElement("data-type");
        xmlTextWriter.WriteAttributeString("id", _alarmConfigurationObject.LanguageModelData.AlarmgroupIDEnumGuid.ToString());
        xmlTextWriter.WriteAttributeString("name", EnumName);
        xmlTextWriter.WriteStartElement("interface");
        xmlTextWriter.WriteRaw(EnumDeclaration);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        #endregion
      }
      finally
      {
        if (xmlTextWriter != null)
          xmlTextWriter.Close();
        if (stringWriter != null)
          stringWriter.Close();
      }

      return stringWriter.ToString();
    } 
    #endregion
  }
}
