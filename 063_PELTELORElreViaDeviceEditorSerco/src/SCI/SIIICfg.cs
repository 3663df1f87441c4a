/*
 * Models the SIIICfg XML root for XmlSerializer. Three public backing fields carry the version,
 * engineering tool and master elements, and only these fields are serialized. Same-named
 * properties, ignored by the serializer, create each child on first read, so the getters never
 * return null. MakeSchemaCompliant calls through these properties to the version and master
 * children, which creates them if they are absent.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI 
{
    #region Using-Directives

    using System;
    using System.ComponentModel;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute()]
    [XmlRootAttribute(ElementName = "SIIICfg", IsNullable = false)]
    public class SIIICfg : object
    {
        #region Public Fields

        /// <summary>
        /// Serialized as the SIIIcfg_Version element; it stays null, and the element is left out,
        /// until it is set or the property getter is read.
        /// </summary>
        [XmlElementAttribute(Type= typeof(SCI.SIIIcfg_VersionType), ElementName="SIIIcfg_Version", IsNullable=false, Form=XmlSchemaForm.Qualified), EditorBrowsable(EditorBrowsableState.Advanced)]
        public SCI.SIIIcfg_VersionType __SIIIcfg_Version;
        [XmlElementAttribute(Type= typeof(SCI.engTool), ElementName="engTool", IsNullable=false, Form=XmlSchemaForm.Qualified), EditorBrowsable(EditorBrowsableState.Advanced)]
        public SCI.engTool __engTool;
        [XmlElementAttribute(Type= typeof(SCI.masterType), ElementName="master", IsNullable=false, Form=XmlSchemaForm.Qualified), EditorBrowsable(EditorBrowsableState.Advanced)]
        public SCI.masterType __master;

        #endregion

        #region Public Properties

        /// <summary>
        /// Excluded from serialization so the element is written only once, through the backing
        /// field.
        /// </summary>
        [XmlIgnoreAttribute()]
        public SCI.SIIIcfg_VersionType SIIIcfg_Version
        {
            get 
            { 
                if (__SIIIcfg_Version == null)
                {
                    __SIIIcfg_Version = new SIIIcfg_VersionType();
                }
                return __SIIIcfg_Version; 
            }
            set { __SIIIcfg_Version = value; }
        }
        /// <summary>
        /// Same lazy creation as SIIIcfg_Version; reading this property makes engTool appear in the
        /// output.
        /// </summary>
        [XmlIgnoreAttribute()]
        public SCI.engTool engTool
        {
            get 
            { 
                if (__engTool == null)
                {
                    __engTool = new engTool();
                }
                return __engTool; 
            }
            set { __engTool = value; }
        }
        [XmlIgnoreAttribute()]
        public SCI.masterType master
        {
            get 
            { 
                if (__master == null)
                {
                    __master = new masterType();
                }
                return __master; 
            }
            set { __master = value; }
        }

        #endregion

        #region Public Constructors

        public SIIICfg()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reading through the properties creates missing version and master objects before
        /// delegating to them; engTool is not visited, so a null tool stays null.
        /// </summary>
        public void MakeSchemaCompliant()
        {
            SIIIcfg_Version.MakeSchemaCompliant();
            master.MakeSchemaCompliant();
        }

        #endregion
    }
}
