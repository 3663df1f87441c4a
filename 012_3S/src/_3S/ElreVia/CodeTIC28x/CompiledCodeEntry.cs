/*
 * Abstract contract for one item in CompiledCode's entry list. CodeSize drives all offsets and
 * branch distances, WriteCode is expected to emit exactly that many bytes, ResolveLabel encodes a
 * label distance, and DelaySlots with IsFPUInstruction feed the NOP optimization.
 */
using System.IO;
using _3S.ElreVia.Core.LanguageModel;
using System.Text;

namespace _3S.ElreVia.CodeTIC28x {
    public abstract class CompiledCodeEntry {

        public abstract uint CodeSize { get; }

        public abstract void WriteCode(BinaryWriter bw);

        public abstract bool Disassemble(uint uiInstructionAddress, StringBuilder sb, CodeTI codeGen);

        public abstract bool IsInstruction();
        public abstract bool IsFPUInstruction();

        public abstract sbyte DelaySlots { get; set; }

        public abstract bool ResolveLabel(int nDistance, string stLabel, CodeTI codeTI);
        public abstract void AddRelocation(RelocationList rl, int nCurrentOffset);

        public abstract void AddBreakpointSuccessors(int nCurrentOffset);
        public abstract IBreakpoint Breakpoint { get; set; }
        public abstract string ErrorMessage { get; }
    }
}
