/*
 * Describes a connection mapping by connection number, bit size and bit offset for XML
 * serialization. Each value is held in a public field paired with a Specified flag. Under
 * XmlSerializer's convention, an element is written only while its flag is true. The constructor
 * sets all three flags and each property setter sets its own flag again. MakeSchemaCompliant has
 * nothing to adjust.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
    #region Using-Directives

    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute()]
    [XmlTypeAttribute(TypeName="connectionMapping")]
    public class connectionMapping 
    {
        #region Public Fields

        /// <summary>
        /// Written as the unsignedInt element connectionNumber only while
        /// __connectionNumberSpecified is true.
        /// </summary>
        [XmlElementAttribute(ElementName="connectionNumber", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public uint __connectionNumber;
        /// <summary>
        /// Specified flag for the field above; it is not an element itself and decides whether that
        /// field is written.
        /// </summary>
        [XmlIgnoreAttribute(), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __connectionNumberSpecified;
        [XmlElementAttribute(ElementName="bitSize", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public uint __bitSize;
        [XmlIgnoreAttribute(), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __bitSizeSpecified;
        [XmlElementAttribute(ElementName="bitOffset", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="unsignedInt"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public uint __bitOffset;
        [XmlIgnoreAttribute(), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __bitOffsetSpecified;

        #endregion

        #region Public Properties

        [XmlIgnoreAttribute()]
        public uint connectionNumber
        {
            get { return __connectionNumber; }

            // Assigning a value marks it specified again, so it is written even if the flag was
            // cleared directly beforehand.
            set
            {
                __connectionNumber = value; 
                __connectionNumberSpecified = true;
            }
         }

        [XmlIgnoreAttribute()]
        public uint bitSize
        {
            get { return __bitSize; }

            set
            {
                __bitSize = value; 
                __bitSizeSpecified = true;
            }
         }

        [XmlIgnoreAttribute()]
        public uint bitOffset
        {
            get { return __bitOffset; }

            set
            {
                __bitOffset = value; 
                __bitOffsetSpecified = true;
            }
         }

        #endregion

        #region Public Constructors

        /// <summary>
        /// With every flag true, a new mapping writes all three elements, including values left at
        /// 0.
        /// </summary>
        public connectionMapping()
        {
            __connectionNumberSpecified = true;
            __bitSizeSpecified = true;
            __bitOffsetSpecified = true;
        }

        #endregion

        #region Public Methods

        public void MakeSchemaCompliant()
        {
        }

        #endregion
    }
}
