/*
 * Persistent holder of the four GUIDs that the database-file storage generator writes as the ids
 * of its function block and of the three methods. Each GUID is generated once when the object is
 * created and then serialized under the key given in its attribute, so the ids stay the same from
 * one code generation to the next. Because they are marked with DuplicationMethod.New, a
 * duplicated object gets its own set of ids.
 */
using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	/// <summary>
	/// The serialization keys for the three method GUIDs ("GetSubDirectoryGuid" and similar) differ
	/// from the field names, so renaming a field does not change how it is stored.
	/// </summary>
	[TypeGuid("{A4A9AA93-A983-4916-B80B-1C22588622EA}")]
    [StorageVersion("3.4.4.0")]
	internal sealed class DatabaseFileAlarmStorageLanguageModelData : GenericObject2
	{
		public DatabaseFileAlarmStorageLanguageModelData() {}
		/// <summary>
		/// The properties are read-only; nothing shown here changes the GUIDs after construction.
		/// </summary>
		internal Guid FbInstanceGuid { get { return _fbInstanceGuid; } }
		internal Guid MethodGetSubDirectoryGuid { get { return _methodGetSubDirectoryGuid; } }
		internal Guid MethodGetFileLimitGuid { get { return _methodGetFileLimitGuid; } }
		internal Guid MethodGetMaxRecordCountGuid { get { return _methodGetMaxRecordCountGuid; } }

        #region Members

        /// <summary>
        /// Declaration guid of the DatabaseFileAlarmStorage function block
        /// </summary>
        [DefaultSerialization("FbInstanceGuid")]
        [StorageVersion("3.4.4.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _fbInstanceGuid = Guid.NewGuid();
		/// <summary>
		/// Declaration guid of the GetSubdirectory method
		/// </summary>
		[DefaultSerialization("GetSubDirectoryGuid")]
        [StorageVersion("3.4.4.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetSubDirectoryGuid = Guid.NewGuid();
		/// <summary>
		/// Declaration guid of the GetFileLimit method
		/// </summary>
		[DefaultSerialization("GetFileLimitGuid")]
        [StorageVersion("3.4.4.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetFileLimitGuid = Guid.NewGuid();
		/// <summary>
		/// Declaration guid of the GetMaxRecordCount method
		/// </summary>
		[DefaultSerialization("GetMaxRecordCountGuid")]
        [StorageVersion("3.4.4.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetMaxRecordCountGuid = Guid.NewGuid();
		#endregion
	}
}
