/*
 * A code-list entry that carries text instead of machine code. It occupies zero bytes, writes
 * nothing, and takes part in no label resolution, relocation or breakpoint handling. It shows up
 * only in the disassembly listing, prefixed with a semicolon when it is a comment.
 */
using System.IO;
using System.Text;

namespace _3S.ElreVia.CodeTIC28x
{
	public class MessageEntry : CompiledCodeEntry
	{
		private bool _bComment;
		private string _stMessage = string.Empty;

        public MessageEntry(string stMessage, bool bComment)
		{
			_stMessage		= stMessage;
			_bComment		= bComment;
		}

        public override uint CodeSize
		{
			get
            {
                return 0;
            }
        }

        public override void WriteCode(BinaryWriter bw)
        {}

        /// <summary>
        /// Returns true whatever the message, including an empty one.
        /// </summary>
        public override bool Disassemble(uint uiInstructionAddress, StringBuilder sb, CodeTI codeGen)
        {
			if(_bComment)
            {
                sb.Append(";" + _stMessage);
            }
            else
            {
                sb.Append(_stMessage);
            }

            return true;
        }

        public override bool ResolveLabel(int nDistance, string stLabel, CodeTI codeTI)
		{
			return false;
		}

        public override void AddRelocation(RelocationList rl, int nCurrentOffset)
        {}

        public override void AddBreakpointSuccessors(int nCurrentOffset) { }

        public override Core.LanguageModel.IBreakpoint Breakpoint
        {
            get { return null; }
            set { }
        }

        public override bool IsInstruction()
        {
            return false;
        }

        public override bool IsFPUInstruction()
        {
            return false;
        }

        public override sbyte DelaySlots
        {
            get    { return 0; }
            set  {}
        }

        /// <summary>
        /// Only a non-comment message is reported as an error; comments yield null.
        /// </summary>
        public override string ErrorMessage
		{			
			get 
			{
				if(!_bComment)
				{
					return _stMessage;
				}
				return null; 
			}		
		}
	}
}
