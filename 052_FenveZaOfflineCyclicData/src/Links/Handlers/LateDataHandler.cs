/*
 * Holds the settings for handling late data: an action, an event destination and an event type.
 * The values are stored in the object model with change notification and can be packed into bytes.
 * Each setter does nothing when the value is unchanged, so PropertyChanged fires only on real
 * changes.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using FenveZa.ElreVia.Plugins.Common.Generic;
using StorageVersion = _3S.ElreVia.Core.StorageVersionAttribute;
using TypeGuid = _3S.ElreVia.Core.Components.TypeGuidAttribute;

namespace FenveZa.OfflineCyclicData.Links.Handlers;

[TypeGuid("{FCE1E143-F1F4-4847-BC7E-F4ADCD7A9773}")]
[StorageVersion("1.1.90.2")]
public class LateDataHandler : CTGenericObject2, ILateDataHandler
{
	#region Fields

	private LateDataAction _action;
	private int _eventDestination;
	private int _eventType;

	#endregion

	#region Properties
	
	[DefaultSerialization("Action")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.1.90.2")]
	public LateDataAction Action
	{
		get => _action;
		set
		{
			if (value == _action) 
				return;

			_action = value;
			OnPropertyChanged(nameof(Action));
		}
	}

	[DefaultSerialization("EventDestination")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.1.90.2")]
	public int EventDestination
	{
		get => _eventDestination;
		set
		{
			if (value == _eventDestination) 
				return;

			_eventDestination = value;
			OnPropertyChanged(nameof(EventDestination));
		}
	}

	[DefaultSerialization("EventType")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.1.90.2")]
	public int EventType
	{
		get => _eventType;
		set
		{
			if (value == _eventType) 
				return;

			_eventType = value;
			OnPropertyChanged(nameof(EventType));
		}
	}

	#endregion

	#region Constructors

	/// <summary>
	/// A new handler starts with the Use action, and both event numbers start at 0.
	/// </summary>
	public LateDataHandler() => Action = LateDataAction.Use;

	#endregion

	#region Methods

	/// <summary>
	/// Produces 12 bytes: Action as a 4-byte int, then EventDestination, then EventType, each in
	/// BitConverter's machine byte order. For example, on a little-endian machine an EventType of 5
	/// ends the array with 05 00 00 00.
	/// </summary>
	public byte[] ToBytes()
	{
		List<byte> mappingDataByte = new List<byte>();
		mappingDataByte.AddRange(BitConverter.GetBytes((int)Action));
		mappingDataByte.AddRange(BitConverter.GetBytes(EventDestination));
		mappingDataByte.AddRange(BitConverter.GetBytes(EventType));
		return mappingDataByte.ToArray();
	}

	#endregion
}
