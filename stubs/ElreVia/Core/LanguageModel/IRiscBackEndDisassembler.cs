// Stand-in for the host platform: a back end that lists a POU's downloaded code as text.
using System.IO;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEndDisassembler
    {
        /// <summary>Writes the disassembly of the code in the stream, with the source expression at each breakpoint.</summary>
        void DisassembleCodeBuffer(Stream stream, IBreakpointList bpTable, ICompiledPOU cpou, TextWriter tw);
    }
}
