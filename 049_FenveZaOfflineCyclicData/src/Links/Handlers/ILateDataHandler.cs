/*
 * Describes a late-data handler: an action, an event destination and an event type, all
 * serialisable to bytes.
 */
using System;

namespace FenveZa.OfflineCyclicData.Links.Handlers
{
    public interface ILateDataHandler
    {
        LateDataAction Action { get; set; }

        Int32 EventDestination { get; set; }

        Int32 EventType { get; set; }

        byte[] ToBytes();
    }
}
