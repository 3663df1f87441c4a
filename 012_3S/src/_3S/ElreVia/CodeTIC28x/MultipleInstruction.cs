/*
 * Groups several entries so CompiledCode treats them as one: the size is the sum of the parts, and
 * bytes and disassembly come from the parts in order. It has no breakpoint, relocation, delay
 * slots or label handling of its own and does not pass these on to its parts, so only the parts'
 * bytes and disassembly take effect.
 */
using System.IO;
using _3S.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

namespace _3S.ElreVia.CodeTIC28x {
    public class MultipleInstruction : CompiledCodeEntry {
        private List<CompiledCodeEntry> _cceList = new List<CompiledCodeEntry>();

        public MultipleInstruction()
            : base() {
        }

        #region Implementation

        public override uint CodeSize {
            get {
                uint uiTotalSize = 0;

                foreach (CompiledCodeEntry c16 in _cceList) {
                    uiTotalSize += c16.CodeSize;
                }
                return uiTotalSize;
            }
        }

        public override void WriteCode(BinaryWriter bw) {
            foreach (CompiledCodeEntry c16 in _cceList) {
                c16.WriteCode(bw);
            }
        }

        public override bool Disassemble(uint uiInstructionAddress, StringBuilder sb, CodeTI codeGen) {
            bool bSuccess = true;

            // Addresses advance by each part's size. Lines are separated by \r\n with none after
            // the last, matching single entries.
            for (int i = 0; i < _cceList.Count; i++) {
                CompiledCodeEntry c16 = _cceList[i];

                bSuccess &= c16.Disassemble(uiInstructionAddress, sb, codeGen);
                if (i != (_cceList.Count - 1))
                    sb.Append("\r\n");

                uiInstructionAddress += c16.CodeSize;
            }
            return bSuccess;
        }

        public override bool IsInstruction() {
            return true;
        }

        public override bool IsFPUInstruction() {
            return false;
        }

        /// <summary>
        /// Always 0, and the setter ignores writes; OptimizeNOPs never changes it because this is
        /// not an FPU instruction.
        /// </summary>
        public override sbyte DelaySlots {
            get {
                return 0;
            }
            set { }
        }

        public override bool ResolveLabel(int nDistance, string stLabel, CodeTI codeTI) {
            return false;
        }

        public override void AddRelocation(RelocationList rl, int nCurrentOffset) {
        }

        public override void AddBreakpointSuccessors(int nCurrentOffset) {
        }

        /// <summary>
        /// Always null, so Generate never sets an offset or successors for the group. Assigning a
        /// breakpoint trips the assert in debug builds and is otherwise discarded.
        /// </summary>
        public override IBreakpoint Breakpoint {
            get {
                return null;
            }
            set {
                Debug.Assert(false);
            }
        }

        public override string ErrorMessage {
            get {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Parts are kept in the order added, which is also the order they are written.
        /// </summary>
        public void Add(CompiledCodeEntry cce) {
            _cceList.Add(cce);
        }
    }
}
