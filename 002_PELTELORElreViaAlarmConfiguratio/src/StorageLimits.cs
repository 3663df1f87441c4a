/*
 * Three persistable file-limit kinds for alarm storage, each reporting its kind through Type: one
 * without a limit, one by storage size with a unit, and one by record count. Each type and each
 * stored field carries storage-version and type GUID attributes, and the fields are marked for
 * deep duplication when an object is copied.
 */
using System;
using _3S.ElreVia.Core;
// using _3S.ElreVia.Core.Application; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.RuntimeStorage;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [StorageVersion("3.4.3.0")]
    [TypeGuid("{928B4C89-EF73-4200-A9A5-3C2743CEB8B1}")]
    sealed class NoLimit : GenericObject2, IFileLimit
    {
        public FileLimit Type
        {
            get { return FileLimit.NoLimit; }
        }
    }

    [StorageVersion("3.4.3.0")]
    [TypeGuid("{64BF5F12-0BF6-4934-8BE1-BC454DB759EB}")]
    sealed class StorageSizeLimit : GenericObject2, IStorageSizeLimit, IFileLimit
    {
        [StorageVersion("3.4.3.0")]
        [DefaultSerialization("Size")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private UInt64 _ulSize;

        /// <summary>
        /// A new size limit starts at 0 with kilobytes as its unit until Size and Unit are set.
        /// </summary>
        [StorageVersion("3.4.3.0")]
        [DefaultSerialization("Unit")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private StorageSizeUnit _unit = StorageSizeUnit.Kilobytes;

        public UInt64 Size
        {
            get { return _ulSize; }
            set { _ulSize = value; }
        }

        public StorageSizeUnit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public FileLimit Type
        {
            get { return FileLimit.StorageSize; }
        }
    }

    [StorageVersion("3.4.3.0")]
    [TypeGuid("{09113B45-ACB8-4910-8ACD-1982334B8CE4}")]
    sealed class CountRecordsLimit : GenericObject2, ICountRecordsLimit, IFileLimit
    {
        /// <summary>
        /// The record count starts at 0 and is not checked when set.
        /// </summary>
        [StorageVersion("3.4.3.0")]
        [DefaultSerialization("CountRecords")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private UInt64 _ulCountRecords;

        public UInt64 CountRecords
        {
            get { return _ulCountRecords; }
            set { _ulCountRecords = value; }
        }

        public FileLimit Type
        {
            get { return FileLimit.CountRecords; }
        }
    }
}
