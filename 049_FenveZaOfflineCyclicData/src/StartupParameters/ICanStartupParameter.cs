/*
 * Adds a CAN index and a read-only subindex to a startup parameter.
 */
using System;

namespace FenveZa.OfflineCyclicData.StartupParameters
{
    public interface ICanStartupParameter : IStartupParameter
    {
        int Index { get; set; }

        ushort SubIndex { get; }
    }
}
