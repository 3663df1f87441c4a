// The SDDML schema classes (the Sercos III device description, read by XmlSerializer) that the converter
// and its helpers use and the first commit does not hold, written from their callers in the form of the others.
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    using System.Xml.Serialization;

    [XmlRoot("Device")]
    public partial class Device
    {
        /// <summary>
        /// Deserialization succeeds only if the root element is named Device. A missing DeviceInfo
        /// child leaves this property null.
        /// </summary>
        [XmlElement("DeviceInfo")]
        public DeviceInfoType DeviceInfo { get; set; }

        /// <summary>
        /// Each DeviceStructure child becomes one entry, in document order. If no such child
        /// appears, the array stays null rather than empty, so a loop over it needs a null check
        /// first.
        /// </summary>
        [XmlElement("DeviceStructure")]
        public DeviceStructureType[] DeviceStructure { get; set; }

        [XmlElement("GlobalCondition")]
        public ConditionType[] GlobalCondition { get; set; }

        [XmlElement("SDDML_Version")]
        public DeviceSDDML_Version SDDML_Version { get; set; }
    }

    public partial class DeviceSDDML_Version
    {
        /// <summary>
        /// The revisions are read as integers. For example, MajorRevision="1" MinorRevision="3"
        /// gives 1 and 3. An absent attribute leaves 0, and text that is not an integer makes
        /// deserialization throw.
        /// </summary>
        [XmlAttribute]
        public int MajorRevision { get; set; }

        [XmlAttribute]
        public int MinorRevision { get; set; }
    }

    public partial class DeviceInfoType
    {
        [XmlElement("Pictures")]
        public DeviceInfoTypePictures Pictures { get; set; }

        /// <summary>
        /// UserName and UserText share one type. Each repeated element becomes one entry holding
        /// its lang attribute and its text, so several languages sit side by side.
        /// </summary>
        [XmlElement("UserName")]
        public DeviceInfoTypeUserName[] UserName { get; set; }

        [XmlElement("UserText")]
        public DeviceInfoTypeUserName[] UserText { get; set; }
    }

    public partial class DeviceInfoTypePictures
    {
        [XmlAttribute]
        public string Graphic { get; set; }

        [XmlAttribute]
        public string Icon { get; set; }
    }

    public partial class DeviceInfoTypeUserName
    {
        [XmlAttribute]
        public string lang { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    public partial class DeviceStructureType
    {
        [XmlElement("SERCOSIII_Interface")]
        public DeviceStructureTypeSERCOSIII_Interface SERCOSIII_Interface { get; set; }
    }

    public partial class DeviceStructureTypeSERCOSIII_Interface
    {
        /// <summary>
        /// Only one ElectronicLabel is read here, while SubDeviceTypeGDP keeps an array of them.
        /// </summary>
        [XmlElement("ElectronicLabel")]
        public ElectronicLabelType ElectronicLabel { get; set; }

        [XmlElement("DeviceType")]
        public DeviceStructureTypeSERCOSIII_InterfaceDeviceType DeviceType { get; set; }

        [XmlElement("SubDevice")]
        public SubDeviceType[] SubDevice { get; set; }
    }

    public partial class DeviceStructureTypeSERCOSIII_InterfaceDeviceType
    {
        /// <summary>
        /// The element name picks the class put into Item: Module yields the Module type and Slave
        /// yields the Slave type. A reader therefore tests Item with is or as. If neither element
        /// is present, Item is null.
        /// </summary>
        [XmlElement("Module", typeof(DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeModule))]
        [XmlElement("Slave", typeof(DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeSlave))]
        public object Item { get; set; }
    }

    public partial class DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeModule
    {
    }

    public partial class DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeSlave
    {
    }

    public partial class SCPType
    {
        /// <summary>
        /// SubDeviceTypeSCP derives from this type, so SubDeviceTypeSCP elements fill the same
        /// Classes, ProfileName and revision members.
        /// </summary>
        [XmlElement("Classes")]
        public SubDeviceTypeSCPClasses Classes { get; set; }

        [XmlAttribute]
        public string ProfileName { get; set; }

        /// <summary>
        /// The value is read as unsigned, so a negative or non-numeric value throws on
        /// deserialization. With no Specified flag, an absent attribute cannot be told apart from
        /// 0.
        /// </summary>
        [XmlAttribute]
        public uint SERCOSIIIProfileRevisionNumber { get; set; }
    }

    public partial class SubDeviceTypeSCP : SCPType
    {
    }

    public partial class SCP_OvSCap_StructureType
    {
        [XmlElement("OversamplingDomain")]
        public SCP_OvSCap_StructureTypeOversamplingDomain OversamplingDomain { get; set; }
    }

    public partial class SCP_OvSCap_StructureTypeOversamplingDomain
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public uint MinSampleTime { get; set; }

        /// <summary>
        /// ushort caps the value at 65535. A larger number in the file makes deserialization throw;
        /// it does not wrap around.
        /// </summary>
        [XmlAttribute]
        public ushort MaxNbOfSamples { get; set; }

        /// <summary>The numbers of samples the domain allows, separated by commas.</summary>
        [XmlAttribute]
        public string ListOfPossibleNbOfSamples { get; set; }

        /// <summary>
        /// Phase shifts are parsed in the XML number format, with a dot as the decimal separator
        /// whatever the machine culture, for example "0.5".
        /// </summary>
        [XmlAttribute]
        public double MinPhaseShift { get; set; }

        [XmlAttribute]
        public double MaxPhaseShift { get; set; }

        [XmlAttribute]
        public ushort MaxQuantityOfOVSCapability { get; set; }

        [XmlAttribute]
        public uint MaxNbOfInstances { get; set; }

        /// <summary>
        /// Each repeated ConfigurableIDNObject element becomes one entry. The array is null when
        /// there are none.
        /// </summary>
        [XmlElement("ConfigurableIDNObject")]
        public SCP_OvSCap_StructureTypeOversamplingDomainConfigurableIDNObject[] ConfigurableIDNObject { get; set; }
    }

    public partial class SCP_OvSCap_StructureTypeOversamplingDomainConfigurableIDNObject
    {
        [XmlAttribute]
        public string IDNOfOVS { get; set; }

        [XmlAttribute]
        public uint Length { get; set; }

        /// <summary>
        /// The serializer sets LengthSpecified to true only when the Length attribute is present,
        /// and when writing it emits Length only while the flag is true. So Length 0 with the flag
        /// false means the attribute was absent, not that its value was zero.
        /// </summary>
        [XmlIgnore]
        public bool LengthSpecified { get; set; }

        [XmlAttribute]
        public uint Offset { get; set; }

        /// <summary>
        /// Offset follows the same rule as Length: OffsetSpecified tells a written 0 apart from a
        /// missing attribute.
        /// </summary>
        [XmlIgnore]
        public bool OffsetSpecified { get; set; }
    }

    public partial class ConnectionType
    {
    }

    public partial class SubDeviceTypeGDP
    {
        [XmlElement("Classes")]
        public SubDeviceTypeGDPClasses Classes { get; set; }

        /// <summary>
        /// A GDP may list several electronic labels, one entry per repeated element.
        /// </summary>
        [XmlElement("ElectronicLabel")]
        public ElectronicLabelType[] ElectronicLabel { get; set; }

        [XmlAttribute]
        public string ProfileName { get; set; }
    }

    public partial class SubDeviceTypeGDPClasses
    {
        [XmlElement("CIPSafetyDev")]
        public CIPSafetyDevType CIPSafetyDev { get; set; }
    }

    public partial class SubDeviceTypeSCPClasses
    {
        /// <summary>
        /// A class element that is present yields a non-null instance and an absent one leaves
        /// null, so offering a class can be told apart from not offering it.
        /// </summary>
        [XmlElement("Synchronization")]
        public SCPClassType Synchronization { get; set; }

        [XmlElement("WatchdogOfConnection")]
        public SCPClassType WatchdogOfConnection { get; set; }

        [XmlElement("Hotplug")]
        public SCPClassType Hotplug { get; set; }

        [XmlElement("NRTchannel")]
        public SCPClassType NRTchannel { get; set; }

        [XmlElement("VariableConfigurationOfConnections")]
        public SCPVariableConfigurationType VariableConfigurationOfConnections { get; set; }

        /// <summary>
        /// The same oversampling type also appears under the IDN lists of configurable data, so one
        /// reader can serve both places.
        /// </summary>
        [XmlElement("Oversampling_Basic")]
        public SCP_OvSCap_StructureType[] Oversampling_Basic { get; set; }

        [XmlElement("SercosMessagingProtocol")]
        public SCP_SMP_StructureType SercosMessagingProtocol { get; set; }
    }

    public partial class SCP_SMP_StructureType
    {
        [XmlElement("Container")]
        public SCP_SMP_StructureTypeContainer[] Container { get; set; }
    }

    public partial class SCP_SMP_StructureTypeContainer
    {
        /// <summary>
        /// Minimum and maximum container lengths are read independently as unsigned integers, and
        /// this class does not enforce their order.
        /// </summary>
        [XmlAttribute]
        public uint MinLengthOfContainer { get; set; }

        [XmlAttribute]
        public uint MaxLengthOfContainer { get; set; }
    }

    public partial class SCPClassType
    {
    }

    public partial class SCPVariableConfigurationType
    {
        /// <summary>
        /// Producer and consumer lists share one type, so each can carry its own text list and its
        /// own oversampling entries.
        /// </summary>
        [XmlElement("IDNlistOfConfigurableDataAsProducer")]
        public IDNListOfConfigurableDataType IDNlistOfConfigurableDataAsProducer { get; set; }

        [XmlElement("IDNlistOfConfigurableDataAsConsumer")]
        public IDNListOfConfigurableDataType IDNlistOfConfigurableDataAsConsumer { get; set; }
    }

    public partial class IDNListOfConfigurableDataType
    {
        /// <summary>
        /// The IDN list is the element's own text, kept as one raw string. Oversampling_Basic
        /// children inside the same element are read beside it into their own array.
        /// </summary>
        [XmlText]
        public string IDNList { get; set; }

        [XmlElement("Oversampling_Basic")]
        public SCP_OvSCap_StructureType[] Oversampling_Basic { get; set; }
    }

    public partial class SubDeviceTypeFSP
    {
        /// <summary>
        /// Items keeps IOModul, Connector and PluggableModuleTypeCode children mixed in document
        /// order, each as the class chosen by its element name. A reader filters by type, for
        /// example with OfType&lt;FSPTypeIOModul&gt;().
        /// </summary>
        [XmlElement("IOModul", typeof(FSPTypeIOModul))]
        [XmlElement("Connector", typeof(FSPTypeConnector))]
        [XmlElement("PluggableModuleTypeCode", typeof(FSPTypePluggableModuleTypeCode))]
        public object[] Items { get; set; }

        [XmlAttribute]
        public string ProfileName { get; set; }

        [XmlAttribute]
        public uint SERCOSIIIProfileRevisionNumber { get; set; }
    }

    public partial class FSPTypeIOModul
    {
        [XmlElement("IOFG")]
        public FSPTypeIOModulIOFG[] IOFG { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string ModuleTypeCode { get; set; }

        [XmlAttribute]
        public string ModuleRefId { get; set; }

        [XmlAttribute]
        public string Graphic { get; set; }

        [XmlAttribute]
        public string Icon { get; set; }

        /// <summary>
        /// XML booleans accept "true", "false", "1" and "0". Any other text throws on
        /// deserialization.
        /// </summary>
        [XmlAttribute]
        public bool Pluggable { get; set; }

        /// <summary>
        /// PluggableSpecified is true only when Pluggable was written, so a false Pluggable can be
        /// told apart from an absent one.
        /// </summary>
        [XmlIgnore]
        public bool PluggableSpecified { get; set; }
    }

    public partial class FSPTypeIOModulIOFG : IOFGType
    {
        [XmlElement("PropritaryParameterSet")]
        public FSPTypeIOModulIOFGPropritaryParameterSet[] PropritaryParameterSet { get; set; }
    }

    public partial class FSPTypeIOModulIOFGPropritaryParameterSet
    {
        [XmlElement("Data")]
        public ParameterDataType Data { get; set; }

        /// <summary>
        /// Attribute names match exactly and are case-sensitive, so "editable" and "visible" fill
        /// these properties but "Editable" would not. Absent attributes leave false.
        /// </summary>
        [XmlAttribute]
        public bool editable { get; set; }

        [XmlAttribute]
        public bool visible { get; set; }
    }

    public partial class FSPTypeConnector
    {
        [XmlElement("Interface")]
        public object[] Interface { get; set; }

        [XmlAttribute]
        public string Direction { get; set; }
    }

    public partial class FSPTypePluggableModuleTypeCode
    {
        /// <summary>
        /// The type code is the element's text. The slot attributes below stay raw strings, and no
        /// slot list is parsed in this class.
        /// </summary>
        [XmlText]
        public string PluggableModuleTypeCode { get; set; }

        [XmlAttribute]
        public string ModuleRefId { get; set; }

        [XmlAttribute]
        public string AllowedInSlots { get; set; }

        [XmlAttribute]
        public string FixedInSlots { get; set; }

        [XmlAttribute]
        public string UsedInSlots { get; set; }

        [XmlAttribute]
        public bool IsSubBusSlave { get; set; }

        [XmlAttribute]
        public ushort VendorCode { get; set; }

        /// <summary>
        /// VendorCodeSpecified tells a written VendorCode of 0 apart from a missing one. When
        /// writing, VendorCode is emitted only while the flag is true.
        /// </summary>
        [XmlIgnore]
        public bool VendorCodeSpecified { get; set; }
    }

    public partial class IOFGTypePDOUT : DataObject
    {
    }

    public partial class DataObjectQuantity
    {
        [XmlAttribute]
        public string IDN { get; set; }

        /// <summary>
        /// The element text is parsed as an int, so &lt;Quantity&gt;4&lt;/Quantity&gt; gives 4.
        /// Empty or non-numeric text throws during deserialization.
        /// </summary>
        [XmlText]
        public int Value { get; set; }
    }

    public partial class DataObjectWidth
    {
        [XmlAttribute]
        public string IDN { get; set; }

        /// <summary>
        /// Width follows the same parsing rule as Quantity: its text must be a whole number.
        /// </summary>
        [XmlText]
        public int Value { get; set; }
    }

    public partial class DataObjectUniqueName
    {
        [XmlAttribute]
        public string GlobalCondition { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    public partial class DataObjectMultiplicity
    {
        /// <summary>
        /// Each repeated ChannelName element adds one string, in document order.
        /// </summary>
        [XmlElement("ChannelName")]
        public string[] ChannelName { get; set; }

        [XmlElement("Quantity")]
        public DataObjectQuantity Quantity { get; set; }

        [XmlElement("Width")]
        public DataObjectWidth Width { get; set; }

        [XmlElement("UniqueName")]
        public DataObjectUniqueName UniqueName { get; set; }
    }

    public partial class ParameterDataType
    {
        [XmlElement("IDN")]
        public ParameterDataTypeIDN IDN { get; set; }

        /// <summary>
        /// Items keeps BitSection and BitDescription children in document order, and their two
        /// classes tell them apart.
        /// </summary>
        [XmlElement("BitSection", typeof(ParameterDataTypeBitSection))]
        [XmlElement("BitDescription", typeof(BitDescriptionType))]
        public object[] Items { get; set; }

        [XmlElement("Condition")]
        public ConditionType[] Condition { get; set; }
    }

    public partial class ParameterDataTypeIDN
    {
        [XmlText]
        public string Value { get; set; }

        [XmlAttribute]
        public int length { get; set; }

        /// <summary>
        /// lengthSpecified is set only when the length attribute appears. The phase attribute below
        /// has no such flag, so a missing phase reads as 0.
        /// </summary>
        [XmlIgnore]
        public bool lengthSpecified { get; set; }

        [XmlAttribute]
        public int phase { get; set; }

        [XmlAttribute]
        public bool ProcedureCommand { get; set; }

        /// <summary>
        /// An attribute value that matches no member of the enum makes deserialization throw.
        /// SubdeviceLevelSpecified records whether the attribute was present.
        /// </summary>
        [XmlAttribute]
        public ParameterDataTypeIDNSubdeviceLevel SubdeviceLevel { get; set; }

        [XmlIgnore]
        public bool SubdeviceLevelSpecified { get; set; }
    }

    public partial class ConditionType
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string BitDescription { get; set; }

        [XmlAttribute]
        public string Attribute { get; set; }

        [XmlAttribute]
        public string AttributeValue { get; set; }
    }

    public partial class VendorRecommendationType
    {
        [XmlElement("IDN")]
        public VendorRecommendationTypeIDN IDN { get; set; }
    }

    public partial class VendorRecommendationTypeIDN
    {
        /// <summary>
        /// Three element names map to three classes here. ParameterBitSection gives
        /// ParameterDataTypeBitSection, while BitSection gives BitSectionTypeBitSection.
        /// </summary>
        [XmlElement("BitSection", typeof(BitSectionTypeBitSection))]
        [XmlElement("BitDescription", typeof(BitDescriptionType))]
        [XmlElement("ParameterBitSection", typeof(ParameterDataTypeBitSection))]
        public object[] Items { get; set; }

        [XmlElement("Condition")]
        public ConditionType[] Condition { get; set; }

        [XmlAttribute]
        public string IDN { get; set; }

        [XmlAttribute]
        public bool HastobeWritten { get; set; }

        [XmlAttribute]
        public bool Editable { get; set; }

        [XmlAttribute]
        public bool ProcedureCommand { get; set; }

        [XmlAttribute]
        public int RecommendedMinimumPhase { get; set; }

        /// <summary>
        /// RecommendedMinimumPhase is optional with a flag, unlike Phase in
        /// VendorRecommendationTypeSimple, which reads as 0 when absent.
        /// </summary>
        [XmlIgnore]
        public bool RecommendedMinimumPhaseSpecified { get; set; }
    }

    public partial class VendorRecommendationTypeSimple
    {
        [XmlElement("ValueDescription")]
        public BitDescriptionTypeSimple[] ValueDescription { get; set; }

        [XmlAttribute]
        public string IDN { get; set; }

        [XmlAttribute]
        public bool HastobeWritten { get; set; }

        [XmlAttribute]
        public bool ProcedureCommand { get; set; }

        [XmlAttribute]
        public int Phase { get; set; }
    }

    public partial class BitDescriptionTypeSimple
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public int ByteOffset { get; set; }

        [XmlAttribute]
        public int BitOffset { get; set; }

        [XmlAttribute]
        public bool IsBigEndian { get; set; }

        /// <summary>
        /// These enum attributes have no Specified flag. An absent attribute leaves the enum's zero
        /// value, and an unknown name throws.
        /// </summary>
        [XmlAttribute]
        public SERCOSDataLength SERCOSDataLength { get; set; }

        [XmlAttribute]
        public SERCOSDataFormat SERCOSDataFormat { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }

    public partial class BitDescriptionType
    {
        [XmlElement("PossibleValue")]
        public BitDescriptionTypePossibleValue[] PossibleValue { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public int ByteOffset { get; set; }

        [XmlAttribute]
        public int BitOffset { get; set; }

        [XmlAttribute]
        public int Length { get; set; }

        [XmlAttribute]
        public bool Editable { get; set; }

        [XmlAttribute]
        public bool Visible { get; set; }

        [XmlAttribute]
        public bool IsBigEndian { get; set; }

        [XmlIgnore]
        public bool IsBigEndianSpecified { get; set; }

        /// <summary>
        /// DataType and Datatype are read as two separate attributes, each with its own Specified
        /// flag. A reader checks both flags to see which spelling the file used.
        /// </summary>
        [XmlAttribute]
        public BitdescriptionDataType DataType { get; set; }

        [XmlIgnore]
        public bool DataTypeSpecified { get; set; }

        [XmlAttribute]
        public BitdescriptionDataType Datatype { get; set; }

        [XmlIgnore]
        public bool DatatypeSpecified { get; set; }

        [XmlAttribute]
        public SERCOSDataLength SERCOSDataLength { get; set; }

        [XmlIgnore]
        public bool SERCOSDataLengthSpecified { get; set; }

        /// <summary>
        /// Minimum and Maximum stay raw strings and are not parsed as numbers in this class.
        /// </summary>
        [XmlAttribute]
        public string Minimum { get; set; }

        [XmlAttribute]
        public string Maximum { get; set; }
    }

    public partial class BitDescriptionTypePossibleValue
    {
        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public SERCOSDataFormat SERCOSDataFormat { get; set; }

        [XmlAttribute]
        public string Condition { get; set; }

        [XmlAttribute]
        public bool ValueEditable { get; set; }

        [XmlAttribute]
        public bool Default { get; set; }

        /// <summary>
        /// DefaultSpecified is false when the Default attribute is absent. In that case Default
        /// also reads false, so the flag is what marks a value as explicitly non-default.
        /// </summary>
        [XmlIgnore]
        public bool DefaultSpecified { get; set; }
    }

    public partial class BitSectionTypeBitSection
    {
        /// <summary>
        /// This class contains itself, so bit sections nest to any depth, with BitDescription
        /// entries as leaves, in document order.
        /// </summary>
        [XmlElement("BitSection", typeof(BitSectionTypeBitSection))]
        [XmlElement("BitDescription", typeof(BitDescriptionType))]
        public object[] Items { get; set; }

        [XmlAttribute]
        public string Name { get; set; }
    }

    public partial class ParameterDataTypeBitSection
    {
        [XmlElement("BitSection", typeof(BitSectionTypeBitSection))]
        [XmlElement("BitDescription", typeof(BitDescriptionType))]
        public object[] Items { get; set; }

        [XmlAttribute]
        public string Name { get; set; }
    }

    public partial class CIPSafetyDevType
    {
        [XmlElement("SafetyApplication")]
        public SafetyApplicationType[] SafetyApplication { get; set; }

        [XmlElement("Profile")]
        public CIPSafetyDevTypeProfile[] Profile { get; set; }

        [XmlElement("ConfigurationData")]
        public CIPSafetyDevTypeConfigurationData ConfigurationData { get; set; }
    }

    public partial class CIPSafetyDevTypeProfile
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The assembly list is kept as the raw attribute text.
        /// </summary>
        [XmlAttribute]
        public string LIstOfCIPAssemblies { get; set; }
    }

    public partial class CIPSafetyDevTypeConfigurationData
    {
        [XmlAttribute]
        public uint ConfigurationDataSize { get; set; }
    }

    public partial class SafetyApplicationType
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public uint CIPAssemblyInstanceNumber { get; set; }

        /// <summary>
        /// The hexBinary attribute turns each pair of hex digits into one byte, so "0A1F" gives
        /// {0x0A, 0x1F}. A non-hex character throws on deserialization.
        /// </summary>
        [XmlAttribute(DataType = "hexBinary")]
        public byte[] ApplicationType { get; set; }
    }
}
