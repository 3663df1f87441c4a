namespace PELTELOR.ElreVia.CodeSH
{
	/// <summary>
	/// The SH instructions the back end builds with MakeInstruction: each value is the instruction's
	/// top four bits (the register and function fields are given with it). NoOperation is the whole
	/// NOP instruction.
	/// </summary>
	internal enum ProcessorInstruction : ushort
	{
		StoreControlSR = 0x0,		// STS FPSCR/PR,Rn (0000nnnn0xx01010)
		LoadByteR0 = 0x0,			// MOV.B @(R0,Rm),Rn
		LoadWordR0 = 0x0,			// MOV.W @(R0,Rm),Rn
		LoadLongR0 = 0x0,			// MOV.L @(R0,Rm),Rn
		StoreByteR0 = 0x0,			// MOV.B Rm,@(R0,Rn)
		StoreWordR0 = 0x0,			// MOV.W Rm,@(R0,Rn)
		StoreLongR0 = 0x0,			// MOV.L Rm,@(R0,Rn)
		StoreLongPostIncr4 = 0x1,	// MOV.L Rm,@(disp,Rn): the word 4 bytes on
		StoreByte = 0x2,			// MOV.B Rm,@Rn
		StoreWord = 0x2,			// MOV.W Rm,@Rn
		StoreLong = 0x2,			// MOV.L Rm,@Rn
		Compare = 0x3,				// CMP/EQ, CMP/HS, CMP/GE, CMP/HI, CMP/GT Rm,Rn
		ShiftLeftImmediate = 0x4,	// SHLL, SHLL2 Rn
		LoadControlSR = 0x4,		// LDS Rm,FPSCR
		LoadLongPostIncr4 = 0x5,	// MOV.L @(disp,Rm),Rn: the word 4 bytes on
		LoadByte = 0x6,				// MOV.B @Rm,Rn
		LoadWord = 0x6,				// MOV.W @Rm,Rn
		LoadLong = 0x6,				// MOV.L @Rm,Rn
		InjectRegisterLow = 0x6,	// MOV Rm,Rn
		UnsignedExtendByte = 0x6,	// EXTU.B Rm,Rn
		UnsignedExtendWord = 0x6,	// EXTU.W Rm,Rn
		SkipImmediate = 0xB,		// BSR disp: PR holds the address after the delay slot
		LoadLongPCR = 0xD,			// MOV.L @(disp,PC),Rn
		FloatingPointCompare = 0xF,	// FCMP/EQ, FCMP/GT FRm,FRn
		LoadSingleR0 = 0xF,			// FMOV.S @(R0,Rm),FRn
		LoadSingle = 0xF,			// FMOV.S @Rm,FRn
		StoreSingleR0 = 0xF,		// FMOV.S FRm,@(R0,Rn)
		StoreSingle = 0xF,			// FMOV.S FRm,@Rn
		NoOperation = 0x0009,		// NOP
	}
}
