/*
 * Represents compiled SH code as entries that each report their byte size, write their encoding
 * and print disassembly lines. InstructionEntry holds a 16-bit instruction that may be preceded by
 * an alignment NOP and followed by a NOP when a breakpoint is set. Instruction32Entry holds a
 * fixed 4-byte instruction. LoadConstantInstructionEntry holds a 16-bit load whose displacement
 * byte Code fills in once the distance to its constant table entry is known. CodeSize, WriteCode,
 * Disassemble and AddBreakpointSuccessors follow the same padding rules, so a change to one must
 * be matched in the others.
 */
namespace PELTELOR.ElreVia.CodeSH;

using _3S.ElreVia.Core;
using _3S.ElreVia.Utilities;
// using _3S.ElreVia.XmlUtilities; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.FilterEngine; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.DebugEngine; (not in the host stand-in; nothing of it is used)
using System.IO;
using System.Text;
using System.Diagnostics;

/// <summary>
/// A 16-bit instruction with optional padding: a leading NOP when alignment is requested, and a
/// trailing NOP when a breakpoint is set and NeedsNop holds.
/// </summary>
public class InstructionEntry : ISHCompiledCodeEntry, IRiscCompiledCodeEntry
{
	public InstructionEntry()
	{
	}

	public InstructionEntry(ushort usInstruction)
	{
		m_usInstruction = usInstruction;
	}

	public InstructionEntry(ushort usInstruction, bool bNeedsNop)
	{
		m_usInstruction = usInstruction;
		m_bNeedsNop = bNeedsNop;
	}

	#region IRiscCompiledCodeEntry Members or override

	#region Additional interface ISHCompiledCodeEntry support

	public bool IsInstruction()
	{
		return true;
	}

	#endregion

	public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
	{
		// The alignment NOP is written first and moves the instruction itself 2 bytes on.
		if (m_bAlign)
		{
			if (BackEnd.Options.MotorolaByteOrder)
				bw.Write(_3S.ElreVia.Utilities.BitHelper.Swap(SH.OC_SH_NOP));
			else
				bw.Write(SH.OC_SH_NOP);
		}
		if (BackEnd.Options.MotorolaByteOrder)
			bw.Write(_3S.ElreVia.Utilities.BitHelper.Swap(m_usInstruction));
		else
			bw.Write(m_usInstruction);
		if (m_Breakpoint != null && m_bNeedsNop)
		{
			if (BackEnd.Options.MotorolaByteOrder)
				bw.Write(_3S.ElreVia.Utilities.BitHelper.Swap(SH.OC_SH_NOP));
			else
				bw.Write(SH.OC_SH_NOP);
		}
	}

	/// <summary>
	/// Example: an aligned entry with a breakpoint and NeedsNop set is 2 + 2 + 2 = 6 bytes.
	/// </summary>
	public virtual uint CodeSize
	{
		get
		{
			uint nSize = 2;
			if (m_bAlign)
				nSize += 2;
			if (m_Breakpoint != null && m_bNeedsNop)
				nSize += 2;
			return nSize;
		}
	}

	public string ErrorMessage
	{
		get
		{
			return null;
		}
	}

	public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
	{
		string stPrefix = "  ";
		// Only the first printed line carries the BP marker; the padding lines reset the prefix.
		if (Breakpoint != null)
			stPrefix = "BP";
		SH sh = BackEnd as SH;
		bool bSuccess = true;
		if (m_bAlign)
		{
			sb.AppendFormat("{0:X8} {1} {2:X4}:\t", uiStartAddress, stPrefix, SH.OC_SH_NOP);
			bSuccess = SHDisassembler.DisassembleInstruction(SH.OC_SH_NOP, uiStartAddress, sb, sh.CPU);
			sb.Append("\r\n");
			stPrefix = "  ";
			uiStartAddress += 2;
		}
		sb.AppendFormat("{0:X8} {1} {2:X4}:\t", uiStartAddress, stPrefix, m_usInstruction);
		bSuccess = bSuccess && SHDisassembler.DisassembleInstruction(m_usInstruction, uiStartAddress, sb, sh.CPU);
		if (Breakpoint != null && m_bNeedsNop)
		{
			stPrefix = "  ";
			uiStartAddress += 2;
			sb.AppendFormat("\r\n{0:X8} {1} {2:X4}:\t", uiStartAddress, stPrefix, SH.OC_SH_NOP);
			bSuccess = bSuccess && SHDisassembler.DisassembleInstruction(SH.OC_SH_NOP, uiStartAddress, sb, sh.CPU);
		}
		return bSuccess;
	}

