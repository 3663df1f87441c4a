/*
 * Carries XML content that the schema does not describe. The single Any field, marked
 * XmlAnyElement, receives an unrecognized element during deserialization and is written back as it
 * stands during serialization. There are no typed members and nothing to make compliant.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI 
{
    #region Using-Directives

    using System;
    using System.Xml;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute()]
    [XmlTypeAttribute(TypeName = "variableTypecustom")]
    public class variableTypecustom
    {
        #region Public Fields

        /// <summary>
        /// Null when no such element was read; nothing is written then.
        /// </summary>
        [XmlAnyElementAttribute()]
        public XmlElement Any;

        #endregion

        #region Public Constructors

        public variableTypecustom()
        {
        }

        #endregion

        #region Public Methods

        public void MakeSchemaCompliant()
        {
        }

        #endregion
    }
}
