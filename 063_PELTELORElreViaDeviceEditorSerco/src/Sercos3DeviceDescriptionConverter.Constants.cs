/*
 * Defines the shared string constants of the Sercos III device description converter, together
 * with a cached XML serializer and a small type-mapping helper. Most constants come in pairs: a
 * parameter key and a readable name shown to users. Composed keys take the form "<prefix>_<key>",
 * so the same base key placed in different structs still gets a distinct identifier. The
 * serializer reads and writes the SDDML device model and ignores a few members of it. The nested
 * InOutType helper turns raw type names into "std:"-qualified types and asks the description
 * builder to create them.
 */
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using System;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	public partial class Sercos3DeviceDescriptionConverter : IDeviceDescriptionConverter4, IDeviceDescriptionConverterMessages
	{

		#region Constants

		/// <summary>
		/// Static readonly initializers run in textual order within this file, so this field must
		/// stay above every field that concatenates it; if it were moved below, PREFIX_STD_BIT
		/// would see null and become ":BIT" instead of "std:BIT". The field is private, but the
		/// nested InOutType class can still read it.
		/// </summary>
		private static readonly string PREFIX_STD = "std";
		/// <summary>
		/// Qualified standard type names have the form "&lt;prefix&gt;:&lt;type&gt;", e.g.
		/// "std:BIT"; CreateInOutType builds names of the same shape at runtime.
		/// </summary>
		public static readonly string PREFIX_STD_BIT = PREFIX_STD + ":BIT";
        public static readonly string PREFIX_STD_BOOL = PREFIX_STD + ":BOOL";
        public static readonly string PREFIX_STD_INT = PREFIX_STD + ":INT";
		public static readonly string PREFIX_STD_SINT = PREFIX_STD + ":SINT";
		public static readonly string PREFIX_STD_DINT = PREFIX_STD + ":DINT";
		public static readonly string PREFIX_STD_UDINT = PREFIX_STD + ":UDINT";
		public static readonly string PREFIX_STD_UINT = PREFIX_STD + ":UINT";
		public static readonly string PREFIX_STD_USINT = PREFIX_STD + ":USINT";
		public static readonly string PREFIX_STD_BYTE = PREFIX_STD + ":BYTE";
		public static readonly string PREFIX_STD_WORD = PREFIX_STD + ":WORD";
		public static readonly string PREFIX_STD_DWORD = PREFIX_STD + ":DWORD";
		public static readonly string PREFIX_STD_LWORD = PREFIX_STD + ":LWORD";
		public static readonly string PREFIX_STD_STRING = PREFIX_STD + ":STRING";
		/// <summary>
		/// The length is part of the name, giving "std:STRING(10)", which is a different string
		/// from the plain "std:STRING" above.
		/// </summary>
		public static readonly string PREFIX_STD_STRING10 = PREFIX_STD + ":STRING(10)";
		public static readonly string PREFIX_STD_STRING255 = PREFIX_STD + ":STRING(255)";
		public static readonly string PREFIX_STD_REAL = PREFIX_STD + ":REAL";
		public static readonly string PREFIX_STD_LREAL = PREFIX_STD + ":LREAL";

		public static readonly string INTERFACE_SERCOS3 = "Sercos3";
		public static readonly string PREFIX_COMMON = "Common";

        public static readonly string PREFIX_LOCAL = "local";

		public static readonly string PREFIX_LOCAL_TYPES = "localTypes";

		/// <summary>
		/// These resolve to "Common.SercosIIIMaster" and "Common.SercosIIISlave", built from
		/// PREFIX_COMMON, which is declared above them.
		/// </summary>
		public static readonly string INTERFACE_COMMON_SERCOS3_MASTER = PREFIX_COMMON + ".SercosIIIMaster";
		public static readonly string INTERFACE_COMMON_SERCOS3_SLAVE = PREFIX_COMMON + ".SercosIIISlave";
		/// <summary>
		/// Resolves to "Common.Sercos3.Module"; this depends on both PREFIX_COMMON and
		/// INTERFACE_SERCOS3 being initialized before it.
		/// </summary>
		public static readonly string INTERFACE_COMMON_SERCOS3_MODULE = Sercos3DeviceDescriptionConverter.PREFIX_COMMON + "." + INTERFACE_SERCOS3 + ".Module";

		/// <summary>
		/// The struct name "StructAvailableParams" is kept separate from
		/// PREFIX_STRUCTAVAILABLEPARAMS ("AvailableParams"), and only the shorter prefix goes into
		/// the composed keys below.
		/// </summary>
		public static readonly string STRUCTAVAILABLEPARAMS = "StructAvailableParams";
		/// <summary>
		/// SERCOS_PARAMETER_* values are the internal keys; each is paired with a SERCOS_NAME_*
		/// display string further down.
		/// </summary>
		public static readonly string SERCOS_PARAMETER_IDN = "IDN";
		public static readonly string SERCOS_PARAMETER_IDN_IN = "IDN_IN";
		public static readonly string SERCOS_PARAMETER_IDN_OUT = "IDN_OUT";
		public static readonly string SERCOS_PARAMETER_DEFAULTVALUE = "DefaultValue";
		public static readonly string SERCOS_PARAMETER_MINVALUE = "MinValue";
		public static readonly string SERCOS_PARAMETER_MAXVALUE = "MaxValue";
		public static readonly string SERCOS_PARAMETER_REALTIME = "Realtime";
		public static readonly string SERCOS_PARAMETER_WRITABLE = "Writable";
		public static readonly string SERCOS_PARAMETER_READABLE = "Readable";
		public static readonly string SERCOS_PARAMETER_PHASE2WRITEABLE = "Phase2Writeable";
		public static readonly string SERCOS_PARAMETER_PHASE3WRITEABLE = "Phase3Writeable";
		public static readonly string SERCOS_PARAMETER_PHASE4WRITEABLE = "Phase4Writeable";
		public static readonly string SERCOS_PARAMETER_DATATYPE = "DataType";
		public static readonly string SERCOS_PARAMETER_DIMENSION = "Dimension";
        public static readonly string SERCOS_PARAMETER_SERCOSATTRIBUTE = "SercosAttribute";

		/// <summary>
		/// Display names for the keys above; some are the same as their key (e.g. "IDN"), while
		/// others are longer text such as "Minimum Value".
		/// </summary>
		public static readonly string SERCOS_NAME_IDN = "IDN";
        public static readonly string SERCOS_NAME_IDN_IN = "IDN_IN";
        public static readonly string SERCOS_NAME_IDN_OUT = "IDN_OUT";
        public static readonly string SERCOS_NAME_DEFAULTVALUE = "Default Value";
		public static readonly string SERCOS_NAME_MINVALUE = "Minimum Value";
		public static readonly string SERCOS_NAME_MAXVALUE = "Maximum Value";
		public static readonly string SERCOS_NAME_REALTIME = "Realtime access";
		public static readonly string SERCOS_NAME_WRITABLE = "IDN is writable";
		public static readonly string SERCOS_NAME_READABLE = "IDN is readable";
		public static readonly string SERCOS_NAME_PHASE2WRITEABLE = "IDN is writeable in phase 2";
		public static readonly string SERCOS_NAME_PHASE3WRITEABLE = "IDN is writeable in phase 3";
		public static readonly string SERCOS_NAME_PHASE4WRITEABLE = "IDN is writeable in phase 4";
		public static readonly string SERCOS_NAME_DATATYPE = "Datatype";
		public static readonly string SERCOS_NAME_DIMENSION= "Dimension";
        public static readonly string SERCOS_NAME_SERCOSATTRIBUTE = "SercosAttribute";
        public static readonly string PREFIX_STRUCTAVAILABLEPARAMS = "AvailableParams";

        /// <summary>
        /// Gives "AvailableParams_IDN". These lines use a literal prefix, while the SercosAttribute
        /// line uses PREFIX_STRUCTAVAILABLEPARAMS; both give the same text because the two strings
        /// are equal.
        /// </summary>
        public static readonly string SERCOS3_PREFX_PARAMETER_IDN = "AvailableParams" + "_" + SERCOS_PARAMETER_IDN;
        public static readonly string SERCOS3_PREFX_PARAMETER_DEFAULTVALUE = "AvailableParams" + "_" + SERCOS_PARAMETER_DEFAULTVALUE;
        public static readonly string SERCOS3_PREFX_PARAMETER_MINVALUE = "AvailableParams" + "_" + SERCOS_PARAMETER_MINVALUE;
        public static readonly string SERCOS3_PREFX_PARAMETER_MAXVALUE = "AvailableParams" + "_" + SERCOS_PARAMETER_MAXVALUE;
        public static readonly string SERCOS3_PREFX_PARAMETER_REALTIME = "AvailableParams" + "_" + SERCOS_PARAMETER_REALTIME;
        public static readonly string SERCOS3_PREFX_PARAMETER_WRITABLE = "AvailableParams" + "_" + SERCOS_PARAMETER_WRITABLE;
        public static readonly string SERCOS3_PREFX_PARAMETER_READABLE = "AvailableParams" + "_" + SERCOS_PARAMETER_READABLE;
        public static readonly string SERCOS3_PREFX_PARAMETER_PHASE2WRITEABLE = "AvailableParams" + "_" + SERCOS_PARAMETER_PHASE2WRITEABLE;
        public static readonly string SERCOS3_PREFX_PARAMETER_PHASE3WRITEABLE = "AvailableParams" + "_" + SERCOS_PARAMETER_PHASE3WRITEABLE;
        public static readonly string SERCOS3_PREFX_PARAMETER_PHASE4WRITEABLE = "AvailableParams" + "_" + SERCOS_PARAMETER_PHASE4WRITEABLE;
        public static readonly string SERCOS3_PREFX_PARAMETER_DATATYPE = "AvailableParams" + "_" + SERCOS_PARAMETER_DATATYPE;
        public static readonly string SERCOS3_PREFX_PARAMETER_DIMENSION = "AvailableParams" + "_" + SERCOS_PARAMETER_DIMENSION;
        /// <summary>
        /// Gives "AvailableParams_SercosAttribute"; PREFIX_STRUCTAVAILABLEPARAMS is declared
        /// earlier, so it is already set when this runs.
        /// </summary>
        public static readonly string SERCOS3_PREFX_PARAMETER_SERCOSATTRIBUTE = PREFIX_STRUCTAVAILABLEPARAMS + "_" + SERCOS_PARAMETER_SERCOSATTRIBUTE;

        //StructSercosParameter::

        public static readonly string STRUCTSERCOSPARAMETER = "StructSercosParameter";
		/// <summary>
		/// Keys for the StructSercosParameter group, which carries length, size and error-handling
		/// fields.
		/// </summary>
		public static readonly string SERCOS_PARAMETER_LENGTHOFSTRUCT = "LengthOfStruct";
        public static readonly string SERCOS_PARAMETER_LENGTHOFSTRUCTIOMONITORING = "LengthOfStructIoMonitoring";
        public static readonly string SERCOS_PARAMETER_SIZE = "Size";
		public static readonly string SERCOS_PARAMETER_ABORTIFERROR = "AbortIfError";
		public static readonly string SERCOS_PARAMETER_JUMPTOLINE = "JumpToLine";
		public static readonly string SERCOS_PARAMETER_LINE = "Line";
        public static readonly string SERCOS_NAME_LENGTHOFSTRUCT = "Length of struct";
        public static readonly string SERCOS_NAME_SIZE = "Size in Bytes";
		public static readonly string SERCOS_NAME_ABORTIFERROR = "Abort if error";
		public static readonly string SERCOS_NAME_JUMPTOLINE = "Jump to line if error";
        public static readonly string SERCOS_NAME_LINE = "Line";

        /// <summary>
        /// Prefix for the StructSercosParameter group; every key from here to the next group begins
        /// with "SercosParameter_".
        /// </summary>
        public static readonly string PREFIX_STRUCTSERCOSPARAMETER= "SercosParameter";

        public static readonly string SERCOS3_PREFX_PARAMETER_LENGTHOFSTRUCT = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_LENGTHOFSTRUCT;
        /// <summary>
        /// Reuses the IDN key, giving "SercosParameter_IDN", which stays separate from
        /// "AvailableParams_IDN" only because of the prefix.
        /// </summary>
        public static readonly string SERCOS3_PREFX_PARAMETER_PIDN = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_IDN;
        public static readonly string SERCOS3_PREFX_PARAMETER_SIZE = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_SIZE;
        public static readonly string SERCOS3_PREFX_PARAMETER_ABORTIFERROR = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_ABORTIFERROR;
        public static readonly string SERCOS3_PREFX_PARAMETER_JUMPTOLINE = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_JUMPTOLINE;
        public static readonly string SERCOS3_PREFX_PARAMETER_LINE = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_LINE;
		/// <summary>
		/// Gives "SercosParameter_SercosAttribute".
		/// </summary>
		public static readonly string SERCOS3_PREFX_PARAMETER_PSERCOSATTRIBUTE = PREFIX_STRUCTSERCOSPARAMETER + "_" + SERCOS_PARAMETER_SERCOSATTRIBUTE;

        //StructInOutChannel:
        public static readonly string STRUCTINOUTCHANNEL = "StructInOutChannel";

		/// <summary>
		/// Keys for the in/out channel struct; they are upper-case, unlike the mixed-case keys of
		/// the other groups.
		/// </summary>
		public static readonly string SERCOS_PARAMETER_CONFIGWRITEABLE = "CONFIGWRITEABLE";
        public static readonly string SERCOS_PARAMETER_CONFIGFG = "CONFIGFG";
        public static readonly string SERCOS_PARAMETER_OUTCHANNELNBR = "OUTCHANNELNBR";
        public static readonly string SERCOS_PARAMETER_OUTCHANNELWIDTH = "OUTCHANNELWIDTH";
        public static readonly string SERCOS_PARAMETER_OUTSERCOSATTRIBUTE = "OUTSERCOSATTRIBUTE";
        public static readonly string SERCOS_PARAMETER_INCHANNELNBR = "INCHANNELNBR";
        public static readonly string SERCOS_PARAMETER_INCHANNELWIDTH = "INCHANNELWIDTH";
        public static readonly string SERCOS_PARAMETER_INSERCOSATTRIBUTE = "INSERCOSATTRIBUTE";

        public static readonly string SERCOS_NAME_CONFIGWRITEABLE = "Config Writeable";
        public static readonly string SERCOS_NAME_CONFIGFG = "Config Function Group";
        public static readonly string SERCOS_NAME_OUTCHANNELNBR = "Numbers of Outchannels";
        public static readonly string SERCOS_NAME_OUTCHANNELWIDTH = "Width of one Outchannel";
        public static readonly string SERCOS_NAME_OUTSERCOSATTRIBUTE = "SercosAttribute Out";
        public static readonly string SERCOS_NAME_INCHANNELNBR = "Numbers of Inchannels";
        public static readonly string SERCOS_NAME_INCHANNELWIDTH = "Width of one Inchannel";
        public static readonly string SERCOS_NAME_INSERCOSATTRIBUTE = "SercosAttribute In";

        /// <summary>
        /// Prefix shared by the in/out channel keys and also by the function-group keys declared
        /// later in this file.
        /// </summary>
        public static readonly string PREFIX_STRUCTINOUTCHANNEL = "InOutChannel";

        /// <summary>
        /// Reuses the LengthOfStruct key, giving "InOutChannel_LengthOfStruct", which is distinct
        /// from "SercosParameter_LengthOfStruct".
        /// </summary>
        public static readonly string SERCOS3_PREFX_PARAMETER_IOLENGTHOFSTRUCT = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_LENGTHOFSTRUCT;
        public static readonly string SERCOS3_PREFX_PARAMETER_CONFIGWRITEABLE = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_CONFIGWRITEABLE;
		public static readonly string SERCOS3_PREFX_PARAMETER_CONFIGFG = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_CONFIGFG;
        /// <summary>
        /// The three IDN keys are reused here under this group's prefix, e.g.
        /// "InOutChannel_IDN_IN".
        /// </summary>
        public static readonly string SERCOS3_PREFX_PARAMETER_IOIDN = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_IDN;
		public static readonly string SERCOS3_PREFX_PARAMETER_IOIDN_IN = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_IDN_IN;
		public static readonly string SERCOS3_PREFX_PARAMETER_IOIDN_OUT = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_IDN_OUT;
		public static readonly string SERCOS3_PREFX_PARAMETER_OUTCHANNELNBR = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_OUTCHANNELNBR;
        public static readonly string SERCOS3_PREFX_PARAMETER_OUTCHANNELWIDTH = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_OUTCHANNELWIDTH;
        public static readonly string SERCOS3_PREFX_PARAMETER_OUTSERCOSATTRIBUTE = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_OUTSERCOSATTRIBUTE;
        public static readonly string SERCOS3_PREFX_PARAMETER_INCHANNELNBR = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_INCHANNELNBR;
        public static readonly string SERCOS3_PREFX_PARAMETER_INCHANNELWIDTH = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_INCHANNELWIDTH;
        public static readonly string SERCOS3_PREFX_PARAMETER_INSERCOSATTRIBUTE = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_PARAMETER_INSERCOSATTRIBUTE;

        //StructExtendedChannel :
        public static readonly string STRUCT_EXTENDED_FUNCTIONGROUP = "StructExtendedChannel";

		/// <summary>
		/// Function-group identifiers for the extended channel struct; the composed keys built from
		/// them also use the "InOutChannel" prefix.
		/// </summary>
		public static readonly string SERCOS_FUNCTIONGROUP_REMOVABLE = "Removable";
        public static readonly string SERCOS_FUNCTIONGROUP_REPLACE = "Replace";
        public static readonly string SERCOS_FUNCTIONGROUP_DIAGIN = "DiagIn";
        public static readonly string SERCOS_FUNCTIONGROUP_DIAGOUT = "DiagOut";
        public static readonly string SERCOS_FUNCTIONGROUP_IOMONITORING = "IoMonitoring";
        public static readonly string SERCOS_FUNCTIONGROUP_PDIN = "PDIn";
        public static readonly string SERCOS_FUNCTIONGROUP_PDOUT = "PDOut";

        //StructFunctionGroupData:
        public static readonly string STRUCT_FUNCTIONGROUPDATA = "StructFunctionGroupData";

        /// <summary>
        /// Keys for the per-function-group data fields: channel count, channel width, attribute,
        /// and configurable-as flags.
        /// </summary>
        public static readonly string SERCOS_FUNCTIONGROUPDATA_CHANNELNBR = "CHANNELNBR";
        public static readonly string SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH = "CHANNELWIDTH";
        public static readonly string SERCOS_FUNCTIONGROUPDATA_SERCOSATTRIBUTE = "SERCOSATTRIBUTE";
        public static readonly string SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC = "ConfigurableAsCC";
        /// <summary>
        /// The composed key SERCOS3_PREFX_FG_CHANNELOUTSIDEC is built from this exact text, so
        /// changing the string changes that key as well.
        /// </summary>
        public static readonly string SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER = "ConfigurableOutsideContaine";
        public static readonly string SERCOS_FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER = "ConfigurableOutsideContainerIoMonitoring";
        //StructFunctionGroupIoMonitoring:
        public static readonly string STRUCT_FUNCTIONGROUPIOMONITORING = "StructFunctionGroupIoMonitoring";
       
        //For STRUCT_FUNCTIONGROUPDATA;
        public static readonly string SERCOS3_PREFX_PARAMETER_IOREMOVABLE = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_REMOVABLE;
        /// <summary>
        /// The function-group keys also use the in/out channel prefix, e.g. "InOutChannel_PDIn";
        /// there is no separate function-group prefix.
        /// </summary>
        public static readonly string SERCOS3_PREFX_PARAMETER_IOREPLACE = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_REPLACE;
        public static readonly string SERCOS3_PREFX_PARAMETER_DIAGIN = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_DIAGIN;
        public static readonly string SERCOS3_PREFX_PARAMETER_DIAGOUT = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_DIAGOUT;
        public static readonly string SERCOS3_PREFX_PARAMETER_PDIN = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_PDIN;
        public static readonly string SERCOS3_PREFX_PARAMETER_PDOUT = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_PDOUT;

        //For STRUCT_FUNCTIONGROUPIOMONITORING:
        public static readonly string SERCOS3_PREFX_PARAMETER_IOMONITORING = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUP_IOMONITORING;

        /// <summary>
        /// Display names that go with the function-group keys above.
        /// </summary>
        public static readonly string SERCOS_NAME_CONFIGREMOVABLE = "Function group removable";
        public static readonly string SERCOS_NAME_CONFIGREPLACE = "Function group replace";
        public static readonly string SERCOS_NAME_CONFIGDIAGIN = "Diag in";
        public static readonly string SERCOS_NAME_CONFIGDIAGOUT = "Diag out";
        public static readonly string SERCOS_NAME_CONFIGPDIN = "Process data in";
        public static readonly string SERCOS_NAME_CONFIGPDOUT = "Process data out";
        public static readonly string SERCOS_NAME_CONFIGIOMONITORING = "Io monitoring";

        /// <summary>
        /// Gives "InOutChannel_CHANNELNBR"; the display names that follow belong to these four
        /// keys.
        /// </summary>
        public static readonly string SERCOS3_PREFX_FG_CHANNELNBR = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUPDATA_CHANNELNBR;
        public static readonly string SERCOS3_PREFX_FG_CHANNELWIDTH = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH;
        public static readonly string SERCOS3_PREFX_FG_CHANNELCC = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC;
        public static readonly string SERCOS3_PREFX_FG_CHANNELOUTSIDEC = PREFIX_STRUCTINOUTCHANNEL + "_" + SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER;
        public static readonly string SERCOS_NAME_FG_CHANNELNBR = "Number of channels";
        public static readonly string SERCOS_NAME_FG_CHANNELWIDTH = "Width of channels"; 
        public static readonly string SERCOS_NAME_FG_CHANNELCC = "Configurable as cross communication";
        public static readonly string SERCOS_NAME_FG_CHANNELOUTSIDEC = "Configurable outside container";

        /// <summary>
        /// Names of the bitfield types for one, two and four byte fields.
        /// </summary>
        public static readonly string BITFIELDBYTE = "TBitFieldByte";
        public static readonly string BITFIELDWORD = "TBitFieldWord";
        public static readonly string BITFIELDDWORD = "TBitFieldDWord";

        /// <summary>
        /// Identifiers for the device image and icon files.
        /// </summary>
        public static readonly string FILEID_DEVICEIMAGE = "DeviceImage";
        public static readonly string FILEID_DEVICEICON = "DeviceIcon";

        //For Devices:
        public static readonly string STRUCTCONNECTION = "StructConnection";
        /// <summary>
        /// Keys for the per-device connection struct; note that the CONLENGTH key has the value
        /// "LengthOfCon".
        /// </summary>
        public static readonly string SERCOS_PARAMETER_TELEGRAMTYPE = "TelegramType";
        public static readonly string SERCOS_PARAMETER_CONNECTIONINSTANCE = "ConnectionInstance";
        public static readonly string SERCOS_PARAMETER_CONSETUP = "ConSetup";
        public static readonly string SERCOS_PARAMETER_CONNBR = "ConNbr";
        public static readonly string SERCOS_PARAMETER_CONLENGTH = "LengthOfCon";
        public static readonly string SERCOS_PARAMETER_PRODUCERCYCLETIME = "ProducerCycleTime";
        public static readonly string SERCOS_PARAMETER_ALLOWEDDATALOSSES = "AllowedDataLosses";
        public static readonly string SERCOS_PARAMETER_ASSIGNEDCONNECTION = "AssignedConnection";

        /// <summary>
        /// Display names that go with the connection keys above.
        /// </summary>
        public static readonly string SERCOS_NAME_TELEGRAMTYPE = "Telegram type";
        public static readonly string SERCOS_NAME_CONNECTIONINSTANCE = "Connection instance";
        public static readonly string SERCOS_NAME_CONSETUP = "Connection setup";
        public static readonly string SERCOS_NAME_CONNBR = "Connection number";
        public static readonly string SERCOS_NAME_CONLENGTH = "Length of connection";
        public static readonly string SERCOS_NAME_PRODUCERCYCLETIME = "Producer cycle time";
        public static readonly string SERCOS_NAME_ALLOWEDDATALOSSES = "Allowed data losses";
        public static readonly string SERCOS_NAME_ASSIGNEDCONNECTION = "Assigned connection";

        /// <summary>
        /// Prefix for the connection keys, e.g. SERCOS3_PREFX_PARAMETER_TELEGRAMTYPE becomes
        /// "Connection_TelegramType".
        /// </summary>
        public static readonly string PREFIX_STRUCTCONNECTION = "Connection";

        public static readonly string SERCOS3_PREFX_PARAMETER_TELEGRAMTYPE = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_TELEGRAMTYPE;
        public static readonly string SERCOS3_PREFX_PARAMETER_CONNECTIONINSTANCE = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_CONNECTIONINSTANCE;
        public static readonly string SERCOS3_PREFX_PARAMETER_CONSETUP = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_CONSETUP;
        public static readonly string SERCOS3_PREFX_PARAMETER_CONNBR = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_CONNBR;
        public static readonly string SERCOS3_PREFX_PARAMETER_CONLENGTH = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_CONLENGTH;
        public static readonly string SERCOS3_PREFX_PARAMETER_PRODUCERCYCLETIME= PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_PRODUCERCYCLETIME;
        public static readonly string SERCOS3_PREFX_PARAMETER_ALLOWEDDATALOSSES = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_ALLOWEDDATALOSSES;
        public static readonly string SERCOS3_PREFX_PARAMETER_ASSIGNEDCONNECTION = PREFIX_STRUCTCONNECTION + "_" + SERCOS_PARAMETER_ASSIGNEDCONNECTION;


        /// <summary>
        /// In the safety groups the struct name itself is the prefix, so the session ID key becomes
        /// "Struct_Safety_SMP_Session_SessionID".
        /// </summary>
        public static readonly string STRUCTSAFETYSMPSESSION = "Struct_Safety_SMP_Session";

        public static readonly string SERCOS_NAME_SESSIONID = "Session ID";
        public static readonly string SERCOS_PARAMETER_SESSIONID = "SessionID";
        public static readonly string SERCOS3_PREFX_PARAMETER_SESSIONID = STRUCTSAFETYSMPSESSION + "_" + SERCOS_PARAMETER_SESSIONID;

        public static readonly string SERCOS_NAME_CONTAINERIDN = "Container IDN";
        public static readonly string SERCOS_PARAMETER_CONTAINERIDN = "ContainerIDN";
        public static readonly string SERCOS3_PREFX_PARAMETER_CONTAINERIDN = STRUCTSAFETYSMPSESSION + "_" + SERCOS_PARAMETER_CONTAINERIDN;

        /// <summary>
        /// The same scheme applies here, e.g. "Struct_SAFETY_CONNECTION_SMP_IecModId"; each base
        /// key is followed by its display name and its composed key.
        /// </summary>
        public static readonly string STRUCTSAFETYCONNECTIONSMP = "Struct_SAFETY_CONNECTION_SMP";
        public static readonly string SERCOS_SMPSESSIONIECMODID = "IecModId";
        public static readonly string SERCOS_NAME_SMPSESSIONIECMODID = "Smp IecModId";
        public static readonly string SERCOS3_PREFX_PARAMETER_SMPSESSIONIECMODID = STRUCTSAFETYCONNECTIONSMP + "_" + SERCOS_SMPSESSIONIECMODID;
        public static readonly string SERCOS_SMPSESSIONCYCLICIN = "SmpSessionCyclicIn";
        public static readonly string SERCOS_NAME_SMPSESSIONCYCLICIN = "Smp Session Cyclic In";
        public static readonly string SERCOS3_PREFX_PARAMETER_SMPSESSIONCYCLICIN = STRUCTSAFETYCONNECTIONSMP + "_" + SERCOS_SMPSESSIONCYCLICIN;
        public static readonly string SERCOS_SMPSESSIONCYCLICOUT = "SmpSessionCyclicOut";
        public static readonly string SERCOS_NAME_SMPSESSIONCYCLICOUT = "Smp Session Cyclic Out";
        public static readonly string SERCOS3_PREFX_PARAMETER_SMPSESSIONCYCLICOUT = STRUCTSAFETYCONNECTIONSMP + "_" + SERCOS_SMPSESSIONCYCLICOUT;
        public static readonly string SERCOS_SMPSESSIONACYCLICIN = "SmpSessionAcyclicIn";
        public static readonly string SERCOS_NAME_SMPSESSIONACYCLICIN = "Smp Session Acyclic In";
        public static readonly string SERCOS3_PREFX_PARAMETER_SMPSESSIONACYCLICIN = STRUCTSAFETYCONNECTIONSMP + "_" + SERCOS_SMPSESSIONACYCLICIN;
        public static readonly string SERCOS_SMPSESSIONACYCLICOUT = "SmpSessionAcyclicOut";
        public static readonly string SERCOS_NAME_SMPSESSIONASCYCLICOUT = "Smp Session Acyclic Out";
        public static readonly string SERCOS3_PREFX_PARAMETER_SMPSESSIONACYCLICOUT = STRUCTSAFETYCONNECTIONSMP + "_" + SERCOS_SMPSESSIONACYCLICOUT;
        #endregion

        /// <summary>
        /// An XmlSerializer built with XmlAttributeOverrides is not cached by the framework and
        /// creates a new serialization assembly each time, so one instance is built lazily and
        /// shared. Lazy&lt;T&gt;'s default mode runs the factory only once, even when several
        /// threads ask for it.
        /// </summary>
        internal static readonly Lazy<XmlSerializer> S_DeviceSerializer = new Lazy<XmlSerializer>(() =>
		{
			// One XmlIgnore attribute set is shared by all four overrides, since each of them only
			// needs to mark a member as ignored.
			var oXmlAttributes = new XmlAttributes { XmlIgnore = true };
			var oXmlAttributeOverrides = new XmlAttributeOverrides();
			// The ignored members are skipped when writing and are not filled in when reading, so
			// after deserialization they keep their default values.
			oXmlAttributeOverrides.Add(typeof(SDDML.IOFGType), "IO_type", oXmlAttributes);
			oXmlAttributeOverrides.Add(typeof(SDDML.DataObject), "Quantity", oXmlAttributes);
			oXmlAttributeOverrides.Add(typeof(SDDML.DataObject), "Width", oXmlAttributes);
			oXmlAttributeOverrides.Add(typeof(SDDML.SubDeviceType), "SCP", oXmlAttributes);

			// The root type is SDDML.Device, so this serializer only reads and writes documents
			// whose root maps to that class.
			return new XmlSerializer(typeof(SDDML.Device), oXmlAttributeOverrides);
		});

        public partial class InOutType
        {
            /// <summary>
            /// Maps a raw data type name to a standard type name. Array types pass through
            /// unchanged, known spellings and their aliases are normalized, and every other input
            /// becomes "BYTE". For example, "UINT8" gives "USINT", "FLOAT" gives "REAL", and
            /// "LREAL" or "STRING" give "BYTE". Matching is case-sensitive, so "bool" also gives
            /// "BYTE". A null argument throws at StartsWith.
            /// </summary>
            public static String ConvertTypes(String stype)
            {
                // Every path through the switch assigns this value, so the empty string is never
                // returned.
                String sResult = string.Empty;

                // This check comes before the switch so that arrays are not caught by the default
                // branch and turned into "BYTE"; for example, "ARRAY [0..3] OF INT" is returned
                // exactly as given.
                if (stype.StartsWith("ARRAY"))
                    return stype;

                switch (stype)
                {
                    // BOOL is mapped to BIT, so both inputs yield the same standard type.
                    case "BIT":
                    case "BOOL":
                        sResult = "BIT";
                        break;
                    case "BYTE":
                        sResult = "BYTE";
                        break;
                    case "INT":
                        sResult = "INT";
                        break;
                    case "UINT":
                        sResult = "UINT";
                        break;
                    case "USINT":
                    case "UINT8":
                        sResult = "USINT";
                        break;
                    case "SINT":
                    case "INT8":
                        sResult = "SINT";
                        break;
                    case "DINT":
                        sResult = "DINT";
                        break;
                    case "UDINT":
                        sResult = "UDINT";
                        break;
                    case "DWORD":
                        sResult = "DWORD";
                        break;
                    case "WORD":
                        sResult = "WORD";
                        break;
                    // REAL32 and FLOAT both map to the 32-bit REAL, while REAL64 maps to LREAL.
                    case "REAL32":
                    case "FLOAT":
                        sResult = "REAL";
                        break;
                    case "REAL64":
                        sResult = "LREAL";
                        break;
                    // Any name not listed above, including "LWORD", "STRING", "REAL" and "LREAL",
                    // falls through to "BYTE".
                    default:
                        sResult = "BYTE";
                        break;
                }
                return sResult;
            }

            /// <summary>
            /// Qualifies the converted type with the "std" prefix, returns that name through
            /// svalueType, and has the builder create the value type from the same string. For
            /// example, "FLOAT" sets svalueType to "std:REAL". An array input keeps its text, so
            /// "ARRAY [0..1] OF INT" gives "std:ARRAY [0..1] OF INT".
            /// </summary>
            public static IBuilderValueType CreateInOutType(String stype, IBuilder builder, out String svalueType)
            {
                // This builds the same "<prefix>:<type>" shape as the PREFIX_STD_* constants, so
                // "INT" gives exactly the value of PREFIX_STD_INT. It is assigned before the
                // builder call, so it holds the converted name when that call is made.
                svalueType = Sercos3DeviceDescriptionConverter.PREFIX_STD + ":" + ConvertTypes(stype);
                return builder.CreateValueType(svalueType);
            }
        } 
    }
}
