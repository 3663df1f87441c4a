/*
 * Holds a fixed set of Guid identifiers and exposes each one through a read-only internal
 * property. Every field is initialised with Guid.NewGuid, so each new instance starts with its own
 * random values. The fields carry the ElreVia core's serialization-name, storage-version and
 * duplication attributes for storage under GenericObject2. Nothing in the class assigns these
 * fields after their initialisers run.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	[TypeGuid("{9629E84E-106C-4356-9207-C214A88A8615}")]
	[StorageVersion("3.4.3.0")]
	internal sealed class AlarmConfigurationLanguageModelData : GenericObject2
	{
		[DefaultSerialization("FbInstanceGuid")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _fbInstanceGuid = System.Guid.NewGuid();

		[DefaultSerialization("FB_InitGuid")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _methodFB_InitGuid = System.Guid.NewGuid();

		[DefaultSerialization("FB_ExitGuid")]
		[StorageVersion("3.5.6.0")]
		[StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _methodFB_ExitGuid = System.Guid.NewGuid();

		[DefaultSerialization("FB_ReinitGuid")]
		[StorageVersion("3.5.6.0")]
		[StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _methodFB_ReinitGuid = System.Guid.NewGuid();

		[DefaultSerialization("GetStorageGuid")]
		[StorageVersion("3.4.4.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _methodGetStorageGuid = System.Guid.NewGuid();

		[DefaultSerialization("HasStorageGuid")]
		[StorageVersion("3.5.1.0")]
		[StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _methodHasStorageGuid = System.Guid.NewGuid();

		[DefaultSerialization("GVLGuid")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _gvlGuid = System.Guid.NewGuid();

		[DefaultSerialization("AlarmgroupIDEnumGuid")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _alarmgroupIDEnumGuid = System.Guid.NewGuid();

		[DefaultSerialization("AlarmgroupInternalIDEnumGuid")]
		[StorageVersion("3.5.3.0")]
		[StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _alarmgroupInternalIDEnumGuid = System.Guid.NewGuid();

		[DefaultSerialization("AlarmclassInternalIDEnumGuid")]
		[StorageVersion("3.5.3.0")]
		[StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.New)]
		private Guid _alarmclassInternalIDEnumGuid = System.Guid.NewGuid();

		/// <summary>
		/// The properties have getters only, so within this class the identifiers cannot be
		/// replaced once the object exists.
		/// </summary>
		internal Guid FbInstanceGuid
		{
			get { return _fbInstanceGuid; }
		}

		internal Guid MethodFB_InitGuid
		{
			get { return _methodFB_InitGuid; }
		}

		internal Guid MethodFB_ReinitGuid
		{
			get { return _methodFB_ReinitGuid; }
		}

		internal Guid MethodFB_ExitGuid
		{
			get { return _methodFB_ExitGuid; }
		}

		internal Guid MethodGetStorageGuid
		{
			get { return _methodGetStorageGuid; }
		}

		internal Guid MethodHasStorageGuid
		{
			get { return _methodHasStorageGuid; }
		}

		internal Guid GVLGuid
		{
			get { return _gvlGuid; }
		}

		internal Guid AlarmgroupIDEnumGuid
		{
			get { return _alarmgroupIDEnumGuid; }	
		}

		internal Guid AlarmgroupInternalIDEnumGuid
		{
			get { return _alarmgroupInternalIDEnumGuid; }	
		}

		internal Guid AlarmclassInternalIDEnumGuid
		{
			get { return _alarmclassInternalIDEnumGuid; }	
		}
	}
}
