/*
 * Selects the runtime helper routines that stand in for operators the SH code generator does not
 * emit inline, and produces each POU's entry and exit sequence around its compiled body.
 * NeedsExternalFunctionCall classifies an operator by its result and operand type classes (64-bit
 * real, 32-bit real, 64-bit integer, 32-bit integer) and reports a helper name through a ref
 * parameter. GeneratePOUProlog resets the per-POU generator state, creates a fresh m_code and
 * reserves an empty prolog entry. GeneratePOUEpilog later fills that entry with register pushes,
 * once the body has shown which registers were used. The prolog must therefore run before the body
 * and the epilog after it; GenerateCode returns the m_code object the latest prolog created.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;
using System.Collections;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.Target; (not in the host stand-in; nothing of it is used)

namespace PELTELOR.ElreVia.CodeSH
{
    public partial class SH : IRiscBackEnd12
    {
        /// <summary>
        /// Returns true and sets stFunctionName when op must be compiled as a call; on false
        /// stFunctionName is left untouched. Operands[0] is read for every operator not settled by
        /// the first switch, so such operators need at least one operand. For real types the
        /// decision also depends on the FPU, _32BitFPU and m_bReal32Mode settings.
        /// </summary>
        public bool NeedsExternalFunctionCall(IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType)
        {
            // tcWithType is reset on every call and never set to anything else here, so callers
            // always get None back.
            tcWithType = TypeClass.None;

            // These operators are settled by their code alone, before any type is inspected: the
            // manip family is never a call, and the time, exchange-and-add and compare-and-swap
            // operators always are.
            switch (op.Code)
            {
                case Operator.manip:
                case Operator.manip_bit:
                case Operator.manip_byte:
                case Operator.manip_word:
                case Operator.manip_dword:
                case Operator.manip_lword:
                case Operator.manip_real:
                case Operator.manip_lreal:
                    return false;
                // Plain get_time has no non-fb counterpart here, unlike get_ltime, so a non-fb
                // get_time falls through to the type-based checks below.
                case Operator.fb_get_time:
                    stFunctionName = CGConstants.get_time;
                    return true;
                case Operator.fb_get_ltime:
                case Operator.get_ltime:
                    stFunctionName = CGConstants.get_ltime;
                    return true;
                case Operator.xadd:
                    stFunctionName = CGConstants.exchange_and_add;
                    return true;
                case Operator.compare_and_swap:
                    stFunctionName = CGConstants.compare_and_swap;
                    return true;
            }

            // nCount lets the type tests tell a two-operand comparison, whose result is Bool, from
            // a unary operator.
            int nCount = op.Operands.Length;

            // The 64-bit real case is chosen by an LREAL result or first operand, or by a Bool
            // comparison of two operands where either one is LREAL. Example: REAL = LREAL gives
            // tcOperator Bool, nCount 2 and a second operand of class LReal, so bIsSEL is true.
            bool bIsSEL = tcOperator == TypeClass.LReal || op.Operands[0].Type.DeRefType.Class == TypeClass.LReal ||
                (tcOperator == TypeClass.Bool && nCount == 2 &&
                (op.Operands[0].Type.DeRefType.Class == TypeClass.LReal || op.Operands[1].Type.DeRefType.Class == TypeClass.LReal));

            // Built like bIsSEL but with Adapter.IsReal, so it is true for both real widths and
            // whenever bIsSEL is true.
            bool bIsReal = Adapter.IsReal(tcOperator) || Adapter.IsReal(op.Operands[0].Type.DeRefType.Class) ||
                (tcOperator == TypeClass.Bool && nCount == 2 &&
                (Adapter.IsReal(op.Operands[0].Type.DeRefType.Class) || Adapter.IsReal(op.Operands[1].Type.DeRefType.Class)));

            // use64BitFunction stays false without an FPU. With an FPU it is set only for 64-bit
            // real operations when the FPU is 32-bit or REAL-only mode is active. In that case
            // basic arithmetic and comparisons are still called as real64 helpers.
            bool use64BitFunction = false;
            if (FPU)
                use64BitFunction = bIsSEL && (_32BitFPU || m_bReal32Mode);

            // REAL operator functions
            if (bIsReal)
            {
                // Every real operator either returns from this switch or reaches the return false
                // below. Real operands therefore never reach the integer helper checks.
                switch (op.Code)
                {
                    // Without an FPU, the width picks the real32 or real64 helper. With an FPU,
                    // only the use64BitFunction case becomes a call; otherwise break leads to
                    // inline code.
                    case Operator.trunc:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_trunc;
                            else
                                stFunctionName = CGConstants.real32_trunc;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_trunc;
                            return true;
                        }
                        break;
                    // The transcendental, power and square-root operators from tan through expt
                    // and sin through sqrt become calls whether or not an FPU exists; only the
                    // width choice changes.
                    case Operator.tan:
                        if (bIsSEL)
                            stFunctionName = CGConstants.real64_tan;
                        else
                            stFunctionName = CGConstants.real32_tan;
                        return true;
                    case Operator.atan:
                        if (bIsSEL)
                            stFunctionName = CGConstants.real64_atan;
                        else
                            stFunctionName = CGConstants.real32_atan;
                        return true;
                    case Operator.asin:
                        if (bIsSEL)
                            stFunctionName = CGConstants.real64_asin;
                        else
                            stFunctionName = CGConstants.real32_asin;
                        return true;
                    case Operator.acos:
                        if (bIsSEL)
                            stFunctionName = CGConstants.real64_acos;
                        else
                            stFunctionName = CGConstants.real32_acos;
                        return true;
                    case Operator.ln:
                        if (bIsSEL)
                            stFunctionName = CGConstants.real64_ln;
                        else
                            stFunctionName = CGConstants.real32_ln;
                        return true;
                    case Operator.log:
                        if (bIsSEL)
                            stFunctionName = CGConstants.real64_log;
                        else
                            stFunctionName = CGConstants.real32_log;
                        return true;
                    case Operator.exp:
                        if (bIsSEL)
                            stFunctionName = CGConstants.real64_exp;
                        else
                            stFunctionName = CGConstants.real32_exp;
                        return true;
                    case Operator.expt:
                        if (bIsSEL)
                            stFunctionName = CGConstants.real64_expt;
                        else
                            stFunctionName = CGConstants.real32_expt;
                        return true;
                    case Operator.abs:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_abs;
                            else
                                stFunctionName = CGConstants.real32_abs;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_abs;
                            return true;
                        }
                        break;
                    case Operator.sin:
                        if (bIsSEL)
                            stFunctionName = CGConstants.real64_sin;
                        else
                            stFunctionName = CGConstants.real32_sin;
                        return true;
                    case Operator.cos:
                        if (bIsSEL)
                            stFunctionName = CGConstants.real64_cos;
                        else
                            stFunctionName = CGConstants.real32_cos;
                        return true;
                    case Operator.sqrt:
                        if (bIsSEL)
                            stFunctionName = CGConstants.real64_sqrt;
                        else
                            stFunctionName = CGConstants.real32_sqrt;
                        return true;
                    // Negation and unary plus share the helpers of their binary forms; the same
                    // FPU and use64BitFunction rule applies.
                    case Operator.minus:
                    case Operator.unary_minus:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_sub; /* 0 - x = -x */
                            else
                                stFunctionName = CGConstants.real32_sub;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_sub; /* 0 - x = -x */
                            return true;
                        }
                        break;
                    case Operator.plus:
                    case Operator.unary_plus:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_add;
                            else
                                stFunctionName = CGConstants.real32_add;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_add;
                            return true;
                        }
                        break;
                    case Operator.times:
                    case Operator.times_multime:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_mul;
                            else
                                stFunctionName = CGConstants.real32_mul;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_mul;
                            return true;
                        }
                        break;
                    case Operator.div:
                    case Operator.div_divtime:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_div;
                            else
                                stFunctionName = CGConstants.real32_div;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_div;
                            return true;
                        }
                        break;
                    // Only eq, ne, lt, le, gt and ge comparisons are listed; any other real
                    // comparison code reaches the default branch and is not a call.
                    case Operator.eq:
                    case Operator.cmp_eq:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_eq;
                            else
                                stFunctionName = CGConstants.real32_eq;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_eq;
                            return true;
                        }
                        break;
                    case Operator.notEq:
                    case Operator.cmp_ne:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_ne;
                            else
                                stFunctionName = CGConstants.real32_ne;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_ne;
                            return true;
                        }
                        break;
                    case Operator.less:
                    case Operator.cmp_lt:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_lt;
                            else
                                stFunctionName = CGConstants.real32_lt;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_lt;
                            return true;
                        }
                        break;
                    // min, max and limit follow the same FPU rule as arithmetic: always a call
                    // without an FPU, and a call with one only when use64BitFunction holds.
                    case Operator.min:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_min;
                            else
                                stFunctionName = CGConstants.real32_min;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_min;
                            return true;
                        }
                        break;
                    case Operator.max:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_max;
                            else
                                stFunctionName = CGConstants.real32_max;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_max;
                            return true;
                        }
                        break;
                    case Operator.limit:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_limit;
                            else
                                stFunctionName = CGConstants.real32_limit;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_limit;
                            return true;
                        }
                        break;
                    case Operator.lessOrEq:
                    case Operator.cmp_le:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_le;
                            else
                                stFunctionName = CGConstants.real32_le;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_le;
                            return true;
                        }
                        break;
                    case Operator.greater:
                    case Operator.cmp_gt:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_gt;
                            else
                                stFunctionName = CGConstants.real32_gt;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_gt;
                            return true;
                        }
                        break;
                    case Operator.greaterOrEq:
                    case Operator.cmp_ge:
                        if (!FPU)
                        {
                            if (bIsSEL)
                                stFunctionName = CGConstants.real64_ge;
                            else
                                stFunctionName = CGConstants.real32_ge;
                            return true;
                        }
                        else if (use64BitFunction)
                        {
                            stFunctionName = CGConstants.real64_ge;
                            return true;
                        }
                        break;
                    default: break;
                }
                // Reached by real operators whose case broke out or did not match, meaning the FPU
                // handles them inline.
                return false;
            }

            // Like bIsReal but with Adapter.IsLType, selecting the 64-bit integer helpers; real
            // types never reach this point.
            bool bIsLInt = Adapter.IsLType(tcOperator) || Adapter.IsLType(op.Operands[0].Type.DeRefType.Class) || 
            (tcOperator == TypeClass.Bool && nCount == 2 && 
            (Adapter.IsLType(op.Operands[0].Type.DeRefType.Class) || Adapter.IsLType(op.Operands[1].Type.DeRefType.Class)));

            // Signedness comes from the result type, or from either operand of a Bool comparison,
            // or from the operand of a one-operand operator. For a two-operand arithmetic operator
            // only tcOperator counts.
            bool bIsSigned = Adapter.IsSigned(tcOperator) || (
            (tcOperator == TypeClass.Bool && nCount == 2 &&
                (Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class) || Adapter.IsSigned(op.Operands[1].Type.DeRefType.Class))) ||
                (nCount == 1 && Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class)));

            // 64-bit integer operator functions
            if (bIsLInt)
            {
                // Most cases assign the unsigned helper first and replace it with the signed one
                // when bIsSigned holds. Operators not listed fall through to the 32-bit switch,
                // which also returns false for everything except div and mod.
                switch (op.Code)
                {
                    // Both division codes share one helper pair; div and mod never reach the
                    // 32-bit switch for 64-bit types because they return here.
                    case Operator.div:
                    case Operator.div_divtime:
                        stFunctionName = CGConstants.uint64_div;
                        if (bIsSigned) stFunctionName = CGConstants.int64_div;
                        return true;
                    case Operator.mod:
                        stFunctionName = CGConstants.uint64_mod;
                        if (bIsSigned) stFunctionName = CGConstants.int64_mod;
                        return true;
                    case Operator.plus:
                    case Operator.unary_plus:
                        stFunctionName = CGConstants.uint64_add;
                        if (bIsSigned) stFunctionName = CGConstants.int64_add;
                        return true;
                    case Operator.minus:
                    case Operator.unary_minus:
                        stFunctionName = CGConstants.uint64_sub;
                        if (bIsSigned) stFunctionName = CGConstants.int64_sub;
                        return true;
                    case Operator.times:
                    case Operator.times_multime:
                        stFunctionName = CGConstants.uint64_mul;
                        if (bIsSigned) stFunctionName = CGConstants.int64_mul;
                        return true;
                    case Operator.min:
                        stFunctionName = CGConstants.uint64_min;
                        if (bIsSigned) stFunctionName = CGConstants.int64_min;
                        return true;
                    case Operator.max:
                        stFunctionName = CGConstants.uint64_max;
                        if (bIsSigned) stFunctionName = CGConstants.int64_max;
                        return true;
                    // Unsigned abs is left out; it breaks out and, since the 32-bit switch has no
                    // abs case, ends with false.
                    case Operator.abs:
                        if (bIsSigned)
                        {
                            stFunctionName = CGConstants.int64_abs;
                            return true;
                        }
                        break;
                    // Right shift needs a signed helper for signed values, while shl, rol and ror
                    // below always use the unsigned helper, whatever bIsSigned says.
                    case Operator.shr:
                        if (bIsSigned)
                            stFunctionName = CGConstants.int64_shr;
                        else
                            stFunctionName = CGConstants.uint64_shr;
                        return true;
                    case Operator.shl:
                        stFunctionName = CGConstants.uint64_shl;
                        return true;
                    case Operator.rol:
                        stFunctionName = CGConstants.uint64_rol;
                        return true;
                    case Operator.ror:
                        stFunctionName = CGConstants.uint64_ror;
                        return true;
                    case Operator.limit:
                        stFunctionName = CGConstants.uint64_limit;
                        if (bIsSigned) stFunctionName = CGConstants.int64_limit;
                        return true;
                    default: break;
                }
            }

            // For 32-bit and smaller integer types, only division and modulo can need a helper.
            switch (op.Code)
            {
                case Operator.div:
                case Operator.div_divtime:
                    // On the extended SH2A variant, integer division and modulo are generated
                    // inline and return false; otherwise the 32-bit helpers are used, with int32
                    // chosen when bIsSigned holds.
                    if (!IsExtendedSH2A())
                    {
                        stFunctionName = CGConstants.uint32_div;
                        if (bIsSigned) stFunctionName = CGConstants.int32_div;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case Operator.mod:
                    if (!IsExtendedSH2A())
                    {
                        stFunctionName = CGConstants.uint32_mod;
                        if (bIsSigned) stFunctionName = CGConstants.int32_mod;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                default: break;
            }

            // Every other integer operator is generated inline.
            return false;
        }

        /// <summary>
        /// A new array is built on each read. The one name returned is the handler
        /// GeneratePOUProlog looks up for system entries.
        /// </summary>
        public string[] FunctionsToLinkAlways
        {
            get
            {
                // Below V35000 the list is empty, so nothing is forced into the link.
                if (bVersionGreaterEqualV35000)
                {
                    return new string[] { "SysCpuDebugHandler" };
                }
                else
                {
                    return new string[] { };
                }
            }
        }

        /// <summary>
        /// Generates code for the bodies of all functions to be compiled. The back end,
        /// has to fill in the payload data in order to prepare the code for downloading.
        /// </summary>
        /// <returns>the compiled code</returns>
        public ICompiledCode GenerateCode(ICompiledPOU cpou)
        {
            // m_code is the object GeneratePOUProlog created, so calling this before any prolog
            // uses whatever m_code held previously.
            m_code.Generate(cpou);

            return m_code;
        }


        /// <summary>
        /// Emits the frame setup for a POU and resets every per-POU counter. The register saves are
        /// not emitted here but inserted later into m_InstrPouProlog by GeneratePOUEpilog, which
        /// knows which registers the body used.
        /// </summary>
        public void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou)
        {
            // Invalidate global data info, so that following CodeLoadGlobalDataSegment/CodeStoreGlobalDataSegment uses an absolute address.
            m_globaldatainfo.Invalidate();
            // Offset, instance-pointer flag and codegen stack depth restart at zero for each POU;
            // GeneratePOUEpilog checks that the stack depth returns to zero.
            m_uiCurrentOffset = 0;
            m_bInstancePointerUsed = false;
            m_nCodegenStack = 0;
            m_nMaxCodegenStack = 0;

            // A fresh compiled-code object replaces the previous POU's, so all instructions
            // appended below belong to this POU.
            m_code = FrontEnd.CreateDefaultCompiledCode() as IRiscCompiledCode2;

            // Clearing the register manager resets the EverUsed information that GeneratePOUEpilog
            // later reads.
            RegMan.Reset();

            // (00) sts.l  PR,@-R15
            AppendInstruction(0x4F22);

            // (02) mov.l  R14,@-R15
            CodePush(R_FP, null, true);

            // (04) mov    R15,R14
            CodeMove(R_SP, R_FP);

            // (06) add    #nStackSize,R15
            if (nStackSize > 0)
                CodeAllocateStack(nStackSize);

            // append constant table
            if (m_ConstantTable != null)
            {
                // A pending constant table is flushed with true and then cleared, so this POU's
                // epilog only appends constants gathered during its own body.
                AppendConstantTable(true);
                m_ConstantTable = null;
            }

            // This empty entry marks the point after the frame setup where GeneratePOUEpilog's
            // CodePush calls insert the callee-save pushes.
            m_InstrPouProlog = new MultipleInstructionEntry();
            m_code.AppendEntry(m_InstrPouProlog);

            // System entries, except the POU named __RELOCATE__CODE, load R_BP with a value taken
            // from the SysCpuDebugHandler data location.
            if (bSystemEntry && cpou.Name != "__RELOCATE__CODE")
            {

                // The load is emitted only when exactly one signature is found; no match or
                // several matches leave R_BP unloaded.
                ISignature[] signatures = m_scope.FindSignature("SysCpuDebugHandler");

                /* Get the signature, and write addr in to R_BP*/
                if (signatures != null && signatures.Length == 1)
                {
                    // Only m_int0 of the union is set, from the location offset, before it is
                    // passed to CodeLoadConstant as a DWord.
                    Int64Union addr;
                    addr = new Int64Union();
                    addr.m_int0 = signatures[0].FPDataLocation.Offset;

                    /* same area as RTS_GLOBAL_DATA */
                    if (signatures[0].FPDataLocation.Area == m_nRTSGlobalDatapointerArea)
                    {
                        // When the handler lives in the RTS global data area, the offset is loaded
                        // as a plain constant and made absolute by adding R_GP_RTS.
                        CodeLoadConstant(addr, TypeClass.DWord, R_BP, false, -1);
                        /* add with global area */
                        CodeOperator(Operator.plus, TypeClass.DWord, R_BP, R_GP_RTS, ref R_BP);
                    }
                    else
                    /* Another Area */
                    {
                        // In any other area the constant is loaded with its area number, so the
                        // area address is applied by CodeLoadConstant instead of by an add.
                        CodeLoadConstant(addr, TypeClass.DWord, R_BP, true, signatures[0].FPDataLocation.Area);
                    }

                    // Replaces the address in R_BP with the DWord stored at that address.
                    CodeLoad(TypeClass.DWord, R_BP, null, 0, R_BP, 0);

                }
            }

            // System entries with an FPU switch precision mode: REAL-only mode selects false, any
            // other mode true. From V33200 the previous status is saved, and GeneratePOUEpilog
            // pops it back.
            if (bSystemEntry && FPU)
            {
                bool doSaveSR = false;
                if (this.bVersionGreaterEqualV33200)
                {
                    doSaveSR = true;
                }

                if (m_bReal32Mode == true)
                {
                    SetPrecisionMode(false, doSaveSR);

                }
                else
                {
                    SetPrecisionMode(true, doSaveSR);
                }
            }
        }
        /// <summary>
        /// called when a POU body has been compiled
        /// </summary>
        public void GeneratePOUEpilog(bool bSystemExit, int nStackSize)
        {
            // Collects every general register, and with an FPU every floating-point register, as
            // candidates; only those marked EverUsed during the body are kept.
            ArrayList regsToSave = new ArrayList();
            regsToSave.AddRange(RegMan.GetRegisterList(RegisterType.R));

            if (FPU)
                regsToSave.AddRange(RegMan.GetRegisterList(RegisterType.FR));

            // calleeSave is pushed in list order and popped in reverse, so the order items are
            // added sets the stack layout.
            ArrayList calleeSave = new ArrayList();
            // The extended layout also applies from V35800 on non-SH2A targets. It puts the fixed
            // registers first, so they are pushed first and popped last.
            bool extendedSH2A = IsExtendedSH2A() || this.bVersionGreaterEqualV35800;

            if (extendedSH2A)
            {
                // For system exits, R_BP, R_PARAM and R_GP are saved only if IsCalleeSavedRegister
                // reports them as callee-saved.
                if (bSystemExit)
                {
                    if (IsCalleeSavedRegister(R_BP)) calleeSave.Add(R_BP);
                    if (IsCalleeSavedRegister(R_PARAM)) calleeSave.Add(R_PARAM);
                    if (IsCalleeSavedRegister(R_GP)) calleeSave.Add(R_GP);
                }

                // R_IP is saved whenever the body used the instance pointer, for any kind of exit.
                if (m_bInstancePointerUsed)
                    calleeSave.Add(R_IP);
            }

            foreach (IRegister reg in regsToSave)
            {
                //All caller saved registers have to be saved if someone
                //want to use setjmp instead of a function call, else do only save EverUsed registers.
                if (bVersionGreaterEqualV34120 | !bSystemExit | IsCalleeSavedRegister(reg))
                {
                    // A used register is saved if the version is V34120 or later, or for a
                    // non-system exit, or if it is callee-saved. So older system exits save only
                    // callee-saved registers. The non-short-circuit | evaluates all three tests.
                    if (reg.EverUsed == true)
                    {
                        calleeSave.Add(reg);
                    }
                }
            }

            // In the older layout the fixed registers come after the used registers, with R_BP
            // last, so R_BP is pushed last and popped first.
            if (!extendedSH2A)
        {
            if (m_bInstancePointerUsed)
                    calleeSave.Add(R_IP);

                if (bSystemExit)
                {
                    if (IsCalleeSavedRegister(R_PARAM)) calleeSave.Add(R_PARAM);
                    if (IsCalleeSavedRegister(R_GP)) calleeSave.Add(R_GP);
                    if (IsCalleeSavedRegister(R_BP)) calleeSave.Add(R_BP);
                }
            }

            // Pushes go into the reserved prolog entry, not at the current end of the code, so
            // they run on entry right after the frame setup.
            foreach (IRegister reg in calleeSave)
            {
                CodePush(reg, m_InstrPouProlog, true);
            }

            // Marks where the exit code starts so the bytes emitted by the FPU restore can be
            // counted into nopcount.
            uint current_rts_offset = m_code.CurrentOffset;

            // Counterpart of the prolog's precision setup: from V33200 the saved mode is popped,
            // and before that the mode is set to false without saving.
            if (bSystemExit && FPU)
            {
                // restore FPU settings
                if (this.bVersionGreaterEqualV33200)
                    PopPrecisionMode();
                else
                    this.SetPrecisionMode(false, false);
            }

            // nopcount starts as the byte size of the FPU restore code just emitted, or zero when
            // none was emitted.
            uint nopcount = m_code.CurrentOffset - current_rts_offset;

            // Pops run in reverse push order. Each popped register other than R_BP adds 2 to
            // nopcount before the R_BP check. Example: extended layout, no FPU restore, R_BP
            // pushed first and two other registers: nopcount reaches 4 before R_BP, so no NOPs are
            // added.
            for (int i = calleeSave.Count - 1; i >= 0; i--)
            {
                if (calleeSave[i] != R_BP)
                    nopcount += 2;

                // In the extended layout, when fewer than 4 counted bytes precede the R_BP pop, 4
                // minus nopcount is passed to CodeNops. With nothing before it, CodeNops(4) is
                // emitted. The nopcount < 4 test keeps the unsigned subtraction from wrapping.
                if (calleeSave[i] == R_BP && extendedSH2A && nopcount < 4)
                    CodeNops((int)(4 - nopcount));

                // Registers were pushed with the same flag, so each pop mirrors its push.
                CodePop(calleeSave[i] as IRegister, true);
            }

            // The stack space reserved in the prolog is released before the frame pointer and PR
            // are restored, matching the prolog's order reversed.
            if (nStackSize > 0)
                CodeFreeStack(nStackSize);

            // mov.l @R15+,R14  +++ Frame +++
            CodePop(R_FP, true);

            // lds.l @R15+,PR
            AppendInstruction(0x4F26);

            // rts
            AppendInstruction(OC_SH_RTS, 4);
            // nop
            AppendInstruction(OC_SH_NOP);

            // append constant table
            if (m_ConstantTable != null)
            {
                // Constants collected during the body are placed after the return sequence, so
                // execution never runs into them. Unlike the prolog, m_ConstantTable is not
                // cleared here, so the next prolog flushes it.
                AppendConstantTable(false);
            }

            // Optimization runs only after the complete POU, including the inserted prolog pushes,
            // has been appended.
            OptimizeCode();

            // These two resets match the prolog's, so state does not leak into the next POU.
            m_uiCurrentOffset = 0;
            m_bInstancePointerUsed = false;

            // Every codegen stack push during the body must have been popped by now;
            // m_nMaxCodegenStack below keeps the peak depth.
            Assert(m_nCodegenStack == 0, "Stack not clear");

            // store the maximum amount of stack which has been occupied
            ((this.Adapter.CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize) = m_nMaxCodegenStack;
        }
    }
}