	public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
	{
	}

	/// <summary>
	/// The successor lies after the whole entry; when the entry has no NOP of its own but
	/// ms_bBPWithNOP is set, 2 more bytes are skipped. Example: at offset 0x20 with NeedsNop true,
	/// CodeSize is 4 and the successor is 0x24; with NeedsNop false it is 0x20 + 2 + 2 = 0x24 as
	/// well.
	/// </summary>
	public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
	{
		Debug.Assert(Breakpoint != null, "No breakpoint position");
		int nBPPos = nCurrentOffset + (int)CodeSize;
		if (!m_bNeedsNop && ms_bBPWithNOP)
			nBPPos += 2;
		Breakpoint.AddAssemblySuccessor(nBPPos);
	}

	public IBreakpoint Breakpoint
	{
		get
		{
			return m_Breakpoint;
		}
		set
		{
			m_Breakpoint = value;
		}
	}

	public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
	{
		return false;
	}

	public bool IsBranch()
	{
		// The first test ignores bits 8 to 11, which hold the register in jsr @<reg>, so a jsr
		// through any register matches; the second test looks only at the top four bits.
		if (((m_usInstruction & 0xFF) == 0x0B) && ((m_usInstruction & 0xF000) == 0x4000)) // jsr @<reg>
			return true;
		else if ((m_usInstruction & 0xF000) == 0xB000) // bsr
			return true;
		return false;
	}

	public bool NeedsNop
	{
		get
		{
			return m_bNeedsNop;
		}
		set
		{
			m_bNeedsNop = value;
		}
	}

	#endregion

	protected ushort m_usInstruction;
	IBreakpoint m_Breakpoint;

	public ushort Instruction
	{
		get
		{
			return m_usInstruction;
		}
		set
		{
			m_usInstruction = value;
		}
	}
	private bool m_bAlign;
	/// <summary>
	/// Defaults to true, so a breakpoint adds a trailing NOP unless the constructor or the setter
	/// clears it.
	/// </summary>
	private bool m_bNeedsNop = true;

	/// <summary>
	/// Shared by all InstructionEntry objects; only AddBreakpointSuccessors reads it.
	/// </summary>
	public static bool ms_bBPWithNOP = true;

	#region Additional interface ISHCompiledCodeEntry support

	public virtual InstructionType InstrType
	{
		get { return InstructionType.SH_NORMALINSTRUCTION; }
	}

	public virtual void SetConstantTableEntry(ConstantTableEntry cte)
	{
		Debug.Assert(false);
	}

	public void SetAlignment(bool bAlign)
	{
		m_bAlign = bAlign;
	}

	/// <summary>
	/// Drops the leading NOP once the entry's offset is a multiple of 4 and never turns padding on.
	/// Example: offset 0x104 clears it, while offset 0x102 keeps it.
	/// </summary>
	public void Align(uint uiOffset)
	{
		if (m_bAlign && uiOffset % 4 == 0)
			m_bAlign = false;
	}

	#endregion

}

/// <summary>
/// A 4-byte instruction with no padding and no breakpoint NOP, and IsBranch is always false. For
/// Motorola order, the 32-bit word is swapped as one value.
/// </summary>
public class Instruction32Entry : ISHCompiledCodeEntry, IRiscCompiledCodeEntry
{
	uint m_uiInstruction;
	IBreakpoint m_Breakpoint;

