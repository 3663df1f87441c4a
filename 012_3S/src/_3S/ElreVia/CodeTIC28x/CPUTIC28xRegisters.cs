/*
 * Tracks register occupancy for the TIC28x code generator. FPURegister and Register count how
 * often each register is currently held and remember whether it was ever used. FPURegisterManager
 * hands out FPU registers from the list filled by AddRegister: AllocateRegister takes one and
 * FreeRegister gives it back. A general Register may be used again while busy, in which case the
 * CPU object is asked to push it on that Use and pop it on the matching Free. Register also
 * records the constant it last held, so callers can test whether that constant is already loaded.
 */
using System.Collections.Generic;

namespace _3S.ElreVia.CodeTIC28x
{
	#region class FPURegister
	public class FPURegister
	{
        
		public FPURegister(uint uiRegNum)
		{
			_uiRegNum = uiRegNum;
			_nUsage = 0;
			_bEverUsed = false;
		}

		public void Reset()
		{ 
			_nUsage = 0; 
			_bEverUsed = false; 
		}

		public uint Num
		{
			get { return _uiRegNum; }
		}
		
		public void Free()
		{ _nUsage--;}

		public void Use()
		{
			_nUsage++;
			_bEverUsed = true;
		}
		
		public int Usage
		{
			get { return _nUsage; }
		}

		public bool EverUsed
		{
			get { return _bEverUsed;}
		}

		public ushort MapAddress
		{
			// Each FPU register maps four apart from 0x0F12; register 2 gives 0x0F12 + 8 = 0x0F1A.
			get { return (ushort)(0x0F12 + (ushort)(_uiRegNum * 4)); }
		}

		private int _nUsage;
		private bool _bEverUsed;
		private uint _uiRegNum = 0xFFFFFFFF;
	}
	#endregion

	#region class FPURegisterManager
	public class FPURegisterManager
	{
		public FPURegisterManager(CPUTIC28x cpu)
		{
			_cpu = cpu;
		}

		public void Reset()
		{
			foreach (FPURegister reg in _alRegs)
			{
				reg.Reset();
			}
		}

		/// <summary>
		/// True only when no register is held; an empty list also yields true.
		/// </summary>
		public bool CheckState()
		{
			foreach(FPURegister reg in _alRegs)
			{
				if(reg.Usage != 0)
					return false;
			}
			return true;
		}

		public void AddRegister(FPURegister Reg)
		{
			_alRegs.Add(Reg);
		}

		/// <summary>
		/// Scans in AddRegister order and marks the first register with zero usage as used. If
		/// every register is busy, or none were added, the CPU assertion is raised and null is
		/// returned should the assertion return.
		/// </summary>
		public FPURegister AllocateRegister()
		{
			// Return first available register
			foreach(FPURegister reg in _alRegs)
			{
				if (reg.Usage == 0)
				{
					reg.Use();
					return reg;
				}
			}

			//Nothing free...
			_cpu.Assert(false, "Expression too complex: Use temporary results!");
			return null;
		}

		public void FreeRegister(FPURegister Reg)
		{
			Reg.Free();
			// An FPU register is held by one user at a time, so after one Free its count must be
			// back to zero.
			_cpu.Assert(Reg.Usage == 0, "Internal error: Register not freed"); 
		}

		/// <summary>
		/// Returns the manager's own list rather than a copy, so changes made through it alter what
		/// AllocateRegister and CheckState see.
		/// </summary>
		public List<FPURegister> GetRegisterList()
		{
			return _alRegs;
		}

		private List<FPURegister> _alRegs = new List<FPURegister>();
		private CPUTIC28x _cpu;

	}

	#endregion

    #region class Register
    
    public class Register
    {
	    public Register(CPUTIC28x cpu, RegisterLoc loc)
	    {
		    _cpu = cpu;
            _loc = loc;
	    }

        public void Reset()
        {
            _nUsage = 0;
		    _bEverUsed = false;
            _bConstantValid = false;
        }
        
	    /// <summary>
	    /// Pops before decrementing when this release undoes a nested Use; usage 2 calls CodePop
	    /// and then drops to 1. With no CPU attached, the count stays unchanged.
	    /// </summary>
	    public void Free()
	    {
		    if(_cpu == null) return; // for testing we do not need this!

		    if( Usage > 1)
			    _cpu.CodePop(this);

		    _nUsage--;
	    }

	    /// <summary>
	    /// A Use while already held pushes the register first, so each nested Use pairs with the
	    /// CodePop in Free.
	    /// </summary>
	    public void Use()
	    {
		    if(_cpu == null) return; // for testing we do not need this!

		    if(Usage != 0)
			    _cpu.CodePush(this);

		    _nUsage++;
		    _bEverUsed = true;
	    }

        public bool Used
        {
            get { return _nUsage != 0; }
        }

	    public int Usage
	    {
		    get { return _nUsage;}
	    }

	    public bool EverUsed
	    {
		    get { return _bEverUsed; }
	    }

	    public RegisterLoc loc
	    {
		    get { return _loc; }
	    }

	    /// <summary>
	    /// Matches only when a constant has been recorded since the last Reset or
	    /// InvalidateConstant, and its value, relocation flag and area all equal the arguments.
	    /// </summary>
	    public bool IsConstantValid(uint uiConstant, bool bRelocate, int iArea)
	    {
		    if(_bConstantValid && _constant._uiConstant == uiConstant && 
			    _constant._bRelocate == bRelocate && _constant._iArea == iArea)
			    return true;

		    return false;
	    }

	    public void SetConstantLoaded(uint uiConstant, bool bRelocate, int iArea)
	    {
		    _constant._uiConstant		= uiConstant;
		    _constant._bRelocate		= bRelocate;
		    _constant._iArea			= iArea;
		    _bConstantValid				= true;
	    }

	    public byte Number
        {
	        // Takes the low four bits of the RegisterLoc value as the register number.
	        get { return (byte)((byte)_loc & 0xf); }
        }

	    public bool IsCalleeSaved()
	    {
		    if(_loc == RegisterLoc.XAR1 || _loc == RegisterLoc.XAR2 || _loc == RegisterLoc.XAR3)
			    return true;
		    return false;
	    }

	    public void InvalidateConstant()
	    {
		    _bConstantValid = false;
	    }

	    private CPUTIC28x _cpu;
	    private int _nUsage = 0;
	    private bool _bEverUsed = false;
	    private RegisterLoc _loc = RegisterLoc.ACC;

	    private bool _bConstantValid = false;
	    private ConstantDescription _constant;
    }
    #endregion
}
