/*
 * Holds an IP address and a netmask as plain strings for XML serialization; the properties pass
 * straight through to the public fields. Neither value is checked for format. The constructor sets
 * both to empty strings, so a new instance writes two empty elements instead of leaving them out.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI 
{
    #region Using-Directives

    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute()]
    [XmlTypeAttribute(TypeName = "ipConfigType"), EditorBrowsable(EditorBrowsableState.Advanced)]
    public class ipConfigType
    {
        #region Public Fields

        [XmlElementAttribute(ElementName="ipAddress", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="string"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public string __ipAddress;
        [XmlElementAttribute(ElementName = "netmask", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "string"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public string __netmask;

        #endregion

        #region Public Properties

        [XmlIgnoreAttribute()]
        public string ipAddress
        {
            get { return __ipAddress; }
            set { __ipAddress = value; }
        }

        [XmlIgnoreAttribute()]
        public string netmask
        {
            get { return __netmask; }
            set { __netmask = value; }
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Empty rather than null so both elements are always present in output until a caller
        /// assigns null.
        /// </summary>
        public ipConfigType()
        {
            ipAddress = string.Empty;
            netmask = string.Empty;
        }

        #endregion

        #region Public Methods

        public void MakeSchemaCompliant()
        {
        }

        #endregion
    }
}
