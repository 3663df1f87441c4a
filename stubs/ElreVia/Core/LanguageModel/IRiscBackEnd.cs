// Stand-in for the host platform: a compiler back end for a RISC-like target: the front end calls it for each piece of a POU
// (prolog, loads, stores, operators, jumps, calls, epilog) and it collects the machine code.
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd
    {
        /// <summary>Reads the back end's settings from the target settings of the device.</summary>
        void Setup(ITargetSettings targetSettings);

        void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope);

        IRiscOptions Options { get; }

        /// <summary>Runtime functions the linker adds to every application.</summary>
        string[] FunctionsToLinkAlways { get; }

        int StackDisplacement { get; }

        bool MotorolaByteOrder { get; }

        void DefineBreakpoint(IExprement expr);

        void AppendComment(string stComment);

        void Assert(bool bAssert, string stError);

        IRegister AllocateRegister(TypeClass tc);

        void FreeRegister(IRegister Reg);

        bool CheckRegisterManager();

        IRegister InstancePointer { get; }

        IRegister FramePointer { get; }

        IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset);

        void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou);

        void GeneratePOUEpilog(bool bSystemExit, int nStackSize);

        ICompiledCode GenerateCode(ICompiledPOU cpou);

        void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse);

        void CodeJump(string stLabel);

        bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel);

        bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel);

        string DefineLabel(string stLabel);

        object PrepareCall(bool bExternal);

        void FinishCall(bool bExternal, object o);

        void CodeCall(IRegister RegAddress, bool bExternal);

        void CodeMove(IRegister RegSource, IRegister RegDest);

        void CodeIncrement(IRegister Reg, byte byCount);

        void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc);

        void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count);

        bool HasDirectAccess(TypeClass tc, Access access);

        void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr);

        void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr);

        void CodeAllocateStack(int nSize);

        void CodeFreeStack(int nSize);

        void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest);

        void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest);

        void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale);

        void CodeStore(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale);

        void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale);

        void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest);

        /// <summary>False when the back end has no short form; the front end then loads the constant.</summary>
        bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst);

        IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit);

        IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd);

        void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt);

        /// <summary>True when the conversion is done by the runtime function named in stFunctionName.</summary>
        bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType);

        /// <summary>True when the operator is done by the runtime function named in stFunctionName.</summary>
        bool NeedsExternalFunctionCall(IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType);
    }
}
