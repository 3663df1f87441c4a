/*
 * Describes a timeout handler: an unsigned timeout, its action, an event destination and an event
 * type, all serialisable to bytes.
 */
using System;

namespace FenveZa.OfflineCyclicData.Links.Handlers
{
    public interface ITimeoutHandler
    {
        UInt32 Timeout { get; set; }

        TimeoutAction Action { get; set; }

        Int32 EventDestination { get; set; }

        Int32 EventType { get; set; }

        byte[] ToBytes();
    }
}
