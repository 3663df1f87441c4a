/*
 * Holds the metadata of a boot application archive: who created it and when, the project, the PLC,
 * the application, and the list of archived files. The model is built for Newtonsoft.Json. The
 * root object and BAApplication use JsonConstructor overloads, so their read-only members come
 * only from constructor arguments. Every path in a BAFileDefinition is rewritten to forward
 * slashes, whether it comes in through the constructor or a setter. BAParameterDefinition is built
 * separately, by copying a CommitParamDefinition.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.Parameter;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.BootApplicationArchive
{
    public class BootApplicationMetaDataModel
    {
        public DateTime MetaCreated { get; set; }
        public string MetaCreatorId { get; set; }
        public string MetaCreator { get; set; }
        public string MetaCreatorProfile { get; set; }
        public BAProject Project { get; set; }
        public BAPLC ProjectPlc { get; set; }
        /// <summary>
        /// Has no setter, so it can only come from the constructor argument; Newtonsoft matches
        /// that argument to the JSON property by name.
        /// </summary>
        public BAApplication ProjectApplication { get; }
        /// <summary>
        /// These defaults stay unless the JSON supplies other values, which are set after the
        /// constructor runs.
        /// </summary>
        public string MetaTypeIdentifier { get; set; } = "ELREVIA V3 Boot Application";
        public string MetaTypeVersion { get; set; } = "1.0.0.0";

        /// <summary>
        /// Starts as an empty list so that newly built metadata can take files without a null
        /// check.
        /// </summary>
        public List<BAFileDefinition> Files { get; set; } = new List<BAFileDefinition>();
        public string SymbolConfigXMLPath { get; set; } = "symbolConfig.xml";

        [JsonConstructor]
        public BootApplicationMetaDataModel(BAApplication projectApplication)
        {
            ProjectApplication = projectApplication;
        }

        /// <summary>
        /// When serializing, properties that are null are left out of the JSON, for example an
        /// unset OriginalRtsPath or LegacyRtsPath.
        /// </summary>
        [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
        public class BAFileDefinition
        {
            /// <summary>
            /// These backing fields only ever hold the forward-slash form of a path, because every
            /// write goes through NormalizePath.
            /// </summary>
            private string _runtimePath;
            private string _archivePath;
            private string _originalRtsPath;
            private string _legacyRtsPath;

            [JsonConstructor]
            public BAFileDefinition(string archivePath, string runtimePath, string providerId)
            {
                // NormalizePath returns null only for null input, so the throw fires on null and
                // not on an empty string. For example, bootprojects\plc\a.app is stored as
                // bootprojects/plc/a.app.
                _archivePath = NormalizePath(archivePath) ?? throw new ArgumentNullException(nameof(archivePath));
                _runtimePath = NormalizePath(runtimePath) ?? throw new ArgumentNullException(nameof(runtimePath));
                // ProviderId has no setter, so after construction it is never null.
                ProviderId = providerId ?? throw new ArgumentNullException(nameof(providerId));
            }

            /// <summary>
            /// Tells nullable analysis that the result is non-null whenever the argument is
            /// non-null.
            /// </summary>
            [return: NotNullIfNotNull("path")]
            private static string NormalizePath(string path)
            {
                // Replaces every backslash, leaves forward slashes as they are, and passes null
                // through.
                return path?.Replace('\\', '/');
            }

            /// <summary>
            /// File name of the used RTS file.
            /// Is used in the deployment process to map a used RTS file to the build RTS file.
            /// </summary>
            public string RtsFileName { get; set; }

            /// <summary>
            /// File name of the used original RTS file.
            /// </summary>
            public string OriginalFileName { get; set; }

            /// <summary>
            /// Name of the provider.
            /// </summary>
            public string ProviderName { get; set; }

            /// <summary>
            /// Id of the selected provider.
            /// </summary>
            public string ProviderId { get; }

            /// <summary>
            /// Descriptive name of the file.
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// Runtime path to the file. This places the file in the bootprojects directory of the PLC.
            /// Format: "/appDefaultDir/appTargetId-appCompilerInstanceIdentifier/appName/appTargetId-appCompilerInstanceIdentifier.fileType"
            /// </summary>
            public string RuntimePath
            {
                get
                {
                    return _runtimePath;
                }
                set
                {
                    // Unlike the constructor, the setter accepts null and stores it.
                    _runtimePath = NormalizePath(value);
                }
            }
            /// <summary>
            /// Archiv path to the file. Is using folders to let users find files more easily.
            /// Format: "bootprojects/plcName/appName/20200701_123/appTargetId-appCompilerInstanceIdentifier.fileType"
            /// </summary>
            public string ArchivePath
            {
                get
                {
                    return _archivePath;
                }
                set
                {
                    _archivePath = NormalizePath(value);
                }
            }

            /// <summary>
            /// Optional path with the same normalization; while it is null it is left out of the
            /// JSON.
            /// </summary>
            public string OriginalRtsPath
            {
                get { return _originalRtsPath; }
                set { _originalRtsPath = NormalizePath(value); }
            }

            public string LegacyRtsPath
            {
                get { return _legacyRtsPath; }
                set { _legacyRtsPath = NormalizePath(value); }
            }
        }

        public class BAProject
        {
            public long ProjectID { get; set; }
            public string Message { get; set; }

            public BAProject() { }
        }

        public class BAPLC
        {
            public string Name { get; set; }
            public Guid ObjectGuid { get; set; }
            public DeviceIdentification DeviceIdentification { get; set; }
            /// <summary>
            /// Points to another BAPLC, so PLCs can form a chain that is serialized recursively.
            /// </summary>
            public BAPLC ParentPlc { get; set; }
            public string RtsCoreVersion { get; set; }

            public BAPLC() { }
        }

        public class BAApplication
        {
            /// <summary>
            /// Throws ArgumentNullException if any of the three values is null. Name keeps a setter
            /// and can be changed later, while BuildChecksum and CompilerVersion are fixed once
            /// constructed.
            /// </summary>
            [JsonConstructor]
            public BAApplication(string name, string buildChecksum, string compilerVersion)
            {
                Name = name ?? throw new ArgumentNullException(nameof(name));
                BuildChecksum = buildChecksum ?? throw new ArgumentNullException(nameof(buildChecksum));
                CompilerVersion = compilerVersion ?? throw new ArgumentNullException(nameof(compilerVersion));
            }

            public string Name { get; set; }
            public Guid ObjectGuid { get; set; }
            public string Author { get; set; }
            public string Version { get; set; }
            public bool Released { get; set; }
            public string BuildChecksum { get; }
            public string Description { get; set; }
            /// <summary>
            /// Points to another BAApplication, so applications can chain in the same way as
            /// ParentPlc.
            /// </summary>
            public BAApplication ParentApplication { get; set; }
            public string CompilerVersion { get; }
        }

        public class BAParameterDefinition
        {
            public string Name { get; set; }
            public string IECType { get; set; }
            public long ParamID { get; set; }
            public IOType IOType { get; set; }
            public string DefaultValue { get; set; }
            public string Comment { get; set; }

            /// <summary>
            /// Copies the six matching fields one to one; a null arg throws NullReferenceException
            /// on the first property read.
            /// </summary>
            public static BAParameterDefinition FromCommitParameter(CommitParamDefinition arg)
            {
                return new BAParameterDefinition()
                {
                    Name = arg.Name,
                    IECType = arg.IECType,
                    ParamID = arg.ParamID,
                    IOType = arg.IOType,
                    DefaultValue = arg.DefaultValue,
                    Comment = arg.Comment
                };
            }
        }

        public class DeviceIdentification
        {
            public DeviceType Type { get; set; }
            /// <summary>
            /// Unlike IDeviceIdentification, this class names the id DeviceId and carries no core
            /// version; BAPLC keeps the core version in RtsCoreVersion.
            /// </summary>
            public uint DeviceId { get; set; }
            public string Version { get; set; }
            public string Name { get; set; }
            public string Vendor { get; set; }
        }
    }
}
