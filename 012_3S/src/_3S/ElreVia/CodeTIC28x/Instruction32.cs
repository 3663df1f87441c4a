/*
 * A 32-bit instruction with optional padding NOPs, an optional relocation and an adjustable
 * breakpoint successor. It is written upper halfword first, like a long branch, and the NOPs
 * follow. During Generate it adds a relocation entry at its own start offset when an area was set.
 */
using System.IO;
using _3S.ElreVia.Core.LanguageModel;
using System.Text;
using System.Diagnostics;

namespace _3S.ElreVia.CodeTIC28x {
    public class Instruction32 : CompiledCodeEntry {
        private uint _uiInstruction;
        private IBreakpoint _Breakpoint;
        /// <summary>
        /// Relocation area index; -1 means no relocation is recorded.
        /// </summary>
        private int _iArea = -1;
        private sbyte _byDelaySlots = 0;
        private bool _bFPUInstruction = false;
        /// <summary>
        /// Extra bytes added to the breakpoint successor offset; 0 unless SuccessorDisplacement is
        /// set, and at most 255.
        /// </summary>
        private byte _byBPSuccessorDisplacement;

        public Instruction32(uint uiInstruction)
            : base() {
            _uiInstruction = uiInstruction;
        }

        #region Implementation

        public override uint CodeSize {
            get {
                // 4 bytes plus 2 per NOP: one delay slot gives 6.
                return (uint)(4 + _byDelaySlots * 2);
            }
        }

        public override void WriteCode(BinaryWriter bw) {
            // Swaps halfwords so the upper one is written first: 0xAABBCCDD is emitted as bytes BB
            // AA DD CC.
            uint uiBack = _uiInstruction << 16;
            uiBack |= (_uiInstruction >> 16);
            bw.Write(uiBack);
            for (int i = 0; i < _byDelaySlots; i++) {
                bw.Write(CPUTIC28x.s_usNOP);
            }
        }

        public override bool Disassemble(uint uiInstructionAddress, StringBuilder sb, CodeTI codeGen) {
            bool bSuccess = TIC28xDisassembler32.DisassembleInstruction(_uiInstruction, uiInstructionAddress, _Breakpoint != null, sb, codeGen);
            // NOP addresses start right after the 4-byte instruction.
            uiInstructionAddress += 4;
            for (int i = 0; i < _byDelaySlots; i++) {
                sb.Append("\r\n");
                bSuccess &= TIC28xDisassembler16.DisassembleInstruction(CPUTIC28x.s_usNOP, uiInstructionAddress, false, sb, codeGen);
                uiInstructionAddress += 2;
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
        /// Never resolves a label, so label usages must not point here.
        /// </summary>
        public override bool ResolveLabel(int nDistance, string stLabel, CodeTI codeTI) {
            return false;
        }

        public override void AddRelocation(RelocationList rl, int nCurrentOffset) {
            if (_iArea >= 0) {
                rl.AddRelocation(_iArea, nCurrentOffset);
            }
        }

        public override void AddBreakpointSuccessors(int nCurrentOffset) {
            Debug.Assert(_Breakpoint != null, "No breakpoint");
            // The successor lies after the instruction and its NOPs, shifted by the displacement:
            // offset 8, size 4 and displacement 2 give 14.
            _Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize + _byBPSuccessorDisplacement);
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
        /// Any non-negative area makes AddRelocation report this entry's start offset under that
        /// area.
        /// </summary>
        public void SetRelocation(int iArea) {
            _iArea = iArea;
        }

        public bool bFPUInstruction {
            get {
                return _bFPUInstruction;
            }
            set {
                _bFPUInstruction = value;
            }
        }

        public byte SuccessorDisplacement {
            set {
                _byBPSuccessorDisplacement = value;
            }
        }
    }
}
