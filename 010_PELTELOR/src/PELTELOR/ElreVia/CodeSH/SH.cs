/*
 * Code generation back end for the SH processor family. Setup reads the target settings into the
 * CPU model, byte order, FPU flags, breakpoint size, GBR handling and the RTS global data pointer
 * area. Initialize then stores the front end, adapter and scope, and builds the register manager
 * and the fixed registers. Initialize and CreateRegisterManager read m_nRTSGlobalDatapointerArea
 * and the FPU flag that Setup stores, so Setup is expected to run first. The register manager
 * stack m_regmanList and the parameter register list m_alParam are shared state: RegMan and
 * R_PARAM always return the last entry of each.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core;
// using _3S.ElreVia.Core.StructViewer; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.Symbolic; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Online;
// using _3S.ElreVia.Core.SourceHelper; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.HelpViewer; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.LogManager; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.PostTransferCompile; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.BinarySerialization; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.VisualizationEditor; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.VisualizationDisplays; (not in the host stand-in; nothing of it is used)

namespace PELTELOR.ElreVia.CodeSH
{
    [TypeGuidAttribute("{210570D9-61E1-4054-970E-41D1A1FC86F2}")]
    public partial class SH : IRiscBackEnd12, IRiscBackEndDirectCall, IRiscBackEndMisalignedAccess, IRiscBackEndExceptionInfo, IRiscBackEndDisassembler
    {
        #region Variables
        public const UInt16 OC_SH_NOP = 0x9;
        public const UInt16 OC_SH_RTS = 0xB;

        public IRegister R_0;
        /// <summary>
        /// The register chosen for the instance pointer depends on the compiler version; see
        /// Initialize.
        /// </summary>
        IRegister R_IP;		// Instance pointer
        IRegister R_GP;		// Global data pointer
        /// <summary>
        /// Stays null unless the RTS global data pointer area setting is zero or greater.
        /// </summary>
        IRegister R_GP_RTS;
        IRegister R_BP;		// Block Rahmen
        IRegister R_FP;		// ST Stack
        IRegister R_SP;		// Program Stack
        IRiscFrontEnd2 m_frontend;
        ICodeAdapter m_adapter;
        IScope m_scope;
        List<IRegisterManager2> m_regmanListUnused = new List<IRegisterManager2>();
        IRiscCompiledCode2 m_code;
        uint m_uiCurrentOffset;
        ConstantTable m_ConstantTable;
        MultipleInstructionEntry m_InstrPouProlog;
        bool m_bInstancePointerUsed;
        bool m_bSetPrecisionMode;
        public bool m_bReal32Mode;
        bool m_bGBRAlwaysZero;
        bool m_bRestoreGBR;
        int m_nCodegenStack;
        int m_nMaxCodegenStack;
        List<TypeClass> m_tcInputs;

        private IRiscFrontEnd2 FrontEnd { get { return m_frontend; } }
        public ICodeAdapter Adapter { get { return m_adapter; } }
        public SH_CPU CPU { get { return m_cpu; } }
        /// <summary>
        /// Top of the register manager stack; throws if m_regmanList is empty, so it is only usable
        /// after Initialize has added a manager.
        /// </summary>
        IRegisterManager2 RegMan { get { return m_regmanList[m_regmanList.Count - 1]; } }

        /// <summary>
        /// Returns the last parameter register; right after Initialize this is R_4.
        /// </summary>
        IRegister R_PARAM { get { return m_alParam[m_alParam.Count - 1]; } }

        /// <summary>
        /// The 'as' casts give null when m_code does not implement the newer interface, so callers
        /// must check before use.
        /// </summary>
        IRiscCompiledCode4 Code4 { get { return m_code as IRiscCompiledCode4; } }
        IRiscCompiledCode5 Code5 { get { return m_code as IRiscCompiledCode5; } }

        /// <summary>
        /// Each of these properties asks the compiler version manager whether the active compiler
        /// version is at least the four-part version in its name; for example
        /// bVersionGreaterEqualV35000 checks 3.5.0.0. The value is not cached and is re-read on
        /// every access.
        /// </summary>
        public bool bVersionGreaterEqualV33010 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 10); } }
        public bool bVersionGreaterEqualV33020 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20); } }
        public bool bVersionGreaterEqualV33200 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0); } }
        public bool bVersionGreaterEqualV34010 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 10); } }
        public bool bVersionGreaterEqualV34120 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 20); } }
        public bool bVersionGreaterEqualV34570 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70); } }
        public bool bVersionGreaterEqualV35000 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);  } }
        public bool bVersionGreaterEqualV35340 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40); } }
        public bool bVersionGreaterEqualV35370 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 70); } }
        public bool bVersionGreaterEqualV35400 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); } }
        public bool bVersionGreaterEqualV35752 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 52); } }
        public bool bVersionGreaterEqualV35761 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 61); } }
        public bool bVersionGreaterEqualV35800 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); } }
        public bool bVersionGreaterEqualV35810 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 10); } }
        public bool bVersionGreaterEqualV35850 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 50); } }
        public bool bVersionGreaterEqualV35900 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); } }
        public bool bVersionGreaterEqualV351200 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0); } }
        public bool bVersionGreaterEqualV351600 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0); } }

        public bool FPU { get { return m_bFPU; } }
        /// <summary>
        /// True for CPU models ordered at or before SH_3 in SH_CPU, so SH_4 yields false. Without
        /// an FPU it asserts and returns false.
        /// </summary>
        bool _32BitFPU { get { if(!FPU) { Assert(FPU, "No FPU"); return false; } return m_cpu <= SH_CPU.SH_3; } }

        /// <summary>
        /// Without an FPU this also asserts and returns false, so _32BitFPU and _64BitFPU are both
        /// false in that case rather than complements.
        /// </summary>
        public bool _64BitFPU { get { if (!FPU) { Assert(FPU, "No FPU"); return false; } return !(_32BitFPU); } }

        /// <summary>
        /// The &amp;&amp; short-circuits, so _32BitFPU and its FPU assert are only evaluated when
        /// tc is LReal.
        /// </summary>
        bool IsLRealWith32BitFPU(TypeClass tc) { return (tc == TypeClass.LReal && _32BitFPU); }

        bool IsSH2()
        {
            // SH_2A and SH_2A_Ex are treated as SH-2 variants here; IsExtendedSH2A singles out
            // SH_2A_Ex alone.
            if (m_cpu == SH_CPU.SH_2 || m_cpu == SH_CPU.SH_2A || m_cpu == SH_CPU.SH_2A_Ex)
                return true;
            return false;
        }

        bool IsExtendedSH2A()
        {
            if (m_cpu == SH_CPU.SH_2A_Ex)
                return true;
            return false;
        }

        #endregion

        #region IRiscBackEnd Members


        public IRiscOptions Options { get { return m_Options; } }

        /// <summary>
        /// A null settings object returns early and leaves every previously stored value unchanged.
        /// </summary>
        public void Setup(ITargetSettings targetSettings)
        {
            //
            // Get target setting values
            //
            if (targetSettings == null)
                return;

            // ToUpperInvariant makes the match case-insensitive, so "sh-2a" selects SH_2A; any
            // unrecognised name falls back to SH_3.
            switch (LocalTargetSettings.CPU.GetStringValue(targetSettings).ToUpperInvariant())
            {
                case "SH-1":     m_cpu = SH_CPU.SH_1; break;
                case "SH-2":     m_cpu = SH_CPU.SH_2; break;
                case "SH-2A":    m_cpu = SH_CPU.SH_2A; break;
                case "SH-2A-EX": m_cpu = SH_CPU.SH_2A_Ex; break;
                case "SH-3":     m_cpu = SH_CPU.SH_3; break;
                case "SH-4":     m_cpu = SH_CPU.SH_4; break;
                default:         m_cpu = SH_CPU.SH_3; break;
            }

            m_Options.MotorolaByteOrder = LocalTargetSettings.MotorolaByteOrder.GetBoolValue(targetSettings);

            // Enable FPU?
            m_bFPU = LocalTargetSettings.FloatingPointUnit.GetBoolValue(targetSettings);

            // These settings only apply to SH-4, SH-2A and SH-2A-EX
            m_bSetPrecisionMode = false;
            // Both flags are reset first so that a CPU without these modes, or a target without an
            // FPU, never keeps a value from an earlier Setup call.
            m_bReal32Mode = false;
            if (m_cpu == SH_CPU.SH_4
                || (m_cpu == SH_CPU.SH_2A && bVersionGreaterEqualV35000)
                || m_cpu == SH_CPU.SH_2A_Ex)
            {
                if (m_bFPU)
                {
                    // SetPrecision mode
                    // This feature is not supported in SH-3, SH-3E and DSP; it is
                    // used (by the IEC compiler) only for the SH-4
                    m_bSetPrecisionMode = LocalTargetSettings.SetPrecisionMode.GetBoolValue(targetSettings);

                    // 32 bit mode
                    m_bReal32Mode = LocalTargetSettings.SinglePrecisionMode.GetBoolValue(targetSettings);
                }
            }

            // BreakpointSize
            if (LocalTargetSettings.BreakpointSize.GetIntValue(targetSettings) == 4)
            {
                // Only a breakpoint size of exactly 4 enables the NOP variant; every other size
                // disables it. The flags on InstructionEntry, LoadConstantInstructionEntry and
                // BranchInstruction are static, so they are shared by all back end instances and
                // the most recent Setup call wins.
                m_bBPWithNOP = true;
                InstructionEntry.ms_bBPWithNOP = true;
                LoadConstantInstructionEntry.ms_bBPWithNOP = true;
                BranchInstruction.ms_bBPWithNOP = true;
            }
            else
            {
                m_bBPWithNOP = false;
                InstructionEntry.ms_bBPWithNOP = false;
                LoadConstantInstructionEntry.ms_bBPWithNOP = false;
                BranchInstruction.ms_bBPWithNOP = false;
            }

            // A value of zero or more makes Initialize create R_GP_RTS as a fixed register; a
            // negative value instead lets CreateRegisterManager hand R_RTSGP out as an ordinary
            // register.
            m_nRTSGlobalDatapointerArea = LocalTargetSettings.RTSGlobaldatapointerArea.GetIntValue(targetSettings);

            // GBR is saved/restored during function calls
            m_bGBRAlwaysZero = LocalTargetSettings.GBRAlwaysZero.GetBoolValue(targetSettings);
            // When GBR is always zero, m_bRestoreGBR is not assigned here and keeps whatever value
            // it already had.
            if (!m_bGBRAlwaysZero)
                m_bRestoreGBR = LocalTargetSettings.RestoreGBR.GetBoolValue(targetSettings);
        }

        public void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope)
        {
            // CreateRegisterManager calls through FrontEnd, so the front end passed in must
            // implement IRiscFrontEnd2 or register manager creation fails.
            m_frontend = frontend as IRiscFrontEnd2;
            m_adapter = adapter;
            m_scope = scope;

            // Create register managers
            m_regmanList.Clear();
            // The list is cleared and then given exactly one manager, so every RegMan call below
            // targets this new manager. The fixed registers created here are not added to it,
            // which keeps them out of the set it manages.
            m_regmanList.Add(CreateRegisterManager());
            R_0 = RegMan.CreateRegister((uint)RegisterName.R_0, RegisterType.INT32);

            // R_IP- starting with V3.3.0.20, the GP register is only used in pou and rts for calling methods
            // and for calling methods in libraries; in all other cases, the object's "instance pointer" R_IP
            // is used.
            if (bVersionGreaterEqualV33020)
            {
                R_IP = RegMan.CreateRegister((uint)RegisterName.R_IP, RegisterType.INT32);
                Assert(IsCalleeSavedRegister(R_IP), "Invalid instance pointer");
            }
            else
                R_IP = RegMan.CreateRegister((uint)RegisterName.R_1, RegisterType.INT32);

            // Resetting the list makes R_PARAM return R_4 again after a repeated Initialize.
            m_alParam.Clear();
            m_alParam.Add(RegMan.CreateRegister((uint)RegisterName.R_4, RegisterType.INT32));	// alParam[0] --> R_PARAM

            R_GP = RegMan.CreateRegister((uint)RegisterName.R_GP, RegisterType.INT32);	        // GP
            R_BP = RegMan.CreateRegister((uint)RegisterName.R_BP, RegisterType.INT32);	        // BP
            R_FP = RegMan.CreateRegister((uint)RegisterName.R_FP, RegisterType.INT32);	        // FP
            R_SP = RegMan.CreateRegister((uint)RegisterName.R_SP, RegisterType.INT32);	        // SP

            R_GP_RTS = null;
            // Mirrors the check in CreateRegisterManager: R_RTSGP is either fixed here or managed
            // there, never both.
            if (m_nRTSGlobalDatapointerArea >= 0)
                R_GP_RTS = RegMan.CreateRegister((uint)RegisterName.R_RTSGP, RegisterType.INT32);

            // These asserts require every fixed pointer register to be callee-saved; R_SP and R_0
            // are not checked.
            Assert(IsCalleeSavedRegister(R_IP), "Invalid register usage");
            Assert(IsCalleeSavedRegister(R_GP), "Invalid register usage");
            if (R_GP_RTS != null)
                Assert(IsCalleeSavedRegister(R_GP_RTS), "Invalid register usage");
            Assert(IsCalleeSavedRegister(R_FP), "Invalid register usage");
            Assert(IsCalleeSavedRegister(R_BP), "Invalid register usage");
        }

        IRegisterManager2 CreateRegisterManager()
        {
            // Assumes the default manager implements IRegisterManager2; the result of the cast is
            // used without a null check.
            IRegisterManager2 regman = FrontEnd.CreateDefaultRegisterManager() as IRegisterManager2;

            // General int registers
            regman.AddRegister(regman.CreateRegister((uint)RegisterName.R_8, RegisterType.INT32));
            regman.AddRegister(regman.CreateRegister((uint)RegisterName.R_9, RegisterType.INT32));
            // R_RTSGP is only handed to the manager when no RTS global data pointer area is
            // configured.
            if (m_nRTSGlobalDatapointerArea < 0)
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.R_RTSGP, RegisterType.INT32));// Must be reserved!

            // GP is only used for method calls: starting with V3.3.0.20, it needs to be reserved
            if (bVersionGreaterEqualV33020)
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.R_1, RegisterType.INT32));
            else
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.R_IP, RegisterType.INT32));// Must be reserved!

            // Used for addresses
            regman.AddRegister(regman.CreateRegister((uint)RegisterName.R_2, RegisterType.INT32));  // Used for addresses
            // R_2 and R_3 are added alongside the other general registers; the existing comments
            // note they are used for addresses.
            regman.AddRegister(regman.CreateRegister((uint)RegisterName.R_3, RegisterType.INT32));  // Used for addresses

            // Used for function call params
            regman.AddRegister(regman.CreateRegister((uint)RegisterName.R_5, RegisterType.INT32));
            // R_4 is not added here because Initialize uses it as the first parameter register
            // (R_PARAM); R_5 to R_7 are added as managed registers.
            regman.AddRegister(regman.CreateRegister((uint)RegisterName.R_6, RegisterType.INT32));
            regman.AddRegister(regman.CreateRegister((uint)RegisterName.R_7, RegisterType.INT32));

            // FPU regs
            if (FPU)
            {
                // Added only with an FPU: FR_12 to FR_15 first, then FR_0 to FR_11, sixteen
                // registers in all.
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_12, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_13, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_14, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_15, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_0, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_1, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_2, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_3, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_4, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_5, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_6, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_7, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_8, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_9, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_10, RegisterType.FPU));
                regman.AddRegister(regman.CreateRegister((uint)RegisterName.FR_11, RegisterType.FPU));
            }

            // The manager is returned without being pushed; the caller adds it to m_regmanList.
            return regman;
        }
        #endregion
    }
}
