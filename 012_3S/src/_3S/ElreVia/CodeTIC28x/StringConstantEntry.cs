/*
 * A code-list entry that holds a string constant as raw bytes. WriteCode emits the bytes verbatim,
 * and CodeSize is their count. Disassemble lists them as hex dump lines between begin and end
 * comment markers. The entry performs no label resolution, relocation or breakpoint handling.
 */
using System.IO;
using System.Collections.Generic;
using System.Text;


namespace _3S.ElreVia.CodeTIC28x
{
	#region class StringConstantEntry
	public class StringConstantEntry : CompiledCodeEntry
	{
		private byte[] _byConstant;
		private string _st;

		/// <summary>
		/// Encodes the text and reserves room for a terminator: one zero byte for Encoding.Default
		/// and two otherwise. It then rounds up to an even length. The new array is all zeros, so
		/// the terminator and padding stay zero. With Encoding.Default, 5 encoded bytes become 6;
		/// with another encoding, 5 bytes become 7 and then 8.
		/// </summary>
		public StringConstantEntry(string st, Encoding encoding)
		{
			_st = st;

			byte[] bytesStr = encoding.GetBytes(st);
			int iLen = bytesStr.Length;

			//Add 0 terminated string
			if (encoding == Encoding.Default)
			{
				iLen++;
			}
			else
			{
				iLen += 2;
			}

			//Alignment
			if (iLen % 2 != 0)
			{
				iLen += (2 - (iLen % 2));
			}

			_byConstant = new byte[iLen];

			bytesStr.CopyTo(_byConstant, 0);
		}


        /// <summary>
        /// Uses the bytes as given, with no terminator or padding added, and keeps the array itself
        /// rather than a copy.
        /// </summary>
        public StringConstantEntry(string st, byte[] bytes)
        {
            _st        = st;
            _byConstant = bytes;
        }

        public override uint CodeSize
		{
            get
            {
                return (uint)_byConstant.Length;
            }
        }

        public override void WriteCode(BinaryWriter bw)
        {
			bw.Write(_byConstant);
        }

        public override bool Disassemble(uint uiInstructionAddress, StringBuilder sb, CodeTI codeGen)
        {
			sb.AppendLine(";Begin constant:");
			sb.AppendLine(";" + _st);

			string stData;
			uint uiAddress = uiInstructionAddress;
			string stChars = string.Empty;
			int nCount = 0;

			// Writes one line per four bytes: an 8-digit hex address followed by the bytes in hex,
			// with the address rising by 4 on each line. Six bytes at 0x100 give lines at 00000100
			// and 00000104, the second holding two bytes.
			for(int i=0; i<_byConstant.Length; i++)
			{
				stChars += string.Format("{0:X2}", _byConstant[i]);
				nCount++;
				if(nCount == 4)
				{
					stData = string.Format("{0:X8}\t{1}\r\n", uiAddress, stChars);
					sb.Append(stData);
					stChars = string.Empty;
					uiAddress += 4;
					nCount = 0;
				}
			}

			//Fill up the line
			if(stChars.Length > 0)
			{
				stData = string.Format("{0:X8}\t{1}\r\n", uiAddress, stChars);
				sb.Append(stData);
			}

			sb.Append(";End constant");
            return true;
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

        public override bool ResolveLabel(int nDistance, string stLabel, CodeTI codeTI)
		{
			return false;
		}

        public override void AddRelocation(RelocationList rl, int nCurrentOffset)
        {}

		public override void AddBreakpointSuccessors(int nCurrentOffset) {}

		public override Core.LanguageModel.IBreakpoint Breakpoint
		{
            get { return null; }
            set { }
        }

        public override string ErrorMessage
		{			
			get { return null; }		
		}

		public void SetRelocation(int iArea)
		{}

	}

	#endregion

}