	public Instruction32Entry(uint uiInstruction)
	{
		m_uiInstruction = uiInstruction;
	}

	#region Additional interface ISHCompiledCodeEntry support

	public bool IsInstruction()
	{
		return true;
	}

	#endregion

	public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
	{
		if (BackEnd.Options.MotorolaByteOrder)
			bw.Write(_3S.ElreVia.Utilities.BitHelper.Swap(m_uiInstruction));
		else
			bw.Write(m_uiInstruction);
	}

	public virtual uint CodeSize
	{
		get
		{
			return 4;
		}
	}

	public string ErrorMessage
	{
		get
		{
			return null;
		}
	}

	public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
	{
		string stPrefix = "  ";
		if (Breakpoint != null)
			stPrefix = "BP";
		SH sh = BackEnd as SH;
		sb.AppendFormat("{0:X8} {1} {2:X8}:\t", uiStartAddress, stPrefix, m_uiInstruction);
		return SHDisassembler.DisassembleInstruction32(m_uiInstruction, uiStartAddress, sb, sh.CPU);
	}

	public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
	{
	}

	/// <summary>
	/// The successor follows the 4 bytes directly, since this entry never adds a NOP.
	/// </summary>
	public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
	{
		Debug.Assert(Breakpoint != null, "No breakpoint position");
		int nBPPos = nCurrentOffset + (int)CodeSize;
		Breakpoint.AddAssemblySuccessor(nBPPos);
	}

	public IBreakpoint Breakpoint
	{
		get
		{
			return m_Breakpoint;
		}
		set
		{
			m_Breakpoint = value;
		}
	}

	public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
	{
		return false;
	}

	public bool IsBranch()
	{
		return false;
	}

	public bool NeedsNop
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	#region Additional interface ISHCompiledCodeEntry support

	public virtual InstructionType InstrType
	{
		get { return InstructionType.SH_32BITINSTRUCTION; }
	}

	public virtual void SetConstantTableEntry(ConstantTableEntry cte)
	{
		Debug.Assert(false);
	}

	public void Align(uint uiOffset)
	{
	}
	#endregion
}

/// <summary>
/// A 16-bit constant load whose low byte Code patches; Align does nothing, so it never gets a
/// leading NOP.
/// </summary>
public class LoadConstantInstructionEntry : ISHCompiledCodeEntry, IRiscCompiledCodeEntry
{
	ushort m_usInstruction;
	IBreakpoint m_Breakpoint;
	ConstantTableEntry m_cte;
	private bool m_bNeedsNop = true;

	public LoadConstantInstructionEntry(ushort usInstruction, ConstantTableEntry cte)
	{
		m_usInstruction = usInstruction;
		m_cte = cte;
	}

	public LoadConstantInstructionEntry(ushort usInstruction, ConstantTableEntry cte, bool bNeedsNop)
	{
		m_usInstruction = usInstruction;
		m_cte = cte;
		m_bNeedsNop = bNeedsNop;
	}

	#region Additional interface ISHCompiledCodeEntry support

	public bool IsInstruction()
	{
		return true;
	}

	#endregion

	#region IRiscCompiledCodeEntry Members

	/// <summary>
	/// 4 bytes only when a breakpoint is set and NeedsNop holds; otherwise just the 2-byte load.
	/// </summary>
	public uint CodeSize
	{
		get
		{
			if (m_Breakpoint != null && m_bNeedsNop)
				return 4;
			return 2;
		}
	}

	public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
	{
		return false;
	}

	public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
	{
	}

	public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
	{
		Debug.Assert(Breakpoint != null, "No breakpoint position");
		int nBPPos = nCurrentOffset + (int)CodeSize;
		if (!m_bNeedsNop && ms_bBPWithNOP)
			nBPPos += 2;
		Breakpoint.AddAssemblySuccessor(nBPPos);
	}

