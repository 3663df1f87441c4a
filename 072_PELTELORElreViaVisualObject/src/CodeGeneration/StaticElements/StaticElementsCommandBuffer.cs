using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements
{
    /// <summary>The static elements' paint commands as a command buffer for the host's command reader, in the device's byte order.</summary>
    internal class StaticElementsCommandBuffer : ICommandBuffer
    {
        internal StaticElementsCommandBuffer(IStaticElementBuffer buffer, ByteOrder byteOrder)
        {
            Debug.Assert(buffer != null, "buffer != null");
            Buffer = buffer;
            ByteOrder = byteOrder;
        }

        internal IStaticElementBuffer Buffer { get; }

        internal ByteOrder ByteOrder { get; }

        internal int CommandCount => Buffer.CommandCount;

        internal byte[] Data => Buffer.Data;
    }
}
