/*
 * Defines the XmlSerializer object model for a ring configuration document and its slave
 * description. Each class maps one XML type: the serialized data lives in public double-underscore
 * fields, and XmlIgnore'd properties of matching names wrap them. Value-typed elements are paired
 * with a ...Specified flag that XmlSerializer checks to decide whether to write the element.
 * Property setters raise that flag, and several constructors raise it up front so the element
 * appears even at its default. Reference-typed properties create their child object on first read,
 * so merely reading one makes that child element appear in the output. MakeSchemaCompliant calls
 * run from slave through cp2 down to mandatoryParameters, which makes sure at least one
 * SCPclassification exists before writing.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Maps the "config" element: an IP configuration, a topology check block, a timing method,
    /// outgoing and incoming process data sizes, a hot-plug switch and a free-form custom block.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="config")]
    [System.Serializable()]
    public class config
    {
        /// <summary>
        /// Written as the qualified child "ipConfig". IsNullable=false means a null field is left
        /// out entirely rather than written with xsi:nil, so the element is present only once the
        /// property getter or setter has given it an object.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ipConfig", typeof(ipConfig), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ipConfig __ipConfig;
        
        [System.Xml.Serialization.XmlElementAttribute("topologyCheck", typeof(topologyCheck), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public topologyCheck __topologyCheck;
        
        /// <summary>
        /// Written as xs:unsignedByte, but only while __timingMethodSpecified is true. The
        /// constructor assigns 1 through the property, so a new config writes timingMethod 1 unless
        /// this flag is later cleared.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("timingMethod", DataType="unsignedByte", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public byte __timingMethod;
        
        /// <summary>
        /// XmlSerializer binds this flag to __timingMethod by the "&lt;member&gt;Specified" naming
        /// convention. XmlIgnore keeps the flag itself out of the XML. On read the serializer sets
        /// it true when the element is present, so false after deserializing means the element was
        /// absent.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __timingMethodSpecified;
        
        /// <summary>
        /// Not touched by the constructor, so it stays 0 with its flag false and is omitted from
        /// the output. Assigning through outProcessDataSize, even the value 0, makes it appear as
        /// an xs:unsignedInt.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("outProcessDataSize", DataType="unsignedInt", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public uint __outProcessDataSize;
        
        /// <summary>
        /// Paired with __outProcessDataSize by name; it is the only thing that decides whether that
        /// element is written.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __outProcessDataSizeSpecified;
        
        /// <summary>
        /// Same rule as the outgoing size: omitted until inProcessDataSize is assigned, then
        /// written as xs:unsignedInt.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("inProcessDataSize", DataType="unsignedInt", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public uint __inProcessDataSize;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __inProcessDataSizeSpecified;
        
        /// <summary>
        /// The constructor assigns false through the property, which also raises
        /// __hotplugEnableSpecified, so a new config writes hotplugEnable as false rather than
        /// leaving it out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("hotplugEnable", DataType="boolean", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __hotplugEnable;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __hotplugEnableSpecified;
        
        /// <summary>
        /// Holds the optional custom block; like the other object fields it is omitted while null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("custom", typeof(custom), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public custom __custom;
        
        /// <summary>
        /// Returns the ipConfig child, creating an empty one on first read. After a single read the
        /// element is emitted on the next serialization; assign null to drop it again.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ipConfig ipConfig
        {
            get
            {
                if ((this.__ipConfig == null))
                {
                    this.__ipConfig = new ipConfig();
                }
                return this.__ipConfig;
            }
            set
            {
                this.__ipConfig = value;
            }
        }
        
        /// <summary>
        /// Lazily creates the topologyCheck child. Because topologyCheck's constructor flags both
        /// of its members, the first read alone makes a topologyCheck element with default topology
        /// and checkTopology=false appear in the output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public topologyCheck topologyCheck
        {
            get
            {
                if ((this.__topologyCheck == null))
                {
                    this.__topologyCheck = new topologyCheck();
                }
                return this.__topologyCheck;
            }
            set
            {
                this.__topologyCheck = value;
            }
        }
        
        /// <summary>
        /// The getter returns the field whether or not it is flagged, so a read cannot tell an
        /// assigned 0 from an absent element; check __timingMethodSpecified for that.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public byte timingMethod
        {
            get
            {
                return this.__timingMethod;
            }
            set
            {
                this.__timingMethod = value;
                // Raised on every assignment, even of the current value. Only writing the field
                // directly can change the value without making it appear in the XML.
                this.__timingMethodSpecified = true;
            }
        }
        
        /// <summary>
        /// Same pattern as timingMethod: plain read, and a write that also marks the element for
        /// output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint outProcessDataSize
        {
            get
            {
                return this.__outProcessDataSize;
            }
            set
            {
                this.__outProcessDataSize = value;
                this.__outProcessDataSizeSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint inProcessDataSize
        {
            get
            {
                return this.__inProcessDataSize;
            }
            set
            {
                this.__inProcessDataSize = value;
                this.__inProcessDataSizeSpecified = true;
            }
        }
        
        /// <summary>
        /// Read returns the stored flag; write stores it and marks hotplugEnable for output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hotplugEnable
        {
            get
            {
                return this.__hotplugEnable;
            }
            set
            {
                this.__hotplugEnable = value;
                this.__hotplugEnableSpecified = true;
            }
        }
        
        /// <summary>
        /// Lazily creates the custom block, so reading it is enough to emit an empty custom
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public custom custom
        {
            get
            {
                if ((this.__custom == null))
                {
                    this.__custom = new custom();
                }
                return this.__custom;
            }
            set
            {
                this.__custom = value;
            }
        }
        
        /// <summary>
        /// Assigns through the properties rather than the fields so that the Specified flags are
        /// raised. A default config therefore serializes timingMethod 1 and hotplugEnable false,
        /// while both process data sizes stay absent.
        /// </summary>
        public config()
        {
            this.timingMethod = ((byte)(1));
            this.hotplugEnable = false;
        }
        
        public void MakeSchemaCompliant()
        {
        }
    }
    
    /// <summary>
    /// Maps the "ipConfig" element type. All of its content comes from ipConfigType; this class
    /// adds no members of its own.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ipConfig")]
    [System.Serializable()]
    public class ipConfig : ipConfigType
    {
        
        public ipConfig()
        {
        }
        
        /// <summary>
        /// Hides the base method with "new" rather than overriding it, and only forwards to it. A
        /// call made through an ipConfigType-typed reference runs the base directly, which gives
        /// the same result.
        /// </summary>
        public new void MakeSchemaCompliant()
        {
            base.MakeSchemaCompliant();
        }
    }
    
    /// <summary>
    /// Maps the "topologyCheck" element: a topology value and a flag saying whether the topology
    /// should be checked.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="topologyCheck")]
    [System.Serializable()]
    public class topologyCheck
    {
        /// <summary>
        /// Written as the qualified "topology" element while __topologySpecified is true. The
        /// constructor sets that flag, so the element is emitted by default with whatever value the
        /// field holds.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("topology", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public topologyType __topology;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __topologySpecified;
        
        /// <summary>
        /// Written as xs:boolean. It defaults to false but is still emitted, because the
        /// constructor flags it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("checkTopology", DataType="boolean", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __checkTopology;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __checkTopologySpecified;
        
        /// <summary>
        /// Unlike the object-valued properties elsewhere, this one creates nothing on read; it
        /// returns the field as stored.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public topologyType topology
        {
            get
            {
                return this.__topology;
            }
            set
            {
                this.__topology = value;
                this.__topologySpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool checkTopology
        {
            get
            {
                return this.__checkTopology;
            }
            set
            {
                this.__checkTopology = value;
                this.__checkTopologySpecified = true;
            }
        }
        
        /// <summary>
        /// Raises both flags directly without assigning values, so a fresh topologyCheck writes
        /// topology at its type's default and checkTopology as false.
        /// </summary>
        public topologyCheck()
        {
            this.__topologySpecified = true;
            this.__checkTopologySpecified = true;
        }
        
        public void MakeSchemaCompliant()
        {
        }
    }
    
    /// <summary>
    /// Maps the "custom" element: an extension slot whose content is not modeled by any typed
    /// member.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="custom")]
    [System.Serializable()]
    public class custom
    {
        /// <summary>
        /// XmlAnyElement makes the serializer place an unrecognized child element of custom here on
        /// read and write it back unchanged on output. While null, custom serializes with no
        /// content.
        /// </summary>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement Any;
        
        public custom()
        {
        }
        
        public void MakeSchemaCompliant()
        {
        }
    }
    
    /// <summary>
    /// Maps "mandatoryRingParameters", which carries the communication cycle time.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="mandatoryRingParameters")]
    [System.Serializable()]
    public class mandatoryRingParameters
    {
        /// <summary>
        /// Written as xs:unsignedInt under the qualified name "commCycleTime".
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("commCycleTime", DataType="unsignedInt", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public uint __commCycleTime;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __commCycleTimeSpecified;
        
        /// <summary>
        /// Reads the stored cycle time; writing it also keeps the element marked for output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint commCycleTime
        {
            get
            {
                return this.__commCycleTime;
            }
            set
            {
                this.__commCycleTime = value;
                this.__commCycleTimeSpecified = true;
            }
        }
        
        /// <summary>
        /// Flags commCycleTime without assigning a value, so a new instance writes commCycleTime 0
        /// until a real value is set.
        /// </summary>
        public mandatoryRingParameters()
        {
            this.__commCycleTimeSpecified = true;
        }
        
        public void MakeSchemaCompliant()
        {
        }
    }

    /// <summary>
    /// Maps one "slave" entry: its electronic label, optional and hot-plug flags, address, IP
    /// support flag and the cp2, cp3, cp4 and generic parameter groups.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="slave")]
    [System.Serializable()]
    public class slave
    {
        /// <summary>
        /// The electronic label; omitted while null, created on first read through the property.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("electronicLabel", typeof(electronicLabel), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public electronicLabel __electronicLabel;
        
        /// <summary>
        /// Written as xs:boolean only after the optional setter has run, because nothing raises its
        /// flag by default.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("optional", DataType="boolean", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __optional;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __optionalSpecified;
        
        /// <summary>
        /// Declared as a string although its XML type is xs:integer, which is how XmlSerializer
        /// carries xs:integer. It has no Specified flag, so it is written whenever it is non-null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SERCOSaddress", DataType="integer", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __SERCOSaddress;
        
        /// <summary>
        /// Omitted until assigned through hotPluggable, which raises __hotPluggableSpecified.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("hotPluggable", DataType="boolean", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __hotPluggable;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __hotPluggableSpecified;
        
        /// <summary>
        /// Omitted until assigned through S_IP_Support, which raises __S_IP_SupportSpecified.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("S_IP_Support", DataType="boolean", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __S_IP_Support;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __S_IP_SupportSpecified;
        
        /// <summary>
        /// cp2 group; MakeSchemaCompliant fills it in when it is missing.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cp2", typeof(cp2), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public cp2 __cp2;
        
        /// <summary>
        /// cp3 parameter group; omitted while null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cp3", typeof(cp3), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public cp3 __cp3;
        
        /// <summary>
        /// cp4 parameter group; omitted while null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cp4", typeof(cp4), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public cp4 __cp4;
        
        /// <summary>
        /// Generic parameter group; omitted while null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("genericParameters", typeof(genericParameters), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public genericParameters __genericParameters;
        
        /// <summary>
        /// Creates an empty electronicLabel on first read, so reading is enough to make the label
        /// element appear.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public electronicLabel electronicLabel
        {
            get
            {
                if ((this.__electronicLabel == null))
                {
                    this.__electronicLabel = new electronicLabel();
                }
                return this.__electronicLabel;
            }
            set
            {
                this.__electronicLabel = value;
            }
        }
        
        /// <summary>
        /// Reads the optional flag; writing it also marks the element for output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool optional
        {
            get
            {
                return this.__optional;
            }
            set
            {
                this.__optional = value;
                this.__optionalSpecified = true;
            }
        }
        
        /// <summary>
        /// Plain pass-through with no flag and no lazy creation; the constructor keeps the field
        /// non-null, so it is emitted unless null is assigned.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string SERCOSaddress
        {
            get
            {
                return this.__SERCOSaddress;
            }
            set
            {
                this.__SERCOSaddress = value;
            }
        }
        
        /// <summary>
        /// Reads the hot-plug flag; writing it also marks the element for output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hotPluggable
        {
            get
            {
                return this.__hotPluggable;
            }
            set
            {
                this.__hotPluggable = value;
                this.__hotPluggableSpecified = true;
            }
        }
        
        /// <summary>
        /// Reads the IP support flag; writing it also marks the element for output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool S_IP_Support
        {
            get
            {
                return this.__S_IP_Support;
            }
            set
            {
                this.__S_IP_Support = value;
                this.__S_IP_SupportSpecified = true;
            }
        }
        
        /// <summary>
        /// Creates an empty cp2 on first read. MakeSchemaCompliant depends on this to build the cp2
        /// chain when none was loaded.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public cp2 cp2
        {
            get
            {
                if ((this.__cp2 == null))
                {
                    this.__cp2 = new cp2();
                }
                return this.__cp2;
            }
            set
            {
                this.__cp2 = value;
            }
        }
        
        /// <summary>
        /// Creates an empty cp3 on first read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public cp3 cp3
        {
            get
            {
                if ((this.__cp3 == null))
                {
                    this.__cp3 = new cp3();
                }
                return this.__cp3;
            }
            set
            {
                this.__cp3 = value;
            }
        }
        
        /// <summary>
        /// Creates an empty cp4 on first read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public cp4 cp4
        {
            get
            {
                if ((this.__cp4 == null))
                {
                    this.__cp4 = new cp4();
                }
                return this.__cp4;
            }
            set
            {
                this.__cp4 = value;
            }
        }
        
        /// <summary>
        /// Creates an empty genericParameters on first read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public genericParameters genericParameters
        {
            get
            {
                if ((this.__genericParameters == null))
                {
                    this.__genericParameters = new genericParameters();
                }
                return this.__genericParameters;
            }
            set
            {
                this.__genericParameters = value;
            }
        }
        
        /// <summary>
        /// Sets the address through its property so that the field starts non-null rather than
        /// null.
        /// </summary>
        public slave()
        {
            this.SERCOSaddress = string.Empty;
        }
        
        /// <summary>
        /// Reaches cp2 through its property, so a slave without cp2 gets one created, and cp2 in
        /// turn creates mandatoryParameters and one SCPclassification. electronicLabel, cp3, cp4
        /// and genericParameters are not touched here, so whether they are written depends only on
        /// whether they were read or assigned.
        /// </summary>
        public void MakeSchemaCompliant()
        {
            this.cp2.MakeSchemaCompliant();

        }
    }
    
    /// <summary>
    /// Maps "electronicLabel": a vendor code, a device identifier and a list of parameters.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="electronicLabel")]
    [System.Serializable()]
    public class electronicLabel
    {
        /// <summary>
        /// Held as a string because its XML type is xs:integer. It has no flag and is written
        /// whenever it is non-null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("vendorCode", DataType="integer", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __vendorCode;
        
        /// <summary>
        /// Written as xs:string whenever it is non-null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("deviceID", DataType="string", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string __deviceID;
        
        /// <summary>
        /// XmlElement on a collection member makes each item a sibling "parameter" element directly
        /// inside electronicLabel, with no wrapper. An empty or null collection writes no parameter
        /// elements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("parameter", typeof(parameterType), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public parameterTypeCollection __parameterCollection;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string vendorCode
        {
            get
            {
                return this.__vendorCode;
            }
            set
            {
                this.__vendorCode = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string deviceID
        {
            get
            {
                return this.__deviceID;
            }
            set
            {
                this.__deviceID = value;
            }
        }
        
        /// <summary>
        /// Creates the parameter list on first read, so callers can add to it without a null check.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public parameterTypeCollection parameterCollection
        {
            get
            {
                if ((this.__parameterCollection == null))
                {
                    this.__parameterCollection = new parameterTypeCollection();
                }
                return this.__parameterCollection;
            }
            set
            {
                this.__parameterCollection = value;
            }
        }
        
        public electronicLabel()
        {
        }
        
        public void MakeSchemaCompliant()
        {
        }
    }
    
    /// <summary>
    /// Maps "cp2": its mandatory parameters plus a flat list of "parameter" elements.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="cp2")]
    [System.Serializable()]
    public class cp2
    {
        /// <summary>
        /// Left out while null; cp2.MakeSchemaCompliant creates it through the property.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("mandatoryParameters", typeof(mandatoryParameters), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public mandatoryParameters __mandatoryParameters;
        
        /// <summary>
        /// Items are written as repeated "parameter" elements directly under cp2.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("parameter", typeof(parameterType), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public parameterTypeCollection __parameterCollection;
        
        /// <summary>
        /// Creates mandatoryParameters on first read, which is how MakeSchemaCompliant guarantees
        /// it exists.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public mandatoryParameters mandatoryParameters
        {
            get
            {
                if ((this.__mandatoryParameters == null))
                {
                    this.__mandatoryParameters = new mandatoryParameters();
                }
                return this.__mandatoryParameters;
            }
            set
            {
                this.__mandatoryParameters = value;
            }
        }
        
        /// <summary>
        /// Creates the parameter list on first read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public parameterTypeCollection parameterCollection
        {
            get
            {
                if ((this.__parameterCollection == null))
                {
                    this.__parameterCollection = new parameterTypeCollection();
                }
                return this.__parameterCollection;
            }
            set
            {
                this.__parameterCollection = value;
            }
        }
        
        public cp2()
        {
        }

        /// <summary>
        /// Reading through the property creates mandatoryParameters if it is missing, then hands on
        /// so that at least one SCPclassification is present.
        /// </summary>
        public void MakeSchemaCompliant()
        {
            this.mandatoryParameters.MakeSchemaCompliant();
        }
    }
    
    /// <summary>
    /// Maps "mandatoryParameters": allowed MST losses, FSP type/version pairs, module type codes,
    /// function groups and SCP classifications.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="mandatoryParameters")]
    [System.Serializable()]
    public class mandatoryParameters
    {
        /// <summary>
        /// Flagged by the constructor, so allowedMstLosses is written as 0 unless assigned.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("allowedMstLosses", DataType="unsignedInt", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public uint __allowedMstLosses;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __allowedMstLossesSpecified;
        
        /// <summary>
        /// Each FSPTypeVersion item is written as a sibling "FSPTypeVersion" element with no
        /// wrapper; an empty list writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("FSPTypeVersion", typeof(FSPTypeVersion), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public FSPTypeVersionCollection __FSPTypeVersionCollection;
        
        /// <summary>
        /// Single stringListType child, omitted while null and created on first read.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("moduleTypeCodes", typeof(stringListType), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public stringListType __moduleTypeCodes;
        
        /// <summary>
        /// Single idnListType child, omitted while null and created on first read.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("functionGroups", typeof(idnListType), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public idnListType __functionGroups;
        
        /// <summary>
        /// Each item is written as a sibling "SCPclassification" element. MakeSchemaCompliant
        /// ensures there is at least one.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SCPclassification", typeof(SCPclassification), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SCPclassificationCollection __SCPclassificationCollection;
        
        /// <summary>
        /// Reads the stored loss count; writing it also marks the element for output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint allowedMstLosses
        {
            get
            {
                return this.__allowedMstLosses;
            }
            set
            {
                this.__allowedMstLosses = value;
                this.__allowedMstLossesSpecified = true;
            }
        }
        
        /// <summary>
        /// Creates the FSP list on first read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FSPTypeVersionCollection FSPTypeVersionCollection
        {
            get
            {
                if ((this.__FSPTypeVersionCollection == null))
                {
                    this.__FSPTypeVersionCollection = new FSPTypeVersionCollection();
                }
                return this.__FSPTypeVersionCollection;
            }
            set
            {
                this.__FSPTypeVersionCollection = value;
            }
        }
        
        /// <summary>
        /// Creates the module type codes list on first read, which also makes it appear in the
        /// output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public stringListType moduleTypeCodes
        {
            get
            {
                if ((this.__moduleTypeCodes == null))
                {
                    this.__moduleTypeCodes = new stringListType();
                }
                return this.__moduleTypeCodes;
            }
            set
            {
                this.__moduleTypeCodes = value;
            }
        }
        
        /// <summary>
        /// Creates the function groups list on first read, which also makes it appear in the
        /// output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public idnListType functionGroups
        {
            get
            {
                if ((this.__functionGroups == null))
                {
                    this.__functionGroups = new idnListType();
                }
                return this.__functionGroups;
            }
            set
            {
                this.__functionGroups = value;
            }
        }
        
        /// <summary>
        /// Creates the classification list on first read; MakeSchemaCompliant relies on this before
        /// checking Count.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SCPclassificationCollection SCPclassificationCollection
        {
            get
            {
                if ((this.__SCPclassificationCollection == null))
                {
                    this.__SCPclassificationCollection = new SCPclassificationCollection();
                }
                return this.__SCPclassificationCollection;
            }
            set
            {
                this.__SCPclassificationCollection = value;
            }
        }
        
        /// <summary>
        /// Raises only the loss flag. The lists stay null until read or assigned.
        /// </summary>
        public mandatoryParameters()
        {
            this.__allowedMstLossesSpecified = true;
        }

        /// <summary>
        /// Makes the classification list non-empty. For example, an empty list gets one new entry
        /// whose ProfileID 0 and version 0 are both flagged, so the output holds one
        /// SCPclassification with those two zeros. A list that already has entries is left at its
        /// size, and each entry has its own method called.
        /// </summary>
        public void MakeSchemaCompliant()
        {            
            if ((this.SCPclassificationCollection.Count == 0))
            {
                // The parameterless Add creates and appends a new item and returns it, which lets
                // the call chain straight into it.
                this.SCPclassificationCollection.Add().MakeSchemaCompliant();
            }
            else
            {
                // Iterates as object and casts each item, so an item that is not an
                // SCPclassification throws InvalidCastException.
                foreach(object o in this.SCPclassificationCollection)
                    ((SCPclassification)o).MakeSchemaCompliant();
            }        
        }
    }
    
    /// <summary>
    /// Maps "FSPTypeVersion": a P_S value plus a numeric type and version.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="FSPTypeVersion")]
    [System.Serializable()]
    public class FSPTypeVersion
    {
        /// <summary>
        /// Its flag is not raised by the constructor, so P_S is left out until assigned through the
        /// property.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("P_S", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public P_S __P_S;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __P_SSpecified;
        
        /// <summary>
        /// Written as xs:unsignedInt; flagged by the constructor, so it appears as 0 by default.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("type", DataType="unsignedInt", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public uint __type;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __typeSpecified;
        
        /// <summary>
        /// Written as xs:unsignedInt; flagged by the constructor like type.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("version", DataType="unsignedInt", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public uint __version;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __versionSpecified;
        
        /// <summary>
        /// Reads P_S as stored; assigning it is the only shown way to make P_S appear in the
        /// output.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public P_S P_S
        {
            get
            {
                return this.__P_S;
            }
            set
            {
                this.__P_S = value;
                this.__P_SSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint type
        {
            get
            {
                return this.__type;
            }
            set
            {
                this.__type = value;
                this.__typeSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint version
        {
            get
            {
                return this.__version;
            }
            set
            {
                this.__version = value;
                this.__versionSpecified = true;
            }
        }
        
        /// <summary>
        /// Flags type and version but not P_S, so a new entry serializes type 0 and version 0 with
        /// no P_S element.
        /// </summary>
        public FSPTypeVersion()
        {
            this.__typeSpecified = true;
            this.__versionSpecified = true;
        }

        public void MakeSchemaCompliant()
        {            
        }
    }
    
    /// <summary>
    /// Maps "SCPclassification": a profile identifier and a version.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SCPclassification")]
    [System.Serializable()]
    public class SCPclassification
    {
        /// <summary>
        /// xs:unsignedByte, so the value range is 0 to 255 as carried by byte.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ProfileID", DataType="unsignedByte", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public byte __ProfileID;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __ProfileIDSpecified;
        
        /// <summary>
        /// Written as xs:unsignedInt under "version".
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("version", DataType="unsignedInt", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public uint __version;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool __versionSpecified;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public byte ProfileID
        {
            get
            {
                return this.__ProfileID;
            }
            set
            {
                this.__ProfileID = value;
                this.__ProfileIDSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public uint version
        {
            get
            {
                return this.__version;
            }
            set
            {
                this.__version = value;
                this.__versionSpecified = true;
            }
        }
        
        /// <summary>
        /// Flags both members, so even an entry created by mandatoryParameters.MakeSchemaCompliant
        /// writes ProfileID and version, each as 0.
        /// </summary>
        public SCPclassification()
        {
            this.__ProfileIDSpecified = true;
            this.__versionSpecified = true;
        }

        public void MakeSchemaCompliant()
        {            
        }
    }

    /// <summary>
    /// Maps "cp3" and gives it list-like access (enumerate, add, index, count, clear, remove) that
    /// all forwards to parameterCollection.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="cp3")]
    [System.Serializable()]
    public class cp3
    {
        /// <summary>
        /// Items are written as repeated "parameter" elements directly under cp3.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("parameter", typeof(parameterType), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public parameterTypeCollection __parameterCollection;
        
        /// <summary>
        /// DispId -4 is the COM DISPID_NEWENUM slot, which marks this method as the enumerator for
        /// COM clients. It goes through the property, so it never enumerates a null list.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        public System.Collections.IEnumerator GetEnumerator()
        {
            return this.parameterCollection.GetEnumerator();
        }
        
        /// <summary>
        /// Returns whatever the underlying collection's Add returns.
        /// </summary>
        public parameterType Add(parameterType obj)
        {
            return this.parameterCollection.Add(obj);
        }
        
        /// <summary>
        /// Read-only indexer; index range checking is left to the underlying collection.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public parameterType this[int index]
        {
            get
            {
                return this.parameterCollection[index];
            }
        }
        
        /// <summary>
        /// Reading Count creates an empty list if none exists. Because items are flattened, an
        /// empty list still writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public int Count
        {
            get
            {
                return this.parameterCollection.Count;
            }
        }
        
        public void Clear()
        {
            this.parameterCollection.Clear();
        }
        
        /// <summary>
        /// Fetches the item at the index, then removes it by value rather than by position, and
        /// returns it to the caller.
        /// </summary>
        public parameterType Remove(int index)
        {
            parameterType obj = this.parameterCollection[index];
            this.parameterCollection.Remove(obj);
            return obj;
        }
        
        /// <summary>
        /// Casts to ArrayList and uses its untyped Remove(object), so any object can be passed.
        /// </summary>
        public void Remove(object obj)
        {
            ((System.Collections.ArrayList)(this.parameterCollection)).Remove(obj);
        }
        
        /// <summary>
        /// Created on first read, so every list-like member above can rely on it being non-null.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public parameterTypeCollection parameterCollection
        {
            get
            {
                if ((this.__parameterCollection == null))
                {
                    this.__parameterCollection = new parameterTypeCollection();
                }
                return this.__parameterCollection;
            }
            set
            {
                this.__parameterCollection = value;
            }
        }
        
        public cp3()
        {
        }

        public void MakeSchemaCompliant()
        {
        }
    }
    
    /// <summary>
    /// Maps "cp4" with the same list-like access over parameterCollection as cp3.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="cp4")]
    [System.Serializable()]
    public class cp4
    {
        /// <summary>
        /// Items are written as repeated "parameter" elements directly under cp4.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("parameter", typeof(parameterType), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public parameterTypeCollection __parameterCollection;
        
        /// <summary>
        /// COM enumerator slot (DISPID_NEWENUM) over the lazily created list.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        public System.Collections.IEnumerator GetEnumerator()
        {
            return this.parameterCollection.GetEnumerator();
        }
        
        public parameterType Add(parameterType obj)
        {
            return this.parameterCollection.Add(obj);
        }
        
        /// <summary>
        /// Read-only indexer; range checks come from the underlying collection.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public parameterType this[int index]
        {
            get
            {
                return this.parameterCollection[index];
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public int Count
        {
            get
            {
                return this.parameterCollection.Count;
            }
        }
        
        public void Clear()
        {
            this.parameterCollection.Clear();
        }
        
        /// <summary>
        /// Removes by value the item found at the index and returns it.
        /// </summary>
        public parameterType Remove(int index)
        {
            parameterType obj = this.parameterCollection[index];
            this.parameterCollection.Remove(obj);
            return obj;
        }
        
        /// <summary>
        /// Untyped removal through the ArrayList view of the collection.
        /// </summary>
        public void Remove(object obj)
        {
            ((System.Collections.ArrayList)(this.parameterCollection)).Remove(obj);
        }
        
        /// <summary>
        /// Created on first read, so the forwarding members never see null.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public parameterTypeCollection parameterCollection
        {
            get
            {
                if ((this.__parameterCollection == null))
                {
                    this.__parameterCollection = new parameterTypeCollection();
                }
                return this.__parameterCollection;
            }
            set
            {
                this.__parameterCollection = value;
            }
        }
        
        public cp4()
        {
        }

        public void MakeSchemaCompliant()
        {
        }
    }
    
    /// <summary>
    /// Maps "genericParameters" with the same list-like access over parameterCollection as cp3 and
    /// cp4.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="genericParameters")]
    [System.Serializable()]
    public class genericParameters
    {
        /// <summary>
        /// Items are written as repeated "parameter" elements directly under genericParameters.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("parameter", typeof(parameterType), IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public parameterTypeCollection __parameterCollection;
        
        /// <summary>
        /// COM enumerator slot (DISPID_NEWENUM) over the lazily created list.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        public System.Collections.IEnumerator GetEnumerator()
        {
            return this.parameterCollection.GetEnumerator();
        }
        
        public parameterType Add(parameterType obj)
        {
            return this.parameterCollection.Add(obj);
        }
        
        /// <summary>
        /// Read-only indexer; range checks come from the underlying collection.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public parameterType this[int index]
        {
            get
            {
                return this.parameterCollection[index];
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public int Count
        {
            get
            {
                return this.parameterCollection.Count;
            }
        }
        
        public void Clear()
        {
            this.parameterCollection.Clear();
        }
        
        /// <summary>
        /// Removes by value the item found at the index and returns it.
        /// </summary>
        public parameterType Remove(int index)
        {
            parameterType obj = this.parameterCollection[index];
            this.parameterCollection.Remove(obj);
            return obj;
        }
        
        /// <summary>
        /// Untyped removal through the ArrayList view of the collection.
        /// </summary>
        public void Remove(object obj)
        {
            ((System.Collections.ArrayList)(this.parameterCollection)).Remove(obj);
        }
        
        /// <summary>
        /// Created on first read, so the forwarding members never see null.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public parameterTypeCollection parameterCollection
        {
            get
            {
                if ((this.__parameterCollection == null))
                {
                    this.__parameterCollection = new parameterTypeCollection();
                }
                return this.__parameterCollection;
            }
            set
            {
                this.__parameterCollection = value;
            }
        }
        
        public genericParameters()
        {
        }

        public void MakeSchemaCompliant()
        {
        }
    }
}
