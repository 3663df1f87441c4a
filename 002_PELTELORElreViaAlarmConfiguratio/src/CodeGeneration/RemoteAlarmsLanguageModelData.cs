/*
 * Holds seven Guids, one each for an FB instance, FB_Init, FB_Exit, GetStorage, HasStorage, a GVL
 * and a GVL of constants, used for the code generated for remote alarms. Each Guid is created with
 * Guid.NewGuid when the object is constructed. Each is exposed only through a getter, so callers
 * can read but not replace it.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	/// <summary>
	/// LanguagModelData defining the Guids for the code generated for remote alarms
	/// </summary>
	[TypeGuid("{913DA976-84C2-47C4-B2DD-A7C77376F5F5}")]
	[StorageVersion("3.5.16.0")]
	internal sealed class RemoteAlarmsLanguageModelData : GenericObject2
	{
		[DefaultSerialization("FbInstanceGuid")]
		[StorageVersion("3.5.16.0")]
		[StorageIgnorable()]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _fbInstanceGuid = Guid.NewGuid();
		/// <summary>
		/// Getter only: each read returns the Guid held in the field, unchanged.
		/// </summary>
		internal Guid FbInstanceGuid
		{
			get { return _fbInstanceGuid; }
		}

		[DefaultSerialization("FB_InitGuid")]
		[StorageVersion("3.5.16.0")]
		[StorageIgnorable()]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _methodFB_InitGuid = Guid.NewGuid();
		internal Guid MethodFB_InitGuid
		{
			get { return _methodFB_InitGuid; }
		}


		[DefaultSerialization("FB_ExitGuid")]
		[StorageVersion("3.5.16.0")]
		[StorageIgnorable()]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _methodFB_ExitGuid = Guid.NewGuid();
		internal Guid MethodFB_ExitGuid
		{
			get { return _methodFB_ExitGuid; }
		}

		[DefaultSerialization("GetStorageGuid")]
		[StorageVersion("3.5.16.0")]
		[StorageIgnorable()]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _methodGetStorageGuid = Guid.NewGuid();
		internal Guid MethodGetStorageGuid
		{
			get { return _methodGetStorageGuid; }
		}

		[DefaultSerialization("HasStorageGuid")]
		[StorageVersion("3.5.16.0")]
		[StorageIgnorable()]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _methodHasStorageGuid = Guid.NewGuid();
		internal Guid MethodHasStorageGuid
		{
			get { return _methodHasStorageGuid; }
		}

		[DefaultSerialization("GVLGuid")]
		[StorageVersion("3.5.16.0")]
		[StorageIgnorable()]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _gvlGuid = Guid.NewGuid();
		internal Guid GVLGuid
		{
			get { return _gvlGuid; }
		}

		[DefaultSerialization("GVLConstantsGuid")]
		[StorageVersion("3.5.16.0")]
		[StorageIgnorable()]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _gvlConstantsGuid = Guid.NewGuid();
		internal Guid GVLConstantsGuid
		{
			get { return _gvlConstantsGuid; }
		}
	}
}
