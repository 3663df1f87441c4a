/*
 * Builds the structured-text source of a deactivator function block for one alarm group,
 * implementing AlarmManager.IDeactivator, and serializes it as XML: a pou element with the block's
 * declaration and body, then a method element for IsDeactivated. IsDeactivated is a CASE over the
 * alarm ID with one branch per alarm whose Deactivation text is non-empty, each labelled by the
 * enum member the shared AlarmEnumGenerator gives that alarm's ID. The method body is built on
 * first read and cached, and ContainsCode and GenerateCode both read it. An empty body means
 * nothing is generated.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal sealed class DeactivatorGenerator
    {
        /// <summary>
        /// Used for the method name in the declaration and in the name attribute of the method
        /// element; the assignment target in the body is written out literally.
        /// </summary>
        private const string METHOD_IS_DEACTIVATED = "IsDeactivated";
        private AlarmGroupObject _alarmGroupObject;
        private AlarmEnumGenerator _alarmEnumGenerator;
        /// <summary>
        /// Cache for the IsDeactivated body: null means not yet built, and an empty string means
        /// built with no alarm having a Deactivation.
        /// </summary>
        private string _stMethodIsDeactivatedImplementation;


        internal DeactivatorGenerator(AlarmGroupObject alarmGroupObject,
            AlarmEnumGenerator alarmEnumGenerator)
        {
            _alarmGroupObject = alarmGroupObject;
            _alarmEnumGenerator = alarmEnumGenerator;
        }
        internal bool ContainsCode
        {
            get
            {
                return (!string.IsNullOrEmpty(MethodIsDeactivatedImplementation));
            }
        }

        /// <summary>
        /// For a group whose MetaObject.Name is Group1 this yields __Alm_Group1_Deactivator, the
        /// name used both in the FUNCTION_BLOCK header and in the pou name attribute.
        /// </summary>
        internal string DeactivatorFbName
        {
            get
            {
                return string.Format(
                    "{0}{1}_Deactivator", 
                    "__Alm_",
                    _alarmGroupObject.MetaObject.Name);
            }
        }
        private string DeactivatorFbDeclaration
        {
            get
            {
                return string.Format(
"{{implicit on}}\r\n" +
"{0}" +
"FUNCTION_BLOCK {1} IMPLEMENTS {2}IDeactivator\r\n" +
"{{implicit off}}\r\n",
_alarmGroupObject.MessageGuidPragma,
DeactivatorFbName,
"AlarmManager.");
            }
        }
        private string DeactivatorFbImplementation
        {
            get
            {
                return string.Format("{0};\n", _alarmGroupObject.MessageGuidPragma);
            }
        }
        private string MethodIsDeactivatedDeclaration
        {
            get
            {
                return string.Format(
"{0}" +
"METHOD {1} : BOOL\r\n" +
"VAR_INPUT\r\n" +
"\tuiID\t: {2}{3};\r\n" +
"END_VAR\r\n",
_alarmGroupObject.MessageGuidPragma, METHOD_IS_DEACTIVATED,
"AlarmManager.", "ALARM_ID");
            }
        }
        private string MethodIsDeactivatedImplementation
        {
            get
            {
                if (null == _stMethodIsDeactivatedImplementation)
                {
                    StringBuilder sbImplementation = new StringBuilder();
                    IAlarm[] alarms = _alarmGroupObject.Alarms;
                    if (null != alarms)
                    {
                        string stAlarmEnumName = _alarmEnumGenerator.EnumName;
                        for (int i = 0; i < alarms.Length; i++)
                        {
                            // Alarms with a null or empty Deactivation get no branch, so no CASE
                            // label matches their uiID and the body assigns nothing for them.
                            if (!string.IsNullOrEmpty(alarms[i].Deactivation))
                            {
                                sbImplementation.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.AlarmID));
                                sbImplementation.AppendLine(string.Format("{0}.{1} : ",
                                    stAlarmEnumName,
                                    _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID)));
                                sbImplementation.AppendFormat("\tIsDeactivated := {0}{1};\n",
                                    Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.Deactivation),
                                    alarms[i].Deactivation);
                            }
                        }
                    }
                    _stMethodIsDeactivatedImplementation = sbImplementation.ToString();
                    // The CASE wrapper is added only when at least one branch exists, so an empty
                    // result stays empty and ContainsCode reports false.
                    if (!string.IsNullOrEmpty(_stMethodIsDeactivatedImplementation))
                    {
                        string stPragma = string.Empty;
                        if (CompilerVersions.GE_V35_5)
                        {
                            stPragma = _alarmGroupObject.MessageGuidPragma;
                        }
                        _stMethodIsDeactivatedImplementation = string.Format(
"{0}" +
"CASE uiID OF\r\n" +
"{1}\r\n" +
"END_CASE;",
stPragma, _stMethodIsDeactivatedImplementation);
                    }
                }
                return _stMethodIsDeactivatedImplementation;
            }
        }

        internal string GenerateCode(List<List<string>> codeTables)
        {
            // Without deactivation expressions no POU is produced at all, and the caller gets an
            // empty string rather than an empty function block.
            if (string.IsNullOrEmpty(MethodIsDeactivatedImplementation))
            {
                return string.Empty;
            }
            StringWriter sw = null;
            XmlTextWriter xmlwriter = null;
            try
            {
                sw = new StringWriter();
                xmlwriter = new XmlTextWriter(sw);
                xmlwriter.WriteStartElement("pou");
                // DeactivatorGuid identifies the block, and the method element repeats it as
                // pou-id to link the method to this block.
                xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.DeactivatorGuid.ToString());
                xmlwriter.WriteAttributeString("name", DeactivatorFbName);

                xmlwriter.WriteStartElement("interface");
                xmlwriter.WriteRaw(DeactivatorFbDeclaration);
                xmlwriter.WriteEndElement(); // interface

                xmlwriter.WriteStartElement("body");
                xmlwriter.WriteRaw(DeactivatorFbImplementation);
                xmlwriter.WriteEndElement(); // body

                xmlwriter.WriteEndElement(); // pou

                xmlwriter.WriteStartElement("method");
                Guid oMethodIsDeactivatedGuid = Guid.Empty;
                // Under CompilerVersions.GE_V35_1 the method id is one of two GUIDs stored in the
                // group's LanguageModelData; otherwise it is the other.
                if (CompilerVersions.GE_V35_1)
                {
                    oMethodIsDeactivatedGuid = _alarmGroupObject.LanguageModelData.DeactivatorMethodIsDeactivatedGuid_GE_3_5_1_0;
                }
                else
                {
                    oMethodIsDeactivatedGuid = _alarmGroupObject.LanguageModelData.DeactivatorMethodIsDeactivatedGuid_LT_3_5_1_0;
                }
                xmlwriter.WriteAttributeString("id", oMethodIsDeactivatedGuid.ToString());
                xmlwriter.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.DeactivatorGuid.ToString());
                xmlwriter.WriteAttributeString("name", METHOD_IS_DEACTIVATED);

                xmlwriter.WriteStartElement("interface");
                    xmlwriter.WriteRaw(MethodIsDeactivatedDeclaration);
                xmlwriter.WriteEndElement(); // interface

                // When codeTables is null the body is written inline; otherwise it becomes a new
                // table that the body element references by index.
                Utils.AddMethodImplementation(MethodIsDeactivatedImplementation, xmlwriter, codeTables);

                xmlwriter.WriteEndElement(); // method
            }
            finally
            {
                // The writers are closed even if a property or writer call throws; a
                // StringWriter's text stays readable after Close, and the return below relies on
                // that.
                if (null != xmlwriter)
                {
                    xmlwriter.Close();
                }
                if (null != sw)
                {
                    sw.Close();
                }
            }            
            return sw.ToString();
        }
    }
}
