/*
 * Defines the three kinds of file limit for trend storage. Each is a persistable object whose Type
 * property returns a fixed FileLimit value, so callers holding an IFileLimit can tell the kinds
 * apart. The record-count kind and the storage-size kind keep their settings in plain fields that
 * setters overwrite with no range check. The no-limit kind carries no state.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.RuntimeStorage;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.TrendRecordingObjects.Limits
{
    /// <summary>
    /// This limit caps a storage file by a record count. The count is held in a ulong field, and
    /// any value is accepted, including zero.
    /// </summary>
    [TypeGuid("{C8240798-5E24-4ECB-BB4F-B7C7A766C414}")]
    [StorageVersion("3.5.5.0")]
    sealed class CountRecordsLimit : GenericObject2, ICountRecordsLimit
    {
        #region ICountRecordsLimit Members

        /// <summary>
        /// The number of records used to limit the file size.
        /// </summary>
        public ulong CountRecords
        {
            get
            {
                return _ulCountRecords;
            }
            set
            {
                _ulCountRecords = value;
            }
        }

        /// <summary>
        /// The value is held here in the field rather than in the property. The attributes sit on
        /// the field, so a rename of this field, or of its serialization key, affects stored data.
        /// </summary>
        [DefaultSerialization("CountRecords")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ulong _ulCountRecords;
        #endregion

        #region IFileLimit Members

        /// <summary>
        /// This value is constant, and it has to agree with the interface this class implements:
        /// ICountRecordsLimit pairs with FileLimit.CountRecords.
        /// </summary>
        public FileLimit Type
        {
            get
            {
                return FileLimit.CountRecords;
            }
        }

        #endregion
    }

    /// <summary>
    /// This marker limit has no settings of its own. Its only content is the NoFileLimit type tag.
    /// </summary>
    [TypeGuid("{AE2496D7-9F83-4F98-820E-9A5FA48827B8}")]
    [StorageVersion("3.5.5.0")]
    sealed class NoLimit : GenericObject2, IFileLimit
    {
        public FileLimit Type
        {
            get
            {
                return FileLimit.NoFileLimit;
            }
        }
    }

    /// <summary>
    /// This limit caps a storage file by size. The meaning of Size depends on Unit, so the two
    /// values must always be read together.
    /// </summary>
    [TypeGuid("{852D9F11-9705-4F18-A8B2-2505AFBD9BF1}")]
    [StorageVersion("3.5.5.0")]
    sealed class StorageSizeLimit : GenericObject2, IStorageSizeLimit
    {
        #region IStorageSizeLimit Members

        /// <summary>
        /// The used size for this trend storage file, measured in <see cref="Unit"/>
        /// </summary>
        public ulong Size
        {
            get
            {
                return _ulSize;
            }
            set
            {
                _ulSize = value;
            }
        }

        /// <summary>
        /// <see cref="StorageSizeUnit"/>
        /// </summary>
        public StorageSizeUnit Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
            }
        }

        [DefaultSerialization("Size")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ulong _ulSize;

        /// <summary>
        /// A new instance starts in kilobytes. Setting Size without setting Unit therefore means a
        /// count of KiloByte units, so 10 means ten kilobytes, not ten bytes.
        /// </summary>
        [DefaultSerialization("Unit")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private StorageSizeUnit _unit = StorageSizeUnit.KiloByte;
        #endregion

        #region IFileLimit Members

        /// <summary>
        /// This value is constant, and it pairs this class with the StorageSize kind of limit.
        /// </summary>
        public FileLimit Type
        {
            get
            {
                return FileLimit.StorageSize;
            }
        }

        #endregion
    }
}
