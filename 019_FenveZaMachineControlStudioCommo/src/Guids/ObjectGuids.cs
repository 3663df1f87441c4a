using System;

namespace FenveZa.MachineControlStudio.Common.Guids
{
    /// <summary>
    /// This class defines various GUID values
    /// </summary>
    public static class ObjectGuids
    {
        /// <summary>
        /// Stores ObjectGuid values for general objects in Elrevia
        /// 
        /// See http://help.elrevia.com/webapp/_CSP_8211_Property_Frame_PropertyTable?action=html&helpversion=2.3.8.0&LANGUAGE=en
        /// to obtain these values
        /// </summary>
        public static class Elrevia
        {
            /// <summary>
            /// GUID Value pertaining to a Workspace object
            /// </summary>
            public static readonly Guid WorkspaceObject = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

            /// <summary>
            /// GUID Value pertaining to the Application Info Object Property
            /// </summary>
            public static readonly Guid ApplicationInfoObjectProperty = new Guid("{86B3EDF4-9DCC-4F07-85B0-CCB2D559C8B0}");

            /// <summary>
            /// GUID Value pertaining to an Application Object
            /// </summary>
            public static readonly Guid ApplicationObject = new Guid("{639B491F-5557-464C-AF91-1471BAC9F549}");

            /// <summary>
            /// GUID Value pertaining to an Application Object Factory
            /// </summary>
            public static readonly Guid ApplicationObjectFactory = new Guid("{ECADC42E-716E-4FF3-A93C-0CD143F9743F}");

            /// <summary>
            /// GUID Value pertaining to a Build Property
            /// </summary>
            public static readonly Guid BuildProperty = new Guid("{24568A24-C491-472C-A21F-EE5D33859FAB}");

            /// <summary>
            /// GUID Value pertaining to a Device Object Factory
            /// </summary>
            public static readonly Guid DeviceObjectFactory = new Guid("{84D12AA5-3225-473B-9DF6-18AF40889BDF}");

            /// <summary>
            /// GUID Value pertaining to a Device Property
            /// </summary>
            public static readonly Guid DeviceProperty = new Guid("{CDADFC2B-8598-4621-AD56-5B1DF7DB910F}");

            /// <summary>
            /// GUID Value pertaining to a Folder Object
            /// </summary>
            public static readonly Guid FolderObject = new Guid("{738bea1e-99bb-4f04-90bb-a7a567e74e3a}");

            /// <summary>
            /// GUID Value pertaining to a Gateway Driver
            /// </summary>
            public static readonly Guid GatewayDriver = new Guid("{1A8061B1-CBEF-4374-910E-34758A8B914C}");

            /// <summary>
            /// GUID Value pertaining to a GVL Object
            /// </summary>
            public static readonly Guid GVLObject = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");

            /// <summary>
            /// GUID Value pertaining to a GVL Object Factory
            /// </summary>
            public static readonly Guid GVLObjectFactory = new Guid("{5B8AA524-6574-48c0-B33E-215C0DABB02D}");

            /// <summary>
            /// GUID Value pertaining to an Input Assistant Service
            /// </summary>
            public static readonly Guid InputAssistantService = new Guid("{D2F02EDB-8505-46AA-A9FA-C12B12910F74}");

            /// <summary>
            /// GUID Value pertaining to a Library Manager Object
            /// </summary>
            public static readonly Guid LibManObject = new Guid("{ADB5CB65-8E1D-4A00-B70A-375EA27582F3}");

            /// <summary>
            /// GUID Value pertaining to a Managed Library Manager
            /// </summary>
            public static readonly Guid ManagedLibraryManager = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");

            /// <summary>
            /// GUID Value pertaining to the Monitoring Utilities Object
            /// </summary>
            public static readonly Guid MonitoringUtilities = new Guid("{95738FA6-6255-41B2-A4E7-86210AFEB1E9}");

            /// <summary>
            /// GUID Value pertaining to an Online Help Service Object
            /// </summary>
            public static readonly Guid OnlineHelpService = new Guid("{EF0330CE-5108-4F66-BA7A-100F9D4AF87D}");

            /// <summary>
            /// GUID Value pertaining to a Placeholder Resolution Object
            /// </summary>
            public static readonly Guid PlaceholderResolution = new Guid("{B303F5CE-75FF-4668-A777-7DA8DEBB449C}");

            /// <summary>
            /// GUID Value pertaining to a PLC Logic Object
            /// </summary>
            public static readonly Guid PlcLogicObject = new Guid("{40B404F9-E5DC-42C6-907F-C89F4A517386}");

            /// <summary>
            /// GUID Value pertaining to a PLC Logic Object Factory
            /// </summary>
            public static readonly Guid PlcLogicObjectFactory = new Guid("{8CEEBA4E-AC7A-4FBD-9415-BFB2D98668AB}");

