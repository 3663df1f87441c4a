/*
 * Holds fixed Guid values, grouped into two nested static classes, that other code uses to name a
 * command: Elrevia gathers the host engine's command identifiers and Mcs this program's own. Each
 * field is static readonly, so it is built once when the class is first used and cannot be
 * reassigned, and because Guid is a value type its contents cannot be changed through the field
 * either. The strings mix braced and unbraced, upper- and lowercase forms, which the Guid
 * constructor all parses to plain 128-bit values. Two pairs of fields hold equal values:
 * DeleteSelectedCommand with EditDeleteCommand, and ReplaceDeviceCommand with UpdateDeviceCommand.
 */
using System;

namespace FenveZa.MachineControlStudio.Common.Guids
{
    /// <summary>
    /// Stores GUIDs that represent the various commands available in the system
    /// </summary>
    public static class CommandGuids
    {
        /// <summary>
        /// Keeps the engine's identifiers apart from the Mcs set, so each reference names its
        /// source, for example CommandGuids.Elrevia.FileSaveCommand against
        /// CommandGuids.Mcs.SystemViewCommand.
        /// </summary>
        public static class Elrevia
        {
            /// <summary>
            /// Fields run roughly in alphabetical order by name; their order has no effect on any
            /// value, so a new identifier may be placed anywhere in the class.
            /// </summary>
            public static readonly Guid AddAllForcesToWatchListCommand = new Guid("{8EE117EB-A14C-48F2-AEF6-E44C5B2A6931}");

            public static readonly Guid AddDeviceCommand = new Guid("{4879AA57-2806-4E89-B881-2A9A021A0E8C}");

            public static readonly Guid AddDeviceUserCommand = new Guid("{B3FFC7BE-394A-4E9C-8E85-2FE445849EF6}");

            public static readonly Guid AddGatewayCommand = new Guid("{6FE816A8-5B43-48B0-9020-5061D0A97647}");

            public static readonly Guid AddObjectListCommand = new Guid("{A960311A-5FD0-4DB6-8368-BD1CAF82E967}");

            public static readonly Guid BuildActiveApplicationCommand = new Guid("{A0DA4287-64ED-459E-81F0-98AB3667A58F}");

            public static readonly Guid ChangeDeviceNameCommand = new Guid("{A101E9EA-181F-4F34-B417-59E36089BF09}");

            /// <summary>
            /// Written in lowercase; Guid parsing ignores the case of hex digits, so this equals a
            /// Guid built from the uppercase form of the same string.
            /// </summary>
            public static readonly Guid CheckMemoryForActiveAppCommand = new Guid("{3372a6bc-1a2e-4c87-b229-e2e28c0d2818}");

            public static readonly Guid CleanActiveApplicationCommand = new Guid("{83524479-D23B-4E4C-96F4-3E89898E7277}");

            public static readonly Guid CleanAllCommand = new Guid("{024a0dc9-987d-42be-add4-5775c60d128a}");

            public static readonly Guid ConnectGatewayCommand = new Guid("{CD05DC11-AF96-4815-B6BC-AE2739F9BE9F}");

            public static readonly Guid ConnectToDeviceCommand = new Guid("{f112e292-5944-49c0-bf7f-e67658573eb9}");

            public static readonly Guid CreateBootApplicationCommand = new Guid("{CF46872E-7CF6-484E-ACEE-F8B9DA763449}");

            public static readonly Guid DeleteDeviceCommand = new Guid("{6245BBB6-D3FF-447D-A4AC-F4FC9C2B0B64}");

            /// <summary>
            /// Holds the same value as EditDeleteCommand further down, so a comparison against
            /// either field matches the same command.
            /// </summary>
            public static readonly Guid DeleteSelectedCommand = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

            public static readonly Guid DisableDeviceCommand = new Guid("{53BB412D-8007-4439-9AF9-5708DA68AA48}");

            public static readonly Guid EditCopyCommand = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");

            public static readonly Guid EditCutCommand = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");

            /// <summary>
            /// Equal to DeleteSelectedCommand above; changing the string in only one of the two
            /// fields would make the two names refer to different commands.
            /// </summary>
            public static readonly Guid EditDeleteCommand = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

            public static readonly Guid EditPasteCommand = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");

            public static readonly Guid EditSelectAllCommand = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

            public static readonly Guid EditGatewayCommand = new Guid("{284B1A83-0ED5-48BA-9B3D-12D1616D2F5D}");

