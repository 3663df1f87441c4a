/*
 * Models the engineering tool element with a name, a version and a localized comment for XML
 * serialization. The constructor sets name and version to empty strings. Because their elements
 * are not nullable, a null string would be left out; an empty string is written as an empty
 * element instead. The comment is created by its getter on first read, so it stays null and absent
 * from output until it is read or set.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI 
{
    #region Using-Directives

    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute()]
    [XmlTypeAttribute(TypeName="engTool")]
    public class engTool
    {
        #region Public Fields

        [XmlElementAttribute(ElementName="name", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="string"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public string __name;
        [XmlElementAttribute(ElementName="version", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="string"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public string __version;
        /// <summary>
        /// Null until comment is read or assigned; while null, no comment element is written.
        /// </summary>
        [XmlElementAttribute(Type= typeof(stringLcId), ElementName="comment", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified), EditorBrowsable(EditorBrowsableState.Advanced)]
        public stringLcId __comment;

        #endregion

        #region Public Properties

        [XmlIgnoreAttribute()]
        public string name
        {
            get { return __name; }
            set { __name = value; }
        }

        [XmlIgnoreAttribute()]
        public string version
        {
            get { return __version; }
            set { __version = value; }
        }

        [XmlIgnoreAttribute()]
        public stringLcId comment
        {
            get 
            { 
                if (__comment == null)
                {
                    __comment = new stringLcId();
                }
                return __comment; 
            }
            set { __comment = value; }
        }
        #endregion

        #region Public Constructors

        /// <summary>
        /// Goes through the properties, which assign the backing fields directly.
        /// </summary>
        public engTool()
        {
            name = string.Empty;
            version = string.Empty;
        }

        #endregion

        #region Public Methods

        public void MakeSchemaCompliant()
        {
        }

        #endregion
    }
}
