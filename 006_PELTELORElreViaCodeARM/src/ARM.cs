/*
 * Implements an ARM code-generation back end: it turns target settings and compiler-version checks
 * into code-generation options and sets up the registers the generated code uses. The constructors
 * store the version manager and the settings providers. `Setup` copies target settings into
 * private flags and into `m_Options`. `Initialize` then binds the front end, adapter and scope and
 * builds the register manager that `RegMan` exposes. Call `Setup` before `Initialize`:
 * `CreateRegisterManager` reads `_FPUType`, `_bCEStack` and the reserved registers that `Setup`
 * fills in. `Initialize` must assign `m_frontend` before it creates a manager.
 */
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.TargetSettings;

using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeARM {
// Das Attribut TypeGuid ist zum eindeutigen Identifizieren des Bausteins notwendig.
// Zur Vereinfachung können sie im Visual Studio über das Menü Extras/ElreVia/Guid erzeugen 
// einfügen werden.
[TypeGuid("{CC6D601F-AB32-4991-AC54-1EE1B3E1C871}")]
public partial class ARM
    : 
      IRiscBackEnd13,
      IRiscBackEnd12,
      IRiscBackEnd11, 
      IRiscBackEnd10, 
      IRiscBackEnd9,
      IRiscBackEnd8,
      IRiscBackEnd7,
      IRiscBackEnd6,
      IRiscBackEnd5,
      IRiscBackEnd4,
      IRiscBackEnd3,
      IRiscBackEnd2,
      IRiscBackEnd, 
      IRiscBackEndDirectCall,
      IRiscBackEndDisassembler,
      IRiscBackEndExceptionInfo,
      ICPPCompatibleBackEnd,
      IRiscBackEndMisalignedAccess,
      ITryCatchBackEnd,
      IAtomicLoadStore64BackEnd {

  /// <summary>
  /// Default construction takes every dependency from the static `APEnvironment` members, so tests
  /// or hosts can use the second constructor to supply their own.
  /// </summary>
  public ARM(): 
    this(
    APEnvironment.CompilerVersionMgr, 
    APEnvironment.LMServiceProvider,
    APEnvironment.TargetSettingsProvider,
    APEnvironment.CodeARMTargetSettingsProvider) { }

  public ARM(
    ICompilerVersionManager6 compilerVersionManager, 
    ILMServiceProvider LMServiceProvider, 
    ITargetSettingsProvider targetSettingsProvider,
    CodeARMTargetSettingsProvider codeARMTargetSettingsProvider
  ) {
      CompilerVersionMgr = compilerVersionManager;
      this.LMServiceProvider = LMServiceProvider;
      // Target settings are not read directly; they go through a `LocalTargetSettings` wrapper
      // over the provider, and `Setup` later evaluates each setting against a concrete
      // `ITargetSettings`.
      this.LocalTargetSettings = new LocalTargetSettings(targetSettingsProvider);
      this.CodeARMTargetSettingsProvider = codeARMTargetSettingsProvider;
  }

  /// <summary>
  /// Each version gate asks the version manager again on every read; nothing is cached. For
  /// example, `bVersionGreaterEqualV35100` is true when the active compiler version is at least (3,
  /// 5, 1, 0).
  /// </summary>
  public bool bVersionGreaterEqualV3204   { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4); } }
  public bool bVersionGreaterEqualV3211   { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 1); } }
  public bool bVersionGreaterEqualV3300   { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0); } }
  public bool bVersionGreaterEqualV33220  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 20);  } }
  public bool bVersionGreaterEqualV34000  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0); } }
  public bool bVersionGreaterEqualV34120  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 20);  } }
  public bool bVersionGreaterEqualV34570  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70);  } }
  public bool bVersionGreaterEqualV35000  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0); } }
  public bool bVersionGreaterEqualV35100  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);  } }
  public bool bVersionGreaterEqualV35120  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 20);  } }
  public bool bVersionGreaterEqualV35200  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0); } }
  public bool bVersionGreaterEqualV35400  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); } }
  public bool bVersionGreaterEqualV35500  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0);  } }
  public bool bVersionGreaterEqualV35540  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 40);  } }
  public bool bVersionGreaterEqualV35600  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0);  } }
  public bool bVersionGreaterEqualV35700  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);  } }
  public bool bVersionGreaterEqualV35800  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0);  } }
  public bool bVersionGreaterEqualV35900  { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0);  } }

  public bool bVersionGreaterEqualV351000 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0);  } }
  public bool bVersionGreaterEqualV351060 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 60);  } }
  public bool bVersionGreaterEqualV351100 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0);  } }
  public bool bVersionGreaterEqualV351120 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 20);  } }
  public bool bVersionGreaterEqualV351300 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0); } }
  public bool bVersionGreaterEqualV351400 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0); } }
  public bool bVersionGreaterEqualV351500 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0); } }
  public bool bVersionGreaterEqualV351600 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0); } }
  public bool bVersionGreaterEqualV351700 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0); } }

  #region IRiscBackEnd2 Members

  public IRiscOptions Options {
    get { return m_Options; }
  }

  /// <summary>
  /// A null `targetSettings` changes nothing, so the fields keep their defaults or earlier values
  /// (stack alignment 4, no FPU, no CDECL). Settings that sit behind a version gate are also left
  /// untouched when the compiler is older.
  /// </summary>
  public void Setup(ITargetSettings targetSettings)
  {
      if (targetSettings != null)
      {
          if (bVersionGreaterEqualV35000)
              m_Options.MotorolaByteOrder = this.LocalTargetSettings.MotorolaByteOrder.GetBoolValue(targetSettings);

          _bLoadStoreRegisterExclusive = this.LocalTargetSettings.LoadStoreRegisterExclusive.GetBoolValue(targetSettings);
          _bCEStack = this.LocalTargetSettings.CEStackframe.GetBoolValue(targetSettings);

          // calculus with double anyway
          _FPUType = FPUType.None;
          if (this.LocalTargetSettings.FloatingPointUnit.GetBoolValue(targetSettings))
              _FPUType = FPUType.Double;

          _bAtomicReadWrite64 = this.LocalTargetSettings.AtomicReadWrite64.GetBoolValue(targetSettings);

          if (this.bVersionGreaterEqualV33220)
              m_nStackAlignment = this.LocalTargetSettings.StackAlignment.GetIntValue(targetSettings);

          m_bCDECL = false;
          if (this.bVersionGreaterEqualV35100 && this._FPUType == FPUType.None && this.MotorolaByteOrder == false && this.LocalTargetSettings.CCallingConvention.GetStringValue(targetSettings).ToUpperInvariant() == "CDECL")
              m_bCDECL = true;

          if (this.bVersionGreaterEqualV35200)
          {
              string regstr = this.LocalTargetSettings.ReservedRegisters.GetStringValue(targetSettings);
              // With an empty string the earlier `ReservedRegisters` value in `m_Options` is kept.
              // For "4,5" the array becomes {4, 5}.
              if (regstr != string.Empty)
              {
                  string[] regstrs = regstr.Split(new char[] { ',' });
                  uint[] regs = new uint[regstrs.Length];
                  for (int i = 0; i < regstrs.Length; ++i)
                  {
                      // A token that `uint.Parse` rejects has its exception swallowed, so its slot
                      // keeps the array default 0.
                      try { regs[i] = uint.Parse(regstrs[i]); }
                      catch { }
                  }
                  m_Options.ReservedRegisters = regs;
              }
          }

          _bDIV = false;
          if (bVersionGreaterEqualV351400)
              _bDIV = this.LocalTargetSettings.GenerateDIV.GetBoolValue(targetSettings);

          // Unlike the other settings, this one comes from the ARM-specific provider and is read
          // without a version gate.
          this.Clang = CodeARMTargetSettingsProvider.Clang.GetBoolValue(targetSettings);
      }
  }

  public void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope) {
    // A defined `WINCE_NO_EXCEPTION_HANDLING` symbol in the scope overrides the `CEStackframe`
    // setting from `Setup`. It must run before `CreateRegisterManager`, which adds R7 and R8 to
    // the allocatable list only when `_bCEStack` is false.
    if (scope.IsDefined("WINCE_NO_EXCEPTION_HANDLING"))
      _bCEStack = false;
    m_frontend = frontend as IRiscFrontEnd2;
    m_adapter = adapter as ICodeAdapter4;
    m_scope = scope;
    // The manager list is emptied and given exactly one fresh manager, so `RegMan` (the last
    // entry) refers to it for the rest of `Initialize`. `m_regManTemp` is a separate manager and
    // is not on the list.
    m_regmanList.Clear();
    m_regmanList.Add(CreateRegisterManager());
    m_regManTemp = CreateRegisterManager();

    // Register, die durch die Codegenerierung direkt verwendet werden
    m_regReturn = RegMan.CreateRegister(0, RegisterType.General);    // R0
    // The long return value uses R0 with R1 as its partner register; `m_regReturn` is a separate
    // R0 register object.
    m_regReturnL = RegMan.CreateRegister(0, RegisterType.General);    // R0
    m_regReturnL.PartnerReg = RegMan.CreateRegister(1, RegisterType.General); // R1
    // With the CE stack frame, R7 and R11 are dedicated to LR save and system frame pointer and GP
    // moves to R8. Without it, GP uses R11 and R7/R8 stay allocatable.
    if (_bCEStack) {
      // System-FP/LS ist zusätzlich noch für TRY/CATCH/THROW (Exception) Code notwendig.
      R_LRSave = RegMan.CreateRegister(7, RegisterType.General);    // R7
      Assert(IsCalleeSavedRegister(R_LRSave), "Invalid register usage");
      R_SysFP = RegMan.CreateRegister(11, RegisterType.General);    // R11
      Assert(IsCalleeSavedRegister(R_SysFP), "Invalid register usage");
      R_GP = RegMan.CreateRegister(8,    RegisterType.General);    // R8      
    }
    else 
      R_GP = RegMan.CreateRegister(11,    RegisterType.General);    // R11
    R_IP = RegMan.CreateRegister(9,    RegisterType.General);    // R9
    R_FP = RegMan.CreateRegister(10,    RegisterType.General);    // R10
    R_SP = RegMan.CreateRegister(13,    RegisterType.General);    // R13
    R_LR = RegMan.CreateRegister(14,    RegisterType.General);    // R14
    R_PC = RegMan.CreateRegister(15,    RegisterType.General);    // R15
    if (!bVersionGreaterEqualV35100)
    // es wird geprüft, ob die Rückgabe von FCPs mit R0 funktioniert
    // (ab MultiCore 3.5.1.0 erledigt das die RegisterManagerList)
      _regParam0 = RegMan.CreateRegister(0,  RegisterType.General);
    // `GetRegister` is used instead of `CreateRegister` because R12 is already in the manager's
    // allocatable list.
    R_TEMP = RegMan.GetRegister(12, RegisterType.General);

    // These asserts require IP, FP and GP to be callee-saved according to `IsCalleeSavedRegister`.
    // Changing a register number above can make them fire.
    Assert(IsCalleeSavedRegister(R_IP), "Invalid register usage");
    Assert(IsCalleeSavedRegister(R_FP), "Invalid register usage");
    Assert(IsCalleeSavedRegister(R_GP), "Invalid register usage");
  }

  private List<IRegisterManager2> m_regmanList = new List<IRegisterManager2>();

  /// <summary>
  /// The order in which registers are added here is the order the manager holds them. Reserved
  /// general registers are removed afterwards. Floating-point registers come last and are not
  /// checked against the reserved list.
  /// </summary>
  private IRegisterManager2 CreateRegisterManager() {
    // General Registers
    IRegisterManager2 regManager = ((IRiscFrontEnd)FrontEnd).CreateDefaultRegisterManager() as IRegisterManager2;
    // sichern-arbeitend
    if (bVersionGreaterEqualV351500)
      regManager.AddRegister(regManager.CreateRegister(6, RegisterType.General));
    regManager.AddRegister(regManager.CreateRegister(4,  RegisterType.General));
    regManager.AddRegister(regManager.CreateRegister(5,  RegisterType.General));
    if (!bVersionGreaterEqualV351500)
      regManager.AddRegister(regManager.CreateRegister(6,  RegisterType.General));
    // sollte in der Liste stehen damit die Variablen für die Params reserviert werden (COM.dll)
    if (!_bCEStack) {
      regManager.AddRegister(regManager.CreateRegister(7,  RegisterType.General));   // R7
      regManager.AddRegister(regManager.CreateRegister(8,  RegisterType.General));   // R8
    }

    // R0 is added before R1–R3 so that parameter variables are assigned starting at R0. This uses
    // the same version gate as `_regParam0` in `Initialize`.
    if (bVersionGreaterEqualV35100) {
      // sollte zuerst in der Liste stehen damit Parametervariablen 0-basiert zugewiesen werden
      // es werden R0-R3 als Variablen verwendet (analog zu Neo)
      regManager.AddRegister(regManager.CreateRegister(0,  RegisterType.General));   // R0
    }
    regManager.AddRegister(regManager.CreateRegister(1,  RegisterType.General));   // R1
    regManager.AddRegister(regManager.CreateRegister(2,  RegisterType.General));   // R2
    regManager.AddRegister(regManager.CreateRegister(3,  RegisterType.General));   // R3
    
    // system register must be temporary
    regManager.AddRegister(regManager.CreateRegister(12,    RegisterType.General));   // R12

    ArrayList reglist = regManager.GetRegisterList(RegisterType.General);
    // The loop runs from the end so that `Remove` does not shift entries it has yet to visit.
    for (int i = reglist.Count - 1; i >= 0; --i) {
      IRegister reg = reglist[i] as IRegister;
      if (m_Options.IsReservedRegister(reg.Num))
        reglist.Remove(reg);
    }

    // Floatingpoint Register
    if (_FPUType != FPUType.None) {
      // scratch registers
      for (uint r = 16; r < 32; ++r) {
        // When an FPU is present, FP registers 16–31 are added before 0–15, so the scratch
        // registers come ahead of the callee-saved ones.
        IRegister reg = regManager.CreateRegister(r, RegisterType.FloatingPoint);
        regManager.AddRegister(reg);
      }
      // callee saved registers
      for (uint r = 0; r < 16; ++r) {
        IRegister reg = regManager.CreateRegister(r, RegisterType.FloatingPoint);
        regManager.AddRegister(reg);
      }
    }

    return regManager;
  }

  public IRegisterManager2 RegMan {
    // Returns the most recently added manager, so the list behaves like a stack. Reading this
    // before `Initialize` has filled the list indexes an empty list.
    get { return m_regmanList[m_regmanList.Count - 1]; }
  }

  private IRegister R_PRM0 {
    get {
      if (_regParam0 != null)
        return _regParam0;
      else
        return RegMan.GetRegister((uint)0, RegisterType.General);
    }
  }

  private IRegister R_GP;
  private IRegister R_IP;
  private IRegister R_FP;
  private IRegister R_SP;
  private IRegister R_LRSave;
  private IRegister R_SysFP;
  private IRegister R_LR;
  private IRegister R_PC;    // created to check the correctness of the calling-convention
  private IRegister R_TEMP;
  private IRegister _regParam0;

  #endregion

  private IRiscFrontEnd2 FrontEnd {
    get { return m_frontend; }
  }

  private ICodeAdapter4 Adapter {
    get { return m_adapter; }
  }

  private IRiscFrontEnd2 m_frontend;
  private ICodeAdapter4 m_adapter;
  private IScope m_scope;
  private IRiscCompiledCode m_code;
  private IRiscCompiledCode4 Code4 {
    get { return m_code as IRiscCompiledCode4; }
  }

  private IRiscCompiledCode5 Code5 {
    get { return m_code as IRiscCompiledCode5; }
  }

  /// <summary>
  /// Unused register managers are kept here for reuse instead of being created anew.
  /// </summary>
  private List<IRegisterManager2> m_regmanListUnused;   // list of the unused Register managers for reuse
  private IRegisterManager2 m_regManTemp;

  private IRegister m_regReturn;
  private IRegister m_regReturnL;
  private ConstantTable m_ConstantTable;
  private bool m_bInstancePointerUsed;
  private int m_nStack;
  private int m_nCodegenStack;
  private int m_nMaxCodegenStack;
  private int m_nCPPCompatibleStack;
  private bool m_bCPPCompatible;
  private bool _bDIV;

  private ISignature m_Signature;
  private bool m_bCDECL;
  private MultipleInstructionEntry m_PrologPushInstructions;
  private InstructionEntry m_iePrologCreateStack;
  
  // helper function for the TryCatch Handling
  private Stack<MultipleInstructionEntry> m_mieTryCatchStack;

  /// <summary>
  /// Created inline, so `Options` never returns null, even before `Setup`.
  /// </summary>
  private Options m_Options = new Options();
  private GlobalDataInfo m_globaldatainfo = new GlobalDataInfo();
  private int m_nStackAlignment = 4;
  private RegisterAscendingComparer _registerComparer = new RegisterAscendingComparer();

    private SortedList<int,IVariable> m_alSortedVariables = new SortedList<int, IVariable>();

  private ArrayList _alTemp;
  private List<TypeClass> m_tcInputs;

  /// <summary>
  /// Setup only ever sets None or Double. Single is never chosen here.
  /// </summary>
  // public enum FPUType{ None, Single, Double}  -- a second copy: ARM.CPPCompatibleCalls.cs declares FPUType in this class
  private FPUType _FPUType = FPUType.None;
  /// <summary>
  /// Only assigned in `Setup`; `Initialize` does not change it.
  /// </summary>
  private bool _bAtomicReadWrite64;
  /// <summary>
  /// Set by `Setup` and may be cleared by `Initialize`. It decides whether R7 and R8 are dedicated
  /// or allocatable.
  /// </summary>
  private bool _bCEStack;
  private bool _bLoadStoreRegisterExclusive;
  private readonly ICompilerVersionManager6 CompilerVersionMgr;
  private readonly ILMServiceProvider LMServiceProvider;

  private readonly LocalTargetSettings LocalTargetSettings;
  private readonly CodeARMTargetSettingsProvider CodeARMTargetSettingsProvider;

  /// <summary>
  /// Read unconditionally in `Setup` from the ARM-specific settings provider.
  /// </summary>
  private bool Clang { get; set; }
}

}
