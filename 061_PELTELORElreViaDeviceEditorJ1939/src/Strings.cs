// Strings of the part (plain resource class; the texts are in Strings.resx).
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Each property below fetches its text anew on every read, through the one shared
    /// ResourceManager and the Culture set at that moment. Nothing is stored here but the manager,
    /// so a text a caller keeps stays in the culture of the read that produced it.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Stays null until ResourceManager is first read; no static constructor or field
        /// initializer creates it.
        /// </summary>
        private static ResourceManager s_resourceManager;

        /// <summary>
        /// The base name is the namespace plus the class name and has to agree with the name of the
        /// embedded resource in the assembly of this class; otherwise the first GetString call
        /// throws MissingManifestResourceException instead of returning text. Resources for other
        /// cultures are looked for in satellite assemblies of that same assembly.
        /// </summary>
        internal static ResourceManager ResourceManager => s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceEditorJ1939.Strings", typeof(Strings).Assembly));

        /// <summary>
        /// Null, the starting value, makes GetString use the current thread's UI culture. A culture
        /// set here applies to every property read afterwards, on all threads, because the property
        /// is static. A lookup falls back through the parent cultures to the neutral resources:
        /// with de-DE it tries de-DE, then de, then the neutral texts.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each key is the property's own name written as a string literal. A property renamed
        /// without its literal, or a key missing from every resource file, gives null rather than
        /// an exception, as long as the neutral resources themselves are found.
        /// </summary>
        internal static string AddPGTitle => ResourceManager.GetString("AddPGTitle", Culture);

        internal static string AddSignalTitle => ResourceManager.GetString("AddSignalTitle", Culture);

        internal static string ArbitraryAddress => ResourceManager.GetString("ArbitraryAddress", Culture);

        internal static string BitPosition => ResourceManager.GetString("BitPosition", Culture);

        internal static string BitPositionDescription => ResourceManager.GetString("BitPositionDescription", Culture);

        internal static string BitSizeDescription => ResourceManager.GetString("BitSizeDescription", Culture);

        internal static string Broadcast => ResourceManager.GetString("Broadcast", Culture);

        internal static string ByteOrder => ResourceManager.GetString("ByteOrder", Culture);

        internal static string ByteOrderBigEnd => ResourceManager.GetString("ByteOrderBigEnd", Culture);

        internal static string ByteOrderDescription => ResourceManager.GetString("ByteOrderDescription", Culture);

        internal static string ByteOrderLittleEnd => ResourceManager.GetString("ByteOrderLittleEnd", Culture);

        internal static string BytePosition => ResourceManager.GetString("BytePosition", Culture);

        internal static string BytePositionDescription => ResourceManager.GetString("BytePositionDescription", Culture);

        internal static string ByteSizeDescription => ResourceManager.GetString("ByteSizeDescription", Culture);

        internal static string Cancel => ResourceManager.GetString("Cancel", Culture);

        internal static string ConversionCategory => ResourceManager.GetString("ConversionCategory", Culture);

        internal static string CycleTimeFactor => ResourceManager.GetString("CycleTimeFactor", Culture);

        internal static string CycleTimeFactorDescription => ResourceManager.GetString("CycleTimeFactorDescription", Culture);

        internal static string DataType => ResourceManager.GetString("DataType", Culture);

        internal static string DataTypeDecription => ResourceManager.GetString("DataTypeDecription", Culture);

        internal static string Database => ResourceManager.GetString("Database", Culture);

        internal static string DatabaseAlreadyInstalled => ResourceManager.GetString("DatabaseAlreadyInstalled", Culture);

        internal static string DatabaseInstallError => ResourceManager.GetString("DatabaseInstallError", Culture);

        internal static string DatabaseNotSupported => ResourceManager.GetString("DatabaseNotSupported", Culture);

        internal static string DatabasePageName => ResourceManager.GetString("DatabasePageName", Culture);

        internal static string Default => ResourceManager.GetString("Default", Culture);

        internal static string Description => ResourceManager.GetString("Description", Culture);

        internal static string DescriptionDescription => ResourceManager.GetString("DescriptionDescription", Culture);

        internal static string DestinationAddress => ResourceManager.GetString("DestinationAddress", Culture);

        internal static string DestinationAddressDescription => ResourceManager.GetString("DestinationAddressDescription", Culture);

        internal static string DeviceRxSignalsPageName => ResourceManager.GetString("DeviceRxSignalsPageName", Culture);

        internal static string DeviceTxSignalsPageName => ResourceManager.GetString("DeviceTxSignalsPageName", Culture);

        internal static string Double => ResourceManager.GetString("Double", Culture);

        internal static string EcuInstance => ResourceManager.GetString("EcuInstance", Culture);

        internal static string EcuNameGroup => ResourceManager.GetString("EcuNameGroup", Culture);

        internal static string EnableColumn => ResourceManager.GetString("EnableColumn", Culture);

        internal static string EnableConv => ResourceManager.GetString("EnableConv", Culture);

        internal static string EnableConvDescription => ResourceManager.GetString("EnableConvDescription", Culture);

        internal static string EnableSupervision => ResourceManager.GetString("EnableSupervision", Culture);

        internal static string ErrorEmptyText => ResourceManager.GetString("ErrorEmptyText", Culture);

        internal static string ErrorNoDoubleValue => ResourceManager.GetString("ErrorNoDoubleValue", Culture);

        internal static string Float => ResourceManager.GetString("Float", Culture);

        internal static string FromDatabase => ResourceManager.GetString("FromDatabase", Culture);

        internal static string FunctionInstance => ResourceManager.GetString("FunctionInstance", Culture);

        internal static string FunctionLabel => ResourceManager.GetString("FunctionLabel", Culture);

        internal static string GeneralCategory => ResourceManager.GetString("GeneralCategory", Culture);

        internal static string GeneralPageName => ResourceManager.GetString("GeneralPageName", Culture);

        internal static string IECDataType => ResourceManager.GetString("IECDataType", Culture);

        internal static string IECDataTypeDescription => ResourceManager.GetString("IECDataTypeDescription", Culture);

        internal static string IdentityNumber => ResourceManager.GetString("IdentityNumber", Culture);

        internal static string IndustryGroup => ResourceManager.GetString("IndustryGroup", Culture);

        /// <summary>
        /// The group texts are separate properties with the numbers written into their names;
        /// nothing here maps a number to one of them, so code that picks a text by value has to
        /// name the property itself.
        /// </summary>
        internal static string IndustryGroup0 => ResourceManager.GetString("IndustryGroup0", Culture);

        internal static string IndustryGroup1 => ResourceManager.GetString("IndustryGroup1", Culture);

        internal static string IndustryGroup2 => ResourceManager.GetString("IndustryGroup2", Culture);

        internal static string IndustryGroup3 => ResourceManager.GetString("IndustryGroup3", Culture);

        internal static string IndustryGroup4 => ResourceManager.GetString("IndustryGroup4", Culture);

        internal static string IndustryGroup5 => ResourceManager.GetString("IndustryGroup5", Culture);

        internal static string IndustryGroup67 => ResourceManager.GetString("IndustryGroup67", Culture);

        internal static string InstallingDatabase => ResourceManager.GetString("InstallingDatabase", Culture);

        internal static string Length => ResourceManager.GetString("Length", Culture);

        internal static string LengthBits => ResourceManager.GetString("LengthBits", Culture);

        internal static string LengthBytes => ResourceManager.GetString("LengthBytes", Culture);

        internal static string LifeTime => ResourceManager.GetString("LifeTime", Culture);

        internal static string LocalDevice => ResourceManager.GetString("LocalDevice", Culture);

        internal static string ManufacturerCode => ResourceManager.GetString("ManufacturerCode", Culture);

        internal static string MaxValue => ResourceManager.GetString("MaxValue", Culture);

        internal static string MaxValueDescription => ResourceManager.GetString("MaxValueDescription", Culture);

        internal static string MinValue => ResourceManager.GetString("MinValue", Culture);

        internal static string MinValueDescription => ResourceManager.GetString("MinValueDescription", Culture);

        internal static string Name => ResourceManager.GetString("Name", Culture);

        internal static string NameValue => ResourceManager.GetString("NameValue", Culture);

        internal static string NoDatabaseInstalled => ResourceManager.GetString("NoDatabaseInstalled", Culture);

        internal static string OK => ResourceManager.GetString("OK", Culture);

        internal static string Offset => ResourceManager.GetString("Offset", Culture);

        internal static string OffsetDescription => ResourceManager.GetString("OffsetDescription", Culture);

        internal static string PGN => ResourceManager.GetString("PGN", Culture);

        internal static string PGNDescription => ResourceManager.GetString("PGNDescription", Culture);

        internal static string PGNSPNColumn => ResourceManager.GetString("PGNSPNColumn", Culture);

        internal static string PGNameDescription => ResourceManager.GetString("PGNameDescription", Culture);

        internal static string PGTypeColumn => ResourceManager.GetString("PGTypeColumn", Culture);

        internal static string Peer2Peer => ResourceManager.GetString("Peer2Peer", Culture);

        internal static string PreferredAddress => ResourceManager.GetString("PreferredAddress", Culture);

        internal static string Priority => ResourceManager.GetString("Priority", Culture);

        internal static string PriorityDescription => ResourceManager.GetString("PriorityDescription", Culture);

        internal static string SPN => ResourceManager.GetString("SPN", Culture);

        internal static string SPNDescription => ResourceManager.GetString("SPNDescription", Culture);

        internal static string Scaling => ResourceManager.GetString("Scaling", Culture);

        internal static string ScalingDescription => ResourceManager.GetString("ScalingDescription", Culture);

        internal static string SearchCuePg => ResourceManager.GetString("SearchCuePg", Culture);

        internal static string SearchCueSignal => ResourceManager.GetString("SearchCueSignal", Culture);

        internal static string SignalNameDescription => ResourceManager.GetString("SignalNameDescription", Culture);

        internal static string Signed => ResourceManager.GetString("Signed", Culture);

        internal static string SourceAddress => ResourceManager.GetString("SourceAddress", Culture);

        internal static string SourceAddressDescription => ResourceManager.GetString("SourceAddressDescription", Culture);

        internal static string TransmissionCategory => ResourceManager.GetString("TransmissionCategory", Culture);

        internal static string TransmissionMode => ResourceManager.GetString("TransmissionMode", Culture);

        /// <summary>
        /// TransmissionSettings.TransmissionModeString returns these four texts and compares
        /// written strings with them exactly and with case. In every culture they therefore have to
        /// differ from one another for each mode to be selectable, and a text read before Culture
        /// changes no longer matches after the change.
        /// </summary>
        internal static string TransmissionModeCoS => ResourceManager.GetString("TransmissionModeCoS", Culture);

        internal static string TransmissionModeCyclic => ResourceManager.GetString("TransmissionModeCyclic", Culture);

        internal static string TransmissionModeDescription => ResourceManager.GetString("TransmissionModeDescription", Culture);

        internal static string TransmissionModeOnRequest => ResourceManager.GetString("TransmissionModeOnRequest", Culture);

        internal static string TransmissionModeTriggered => ResourceManager.GetString("TransmissionModeTriggered", Culture);

        internal static string UninstallDatabaseMessage => ResourceManager.GetString("UninstallDatabaseMessage", Culture);

        internal static string Unit => ResourceManager.GetString("Unit", Culture);

        internal static string UnitDescription => ResourceManager.GetString("UnitDescription", Culture);

        internal static string Unsigned => ResourceManager.GetString("Unsigned", Culture);

        internal static string UserDefined => ResourceManager.GetString("UserDefined", Culture);

        internal static string VehicleSystem => ResourceManager.GetString("VehicleSystem", Culture);

        internal static string VehicleSystemInstance => ResourceManager.GetString("VehicleSystemInstance", Culture);
    }
}