            public static readonly Guid EditObjectCommand = new Guid("{42F6ACB9-BD6E-42E7-94BB-6E2A03973B83}");

            public static readonly Guid EnableSoftMotionCommand = new Guid("{005ef395-b0c2-4be1-85b0-7092652805f2}");

            /// <summary>
            /// Braces around the string are optional for the Guid constructor; this braced form and
            /// an unbraced one with the same digits give equal values.
            /// </summary>
            public static readonly Guid FileCloseCommand = new Guid("{7b7d5056-5cd3-4132-9e49-d64781bf4a7c}");

            public static readonly Guid FileNewCommand = new Guid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}");

            public static readonly Guid FileOpenCommand = new Guid("{9D09E965-6254-46FD-9C21-B27FD2E97B52}");

            public static readonly Guid FileRecentOpenCommand = new Guid("{6cd635de-b047-4402-8ef2-973aa9c415df}");

            public static readonly Guid FileSaveCommand = new Guid("{0e1415d3-e28c-46ec-93b1-10a1d470f9df}");

            public static readonly Guid FileSaveAsCommand = new Guid("{6d0d9cc5-67a2-46fd-9d29-fdfa326321e5}");

            public static readonly Guid FlowControlActiveApplicationCommand = new Guid("{3E908575-08B7-4D45-A7E0-3A74A456C403}");

            public static readonly Guid ForceActiveApplicationCommand = new Guid("{DCDA7402-D805-460D-AB87-48C4A3D31C37}");

            public static readonly Guid ForceValuesCommand = new Guid("{4344C8CF-1DB3-4BF8-A609-6AC6F7C6AEAA}");

            public static readonly Guid GenerateCodeForActiveApplicationCommand = new Guid("{095EB048-7E69-4A49-8C7C-3B3EFB494BC5}");

            public static readonly Guid GenerateExtLibM4Command = new Guid("{5EC8443B-9818-42DD-A488-C56CEAA16835}");

            public static readonly Guid ImportPLCopenXMLCommand = new Guid("{9d207f52-78c1-4325-9e6a-1ba7cef5c42a}");

            public static readonly Guid LoginSelectedApplicationCommand = new Guid("{d796bf41-64f2-400d-bff7-6ac496ba2ffc}");

            public static readonly Guid LoginActiveApplicationCommand = new Guid("{c7a2dcea-d175-45b1-a85b-4d589bcdbcbe}");

            public static readonly Guid LogoffUserCommand = new Guid("{AB1F8435-CE2E-4A75-AF9E-26E3DFBD9E2C}");

            public static readonly Guid LogoutActiveAppCommand = new Guid("{87cf633b-c70d-4e11-b40a-61bd7008fc78}");

            public static readonly Guid LogoutSelectedAppCommand = new Guid("{ad6955d2-2713-4828-9d6c-1c0cf20abdbe}");

            public static readonly Guid MultipleDownloadCommand = new Guid("{fe09b175-5f71-413a-b5ed-253520184b64}");

            public static readonly Guid OpenMemoryScanCommand = new Guid("{fdd09f02-cdd1-4e32-8604-b204dc87fac1}");

            public static readonly Guid OptionsCommand = new Guid("{3E80809E-1BBE-4f49-8667-74991E16FE82}");

            public static readonly Guid PlugDeviceCommand = new Guid("{3C9BACD6-CC7D-4AE7-90A6-D35FE7685028}");

            /// <summary>
            /// Guid of ElreVia' Update Device Command.
            /// </summary>
            public static readonly Guid ReplaceDeviceCommand = new Guid("361c88a2-559e-4893-9fc5-c2fc635dcbc4");

            /// <summary>
            /// The field just above, ReplaceDeviceCommand, is written without braces yet parses to
            /// the same value as UpdateDeviceCommand at the end of this class, so the two names are
            /// interchangeable in comparisons.
            /// </summary>
            public static readonly Guid RebuildActiveApplicationCommand = new Guid("{50DC8F97-9E21-4B15-A504-EA2549AB61E0}");

            public static readonly Guid ResetColdActiveApplicationCommand = new Guid("{C25CCB8F-A743-4CBB-9FF9-697838F49E62}");

            public static readonly Guid ResetOriginActiveApplicationCommand = new Guid("{ECC6FBEB-D37F-4171-887B-C07635BB6302}");

            public static readonly Guid ResetWarmActiveApplicationCommand = new Guid("{D887B9D2-D1ED-4DD9-9ABA-DD796EC80B4B}");