	public IBreakpoint Breakpoint
	{
		get
		{
			return m_Breakpoint;
		}
		set
		{
			m_Breakpoint = value;
		}
	}

	public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
	{
		if (BackEnd.MotorolaByteOrder)
			bw.Write(_3S.ElreVia.Utilities.BitHelper.Swap(m_usInstruction));
		else
			bw.Write(m_usInstruction);
		if (m_Breakpoint != null && m_bNeedsNop)
		{
			if (BackEnd.MotorolaByteOrder)
				bw.Write(_3S.ElreVia.Utilities.BitHelper.Swap(SH.OC_SH_NOP));
			else
				bw.Write(SH.OC_SH_NOP);
		}
	}

	public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
	{
		SH sh = BackEnd as SH;
		string stPrefix = "  ";
		if (Breakpoint != null)
			stPrefix = "BP";
		sb.AppendFormat("{0:X8} {1} {2:X4}:\t", uiStartAddress, stPrefix, m_usInstruction);
		bool bSuccess = SHDisassembler.DisassembleInstruction(m_usInstruction, uiStartAddress, sb, sh.CPU);
		if (Breakpoint != null && m_bNeedsNop)
		{
			stPrefix = "  ";
			uiStartAddress += 2;
			sb.AppendFormat("\r\n{0:X8} {1} {2:X4}:\t", uiStartAddress, stPrefix, SH.OC_SH_NOP);
			bSuccess = bSuccess && SHDisassembler.DisassembleInstruction(SH.OC_SH_NOP, uiStartAddress, sb, sh.CPU);
		}
		return bSuccess;
	}

	public string ErrorMessage
	{
		get
		{
			return null;
		}
	}

	#endregion

	#region Additional interface ISHCompiledCodeEntry support
	public InstructionType InstrType
	{
		get { return InstructionType.SH_LOADCONSTANTINSTRUCTION; }
	}

	public ConstantTableEntry GetConstantTableEntry()
	{
		return m_cte;
	}

	/// <summary>
	/// ORs the displacement into the low byte, so that byte must still be zero. A trailing
	/// breakpoint NOP adds 2 to the distance. For a 16-bit constant the displacement is
	/// (distance-4)/2; for example, 0x20 gives 14, and the 0x202 limit keeps it at most 254. For
	/// 32-bit constants, distances divisible by 4 use (distance-4)/4 and others use (distance-2)/4;
	/// for example, 0x10 gives 3 and 0x12 gives 4, with at most 255 under the 0x400 limit.
	/// </summary>
	public void Code(uint uiDistance, SH sh)
	{
		if (m_Breakpoint != null && m_bNeedsNop)
			uiDistance += 2;
		if (m_cte.ConstantType == SHConstantType.SH_16Bit)
		{
			sh.Assert(uiDistance < 0x202, "Constant load: offset too big");
			m_usInstruction |= (byte)((uiDistance - 4) / 2);
		}
		else
		{
			sh.Assert(uiDistance < 0x400, "Constant load: offset too big");
			if (uiDistance % 4 == 0)
				m_usInstruction |= (byte)((uiDistance - 4) / 4);
			else
				m_usInstruction |= (byte)((uiDistance - 2) / 4);
		}
	}

	public void SetConstantTableEntry(ConstantTableEntry cte)
	{
		m_cte = cte;
	}

	public void Align(uint uiOffset)
	{
	}
	public bool IsBranch()
	{
		return false;
	}
	#endregion

	/// <summary>
	/// Separate from InstructionEntry.ms_bBPWithNOP; only this class's AddBreakpointSuccessors
	/// reads it.
	/// </summary>
	public static bool ms_bBPWithNOP = true;

	public bool NeedsNop
	{
		get
		{
			return m_bNeedsNop;
		}
		set
		{
			m_bNeedsNop = value;
		}
	}
}
