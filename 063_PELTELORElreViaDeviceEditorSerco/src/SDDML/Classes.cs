namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class IOFGTypeSupportedQualifier {
        
        private bool configurableOutsideContainerFieldSpecified;
        
        private bool configurableOutsideContainerField;
        
        private string iDN_OUTField;
        
        private string iDN_INField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConfigurableOutsideContainerSpecified {
            get {
                return this.configurableOutsideContainerFieldSpecified;
            }
            set {
                this.configurableOutsideContainerFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ConfigurableOutsideContainer {
            get {
                return this.configurableOutsideContainerField;
            }
            set {
                this.configurableOutsideContainerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IDN_OUT {
            get {
                return this.iDN_OUTField;
            }
            set {
                this.iDN_OUTField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IDN_IN {
            get {
                return this.iDN_INField;
            }
            set {
                this.iDN_INField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DataObject {
        
        private bool configurableOutsideContainerFieldSpecified;
        
        private bool configurableOutsideContainerField;
        
        private DataObjectQuantity[] quantityFieldCompatibility;
        
        private DataObjectWidth[] widthFieldCompatibility;

        private DataObjectQuantity quantityField;
        
        private DataObjectWidth widthField;
        
        private string[] channelNameField;
        
        private DataObjectUniqueName uniqueNameField;
        
        private DataObjectMultiplicity[] multiplicityField;
        
        private string iDNField;
        
        private string moduleMaxProcessingTimeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConfigurableOutsideContainerSpecified {
            get {
                return this.configurableOutsideContainerFieldSpecified;
            }
            set {
                this.configurableOutsideContainerFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ConfigurableOutsideContainer {
            get {
                return this.configurableOutsideContainerField;
            }
            set {
                this.configurableOutsideContainerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Quantity")]
        public DataObjectQuantity[] QuantityCompatibility {
            get {
                return this.quantityFieldCompatibility;
            }
            set {
                this.quantityFieldCompatibility = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Width")]
        public DataObjectWidth[] WidthCompatibility {
            get {
                return this.widthFieldCompatibility;
            }
            set {
                this.widthFieldCompatibility = value;
            }
        }

        /// <remarks/>
        public DataObjectQuantity Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        /// <remarks/>
        public DataObjectWidth Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ChannelName")]
        public string[] ChannelName {
            get {
                return this.channelNameField;
            }
            set {
                this.channelNameField = value;
            }
        }
        
        /// <remarks/>
        public DataObjectUniqueName UniqueName {
            get {
                return this.uniqueNameField;
            }
            set {
                this.uniqueNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Multiplicity")]
        public DataObjectMultiplicity[] Multiplicity {
            get {
                return this.multiplicityField;
            }
            set {
                this.multiplicityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IDN {
            get {
                return this.iDNField;
            }
            set {
                this.iDNField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ModuleMaxProcessingTime {
            get {
                return this.moduleMaxProcessingTimeField;
            }
            set {
                this.moduleMaxProcessingTimeField = value;
            }
        }
    }
}

namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML {
    using System.Xml.Serialization;
   
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ElectronicLabelType {
        
        private bool VendorCodeFieldSpecified;
        
        private string componentNameField;
        
        private string vendorNameField;
        
        private ushort vendorCodeField;
        
        private string deviceNameField;
        
        private string deviceIDField;
        
        private ushort revisionField;
        
        private bool revisionFieldSpecified;
        
        private string hardwareRevisionField;
        
        private string softwareRevisionField;
        
        private string firmwareLoaderRevisionField;
        
        private string orderNumberField;
        
        private int instanceField;
        
        private bool instanceFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VendorCodeSpecified {
            get {
                return this.VendorCodeFieldSpecified;
            }
            set {
                this.VendorCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ComponentName {
            get {
                return this.componentNameField;
            }
            set {
                this.componentNameField = value;
            }
        }
        
        /// <remarks/>
        public string VendorName {
            get {
                return this.vendorNameField;
            }
            set {
                this.vendorNameField = value;
            }
        }
        
        /// <remarks/>
        public ushort VendorCode {
            get {
                return this.vendorCodeField;
            }
            set {
                this.vendorCodeField = value;
            }
        }
        
        /// <remarks/>
        public string DeviceName {
            get {
                return this.deviceNameField;
            }
            set {
                this.deviceNameField = value;
            }
        }
        
        /// <remarks/>
        public string DeviceID {
            get {
                return this.deviceIDField;
            }
            set {
                this.deviceIDField = value;
            }
        }
        
        /// <remarks/>
        public ushort Revision {
            get {
                return this.revisionField;
            }
            set {
                this.revisionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RevisionSpecified {
            get {
                return this.revisionFieldSpecified;
            }
            set {
                this.revisionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string HardwareRevision {
            get {
                return this.hardwareRevisionField;
            }
            set {
                this.hardwareRevisionField = value;
            }
        }
        
        /// <remarks/>
        public string SoftwareRevision {
            get {
                return this.softwareRevisionField;
            }
            set {
                this.softwareRevisionField = value;
            }
        }
        
        /// <remarks/>
        public string FirmwareLoaderRevision {
            get {
                return this.firmwareLoaderRevisionField;
            }
            set {
                this.firmwareLoaderRevisionField = value;
            }
        }
        
        /// <remarks/>
        public string OrderNumber {
            get {
                return this.orderNumberField;
            }
            set {
                this.orderNumberField = value;
            }
        }
        
        /// <remarks/>
        public int Instance {
            get {
                return this.instanceField;
            }
            set {
                this.instanceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InstanceSpecified {
            get {
                return this.instanceFieldSpecified;
            }
            set {
                this.instanceFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class IOFGType {
        
        private string iO_typeField_string;
        
        private IOFGTypePDOUT pDOUTField;
        
        private DataObject pDINField;
        
        private DataObject dIAGOUTField;
        
        private DataObject dIAGINField;
        
        private IOFGTypeSupportedQualifier supportedQualifierField;
        
        private int minimumDelaytimeField;
        
        private bool minimumDelaytimeFieldSpecified;
        
        private int maximumDelaytimeField;
        
        private bool maximumDelaytimeFieldSpecified;
        
        private IOFGTypeIO_type iO_typeField;
        
        private string fG_NameField;
       
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("IO_type")]
        public string IO_type_String {
            get {
                return this.iO_typeField_string;
            }
            set {
                this.iO_typeField_string = value;
            }
        }

        /// <remarks/>
        public IOFGType() {
            this.removableField = true;
            this.replaceField = false;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PDOUT")]
        public IOFGTypePDOUT PDOUT {
            get {
                return this.pDOUTField;
            }
            set {
                this.pDOUTField = value;
            }
        }
        
        /// <remarks/>
        public DataObject PDIN {
            get {
                return this.pDINField;
            }
            set {
                this.pDINField = value;
            }
        }
        
        /// <remarks/>
        public DataObject DIAGOUT {
            get {
                return this.dIAGOUTField;
            }
            set {
                this.dIAGOUTField = value;
            }
        }
        
        /// <remarks/>
        public DataObject DIAGIN {
            get {
                return this.dIAGINField;
            }
            set {
                this.dIAGINField = value;
            }
        }
        
        /// <remarks/>
        public IOFGTypeSupportedQualifier SupportedQualifier {
            get {
                return this.supportedQualifierField;
            }
            set {
                this.supportedQualifierField = value;
            }
        }
        
        /// <remarks/>
        public int minimumDelaytime {
            get {
                return this.minimumDelaytimeField;
            }
            set {
                this.minimumDelaytimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool minimumDelaytimeSpecified {
            get {
                return this.minimumDelaytimeFieldSpecified;
            }
            set {
                this.minimumDelaytimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int maximumDelaytime {
            get {
                return this.maximumDelaytimeField;
            }
            set {
                this.maximumDelaytimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maximumDelaytimeSpecified {
            get {
                return this.maximumDelaytimeFieldSpecified;
            }
            set {
                this.maximumDelaytimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public IOFGTypeIO_type IO_type {
            get {
                return this.iO_typeField;
            }
            set {
                this.iO_typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FG_Name {
            get {
                return this.fG_NameField;
            }
            set {
                this.fG_NameField = value;
            }
        }
    }

    /// <remarks/>
    public partial class IOFGType {
        
        private bool removableField;
        
        private bool replaceField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Removable {
            get {
                return this.removableField;
            }
            set {
                this.removableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Replace {
            get {
                return this.replaceField;
            }
            set {
                this.replaceField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SubDeviceType {
        
        private VendorRecommendationType[] vendorRecommandationField;
        
        private SubDeviceTypeSCP[] sCPFieldCompatibilty;
        
        private DeviceInfoType deviceInfoField;
        
        private SubDeviceTypeSCP sCPField;
        
        private SubDeviceTypeGDP gDPField;
        
        private SubDeviceTypeFSP[] fSPField;
        
        private ConnectionType connectionField;
        
        private object[] itemsField;
        
        private string subDeviceParametersFileField;
        
        private string nameOfSubDeviceField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VendorRecommandation")]
        public VendorRecommendationType[] VendorRecommandation {
            get {
                return this.vendorRecommandationField;
            }
            set {
                this.vendorRecommandationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SCP")]
        public SubDeviceTypeSCP[] SCPCompatibilty {
            get {
                return this.sCPFieldCompatibilty;
            }
            set {
                this.sCPFieldCompatibilty = value;
            }
        }
        
        /// <remarks/>
        public DeviceInfoType DeviceInfo {
            get {
                return this.deviceInfoField;
            }
            set {
                this.deviceInfoField = value;
            }
        }
        
        /// <remarks/>
        public SubDeviceTypeSCP SCP {
            get {
                return this.sCPField;
            }
            set {
                this.sCPField = value;
            }
        }
        
        /// <remarks/>
        public SubDeviceTypeGDP GDP {
            get {
                return this.gDPField;
            }
            set {
                this.gDPField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("FSP")]
        public SubDeviceTypeFSP[] FSP {
            get {
                return this.fSPField;
            }
            set {
                this.fSPField = value;
            }
        }
        
        /// <remarks/>
        public ConnectionType Connection {
            get {
                return this.connectionField;
            }
            set {
                this.connectionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VendorRecSimple", typeof(VendorRecommendationTypeSimple))]
        [System.Xml.Serialization.XmlElementAttribute("VendorRecommendation", typeof(VendorRecommendationType))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SubDeviceParametersFile {
            get {
                return this.subDeviceParametersFileField;
            }
            set {
                this.subDeviceParametersFileField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NameOfSubDevice {
            get {
                return this.nameOfSubDeviceField;
            }
            set {
                this.nameOfSubDeviceField = value;
            }
        }
    }
}
