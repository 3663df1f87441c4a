/*
 * Builds the POU XML for a per-group function block that carries an inhibit-online-change flag, a
 * name derived from the group's meta object name, and an interface whose only input holds the
 * group's count of latch variables. GenerateCode assembles the pou element and draws on both
 * properties: the name goes into the name attribute, and the declaration text is written raw
 * inside the interface after two attribute strings. The body element is left empty.
 */
using System;
using System.IO;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using System.Xml;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	#region Class InhibitOnlineChangeGenerator
	/// <summary>
	/// Generates the function block that inhibits online changes for an alarm group.
	/// </summary>
	internal sealed class InhibitOnlineChangeGenerator : OriginalDataSourceTypeGenerator
	{
	    #region Fields
	    // The alarm group object.
		private AlarmGroupObject _alarmGroupObject;
		
		#endregion
		
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		internal InhibitOnlineChangeGenerator(AlarmGroupObject alarmGroupObject)
		{
			_alarmGroupObject = alarmGroupObject;
		}
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Gets an alarm group's InhibitOnlinechange function block identifier.
		/// </summary>
		internal string InhibitOnlineChangeFbName
		{
			get
			{
				// A group whose meta object is named Pump1 yields __Alm_Pump1_InhibitOnlineChange.
				return String.Format("{0}{1}_InhibitOnlineChange",
									 "__Alm_", _alarmGroupObject.MetaObject.Name);
			}
		}
		
		/// <summary>
		/// Gets the declaration for the InhibitOnlineChange function block.
		/// </summary>
		private string InhibitOnlineChangeFbDeclaration
		{
			get
			{
				byte nLatches = (byte) Utils.GetCountLatchVariables(_alarmGroupObject.AlarmsFast);
				
				// Doubled braces are escapes for string.Format, so {{implicit on}} emits {implicit
				// on}. With 3 latch variables the input line reads m_byNumberOfLatchVariables :
				// BYTE := 3;.
				return string.Format ("\r\n{{implicit on}}\r\n{0}\r\n{1}FUNCTION_BLOCK {2}\r\n{{implicit off}}\r\nVAR_INPUT\r\n\tm_byNumberOfLatchVariables : BYTE := {3};\r\nEND_VAR\r\n",
				                      CompatibilityOriginalDataserverTypeAttribute, 
				                      _alarmGroupObject.MessageGuidPragma,
				                      this.InhibitOnlineChangeFbName, nLatches);
			}
		}

		#endregion
		
		#region Code Generation
        #region Methods - Code Generation
		/// <summary>
		/// Generates the POU XML of the function block.
		/// </summary>
		internal string GenerateCode(List<List<string>> codeTables)
		{
			StringWriter sw = null;
			XmlTextWriter xmlWriter = null;
			try
			{
				sw = new StringWriter();
				xmlWriter = new XmlTextWriter(sw);
				
				xmlWriter.WriteStartElement("pou");
				xmlWriter.WriteAttributeString("inhibit-online-change", XmlConvert.ToString(true));
				xmlWriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.InhibitOnlineChangeGuid.ToString());
				xmlWriter.WriteAttributeString("name", InhibitOnlineChangeFbName);
				
				xmlWriter.WriteStartElement("interface");

                // WriteString escapes these attribute texts, while the declaration below goes in
                // through WriteRaw unescaped. This order puts both attributes ahead of the
                // declaration inside interface.
                xmlWriter.WriteString(CompatibilityDataserverHiddenItemAttribute);
                xmlWriter.WriteString(Utils.AttributeNoPrecompileChecks);

				xmlWriter.WriteRaw(InhibitOnlineChangeFbDeclaration);
				xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("body");
                xmlWriter.WriteEndElement();
				
				xmlWriter.WriteEndElement();

			}
			finally
			{
				// Closing the XmlTextWriter flushes its buffered output into the StringWriter, so
				// the text is read only after this block. StringWriter.ToString still returns the
				// accumulated content after Close.
				if (null != xmlWriter)	xmlWriter.Close();
				if (null != sw)	sw.Close();
			}

			return sw.ToString();
		}
        #endregion
		#endregion

	}
    #endregion
}