            /// <summary>
            /// GUID Value pertaining to a PLCopen XML Export Service
            /// </summary>
            public static readonly Guid PLCopenXMLExportService = new Guid("{6ACC2EB0-195F-4884-B197-68AD1D6FB791}");

            /// <summary>
            /// GUID Value pertaining to a PLCopen XML Import Service
            /// </summary>
            public static readonly Guid PLCopenXMLImportService = new Guid("{6A91E8FB-0A23-4085-93D7-2079ACC8DF8A}");

            /// <summary>
            /// GUID Value pertaining to a POU Object
            /// </summary>
            public static readonly Guid POUObject = new Guid("{6F9DAC99-8DE1-4EFC-8465-68AC443B7D08}");

            /// <summary>
            /// GUID Value pertaining to a POU Object Factory
            /// </summary>
            public static readonly Guid POUObjectFactory = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");

            /// <summary>
            /// GUID Value pertaining to a PouObject
            /// </summary>
            public static readonly Guid PouObject = new Guid("{F194D1EF-7376-42CE-A729-4A5485A97A46}");

            /// <summary>
            /// GUID Value pertaining to a PouObjectList
            /// </summary>
            public static readonly Guid PouObjectList = new Guid("{33F568BB-4A2C-48CB-A762-34CCA3066D03}");

            /// <summary>
            /// GUID Value pertaining to a Project Archive Service
            /// </summary>
            public static readonly Guid ProjectArchiveService = new Guid("{F23B52AD-F5EC-4785-BC13-F1FB7F998DB5}");

            /// <summary>
            /// GUID Value pertaining to a Property View Node Item Factory
            /// </summary>
            public static readonly Guid PropertyViewNodeItemFactory = new Guid("{2464F36C-FAA7-4680-AB6D-44DA67CA9035}");

            /// <summary>
            /// GUID Value pertaining to a Select Device Service
            /// </summary>
            public static readonly Guid SelectDeviceService = new Guid("{110AA1D5-DB85-45C6-845C-7D275A03876F}");

            /// <summary>
            /// GUID Value pertaining to an ST Implementation Object Factory
            /// </summary>
            public static readonly Guid StImplementationObjectFactory = new Guid("{CC393387-A21C-4f68-A3E3-84C36951965D}");

            /// <summary>
            /// GUID Value pertaining to a Task Configuration Object
            /// </summary>
            public static readonly Guid TaskConfigObject = new Guid("{AE1DE277-A207-4A28-9EFB-456C06BD52F3}");

            /// <summary>
            /// GUID Value pertaining to a Task Configuration Object Factory
            /// </summary>
            public static readonly Guid TaskConfigObjectFactory = new Guid("{977AAA11-CA74-4883-9815-218B43EEE295}");

            /// <summary>
            /// GUID Value pertaining to a Task Object
            /// </summary>
            public static readonly Guid TaskObject = new Guid("{98A2708A-9B18-4F31-82ED-A1465B24FA2D}");

            /// <summary>
            /// GUID Value pertaining to a Task Object Factory
            /// </summary>
            public static readonly Guid TaskObjectFactory = new Guid("{EBBE0F73-C9FF-42E3-9DF9-113EF094F267}");

            /// <summary>
            /// GUID Value pertaining to a Trace Object
            /// </summary>
            public static readonly Guid TraceObject = new Guid("{F7AA3620-8073-4C91-B6EC-86ED9EB60303}");

            /// <summary>
            /// GUID Value pertaining to a Var Decl Object
            /// </summary>
            public static readonly Guid VarDeclObject = new Guid("{A9ED5B7E-75C5-4651-AF16-D2C27E98CB94}");
        }

        /// <summary>
        /// Stores ObjectGuid values for general objects in Machine Control Studio
        /// 
        /// See http://help.elrevia.com/webapp/_CSP_8211_Property_Frame_PropertyTable?action=html&helpversion=2.3.8.0&LANGUAGE=en
        /// to obtain these values
        /// </summary>
        public static class Mcs
        {
            /// <summary>
            /// GUID Value pertaining to a Auto Mappings GVL Object
            /// </summary>
            public static readonly Guid AutoMappingsGVLObject = new Guid("{7554D698-1BAE-464F-A5A7-E1ABB10F5C9B}");

            /// <summary>
            /// GUID Value pertaining to a Created Task Object Property
            /// </summary>
            public static readonly Guid CreatedTaskObjectProperty = new Guid("{EDBC32FF-E9A2-46C7-9D9C-8C8241EBE216}");

