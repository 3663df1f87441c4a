/*
 * Holds the stored settings of one parameter alias as a plain data object with no logic of its
 * own. Every property is an auto-property tagged with a serialization name equal to the property
 * name, duplication method None, and the storage version it belongs to. Values are read and
 * written only through these getters and setters, so any checking or defaulting must come from
 * whatever code fills and reads them.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.MachineControlStudio.ProjectSupport.LegacyObjects.ParameterAliasService
{
    [TypeGuid("{96258912-8AF2-487E-9DA9-994111C3FD59}")]
    [StorageVersion("1.0.18.0")]
    public class ParameterAlias : GenericObject2, IParameterAlias
    {
        [DefaultSerialization("AccessType")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.2.92.2")]
        public AccessType AccessType { get; set; }

        [DefaultSerialization("AllowBitAccess")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public bool AllowBitAccess { get; set; }

        [DefaultSerialization("AutoAssign")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public bool AutoAssign { get; set; }

        /// <summary>
        /// BlockId and OwnerGuid are Guid values, so when nothing assigns them they hold Guid.Empty
        /// rather than null.
        /// </summary>
        [DefaultSerialization("BlockId")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public Guid BlockId { get; set; }

        [DefaultSerialization("Constructor")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.6.90.0")]
        public string Constructor { get; set; }

        [DefaultSerialization("IecDataType")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.6.90.0")]
        public string IecDataType { get; set; }

        [DefaultSerialization("IecName")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public string IecName { get; set; }

        /// <summary>
        /// Menu, Parameter and Slot are plain ints defaulting to 0; nothing here limits their
        /// range.
        /// </summary>
        [DefaultSerialization("Menu")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public int Menu { get; set; }

        [DefaultSerialization("Monitored")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public bool Monitored { get; set; }

        [DefaultSerialization("OwnerGuid")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public Guid OwnerGuid { get; set; }

        [DefaultSerialization("OwnerIdentifier")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.6.90.0")]
        public string OwnerIdentifier { get; set; }

        [DefaultSerialization("Parameter")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public int Parameter { get; set; }

        [DefaultSerialization("ReadOnly")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public bool ReadOnly { get; set; }

        [DefaultSerialization("Slot")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public int Slot { get; set; }

        [DefaultSerialization("ToolTip")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public string ToolTip { get; set; }

        [DefaultSerialization("Type")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public DataType Type { get; set; }
    }
}
