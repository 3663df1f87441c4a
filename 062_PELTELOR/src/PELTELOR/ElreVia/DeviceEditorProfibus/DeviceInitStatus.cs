/*
 * Marks a device's meta object as initialized by attaching a ProfibusMarkInitializedProperty to
 * it, and tests for the mark by asking the meta object for a property with that class's TypeGuid.
 * Only the presence of the property counts for the check, not its ID value.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorProfibus {
	[global::_3S.ElreVia.Core.Components.TypeGuid("{AF7C631B-720A-4fd2-9F94-FF20153B8D98}")]
	[global::_3S.ElreVia.Core.StorageVersion("3.3.2.0")]
	class ProfibusMarkInitializedProperty : GenericObject2, IObjectProperty {
		public static readonly Guid TypeGuid = new Guid("{AF7C631B-720A-4fd2-9F94-FF20153B8D98}");
		[DefaultSerialization("ID")]
		[StorageVersion("3.3.2.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private int _ID;
		public int ID {
			get { return _ID; }
			set { _ID = value; }
		}
	}

	class DeviceInitStatus {
		internal static void MarkInitialized(IMetaObject meta) {
			meta.AddProperty(new ProfibusMarkInitializedProperty());
		}

		internal static bool CheckInitialized(IMetaObject meta) {
			return meta.GetProperty(ProfibusMarkInitializedProperty.TypeGuid) != null;
		}
	}
}
