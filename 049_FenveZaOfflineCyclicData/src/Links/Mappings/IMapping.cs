/*
 * One mapped data item of a link. It is addressed by slot, menu and parameter, by CAN index and
 * subindex, or by name. It also has a mask, an owning object's Guid and a byte form.
 */
using System;
using System.ComponentModel;
using _3S.ElreVia.Core.Components;

namespace FenveZa.OfflineCyclicData.Links.Mappings
{
    public interface IMapping : INotifyPropertyChanged
    {
        MappingType Type { get; set; }
        
        String Name { get; set; }

        String Description { get; set; }

        Int32 Slot { get; set; }

        Int32 Menu { get; set; }

        Int32 Param { get; set; }

        UInt16 CanIndex { get; set; }

        Byte CanSubIndex { get; set; }

        Int32 Index { get; set; }

        Boolean IsNullMapping { get; set; }

        String IecObjectType { get; set; }

        UInt32 Mask { get; set; }

        Guid Owner { get; set; }

        void Reset();

        byte[] ToBytes();
    }
}
