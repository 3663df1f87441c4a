using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
  //---------------------------------------------------------------------------
  // AlarmEnumGenerator
  //---------------------------------------------------------------------------
  internal sealed class AlarmEnumGenerator : AbstractEnumGenerator
  {
    #region fields
    private AlarmGroupObject _alarmGroupObject;
    #endregion

    #region constructors
    internal AlarmEnumGenerator(AlarmGroupObject alarmGroupObject)
      : base(alarmGroupObject)
    {
      _alarmGroupObject = alarmGroupObject;
    }
    #endregion

    #region properties
    internal string EnumName
    {
      get 
      {
        IMetaObject metaObject = _alarmGroupObject.MetaObject;
        return "Alm_" + metaObject.Name + "_Alarm_IDs";
      }
    } 
    #endregion

    #region properties
    /// <summary>
    /// The alarm ID is used unchanged, so ID 17 yields the member ID_17.
    /// </summary>
    internal string GetEnumMemberName(string stAlarmID)
    {
      return "ID_" + stAlarmID;
    }

    private string EnumDeclaration
    {
      get
      {
        StringBuilder stEnumDeclaration = new StringBuilder();
        // Doubled braces produce a literal {attribute 'qualified_only'}. Placeholder 2 takes the
        // identifying attribute from the base class, and the header ends with the opening
        // parenthesis of the member list.
        stEnumDeclaration.AppendLine(string.Format("{0}{{attribute 'qualified_only'}}\r\n{2}\r\nTYPE {1}:\r\n(",
          _alarmGroupObject.MessageGuidPragma,
          EnumName,
          GetEnumIdentifyingAttribute("43FE0B64-671E-4699-A719-A163A9383E89")));


        IAlarm[] alarms = _alarmGroupObject.Alarms;
        if (alarms != null)
        {
          for (int i = 0; i < alarms.Length; i++)
          {
            // A comma precedes every member after the first, so there is no trailing comma; with
            // null or empty Alarms the list between the parentheses stays empty.
            if (0 < i)
              stEnumDeclaration.Append(",");

            stEnumDeclaration.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.ID));
            stEnumDeclaration.AppendLine(GetEnumMemberName(alarms[i].ID));
          }
        }
        stEnumDeclaration.AppendLine("\r\n) UINT;\r\nEND_TYPE");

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

        #region Generate Type Alm_xxx_Alarm_IDs
        xmlTextWriter.WriteStartElement("data-type");
        xmlTextWriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.AlarmIDEnumGuid.ToString());
        xmlTextWriter.WriteAttributeString("name", EnumName);
        xmlTextWriter.WriteStartElement("interface");
        // The attribute is escaped by WriteString, while the declaration is inserted raw.
        xmlTextWriter.WriteString(Utils.AttributeNoPrecompileChecks);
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
