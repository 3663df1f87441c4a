/*
 * Describes one entry in a cyclic link's mapping table. Depending on its type, an entry names a
 * drive parameter by slot, menu and parameter, marks the start of a block, carries only a name, or
 * points to a CAN index and subindex. Every property is stored in the object model, and its setter
 * raises PropertyChanged only on a real change. Reset clears an entry back to Empty while keeping
 * its position. ToBytes packs the fields into a byte array whose length depends on the Name and
 * the Type. ToString gives a readable label for each type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using _3S.ElreVia.Core.Objects;
using FenveZa.ElreVia.Plugins.Common.Generic;
using FenveZa.OfflineCyclicData.Links;
using StorageVersion = _3S.ElreVia.Core.StorageVersionAttribute;
using TypeGuid = _3S.ElreVia.Core.Components.TypeGuidAttribute;

namespace FenveZa.OfflineCyclicData.Links.Mappings;

[TypeGuid("{CAD7CD57-6322-42AF-8FBA-0DEAE05916AC}")]
[StorageVersion("1.1.90.2")]
internal class Mapping : CTGenericObject2, IMapping
{
	#region Fields
		
	private MappingType _type;
	private string _name;
	private string _description;
	private int _slot;
	private int _menu;
	private int _parameter;
	private int _index;
	private bool _isNullMapping;
	/// <summary>
	/// The field carries serialization attributes directly, and no property in this class exposes
	/// it.
	/// </summary>
	[Obsolete]
	[DefaultSerialization("UseData")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.1.90.2")]
	private bool _useData;
	private ushort _canIndex;		
	private byte _canSubIndex;
	private string _iecObjectType;
	/// <summary>
	/// A bit mask over the mapped value; all bits are set by default and after Reset.
	/// </summary>
	private uint _mask;
	/// <summary>
	/// The Guid of the entity that owns this mapping; MappingHelper.ReIndexIecMappings uses it to
	/// choose the CanIndex.
	/// </summary>
	private Guid _owner;
	#endregion
	#region Constructors

	/// <summary>
	/// The mask starts with all 32 bits set, so a new mapping masks nothing.
	/// </summary>
	public Mapping() => Mask = uint.MaxValue;

	#endregion
	#region Properties
	[DefaultSerialization("Type")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.1.90.2")]
	public MappingType Type
	{
		get => _type;
		set
		{
			if (_type != value)
			{
				_type = value;
				OnPropertyChanged(nameof(Type));
			}
		}
	}

	[DefaultSerialization("Name")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.1.90.2")]
	public string Name
	{
		get => _name;
		set
		{
			if (_name != value)
			{
				_name = value;
				OnPropertyChanged(nameof(Name));
			}
		}
	}

	[DefaultSerialization("Description")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.1.90.2")]
	public string Description
	{
		get => _description;
		set
		{
			if (_description != value)
			{
				_description = value;
				OnPropertyChanged(nameof(Description));
			}
		}
	}

	[DefaultSerialization("Slot")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.1.90.2")]
	public int Slot
	{
		get => _slot;
		set
		{
			if (_slot != value)
			{
				_slot = value;
				OnPropertyChanged(nameof(Slot));
			}
		}
	}

	[DefaultSerialization("Menu")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.1.90.2")]
	public int Menu
	{
		get => _menu;
		set
		{
			if (_menu != value)
			{
				_menu = value;
				OnPropertyChanged(nameof(Menu));
			}
		}
	}

	[DefaultSerialization("Param")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.1.90.2")]
	public int Param
	{
		get => _parameter;
		set
		{
			if (_parameter != value)
			{
				_parameter = value;
				OnPropertyChanged(nameof(Param));
			}
		}
	}

	[DefaultSerialization("CanIndex")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.5.1.0")]
	public ushort CanIndex
	{
		get => _canIndex;
		set
		{
			if (value == _canIndex)
				return;

			_canIndex = value;
			OnPropertyChanged(nameof(CanIndex));
		}
	}

	[DefaultSerialization("CanSubIndex")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.5.1.0")]
	public byte CanSubIndex
	{
		get => _canSubIndex;
		set
		{
			if (value == _canSubIndex)
				return;

			_canSubIndex = value;
			OnPropertyChanged(nameof(CanSubIndex));
		}
	}


	[DefaultSerialization("Index")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.1.90.2")]
	public int Index
	{
		get => _index;
		set
		{
			if (_index != value)
			{
				_index = value;
				OnPropertyChanged(nameof(Index));
			}
		}
	}

	[DefaultSerialization("IsNullMapping")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.4.0.100")]
	public bool IsNullMapping
	{
		get => _isNullMapping;
		set
		{
			if (_isNullMapping != value)
			{
				_isNullMapping = value;
				OnPropertyChanged(nameof(IsNullMapping));
			}
		}
	}

	[DefaultSerialization("IecObjectType")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.6.90.0")]
	public string IecObjectType 
	{
		get => _iecObjectType;
		set
		{
			if (value == _iecObjectType)
				return;

			_iecObjectType = value;
			OnPropertyChanged(nameof(IecObjectType));
		}
	}

	[DefaultSerialization("Mask")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.6.90.0")]
	public uint Mask 
	{
		get => _mask;
		set
		{
			if (value == _mask)
				return;

			_mask = value;
			OnPropertyChanged(nameof(Mask));
		}
	}
	
	[DefaultSerialization("Owner")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("1.6.90.0")]
	public Guid Owner
	{
		get => _owner;
		set
		{
			// Compares Guids by value, so assigning an equal Guid raises no notification.
			if (value.Equals(_owner))
				return;

			_owner = value;
			OnPropertyChanged(nameof(Owner));
		}
	}

	#endregion
	#region Methods
	/// <summary>
	/// Index, Slot, Menu, Param and IsNullMapping are kept as they are. Name is rebuilt from Index,
	/// so Index 3 gives "Mapping 3". Setting each property raises PropertyChanged for any value
	/// that changes.
	/// </summary>
	public void Reset()
	{
		Type = MappingType.Empty;
		Mask = uint.MaxValue;
		Description = String.Empty;
		IecObjectType = null;
		Owner = Guid.Empty;
		Name = $"Mapping {Index}";
		CanIndex = 0;
		CanSubIndex = 0;
	}

	/// <summary>
	/// Name is written as raw UTF-8 with no length prefix, followed by five 4-byte ints and a
	/// 1-byte bool. A non-CAN mapping named "Mapping 3" therefore gives 9 + 20 + 1 = 30 bytes. A
	/// null Name makes Encoding.UTF8.GetBytes throw.
	/// </summary>
	public byte[] ToBytes()
	{
		List<byte> mappingDataByte = new List<byte>();
		mappingDataByte.AddRange(Encoding.UTF8.GetBytes(Name));
		mappingDataByte.AddRange(BitConverter.GetBytes((int)Type));
		mappingDataByte.AddRange(BitConverter.GetBytes(Slot));
		mappingDataByte.AddRange(BitConverter.GetBytes(Menu));
		mappingDataByte.AddRange(BitConverter.GetBytes(Param));
		mappingDataByte.AddRange(BitConverter.GetBytes(Index));
		mappingDataByte.AddRange(BitConverter.GetBytes(IsNullMapping));
		// Only Can401 mappings add CAN data: CanSubIndex widened to 2 bytes, CanIndex as 2 bytes,
		// IecObjectType text if present, and the 16-byte Owner Guid. With no IecObjectType, the
		// example above grows to 50 bytes.
		if (Type == MappingType.Can401)
		{
			mappingDataByte.AddRange(BitConverter.GetBytes((short)CanSubIndex));
			mappingDataByte.AddRange(BitConverter.GetBytes(CanIndex));
			if (!String.IsNullOrEmpty(IecObjectType))
			{
				mappingDataByte.AddRange(Encoding.UTF8.GetBytes(IecObjectType));
			}
			mappingDataByte.AddRange(Owner.ToByteArray());
		}
		return mappingDataByte.ToArray();
	}

	/// <summary>
	/// The output has the form "Name - Type(X) : (detail)". A Single mapping with Slot 1, Menu 2
	/// and Param 7 gives the detail "Parameter S01.M02.007". A Can401 mapping with index 0x2200 and
	/// subindex 1 gives "Index:0x2200 SubIndex:0x01". Any other Type value throws.
	/// </summary>
	public override string ToString()
	{
		string str = $"{Name} - Type({Type})";
		string value;
		switch (Type)
		{
			case MappingType.Empty:
				value = "Empty";
				break;
			case MappingType.Block:
				value = $"Block starting at M{Menu:D2}.{Param:D3}";
				break;
			case MappingType.Single:
				value = $"Parameter S{Slot:D2}.M{Menu:D2}.{Param:D3}";
				break;
			case MappingType.NameOnly:
				value = Name;
				break;
			case MappingType.Can401:
				value = $"Index:0x{CanIndex:x4} SubIndex:0x{CanSubIndex:x2}";
				break;		
			default:
				throw new ArgumentOutOfRangeException();
		}

		return $"{str} : ({value})";
	}

	#endregion

}
