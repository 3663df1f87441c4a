/*
 * Collects the fixed codes that the Sercos III device editor shares: device type numbers, the IDNs
 * it reads, numeric write addresses for master, slave, connection, module and function group
 * settings, and string keys for the parameter, cross-communication and function group data sets.
 * It also holds bit values for splitting a Sercos attribute into its FSP and SCP fields. Every
 * member is static readonly, so each value is fixed when the type is initialized, but unlike a
 * const it cannot serve as a case label or an attribute argument.
 */
using _3S.ElreVia.Core;
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Abstract and holding only static members, so code reads these values through the type name
    /// and never creates an instance.
    /// </summary>
    public abstract class Sercos3Constants
    {
        /// <summary>
        /// string-literals
        /// </summary>
        public static readonly string LANG_DE = "de-de";
        public static readonly string LANG_EN = "en-en";

        /// <summary>
        /// type of Device
        /// </summary>
        public static readonly int SERCOSMASTER_TYPE = 70;
        /// <summary>
        /// The master, slave, module, safety module and connector module types use the consecutive
        /// values 70 to 74; LOGICAL_TYPE stands apart at 151.
        /// </summary>
        public static readonly int SERCOSSLAVE_TYPE = 71;
        public static readonly int SERCOSMODUL_TYPE = 72;
        public static readonly int SERCOSMODULSAFETY_TYPE = 73;
        public static readonly int SERCOSSLAVE_CONNECTOR_MODULE_TYPE = 74;
        public static readonly int LOGICAL_TYPE = 151;
        /// <summary>
        /// IDN of Parameter to read
        /// </summary>
        public static readonly uint IDN1101 = 1101; // S-0-1101, network access time optimization time
        public static readonly uint IDN1517 = 1517; // S-0-1517, Sercos III version and feature list
        public static readonly uint IDN1830 = 1830; // S-0-1830, Control word for Drive Control Devices
        public static readonly uint IDN1150 = 1150; // S-0-1150, Switch voltage supply parameter
        /// <summary>
        /// writeAddressValues for the settings
        /// </summary>
        public static readonly int SERCOS_MASTERCYCLETIME = 0x100;
        /// <summary>
        /// Master settings are spaced 0x10 apart, from 0x100 for the cycle time up to 0x190 for the
        /// auto restart flag, so each setting has its own address slot.
        /// </summary>
        public static readonly int SERCOS_MASTERNRTCHANNELTIMEWIDTH = 0x110;
        public static readonly int SERCOS_MASTERIPMAXTRANSMISSION = 0x120;
        public static readonly int SERCOS_MASTERTIMINGMETHOD = 0x130;
        public static readonly int SERCOS_MASTERHOTPLUGENABLE = 0x140;
        public static readonly int SERCOS_MASTERCOMVERSION = 0x150;
        public static readonly int SERCOS_MASTERIPADDRESS = 0x160;
        public static readonly int SERCOS_MASTERSUBNETMASK = 0x170;
        public static readonly int SERCOS_MASTERTOPOLOGYBYINDEX = 0x180;//the topologyIndex index of IDN 1063
            //First version:on condition of obervation on S-0-1045.0.19(IDN1372) (1063 Legacy List)
            //Second version: observing S-0-1020.0.7(IDN1397) (1063 New list

        public static readonly int SERCOS_AUTORESTARTMASTER = 0x190;

        /// <summary>
        /// The cross-communication addresses sit above the master range: 0x200 for support, 0x400
        /// for the count, and SERCOS_FIRSTCCPARAMETER one above that at 0x401.
        /// </summary>
        public static readonly int SERCOS_SUPPORTSCC = 0x200;

        public static readonly int SERCOS_NUMBEROFCC = 0x400;
        public static readonly int SERCOS_FIRSTCCPARAMETER = 0x401;

        // keys for the CC Classes
        public static readonly string SERCOS_CC_PRODUCERTOPOLOGICALADDRESS = "ProducerTopologicalAddress";
        /// <summary>
        /// Keys for the fields of one cross-communication entry; each text is the name part of its
        /// constant, so SERCOS_CC_CYCLETIME gives "CycleTime".
        /// </summary>
        public static readonly string SERCOS_CC_PRODUCERIDN = "ProducerIDN";
        public static readonly string SERCOS_CC_CONSUMERTOPOLOGICALADDRESS = "ConsumerTopologicalAddress";
        public static readonly string SERCOS_CC_CONSUMERIDN = "ConsumerIDN";
        public static readonly string SERCOS_CC_CYCLETIME = "CycleTime";
        public static readonly string SERCOS_CC_PRODUCERNAME = "ProducerName";
        public static readonly string SERCOS_CC_PRODUCERIDNNAME = "ProducerIDNName";
        public static readonly string SERCOS_CC_CONSUMERNAME = "ConsumerName";
        public static readonly string SERCOS_CC_CONSUMERIDNNAME = "ConsumerIDNName";
        /// <summary>
        /// Equals 2 to the power 32, which is one more than uint.MaxValue. It therefore lies clear
        /// of every value that fits in 32 bits, and the field has to be a long to hold it.
        /// </summary>
        public static readonly long SERCOS_CC_POSITION_ID = 0x100000000;

        // private for dialog
        public static readonly int SERCOS_DUMMY = 0x1;
        /// <summary>
        /// Both dialog values lie below the master setting addresses, which start at 0x100.
        /// </summary>
        public static readonly int SERCOS_DIALOGSWITCH = 0x10;

        // private for Slave general
        public static readonly int SERCOS_SLAVEOPTIONAL = 0x10100;
        /// <summary>
        /// The slave general addresses step by one from 0x10100 to 0x10108, and the slave info
        /// addresses below continue the same run.
        /// </summary>
        public static readonly int SERCOS_SLAVEACTIVE = 0x10101;
        public static readonly int SERCOS_SLAVELABELCHECK = 0x10102;
        public static readonly int SERCOS_SLAVEVENDORNAME = 0x10103;
        public static readonly int SERCOS_SLAVEVENDORCODE = 0x10104;
        public static readonly int SERCOS_SLAVEDEVICENAME = 0x10105;
        public static readonly int SERCOS_SLAVEDEVICEID = 0x10106;
        public static readonly int SERCOS_SLAVESERCOSADDRESS = 0x10107;
        public static readonly int SERCOS_SLAVEDEVICENUMBER = 0x10108;

        // private for Slave info
        public static readonly int SERCOS_SLAVETOPOLOGICALADDRESS = 0x10109;
        /// <summary>
        /// Continues directly after SERCOS_SLAVETOPOLOGICALADDRESS, so the whole slave run from
        /// 0x10100 to 0x1010d has no gap.
        /// </summary>
        public static readonly int SERCOS_SLAVEFSPTYPE = 0x1010a;
        public static readonly int SERCOS_SLAVEPOSSIBLESERCADDRLIST = 0x1010b;
        public static readonly int SERCOS_SLAVEREVISION = 0x1010c;
        public static readonly int SERCOS_SCPTYPELIST = 0x1010d;

        // private for Slave diagnosis connection
        public static readonly int SERCOS_SLAVEDIAGSTRING = 0x10500;
        /// <summary>
        /// The diagnosis pair, the cycle factor and connection check pair, and the connection
        /// config pair start at 0x10500, 0x10600 and 0x10700, and each pair steps by one.
        /// </summary>
        public static readonly int SERCOS_SLAVEDIAGSTRINGACK = 0x10501;

        public static readonly int SERCOS_SLAVECYCLEFACTOR = 0x10600;
        public static readonly int SERCOS_SLAVECONNECTIONCHECK = 0x10601;

        public static readonly int SERCOS_CONNECTIONCONFIGDEFAULT = 0x10700;
        public static readonly int SERCOS_CONNECTIONCONFIG = 0x10701;

        // private for MODULE
        public static readonly int SERCOS_MODULEDIAGNOSIS = 0x10780;

        /// <summary>
        /// AddressInformation of the connections
        /// </summary>
        public static readonly int NUMBEROFCONNECTIONS = 0x30000;
        /// <summary>
        /// FIRSTCONNECTION lies 0x10 above NUMBEROFCONNECTIONS, and FIRSTCONNECTIONLIST lies 0x1010
        /// above it.
        /// </summary>
        public static readonly int FIRSTCONNECTION = 0x30010;
        public static readonly int FIRSTCONNECTIONLIST = 0x31010;

        public static readonly int NUMBEROFSAFETYCONNECTIONSSMP = 0x32000;
        /// <summary>
        /// The safety connection addresses keep the same 0x10 gap between the count and the first
        /// entry as the ordinary connections above.
        /// </summary>
        public static readonly int FIRSTSAFETYCONNECTIONSSMP = 0x32010;

        public static readonly int SERCOS_CSOS_SAFETYPARAM = 0x60000;
        /// <summary>
        /// The two CSoS values are adjacent, at 0x60000 and 0x60001.
        /// </summary>
        public static readonly int SERCOS_CSOS_CONFIGPARAM = 0x60001;

        //writeAddressValues for Devicecreation
        //module
        public static readonly int MODULTYPECODESOLL = 0x10000;//IDN1000 x%DL,

        public static readonly int SDDMAJORREVISION = 0x100010;//IDN 1040
        /// <summary>
        /// The major and minor revision addresses are adjacent, at 0x100010 and 0x100011, far above
        /// MODULTYPECODESOLL at 0x10000.
        /// </summary>
        public static readonly int SDDMINORREVISION = 0x100011;

        //functiongroup
        public static readonly int FUNCTIONGROUPSTARTID = 0x10050; // + 0x10 * Functiongroupnumber

        /// <summary>
        /// Lies 0x500 above FUNCTIONGROUPSTARTID.
        /// </summary>
        public static readonly int FUNCTIONGROUPSTARTIDEXTENDED = 0x10550;

        /// <summary>
        /// Sits 0x10 below REPLACEDFGEIDN, the same count-then-entries gap that the connection
        /// addresses use.
        /// </summary>
        public static readonly int NUMBEROFREPLACEDFG = 0x20000;

        public static readonly int REPLACEDFGEIDN = 0x20010; // + 0x10 * functiongroupnumber

        public static readonly int NUMBEROFREPLACEDPARAM = 0x21000;  // + Functiongroupnumber

        public static readonly int REPLACEDFGPARAMEIDN = 0x21010; // + Functiongroupnumber
        /// <summary>
        /// Lies 0x10 above REPLACEDFGPARAMEIDN and 0x20 above NUMBEROFREPLACEDPARAM.
        /// </summary>
        public static readonly int REPLACEDFGPARAM = 0x21020; //+ Paramnumber  

        /// <summary>
        /// Has the same value, 0x30000, as NUMBEROFCONNECTIONS.
        /// </summary>
        public static readonly int FIRSTOVERSAMPLINGDATA = 0x30000;

        /// <summary>
        /// The output and input start addresses are 0x1000000 apart.
        /// </summary>
        public static readonly int OUTPUTSTARTADDRESS = 0x1000000;
        public static readonly int INPUTSTARTADDRESS = 0x2000000;

        public static readonly int NUMBERPARAMSPHASE2 = 0x10000000;
        /// <summary>
        /// The three phase count addresses step by 0x1000, from 0x10000000 for phase 2 to
        /// 0x10002000 for phase 4.
        /// </summary>
        public static readonly int NUMBERPARAMSPHASE3 = 0x10001000;
        public static readonly int NUMBERPARAMSPHASE4 = 0x10002000;
        public static readonly int NUMBERPARAMSDATAMASKOFFSET = 0x00010000; // + x*4

        // void* that contains the available Parameter
        public static readonly int NUMBEROFAVAILABLEPARAMS =0x20000000;
        /// <summary>
        /// Keys for one entry of the available-parameter set. AVAILABLEPARAM_IDN,
        /// SERCOSPARAMETER_IDN and FUNCTIONGROUP_IDN all have the text "IDN", and the two
        /// SercosAttribute keys have equal text too.
        /// </summary>
        public static readonly string AVAILABLEPARAM_IDN = "IDN";
        public static readonly string AVAILABLEPARAM_DEFAULTVALUE = "DefaultValue";
        public static readonly string AVAILABLEPARAM_MINVALUE = "MinValue";
        public static readonly string AVAILABLEPARAM_MAXVALUE = "MaxValue";
        public static readonly string AVAILABLEPARAM_REALTIME = "Realtime";
        public static readonly string AVAILABLEPARAM_WRITABLE = "Writable";
        public static readonly string AVAILABLEPARAM_READABLE = "Readable";
        public static readonly string AVAILABLEPARAM_PHASE2WRITEABLE = "Phase2Writeable";
        public static readonly string AVAILABLEPARAM_PHASE3WRITEABLE = "Phase3Writeable";
        public static readonly string AVAILABLEPARAM_PHASE4WRITEABLE = "Phase4Writeable";
        public static readonly string AVAILABLEPARAM_DATATYPE = "DataType";
        public static readonly string AVAILABLEPARAM_DIMENSION = "Dimension";
        public static readonly string AVAILABLEPARAM_SERCOSATTRIBUTE = "SercosAttribute";

        // void* that contains the settings
        public static readonly string SERCOSPARAMETER_LENGTHOFSTRUCT = "LengthOfStruct";
        public static readonly string SERCOSPARAMETER_IDN = "IDN";
        public static readonly string SERCOSPARAMETER_SIZE = "Size";
        public static readonly string SERCOSPARAMETER_ABORTIFERROR = "AbortIfError";
        public static readonly string SERCOSPARAMETER_JUMPTOLINE = "JumpToLine";
        public static readonly string SERCOSPARAMETER_LINE = "Line";
        public static readonly string SERCOSPARAMETER_SERCOSATTRIBUTE = "SercosAttribute";

        // void* for the functiongroup links
        public static readonly string FUNCTIONGROUP_CONFIGWRITEABLE = "CONFIGWRITEABLE";
        public static readonly string FUNCTIONGROUP_CONFIGWRITEPROTECT = "CONFIGWRITEPROTECT";
        public static readonly string FUNCTIONGROUP_CONFIGFG = "CONFIGFG";
        public static readonly string FUNCTIONGROUP_IDN = "IDN";
        public static readonly string FUNCTIONGROUP_OUTCHANNELNBR = "OUTCHANNELNBR";
        public static readonly string FUNCTIONGROUP_OUTCHANNELWIDTH = "OUTCHANNELWIDTH";
        public static readonly string FUNCTIONGROUP_OUTSERCOSATTRIBUTE = "OUTSERCOSATTRIBUTE";
        public static readonly string FUNCTIONGROUP_INCHANNELNBR = "INCHANNELNBR";
        public static readonly string FUNCTIONGROUP_INCHANNELWIDTH = "INCHANNELWIDTH";
        public static readonly string FUNCTIONGROUP_INSERCOSATTRIBUTE = "INSERCOSATTRIBUTE";
        /// <summary>
        /// Apart from the config and channel keys, the function group set has keys named like the
        /// fields of FunctionGroupItem: Removable, Replace, DiagIn, DiagOut, PDIn, PDOut and
        /// IoMonitoring.
        /// </summary>
        public static readonly string FUNCTIONGROUP_REMOVABLE = "Removable";
        public static readonly string FUNCTIONGROUP_REPLACE = "Replace";
        public static readonly string FUNCTIONGROUP_DIAGIN = "DiagIn";
        public static readonly string FUNCTIONGROUP_DIAGOUT = "DiagOut";
        public static readonly string FUNCTIONGROUP_PDIN = "PDIn";
        public static readonly string FUNCTIONGROUP_PDOUT = "PDOut";
        public static readonly string FUNCTIONGROUP_IOMONITORING = "IoMonitoring";

        // void* for the functiongroupData
        public static readonly string FUNCTIONGROUPDATA_CHANNELNBR = "CHANNELNBR";
        public static readonly string FUNCTIONGROUPDATA_CHANNELWIDTH = "CHANNELWIDTH";
        public static readonly string FUNCTIONGROUPDATA_CONFIGURABLEASCC = "ConfigurableAsCC";
        public static readonly string FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER = "ConfigurableOutsideContaine";

        // void* for the functiongroup IoMonitoring
        public static readonly string FUNCTIONGROUPIOMONITORING_IDN_IN = "IDN_IN";
        public static readonly string FUNCTIONGROUPIOMONITORING_IDN_OUT = "IDN_OUT";
        public static readonly string FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER = "ConfigurableOutsideContainerIoMonitoring";

        // static #define for the FunctionGroup information
        public static readonly int CONSTANT_CONFIGFG_DISABLEINPUTS = 0x02;
        /// <summary>
        /// Inputs and outputs use separate bits, so disabling both gives 0x03.
        /// </summary>
        public static readonly int CONSTANT_CONFIGFG_DISABLEOUTPUTS = 0x01;

        /// <summary>
        /// A ushort, the same type as FunctionGroupItem.uiConfigWriteable, unlike the int flags
        /// above it.
        /// </summary>
        public static readonly ushort CONSTANT_CONFIGWRITEABLE_ENABLE = 0x01;

        public static readonly int SAFETYEPI = 0x64;
        //obsolete
        public static readonly int NBROFSAFETYCONNECTION = 0x1000; // 4096
        /// <summary>
        /// filekeys and name prefixes
        /// </summary>

        public static readonly string PREFIX_COMMON = "Common";
        /// <summary>
        /// FILEKEY_COMMON_XML must stay below these three parts. Static field initializers run in
        /// textual order, so if it moved above them it would concatenate null parts as empty
        /// strings.
        /// </summary>
        public static readonly string INTERFACE_XML = "XML";
        public static readonly string FILEID_NATIVEDESCRIPTION = "NativeDescription";
        /// <summary>
        /// Evaluates to "Common.File.XML.NativeDescription".
        /// </summary>
        public static readonly string FILEKEY_COMMON_XML = PREFIX_COMMON + ".File." + INTERFACE_XML + "." + FILEID_NATIVEDESCRIPTION;

        /// <summary>
        /// Values of the Attributes Values of the Parameter, see SNOS
        /// </summary>
        public static readonly uint FSP_MASK              = 0xffff0000;
        /// <summary>
        /// FSP values live in the upper 16 bits that FSP_MASK selects. For an attribute of
        /// 0x00020300, attribute &amp; FSP_MASK gives 0x00020000, which equals FSP_DRIVE.
        /// </summary>
        public static readonly uint FSP_IO                = 0x00010000;
        public static readonly uint FSP_DRIVE             = 0x00020000;
        public static readonly uint FSP_ENCODER           = 0x00050000;
        public static readonly uint FSP_POWERSUPPLY       = 0x00070000;

        /// <summary>
        /// SCP values live in bits 8 to 15, which SCP_MASK selects. With the same attribute
        /// 0x00020300, attribute &amp; SCP_MASK gives 0x0300, which equals SCP_SYNC. SCP values are
        /// codes and not single bits (0x0300 contains the bits of both 0x0100 and 0x0200), so
        /// compare the masked value for equality rather than testing bits.
        /// </summary>
        public static readonly uint SCP_FIXCFG            = 0x00000100;
        public static readonly uint SCP_VARCFG            = 0x00000200;
        public static readonly uint SCP_SYNC              = 0x00000300;
        public static readonly uint SCP_WD                = 0x00000400;
        public static readonly uint SCP_DIAG              = 0x00000500;
        public static readonly uint SCP_RTB               = 0x00000600;
        public static readonly uint SCP_HP                = 0x00000700;
        public static readonly uint SCP_SMP               = 0x00000800;
        public static readonly uint SCP_MUX               = 0x00000900;
        public static readonly uint SCP_NRT               = 0x00000A00;
        public static readonly uint SCP_SIG               = 0x00000B00;
        public static readonly uint SCP_OvSBasic          = 0x00000C00;

        /// <summary>
        /// Covers the same bits 8 to 15 as every SCP value above, and none of the bits in FSP_MASK.
        /// </summary>
        public static readonly uint SCP_MASK              = 0x0000ff00;

        /// <summary>
        /// On one device the online view gets focus, prerequisites are that this device calculate the other devicename with ComponentCount
        /// entry must be in the file XML.cmpe   <XML priority="200000">ElreViaViewPrefix = "SercosIIIMasterPage"</XML>, etc...
        /// </summary>
        public static readonly string SERCOSIIIMASTERPAGE = "SercosIIIMasterPage";
        public static readonly string SERCOSIIIMODULEINITPAGE = "SercosIIIModuleInitPage";
        public static readonly string SERCOSIIIIOMAPPINGSAFETYPAGE = "SercosIIIIoMappingSafetyPage";
        public static readonly string SERCOSIIIIOMODULESAFETYPAGE = "SercosIIIModuleSafetyPage";
        public static readonly string SERCOSIIISLAVEPAGE = "SercosIIISlavePage";
        public static readonly string SERCOSIIIMODULEPAGE = "SercosIIIModulePage";
        public static readonly string SERCOSIIIMODULEREALTIMEDRIVEPAGE = "SercosIIIModuleRealTimeDrivePage";
        public static readonly string SERCOSIIIMODULEREALTIMEDATAPAGE = "SercosIIIModuleRealTimeDataPage";
        public static readonly string SERCOSIIICCPAGE = "SercosIIICCPage";
        public static readonly string SERCOSIIIOVERSAMPLINGPAGE = "SercosIIIOverSamplingPage";
    }
}
