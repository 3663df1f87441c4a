/*
 * Defines a project object property, identified by its type GUID, that stores a capacity value for
 * each storage volume name.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;

namespace FenveZa.MachineControlStudio.MonitoringProviders.Generic
{
	[TypeGuid("{6366AC12-926C-4A3F-A253-606EAC2F7C04}")]
	[StorageVersionAttribute("1.8.0.0")]
	public class StorageCapacityProperty : GenericObject2, IObjectProperty
	{
		public static Guid TypeGuid
		{
			get
			{
				// Reads the class's own TypeGuid attribute through reflection each time it is
				// accessed.
				TypeGuidAttribute typeGuidAttribute = (TypeGuidAttribute)typeof(StorageCapacityProperty).GetCustomAttributes(typeof(TypeGuidAttribute), inherit: false)[0];
				if (typeGuidAttribute == null)
				{
					return Guid.Empty;
				}
				return typeGuidAttribute.Guid;
			}
		}

		/// <summary>
		/// Serialized under this name and deep-copied when the object is duplicated.
		/// </summary>
		[DefaultSerialization("CapacityByStorageVolumeName")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageVersion("1.8.90.0")]
		public Dictionary<string, long> CapacityByStorageVolumeName
		{
			get;
			set;
		}
	}
}
