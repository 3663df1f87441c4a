using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using System.Xml;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Builds the controller-language enumeration that lists the internal ID of every alarm group.
    /// Its identifying attribute uses the same GUID as
    /// AlarmGroupInternalEnumInputAssistantItemProvider's TypeGuid. That shared GUID ties the
    /// generated TYPE to that provider's icons and help texts.
    /// </summary>
    internal sealed class AlarmGroupInternalEnumGenerator : AbstractEnumGenerator
    {
        private AlarmConfigurationObject _alarmConfigurationObject;
        private AlarmGroupObject[] _alarmGroups;

        /// <summary>
        /// Default constructor
        /// </summary>
        internal AlarmGroupInternalEnumGenerator(AlarmConfigurationObject alarmConfigurationObject, AlarmGroupObject[] alarmGroups)
            : base(alarmConfigurationObject)
        {
            _alarmConfigurationObject = alarmConfigurationObject;
            _alarmGroups = alarmGroups;
        }

        /// <summary>
        /// Gets the name of the TYPE which is known by ElreVia and could be used with right mouse menu call "Go To Definition"
        /// </summary>
        internal string EnumName
        {
            get{
                    return "Alm_AlarmConfiguration_Alarmgroup_InternalIDs";
                }
        }

        /// <summary>
        /// Returns the name of an EnumMember for a given alarmGroup object
        /// </summary>
        internal string GetEnumMemberName(IAlarmGroupObject alarmGroup)
        {
            // Members are "ID_" plus the group's object name, so a group called Pump gives
            // ID_Pump. GetEmbeddedItemDocumentation strips exactly this three-character prefix, so
            // both places must change together.
            return string.Format("ID_{0}", alarmGroup.MetaObject.Name);
        }

        /// <summary>
        /// Generates the ENUM Declaration
        /// </summary>
        private string EnumDeclaration
        {
            get
            {

                StringBuilder strb = new StringBuilder();
                strb.AppendLine(string.Format(
@"{0}{{attribute 'qualified_only'}}{3}
{2}
TYPE {1}:
(", _alarmConfigurationObject.MessageGuidPragma, EnumName, GetEnumIdentifyingAttribute("0D8627CB-D7F3-46D3-B633-AB5D4B0C47E6"), AttributeGeneratedIfNecessary));

                // Stays false when the array is null, empty, or yields no member. In that case a
                // placeholder member is emitted so the enumeration never has an empty member list.
                bool anyEnumMemberDeclared=false;
                if (_alarmGroups!=null)
                {
                    // Used only as a set of IDs already written. A later group with an ID already
                    // seen is skipped, so each numeric value appears once and the first group in
                    // array order keeps it.
                    Dictionary<UInt32, object> dic = new Dictionary<uint, object>();
                    for (int i = 0; i < _alarmGroups.Length; i++)
                    {
                        if (!dic.ContainsKey(_alarmGroups[i].InternalID))
                        {
                            dic.Add(_alarmGroups[i].InternalID, null);
                            // The separator goes at the start of the following member line. With
                            // groups Pump (ID 1) and Tank (ID 3) the body reads "ID_Pump := 1",
                            // then ",ID_Tank := 3".
                            if (0 < i)
                            {
                                strb.Append(",");
                            }
                            strb.AppendLine(string.Format("{0} := {1}", GetEnumMemberName(_alarmGroups[i]), _alarmGroups[i].InternalID));
                            anyEnumMemberDeclared = true;
                        }
                    }
                }
                // Keeps the declaration syntactically complete when there are no groups.
                if (!anyEnumMemberDeclared)
                {
                    strb.AppendLine("ID_NoAlarmGroups");
                }

                // Closes the member list and makes UDINT the base type. A UInt32 InternalID
                // therefore fits every member value.
                strb.AppendLine(@"
) UDINT;
END_TYPE");
                return strb.ToString();
            }
        }

        /// <summary>
        /// Generates the corresponding xml code for the enum TYPE
        /// </summary>
        internal string GenerateCode(List<List<string>> codeTables)
        {
            StringWriter stringWriter = null;
            XmlTextWriter xmlTextWriter = null;
            try
            {
                stringWriter = new StringWriter();
                xmlTextWriter = new XmlTextWriter(stringWriter);

                xmlTextWriter.WriteStartElement("data-type");
                xmlTextWriter.WriteAttributeString("id", _alarmConfigurationObject.LanguageModelData.AlarmgroupInternalIDEnumGuid.ToString());
                xmlTextWriter.WriteAttributeString("name", EnumName);

                // interface
                xmlTextWriter.WriteStartElement("interface");
                // WriteRaw inserts the declaration without escaping. The text must already be
                // valid as the content of the interface element.
                xmlTextWriter.WriteRaw(this.EnumDeclaration);
                xmlTextWriter.WriteEndElement();

                // Closes data-type. Both elements must be closed before the writer is closed so
                // the returned fragment is complete.
                xmlTextWriter.WriteEndElement();

            }
            finally
            {
                // Closing in finally releases the writers even when generation throws. In that
                // case the exception propagates and nothing is returned.
                if (xmlTextWriter != null)
                {
                    xmlTextWriter.Close();
                }
                if (stringWriter != null)
                {
                    stringWriter.Close();
                }
            }
            // StringWriter keeps its buffer after Close, so the generated text can still be read
            // here.
            return stringWriter.ToString();
        }
    }

    /// <summary>
    /// This TypeGuid must equal the GUID passed to GetEnumIdentifyingAttribute in
    /// AlarmGroupInternalEnumGenerator.
    /// </summary>
    [TypeGuid("{0D8627CB-D7F3-46D3-B633-AB5D4B0C47E6}")]
    internal sealed class AlarmGroupInternalEnumInputAssistantItemProvider : IGeneratedCodeInputAssistantItemProvider2
    {
        /// <summary>
        /// Standard icon for all input assistant items regardless if embedded item or TYPE item
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmConfigurationSmall.ico");
            }
        }

        /// <summary>
        /// For meetting the interface requirements of IGeneratedCodeInputAssistantItemProvider. 
        /// However, we're using IGeneratedCodeInputAssistantItemProvider2 therefore HTML documenation is needed only for language objects
        /// </summary>
        public string GetHtmlDocumentation(string stItem)
        {
            // Returns null because, for this provider, documentation comes from GetDocumentation
            // and GetEmbeddedItemDocumentation.
            return null;
        }

        /// <summary>
        /// Provider version name
        /// </summary>
        public string Provider
        {
            get
            {
                return Strings.AlarmConfigurationProvider;
            }
        }

        /// <summary>
        /// Icon of embedded items depending on stParentItem
        /// </summary>
        public System.Drawing.Icon GetEmbeddedItemIcon(string stItem, string stParentItem)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmGroupSmall.ico");
        }

        /// <summary>
        /// For meetting the interface requirements of IGeneratedCodeInputAssistantItemProvider2. 
        /// </summary>
        public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
        {
            return null;
        }

        /// <summary>
        /// For meetting the interface requirements of IGeneratedCodeInputAssistantItemProvider2. 
        /// </summary>
        public string GetDocumentation(string stItem)
        {
            return Strings.AlarmGroupInternalEnumInputAssistantItemProviderHtmlDocu_Text;
        }

        /// <summary>
        /// Documentation of embedded items  depending on stParentItem
        /// </summary>
        public string GetEmbeddedItemDocumentation(string stItem, string stParentItem)
        {
            String stRetVal = null;
            // Only names carrying the member prefix get text; any other item returns null. The
            // placeholder ID_NoAlarmGroups also matches and is shown as "NoAlarmGroups".
            if (stItem.StartsWith("ID_"))
            {
                // Drops the three characters of "ID_", leaving the object name that is inserted
                // into the help text.
                string strIDEnumName = stItem.Substring(3);
                stRetVal = string.Format(Strings.AlarmGroupInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text, strIDEnumName);
            }
            return stRetVal;
        }
    }

    /// <summary>
    /// Same layout as AlarmGroupInternalEnumGenerator, but for alarm classes. Its identifying
    /// attribute matches AlarmClassInternalEnumInputAssistantItemProvider's TypeGuid.
    /// </summary>
    internal sealed class AlarmClassInternalEnumGenerator : AbstractEnumGenerator
    {
        private AlarmConfigurationObject _alarmConfigurationObject;
        private IAlarmClassObject[] _alarmClasses;

        /// <summary>
        /// Default constructor
        /// </summary>
        internal AlarmClassInternalEnumGenerator(AlarmConfigurationObject alarmConfigurationObject, IAlarmClassObject[] alarmClasses)
            : base(alarmConfigurationObject)
        {
            _alarmConfigurationObject = alarmConfigurationObject;
            _alarmClasses = alarmClasses;
        }

        /// <summary>
        /// Gets the name of the TYPE which is known by ElreVia and could be used with right mouse menu call "Go To Definition"
        /// </summary>
        internal string EnumName
        {
            get{
                    return "Alm_AlarmConfiguration_Alarmclass_InternalIDs";
                }
        }

        /// <summary>
        /// Returns the name of an EnumMember for a given alarmClass object
        /// </summary>
        internal string GetEnumMemberName(IAlarmClassObject alarmClass)
        {
            return string.Format("ID_{0}", alarmClass.MetaObject.Name);
        }

        /// <summary>
        /// Generates the ENUM Declaration
        /// </summary>
        private string EnumDeclaration
        {
            get
            {

                StringBuilder strb = new StringBuilder();
                strb.AppendLine(string.Format(
@"{0}{{attribute 'qualified_only'}}{3}
{2}
TYPE {1}:
(", _alarmConfigurationObject.MessageGuidPragma, EnumName, GetEnumIdentifyingAttribute("57FD3019-C8EE-47A1-8E78-A63528DEB35F"), AttributeGeneratedIfNecessary));

                bool anyEnumMemberDeclared = false;
                if (_alarmClasses != null)
                {
                    Dictionary<UInt32, object> dic = new Dictionary<uint, object>();
                    for (int i = 0; i < _alarmClasses.Length; i++)
                    {
                        // The internal ID is available only through IAlarmClassObject2. Classes
                        // that do not implement it produce no member.
                        IAlarmClassObject2 alarmClass2 = _alarmClasses[i] as IAlarmClassObject2;
                        if (alarmClass2 != null)
                        {
                            // The first class holding an ID wins; later classes with the same ID
                            // are left out.
                            if (!dic.ContainsKey(alarmClass2.InternalID))
                            {
                                dic.Add(alarmClass2.InternalID, null);
                                if (anyEnumMemberDeclared)
                                {
                                    strb.Append(",");
                                }
                                strb.AppendLine(string.Format("{0} := {1}", GetEnumMemberName(_alarmClasses[i]), alarmClass2.InternalID));
                                anyEnumMemberDeclared = true;
                            }
                        }
                    }
                }
                if (!anyEnumMemberDeclared)
                {
                    // Emitted when no class contributed a member, including a null or empty array.
                    strb.AppendLine("ID_NoAlarmClasses");
                }

                strb.AppendLine(@"
) UDINT;
END_TYPE");
                return strb.ToString();
            }
        }

        /// <summary>
        /// Generates the corresponding xml code for the enum TYPE
        /// </summary>
        internal string GenerateCode(List<List<string>> codeTables)
        {
            StringWriter stringWriter = null;
            XmlTextWriter xmlTextWriter = null;
            try
            {
                stringWriter = new StringWriter();
                xmlTextWriter = new XmlTextWriter(stringWriter);

                xmlTextWriter.WriteStartElement("data-type");
                // The data-type id comes from the stored language model data, so the TYPE keeps
                // the same id across generations.
                xmlTextWriter.WriteAttributeString("id", _alarmConfigurationObject.LanguageModelData.AlarmclassInternalIDEnumGuid.ToString());
                xmlTextWriter.WriteAttributeString("name", EnumName);

                // interface
                xmlTextWriter.WriteStartElement("interface");
                xmlTextWriter.WriteRaw(this.EnumDeclaration);
                xmlTextWriter.WriteEndElement();

                xmlTextWriter.WriteEndElement();

            }
            finally
            {
                if (xmlTextWriter != null)
                {
                    xmlTextWriter.Close();
                }
                if (stringWriter != null)
                {
                    stringWriter.Close();
                }
            }
            return stringWriter.ToString();
        }
    }

    /// <summary>
    /// Must equal the GUID used in AlarmClassInternalEnumGenerator's identifying attribute.
    /// </summary>
    [TypeGuid("{57FD3019-C8EE-47A1-8E78-A63528DEB35F}")]
    internal sealed class AlarmClassInternalEnumInputAssistantItemProvider : IGeneratedCodeInputAssistantItemProvider2
    {
        /// <summary>
        /// Standard icon for all input assistant items regardless if embedded item or TYPE item
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmConfigurationSmall.ico");
            }
        }

        /// <summary>
        /// For meetting the interface requirements of IGeneratedCodeInputAssistantItemProvider. 
        /// However, we're using IGeneratedCodeInputAssistantItemProvider2 therefore HTML documenation is needed only for language objects
        /// </summary>
        public string GetHtmlDocumentation(string stItem)
        {
            return null;
        }

        /// <summary>
        /// Provider version name
        /// </summary>
        public string Provider
        {
            get
            {
                return Strings.AlarmConfigurationProvider;
            }
        }

        /// <summary>
        /// Icon of embedded items depending on stParentItem
        /// </summary>
        public System.Drawing.Icon GetEmbeddedItemIcon(string stItem, string stParentItem)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmClassSmall.ico");
        }

        /// <summary>
        /// For meetting the interface requirements of IGeneratedCodeInputAssistantItemProvider2. 
        /// </summary>
        public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
        {
            return null;
        }

        /// <summary>
        /// For meetting the interface requirements of IGeneratedCodeInputAssistantItemProvider2. 
        /// </summary>
        public string GetDocumentation(string stItem)
        {
            return Strings.AlarmClassInternalEnumInputAssistantItemProviderHtmlDocu_Text;
        }

        /// <summary>
        /// Documentation of embedded items  depending on stParentItem
        /// </summary>
        public string GetEmbeddedItemDocumentation(string stItem, string stParentItem)
        {
            String stRetVal = null;
            // Help text is given only for "ID_"-prefixed members, with the prefix removed before
            // formatting.
            if (stItem.StartsWith("ID_"))
            {
                string strIDEnumName = stItem.Substring(3);
                stRetVal = string.Format(Strings.AlarmClassInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text, strIDEnumName);
            }
            return stRetVal;
        }
    }
}