            /// <summary>
            /// GUID Value pertaining to a CT Task Object Refactoring Text Provider
            /// </summary>
            public static readonly Guid CTTaskObjectRefactoringTextProvider = new Guid("{D138D448-2C66-48E9-A96C-19334669E087}");

            /// <summary>
            /// GUID Value pertaining to a Customisable Menu With Crc32 Object
            /// </summary>
            public static readonly Guid CustomisableMenuWithCrc32 = new Guid("{2F04F2DD-65CA-425B-8E1F-B42E52D45002}");

            /// <summary>
            /// GUID Value pertaining to a Cyclic Link Data Object
            /// </summary>
            public static readonly Guid CyclicLinkDataObject = new Guid("{44A9CBD8-D530-4C4D-8A26-182A70213791}");

            /// <summary>
            /// GUID Value pertaining to a Cyclic Link Data Object Factory
            /// </summary>
            public static readonly Guid CyclicLinkDataObjectFactory = new Guid("{F0169924-E858-4049-B46C-6D32BCFC9F08}");

            /// <summary>
            /// GUID Value pertaining to a Device Address Object
            /// </summary>
            public static readonly Guid DeviceAddress = new Guid("{08E5A365-A897-4653-BB01-31E3CBFF41D1}");

            /// <summary>
            /// GUID Value pertaining to a Device Description Entry Factory
            /// </summary>
            public static readonly Guid DeviceDescriptionEntryFactory = new Guid("{9C1AD8B4-E020-4BB3-ADE1-D88E4CE5FA81}");

            /// <summary>
            /// GUID Value pertaining to a Device Firmware Version Property
            /// </summary>
            public static readonly Guid DeviceFirmwareVersionProperty = new Guid("{22478643-7D3A-42DF-BDA3-D7923AC698A1}");

            /// <summary>
            /// GUID Value pertaining to an Image Object
            /// </summary>
            public static readonly Guid DriveImageObect = new Guid("{B8957954-A09B-4353-9EEF-B9BFB233CEE2}");

            /// <summary>
            /// GUID Value pertaining to a Drive Trip Manager
            /// </summary>
            public static readonly Guid DriveTripManagerGuid = new Guid("{37212E5F-535B-451D-9FC9-C9AF30913962}");

            /// <summary>
            /// GUID Value pertaining to a Dup Application Object
            /// </summary>
            public static readonly Guid DupApplicationObject = new Guid("{5BB4D9A3-AAA5-49bd-A76D-2BC5F3D6BC3C}");

            /// <summary>
            /// GUID Value pertaining to a Dup Application Resource Monitor
            /// </summary>
            public static readonly Guid DupApplicationResourceMonitor = new Guid("{52095A23-8D2A-4B0E-A65A-343F6A505B94}");

            /// <summary>
            /// GUID Value pertaining to a Dup Memory Area Resource Monitor
            /// </summary>
            public static readonly Guid DupMemoryAreaResourceMonitor = new Guid("{0A61B219-B53C-489B-84F6-94794F675138}");

            /// <summary>
            /// GUID Value pertaining to a Dup Task Configuration Object
            /// </summary>
            public static readonly Guid DupTaskConfigObject = new Guid("{94509C78-2B68-4A52-9769-E8491A7385A0}");

            /// <summary>
            /// GUID Value pertaining to a Dup Task Object Factory
            /// </summary>
            public static readonly Guid DupTaskObjectFactory = new Guid("{22D01865-843E-472E-9021-00B99C576FA4}");

            /// <summary>
            /// GUID Value pertaining to a Firmware Helper
            /// </summary>
            public static readonly Guid FirmwareHelper = new Guid("{46D20A3C-7D4C-4C5F-8FC5-4C2DE80D057E}");

            /// <summary>
            /// GUID Value pertaining to a Gateway Driver
            /// </summary>
            public static readonly Guid GatewayDriver = new Guid("{1C34ABB7-1B87-4798-A8E4-CE7E92C3374D}");

            /// <summary>
            /// GUID Value pertaining to an Image Object Reader
            /// </summary>
            public static readonly Guid ImageObjectReader = new Guid("{C51C2674-F8CF-45CE-9BD5-116696224305}");

            /// <summary>
            /// GUID Value pertaining to an Io Trip Manager
            /// </summary>
            public static readonly Guid IoTripManagerGuid = new Guid("{EF9CD16B-416E-4B42-ADE0-EC9B4CBBE3BC}");

            /// <summary>
            /// GUID Value pertaining to a Linked Object Property
            /// </summary>
            public static readonly Guid LinkedObjectProperty = new Guid("{35654617-F267-452E-AB7E-6B6C45D7F0A8}");