            public static readonly Guid ResolveAddressCommand = new Guid("{A7B4ADCF-98FE-4F29-AACD-F23422CDE222}");

            public static readonly Guid ResolveIpAddressCommand = new Guid("{7393B1F2-EE94-46AE-B58F-D93A24C2B847}");

            public static readonly Guid ResolveNameCommand = new Guid("{35628516-E52E-47C3-A189-CB21FD417380}");

            public static readonly Guid ScanNetworkCommand = new Guid("{DDEE7C46-285A-447D-A1F2-7957E324DEA5}");

            public static readonly Guid SetActivePathCommand = new Guid("{9F63B399-3EA1-4E38-AFC2-A7B042BC29DF}");

            public static readonly Guid SingleCycleCommand = new Guid("{285207b7-3503-4338-9c8d-b73c42d99ee3}");

            public static readonly Guid ShowMemoryViewCommand = new Guid("{41a4faad-6d1b-4430-bead-3dea6008058d}");

            public static readonly Guid SourceDownloadCommand = new Guid("{42545C70-5715-41DE-B98D-CC3FEC79F536}");

            public static readonly Guid SourceDownloadExCommand = new Guid("{9904594C-7A74-4DA7-9EFB-1918CAD98B3F}");

            public static readonly Guid SourceUploadCommand = new Guid("{5637CD44-CB3D-4F7C-BA9A-80E81482CD7B}");

            public static readonly Guid StartActiveApplicationCommand = new Guid("{b534bc77-e731-47a3-8a5e-93c57ed3e2a2}");

            public static readonly Guid StartSelectedApplicationCommand = new Guid("{a8c25d44-4b83-4d05-8bcb-574e64eae4a1}");

            public static readonly Guid UnforceActiveApplicationCommand = new Guid("{E2427937-56D2-4699-A2E8-1007D9620CE4}");

            public static readonly Guid UnforceValuesCommand = new Guid("{311E81C3-C31A-48F9-B48B-0F6B6EA99713}");

            public static readonly Guid ViewDevicesCommand = new Guid("{954125EC-3A22-4054-84FB-10609B9F1F5C}");

            public static readonly Guid ViewPOUsCommand = new Guid("{92D4EBF6-B699-42ee-AC5E-3C533024EB69}");

            public static readonly Guid WinkSelectedDeviceCommand = new Guid("{B5B39990-DA62-4568-9C64-D27A0C89680F}");

            /// <summary>
            /// The name begins with a lowercase letter, unlike its neighbours; callers must use
            /// this exact spelling, since C# member names are case-sensitive.
            /// </summary>
            public static readonly Guid www3sSoftwareComCommand = new Guid("{96897ABE-7708-40af-B691-002366D5CACF}");

            /// <summary>
            /// Guid of ElreVia' Update Device Command.
            /// </summary>
            public static readonly Guid UpdateDeviceCommand = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");
        }

        /// <summary>
        /// All of these values must be distinct from one another and from the Elrevia identifiers,
        /// so that each command is found unambiguously.
        /// </summary>
        public static class Mcs
        {
            /// <summary>
            /// Every value in this group is written in uppercase with braces; a new entry needs a
            /// freshly generated Guid, because copying an existing one would make two commands
            /// compare equal.
            /// </summary>
            public static readonly Guid AddMainNetCommand = new Guid("{BE3D1985-C5B2-4649-AF4F-19FC2596671F}");
            public static readonly Guid AddSettingCommand = new Guid("{1FD3657E-6313-4126-9C88-BDA84890AA16}");
            public static readonly Guid AddSubNetCommand = new Guid("{70569622-89BF-4B79-90E0-CCCE24CB7776}");
            public static readonly Guid ApplicationsViewCommand = new Guid("{65F35579-B224-44EF-B512-26148DB42EE4}");
            public static readonly Guid FileNewProjectFromNetworkScanCommand = new Guid("{2D299096-1F52-4B1B-90A0-E69BE26E075F}");
            public static readonly Guid SystemViewCommand = new Guid("{85DBE75A-321B-4B4B-AD1B-8623C509F8F4}");
            public static readonly Guid UpdateAllDevicesCommand = new Guid("{511C20A9-387F-4B83-8476-E01506114778}");
            /// <summary>
            /// Sits outside the alphabetical order of the fields above it; position in the class
            /// affects neither the value nor any comparison against it.
            /// </summary>
            public static readonly Guid CodeMappingCommand = new Guid("{4D7B962E-8126-4E8A-BBEF-85430CE313B6}");
        }
    }
}
