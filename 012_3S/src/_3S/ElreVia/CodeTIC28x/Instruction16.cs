/*
 * A single 16-bit instruction followed by a configurable number of padding NOPs, all counted in
 * CodeSize and written together. CompiledCode's NOP optimization lowers DelaySlots for FPU
 * instructions, which shrinks both the size and the emitted bytes, and the disassembly prints each
 * NOP on its own line.
 */
using System.IO;
using _3S.ElreVia.Core.LanguageModel;
using System.Text;
using System.Diagnostics;

namespace _3S.ElreVia.CodeTIC28x {
    public class Instruction16 : CompiledCodeEntry {
        private ushort _usInstruction;
        private IBreakpoint _Breakpoint;
        private bool _bFPUInstruction = false;
        /// <summary>
        /// Number of NOPs written after the instruction; a negative value makes Generate stop with
        /// an assert.
        /// </summary>
        private sbyte _byDelaySlots = 0;

        public Instruction16(ushort usInstruction) : base() {
            _usInstruction = usInstruction;
        }

        #region Implementation

        public override uint CodeSize {
            get {
                // Two bytes per halfword: 2 delay slots give 2 + 4 = 6 bytes.
                return (uint)(2 + _byDelaySlots * 2);
            }
        }

        public override void WriteCode(BinaryWriter bw) {
            bw.Write(_usInstruction);
            for (int i = 0; i < _byDelaySlots; i++) {
                bw.Write(CPUTIC28x.s_usNOP);
            }
        }

        public override bool Disassemble(uint uiInstructionAddress, StringBuilder sb, CodeTI codeGen) {
            bool bSuccess = TIC28xDisassembler16.DisassembleInstruction(_usInstruction, uiInstructionAddress, _Breakpoint != null, sb, codeGen);
            // Each NOP is listed 2 bytes after the previous halfword and never shows the
            // breakpoint marker. Its result is combined into the overall success.
            for (int i = 0; i < _byDelaySlots; i++) {
                uiInstructionAddress += 2;

                sb.Append("\r\n");
                bSuccess &= TIC28xDisassembler16.DisassembleInstruction(CPUTIC28x.s_usNOP, uiInstructionAddress, false, sb, codeGen);
            }
            return bSuccess;
        }

        public override bool IsInstruction() {
            return true;
        }

        public override bool IsFPUInstruction() {
            return _bFPUInstruction;
        }

        public override sbyte DelaySlots {
            get {
                return _byDelaySlots;
            }
            set {
                _byDelaySlots = value;
            }
        }

        /// <summary>
        /// Cannot carry a label reference; ResolveReferences asserts if a label usage points here.
        /// </summary>
        public override bool ResolveLabel(int nDistance, string stLabel, CodeTI codeTI) {
            return false;
        }

        public override void AddRelocation(RelocationList rl, int nCurrentOffset) {
        }

        public override void AddBreakpointSuccessors(int nCurrentOffset) {
            Debug.Assert(_Breakpoint != null, "No breakpoint");
            // The only successor is the start of the next entry, past the NOPs.
            _Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
        }

        public override IBreakpoint Breakpoint {
            get {
                return _Breakpoint;
            }
            set {
                _Breakpoint = value;
            }
        }

        public override string ErrorMessage {
            get {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Only when this is set will OptimizeNOPs consider dropping delay NOPs after this
        /// instruction.
        /// </summary>
        public bool bFPUInstruction {
            get {
                return _bFPUInstruction;
            }
            set {
                _bFPUInstruction = value;
            }
        }
    }
}
