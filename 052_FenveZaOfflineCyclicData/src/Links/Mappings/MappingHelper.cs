/*
 * Keeps subscriber links' mapping tables in line with a publisher's mappings and assigns CAN
 * indexes to IEC mappings by owner. All of the MakeMappingsMatch overloads end in the
 * single-mapping, single-subscriber version. That version copies fields into the subscriber
 * mapping with the same Index and uses GetMappingType to choose the type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using _3S.ElreVia;
using FenveZa.OfflineCyclicData.Links;
using TypeGuid = _3S.ElreVia.Core.Components.TypeGuidAttribute;

namespace FenveZa.OfflineCyclicData.Links.Mappings;

[TypeGuid("{2C7DD015-4042-4B33-8133-4FC5C457B084}")]
public class MappingHelper: IMappingHelper
{
	#region Methods

	/// <summary>
	/// This is the outer loop over the publisher's mappings; each mapping is then applied to every
	/// subscriber.
	/// </summary>
	public void MakeMappingsMatch(ICyclicLink publisher, IEnumerable<ICyclicLink> subscribers)
	{
		if (publisher == null)
			throw new ArgumentNullException(nameof(publisher));

		if (subscribers == null)
			throw new ArgumentNullException(nameof(subscribers));

		foreach (var pubMapping in publisher.Mappings)
		{
			foreach (var sub in subscribers)
			{
				MakeMappingsMatch(pubMapping, sub);
			}
		}
	}

	public void MakeMappingsMatch(IMapping mapping, IEnumerable<ICyclicLink> subscribers)
	{
		if (mapping == null)
			throw new ArgumentNullException(nameof(mapping));

		if (subscribers == null)
			throw new ArgumentNullException(nameof(subscribers));

		foreach (var sub in subscribers)
		{
			MakeMappingsMatch(mapping, sub);
		}
	}
	
	/// <summary>
	/// Only the first subscriber mapping with a matching Index is updated, and nothing changes if
	/// none matches. Slot, Menu, Param and the CAN indexes are not copied. The Type is not copied
	/// either: it becomes Empty if the source is Empty, and otherwise it follows the subscriber's
	/// MappingMode. For example, a Block source copied to a CanOpen subscriber becomes Can401.
	/// </summary>
	public void MakeMappingsMatch(IMapping mapping, ICyclicLink subscriber)
	{
		if (mapping == null)
			throw new ArgumentNullException(nameof(mapping));

		if (subscriber == null)
			throw new ArgumentNullException(nameof(subscriber));

		foreach (var subMapping in subscriber.Mappings)
		{
			if (subMapping.Index == mapping.Index)
			{
				subMapping.Name = mapping.Name;
				subMapping.Type = mapping.Type == MappingType.Empty ? MappingType.Empty : GetMappingType(subscriber);
				subMapping.Owner = mapping.Owner;
				subMapping.IecObjectType = mapping.IecObjectType;
				subMapping.Mask = mapping.Mask;
				subMapping.Description = mapping.Description;
				break;
			}
		}
	}

	/// <summary>
	/// An unknown MappingMode throws ArgumentOutOfRangeException, which also makes the matching
	/// call throw.
	/// </summary>
	public MappingType GetMappingType(ICyclicLink link)
	{
		switch (link.MappingMode)
		{
			case MappingMode.Variable:
				return MappingType.Single;
			case MappingMode.Parameter:
				return MappingType.Block;
			case MappingMode.NameOnly:
				return MappingType.NameOnly;
			case MappingMode.CanOpen:
				return MappingType.Can401;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Each Guid in sliceGuids gets an index of 0x2200 plus its position, so three Guids map to
	/// 0x2200, 0x2201 and 0x2202. A Guid that appears twice makes Dictionary.Add throw. A null or
	/// empty list leaves every mapping unchanged.
	/// </summary>
	public void ReIndexIecMappings(IEnumerable<ICyclicLink> links, List<Guid> sliceGuids)
	{
		Dictionary<Guid, int> sliceSlotLookup = new Dictionary<Guid, int>();
		if(sliceGuids?.Count > 0)
		{
			int indexValue = 0x2200;
			foreach (var guid in sliceGuids)
			{
				sliceSlotLookup.Add(guid,indexValue);
				indexValue++;
			}
		}
		foreach (ICyclicLink link in links)
		{
			foreach (var mapping in link.Mappings)
			{
				// Only non-Empty mappings that have an IecObjectType and whose Owner is in the
				// lookup get a new CanIndex; all others keep theirs.
				if (mapping.Type != MappingType.Empty && mapping.IecObjectType != null && sliceSlotLookup.ContainsKey(mapping.Owner))
				{
					mapping.CanIndex = (ushort)sliceSlotLookup[mapping.Owner];
				}
			}
		}
	}

	#endregion
}
