/*
 * Holds one conditional or unconditional branch whose encoding is filled in only once CompiledCode
 * knows the byte distance to its label. CompiledCode first switches ShortBranch on while shrinking
 * jumps, which changes CodeSize and so every later offset. It then calls ResolveLabel to encode
 * the word offset. During Generate the stored word or words are written, and breakpoint successors
 * are reported using the distance saved by ResolveLabel.
 */
using System.IO;
using _3S.ElreVia.Core.LanguageModel;
using System.Text;
using System.Diagnostics;

namespace _3S.ElreVia.CodeTIC28x {

    public class BranchInstruction : CompiledCodeEntry {
        private IBreakpoint _Breakpoint;
        /// <summary>
        /// Encoded instruction. Only the low 16 bits are used when the branch is short, and it
        /// stays 0 until ResolveLabel encodes it.
        /// </summary>
        private uint _uiInstruction;
        private bool _bShort;
        private TICondition _condition = TICondition.VOID;
        /// <summary>
        /// Byte distance from the end of this branch to its target, as passed to ResolveLabel;
        /// int.MaxValue until then.
        /// </summary>
        private int _nDistance = int.MaxValue;

        public BranchInstruction(TICondition condition) : base() {
            _condition = condition;
        }

        #region Implementation

        public override uint CodeSize {
            get {
                return (uint)(_bShort ? 2 : 4);
            }
        }

        public override void WriteCode(BinaryWriter bw) {
            if (_bShort) {
                bw.Write((ushort)_uiInstruction);
                return;
            }

            // The 32-bit form is written with its upper halfword first, each halfword
            // little-endian: 0x12345678 becomes 0x56781234 and is emitted as bytes 34 12 78 56.
            uint uiBack = _uiInstruction << 16;
            uiBack |= (_uiInstruction >> 16);
            bw.Write(uiBack);
        }

        public override bool Disassemble(uint uiInstructionAddress, StringBuilder sb, CodeTI codeGen) {
            if (_bShort) {
                return TIC28xDisassembler16.DisassembleInstruction((ushort)_uiInstruction, uiInstructionAddress, _Breakpoint != null, sb, codeGen);
            } else {
                return TIC28xDisassembler32.DisassembleInstruction(_uiInstruction, uiInstructionAddress, _Breakpoint != null, sb, codeGen);
            }
        }

        public override bool IsInstruction() {
            return true;
        }

        public override bool IsFPUInstruction() {
            return false;
        }

        public override sbyte DelaySlots {
            get {
                return 0;
            }
            set { }
        }

        public override bool ResolveLabel(int nDistance, string stLabel, CodeTI codeTI) {
            // Distances arrive in bytes but are encoded in 16-bit words, so an odd byte count
            // cannot be represented and the label fails to resolve.
            if ((nDistance % 2) != 0) {
                return false;
            }

            _nDistance = nDistance;

            if (_bShort) {
                // The distance is measured from the end of this branch; adding its own length in
                // words (1 here, 2 in the long form) measures it from the branch's start instead.
                // For example, a 10-byte forward jump encodes 6 here, or 7 in the long form.
                nDistance = nDistance / 2 + 1;
                if (nDistance > 127 || nDistance < -128) {
                    return false;
                }

                _uiInstruction = CPUTIC28x.MakeShortBranch(_condition, (sbyte)nDistance);
            } else {
                nDistance = nDistance / 2 + 2;
                if (nDistance > short.MaxValue || nDistance < short.MinValue) {
                    // Too far even for the 16-bit offset: an error message is recorded and true is
                    // returned so ResolveReferences does not assert as well, and _uiInstruction
                    // keeps its previous value.
                    string stMessage = CodeTI.I18N("JumpDistanceTooLong");
                    codeTI.AddErrorMessage(stMessage);
                    return true;
                }
                _uiInstruction = CPUTIC28x.MakeLongBranch(_condition, (short)nDistance);
            }
            return true;
        }

        public override void AddRelocation(RelocationList rl, int nCurrentOffset) {
        }

        public override void AddBreakpointSuccessors(int nCurrentOffset) {
            Debug.Assert(Breakpoint != null, "No breakpoint position");
            // A conditional branch can fall through to the next entry as well as jump, so it gets
            // two successors; UNC gets only the jump target.
            if (_condition != TICondition.UNC) {
                _Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
            }
            // End of this branch plus the stored distance gives the byte offset of the target,
            // which is the end of the entry the label was defined on.
            _Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize + _nDistance);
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

        public bool ShortBranch {
            get {
                return _bShort;
            }
            set {
                _bShort = value;
            }
        }

        /// <summary>
        /// Decides, for a branch still in long form, whether it could be short. The long correction
        /// of 2 words is applied and the result must fit a signed byte: 200 bytes gives 102 and
        /// qualifies, 252 bytes gives 128 and does not.
        /// </summary>
        public static bool IsShort(int nDistance) {
            nDistance = nDistance / 2 + 2;
            if (nDistance > 127 || nDistance < -128) {
                return false;
            }
            return true;
        }
    }
}
