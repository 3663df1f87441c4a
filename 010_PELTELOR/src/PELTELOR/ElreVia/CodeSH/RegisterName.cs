namespace PELTELOR.ElreVia.CodeSH
{
	/// <summary>
	/// The numbers of the SH registers the back end uses. R12 is the global data pointer (the extended
	/// SH2A addresses data as @(disp,R12)), R14 the frame and R15 the stack pointer (the POU prolog);
	/// the other fixed registers take the callee-saved R10, R11 and R13.
	/// </summary>
	internal enum RegisterName : uint
	{
		R_0 = 0, R_1, R_2, R_3, R_4, R_5, R_6, R_7, R_8, R_9,
		R_RTSGP = 10,
		R_IP = 11,
		R_GP = 12,
		R_BP = 13,
		R_FP = 14,
		R_SP = 15,
		FR_0 = 0, FR_1, FR_2, FR_3, FR_4, FR_5, FR_6, FR_7, FR_8, FR_9, FR_10, FR_11, FR_12, FR_13, FR_14, FR_15,
	}
}
