/*
 * Holds the settings for handling a timeout: a timeout value, an action, an event destination and
 * an event type. The values are stored in the object model with change notification and can be
 * packed into bytes. The setters skip unchanged values, so PropertyChanged fires only on real
 * changes.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using FenveZa.ElreVia.Plugins.Common.Generic;
using StorageVersion = _3S.ElreVia.Core.StorageVersionAttribute;
using TypeGuid = _3S.ElreVia.Core.Components.TypeGuidAttribute;

namespace FenveZa.OfflineCyclicData.Links.Handlers;

[TypeGuid("{780CFB1C-CD69-481E-9326-3806761E5A5D}")]
[StorageVersion("1.3.90.4")]
public class TimeoutHandler : CTGenericObject2, ITimeoutHandler
{
	#region Fields

	private uint _timeout;
	private TimeoutAction _action;
	private int _eventDestination;
	private int _eventType;

	#endregion
	
	#region Properties

	[DefaultSerialization("Timeout")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.3.90.4")]
	public uint Timeout
	{
		get => _timeout;
		set
		{
			if (value == _timeout) 
				return;

			_timeout = value;
			OnPropertyChanged(nameof(Timeout));
		}
	}

	[DefaultSerialization("Action")]
	[DefaultDuplication(DuplicationMethod.Deep)]   
	[StorageVersion("1.3.90.4")]
	public TimeoutAction Action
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
	[StorageVersion("1.3.90.4")]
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
	[StorageVersion("1.3.90.4")]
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
	/// The default is the Trip action with Timeout 0.
	/// </summary>
	public TimeoutHandler() => Action = TimeoutAction.Trip;

	/// <summary>
	/// Chains to the default constructor first, so Action is Trip before Timeout is set.
	/// </summary>
	public TimeoutHandler(uint inital) : this() => Timeout = inital;

	#endregion

	#region Methods

	/// <summary>
	/// Produces 16 bytes in a fixed order: Timeout as uint, then Action as int, then
	/// EventDestination, then EventType, 4 bytes each. On a little-endian machine, a Timeout of
	/// 1000 begins the array with E8 03 00 00.
	/// </summary>
	public byte[] ToBytes()
	{
		List<byte> mappingDataByte = new List<byte>();
		mappingDataByte.AddRange(BitConverter.GetBytes(Timeout));
		mappingDataByte.AddRange(BitConverter.GetBytes((int)Action));
		mappingDataByte.AddRange(BitConverter.GetBytes(EventDestination));
		mappingDataByte.AddRange(BitConverter.GetBytes(EventType));
		return mappingDataByte.ToArray();
	}

	#endregion
}