            /// <summary>
            /// GUID Value corresponding to a Master Object Property
            /// </summary>
            public static readonly Guid MasterObjectProperty = new Guid("{8C7C8D76-49FC-4352-8EF8-520E2B7B4760}");

            /// <summary>
            /// GUID Value pertaining to a Message Type
            /// </summary>
            public static readonly Guid MessageType = new Guid("{F7BC19A0-1B8F-41b2-AB60-A264BD2C0B03}");

            /// <summary>
            /// GUID Value pertaining to a Network Helper
            /// </summary>
            public static readonly Guid NetworkHelper = new Guid("{D21D5B82-9644-43B7-A38F-1BA8CE04FC68}");

            /// <summary>
            /// GUID Value pertaining to a Network Scanner
            /// </summary>
            public static readonly Guid NetworkScanner = new Guid("{4E94A9AB-7653-4A02-B70B-7CBF143817FF}");

            /// <summary>
            /// GUID Value pertaining to a Nga Application Object
            /// </summary>
            public static readonly Guid NgaApplicationObject = new Guid("{E36835F1-4285-4F11-A114-03E4ACD8CA6A}");

            /// <summary>
            /// GUID Value pertaining to a Nga Memory Resource Monitor
            /// </summary>
            public static readonly Guid NgaMemoryResourceMonitor = new Guid("{1818DA7E-D052-4FD6-BE96-EA165A104BDF}");

            /// <summary>
            /// GUID Value pertaining to a Nga Application Resource Monitor
            /// </summary>
            public static readonly Guid NgaApplicationResourceMonitor = new Guid("{FA4E522C-9B63-40D4-A520-9BC6EB679CCB}");

            /// <summary>
            /// GUID Value pertaining to a Nga Online Service
            /// </summary>
            public static readonly Guid NgaOnlineService = new Guid("{9D016474-228D-4B05-880B-BAEC772BA417}");

            /// <summary>
            /// GUID Value pertaining to a Nga Task Configuration Object
            /// </summary>
            public static readonly Guid NgaTaskConfigObject = new Guid("{504D9103-92F3-4319-A1AB-CDBEB8AB2999}");

            /// <summary>
            /// GUID Value pertaining to a Nga Task Object Factory
            /// </summary>
            public static readonly Guid NgaTaskObjectFactory = new Guid("{98300258-CD09-4998-91EB-A30598B52C75}");

            /// <summary>
            /// GUID Value pertaining to a Parameter Manager
            /// </summary>
            public static readonly Guid ParameterManagerGuid = new Guid("{80A1F274-66C0-4921-A1B1-968B42783885}");

            /// <summary>
            /// GUID Value pertaining to a Project Builder
            /// </summary>
            public static readonly Guid ProjectBuilder = new Guid("{37A21D3E-E33A-420B-BD1A-1AE7702D61ED}");

            /// <summary>
            /// GUID Value pertaining to a Resource Monitor Factory
            /// </summary>
            public static readonly Guid ResourceMonitorFactory = new Guid("{D5DC178C-CC27-4555-BDAE-DBDBF63A572C}");

            /// <summary>
            /// GUID Value pertaining to a CT Application Resource Monitor
            /// </summary>
            public static readonly Guid RteApplicationResourceMonitor = new Guid("{0B8AAF6D-A1D8-4496-83BE-897DD16BB898}");

            /// <summary>
            /// GUID Value pertaining to a CT Memory Resource Monitor
            /// </summary>
            public static readonly Guid RteMemoryResourceMonitor = new Guid("{2173D9A4-43A2-4456-8768-DEF7C65E383A}");

            /// <summary>
            /// GUID Value pertaining to a Slot Number Helper
            /// </summary>
            public static readonly Guid SlotNumberHelper = new Guid("{761FBA4C-9CF2-40AD-8EDA-611D645CB833}");

            /// <summary>
            /// GUID Value pertaining to a Source Code Exporter
            /// </summary>
            public static readonly Guid SourceCodeExporter = new Guid("{C1D0B4B5-AA0F-4D91-840E-8FF8545EF385}");

            /// <summary>
            /// GUID Value pertaining to a Source Code Importer
            /// </summary>
            public static readonly Guid SourceCodeImporter = new Guid("{35192C6A-F1E2-411D-9EC7-E7EA7E30E420}");

            /// <summary>
            /// GUID Value pertaining to a DUP Compatibility Helper
            /// </summary>
            public static readonly Guid DUPCompatibilityHelper = new Guid("{C17438C7-27FE-4BA5-AF31-173AAD6A252E}");

            /// <summary>
            /// GUID Value pertaining to a MotionManagerObject.
            /// </summary>
            public static readonly Guid MotionManagerObject = new Guid("{82499123-1F2C-46D2-BD6D-A41A622C7CCB}");

        }
    }

}
