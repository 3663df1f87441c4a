// Stand-in for the host platform: one entry of a RISC back end's compiled code (an instruction, a table,
// constant data or a listing line).
using System.IO;
using System.Text;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscCompiledCodeEntry
    {
        uint CodeSize { get; }

        void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd);

        bool IsInstruction();

        IBreakpoint Breakpoint { get; set; }

        /// <summary>nDistance: bytes from the end of this entry to the label; true when the entry took it.</summary>
        bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd);

        void AddRelocations(IRiscRelocationList rl, int nCurrentOffset);

        void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc);

        /// <summary>Appends the entry's listing; false when part of it could not be decoded.</summary>
        bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd);

        /// <summary>The error the entry stands for, or null.</summary>
        string ErrorMessage { get; }
    }
}
