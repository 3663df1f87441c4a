// Stand-in for the host platform: the front end of the compiler's RISC code generation. It sets a
// back end up (Setup with the device's target settings, Initialize with itself, its code adapter
// and its scope) and generates a POU's code through it as the compiler does: the prolog; for each
// statement its source line as a comment, a breakpoint and its code; the epilog; the check that
// every register is free again; the back end's GenerateCode. Variables are read and written through
// the global data pointer (misaligned ones through the back end's misaligned access) or the frame
// pointer; the back end gets the RISC operators (ADD, SUB, EQ … GE for + - = <> < > <= >=, which
// both RISC back ends take); a REAL number is handed as the bits of its float; an operator with a
// number takes the back end's constant form when it has one, and a
// variable as right operand is read from memory where the back end takes memory operands. An
// operator the back end leaves to a runtime function is reported as an error: the stand-in links
// no runtime functions. Strings, MIN/MAX, SEL and 64-bit comparisons are not joined (no POU of the
// stand-in has them).
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.Host
{
    public class RiscFrontEnd : IRiscFrontEnd3
    {
        private readonly IRiscBackEnd _backEnd;

        public RiscFrontEnd(IRiscBackEnd backEnd, ITargetSettings targetSettings)
        {
            _backEnd = backEnd;
            Scope = new RiscScope(backEnd.FunctionsToLinkAlways);
            backEnd.Setup(targetSettings);
            backEnd.Initialize(this, Adapter, Scope);
        }

        public IRiscBackEnd BackEnd => _backEnd;

        public RiscCodeAdapter Adapter { get; } = new RiscCodeAdapter();

        public RiscScope Scope { get; }

        /// <summary>The POU's code; null when there were errors (in Adapter.Errors and the message storage).</summary>
        public RiscCompiledCode Compile(StPou pou)
        {
            Adapter.POUName = pou.Name;
            Adapter.CurrentPOU = pou;
            int errors = Adapter.Errors.Count;
            _backEnd.GeneratePOUProlog(pou.IsProgram, pou.FrameSize, StPou.DataArea, pou);
            Block(pou.Statements);
            _backEnd.GeneratePOUEpilog(pou.IsProgram, pou.FrameSize);
            _backEnd.CheckRegisterManager();
            if (Adapter.Errors.Count > errors)
                return null;
            var code = (RiscCompiledCode)_backEnd.GenerateCode(pou);
            foreach (string error in code.Errors)
                Adapter.AddError(error);
            return Adapter.Errors.Count > errors ? null : code;
        }

        public IRegisterManager CreateDefaultRegisterManager() => new RegisterManager();

        public IRiscCompiledCode CreateDefaultCompiledCode() => new RiscCompiledCode(_backEnd);

        public IRegister Generate(IExpression expr) => Expression((StPou.Node)expr);

        private void Block(IEnumerable<StPou.Statement> statements)
        {
            foreach (StPou.Statement statement in statements)
                Statement(statement);
        }

        private void Statement(StPou.Statement statement)
        {
            _backEnd.AppendComment(statement.Text);
            _backEnd.DefineBreakpoint(statement);
            if (statement.Target != null)
            {
                IRegister value = Expression(statement.Value);
                if (value == null)
                    return;
                if (statement.Value.Class != statement.Target.Class)
                    value = _backEnd.CodeConvert(value, statement.Value.Class, statement.Target.Class, true);
                Access(statement.Target, value, false);
                _backEnd.FreeRegister(value);
                return;
            }
            string start = statement.IsLoop ? _backEnd.DefineLabel(Adapter.MakeUniqueLabel("WHILE")) : null;
            string next = Adapter.MakeUniqueLabel(statement.IsLoop ? "END_WHILE" : "ELSE");
            IRegister condition = Expression(statement.Condition);
            if (condition == null)
                return;
            _backEnd.CodeJump(condition, next, true);
            _backEnd.FreeRegister(condition);
            Block(statement.Then);
            if (statement.IsLoop)
                _backEnd.CodeJump(start);
            else if (statement.Else != null)
            {
                string end = Adapter.MakeUniqueLabel("END_IF");
                _backEnd.CodeJump(end);
                _backEnd.DefineLabel(next);
                Block(statement.Else);
                next = end;
            }
            _backEnd.DefineLabel(next);
        }

        /// <summary>A register with the expression's value; null after an error.</summary>
        private IRegister Expression(StPou.Node node)
        {
            IRegister reg;
            if (node.IsLiteral || node.Variable != null)
            {
                reg = _backEnd.AllocateRegister(node.Class);
                if (node.IsLiteral)
                    _backEnd.CodeLoadConstant(Literal(node), node.Class, reg);
                else
                    Access(node.Variable, reg, true);
                return reg;
            }
            node = Risc(node);
            var left = (StPou.Node)node.Operands[0];
            TypeClass tc = left.Class;
            string function = null;
            TypeClass tcWithType = TypeClass.Void;
            int errors = Adapter.Errors.Count;
            if (_backEnd.NeedsExternalFunctionCall(node, node.Class, ref function, ref tcWithType))
                Adapter.AddError($"{RiscCodeAdapter.FirstName(node.Code)} needs the runtime function {function}, which is not linked");
            if (Adapter.Errors.Count > errors || (reg = Expression(left)) == null)
                return null;
            if (node.Operands.Length == 1)
            {
                _backEnd.CodeOperator(node.Code, tc, reg, null, ref reg);
                return reg;
            }
            var right = (StPou.Node)node.Operands[1];
            // A comparison of reals gives its BOOL in a register of the result's kind.
            IRegister dest = Adapter.IsReal(tc) && !Adapter.IsReal(node.Class) ? _backEnd.AllocateRegister(node.Class) : reg;
            if (right.IsLiteral && _backEnd.CodeOperatorConst(node.Code, tc, reg, Literal(right), ref dest, false))
                return Result(reg, dest);
            if (right.Variable != null && _backEnd is IRiscBackEndWithMemoryOperands2 memory && memory.IsMemoryOperand(right, tc, node.Code))
            {
                memory.CodeRegisterMemoryOperatorEx(node.Code, tc, ref reg, right);
                return reg;
            }
            IRegister other = Expression(right);
            if (other == null)
            {
                _backEnd.FreeRegister(reg);
                if (dest != reg)
                    _backEnd.FreeRegister(dest);
                return null;
            }
            _backEnd.CodeOperator(node.Code, tc, reg, other, ref dest);
            _backEnd.FreeRegister(other);
            return Result(reg, dest);
        }

        /// <summary>The result's register; the operand's register is freed when the result has one of its own.</summary>
        private IRegister Result(IRegister reg, IRegister dest)
        {
            if (dest != reg)
                _backEnd.FreeRegister(reg);
            return dest;
        }

        /// <summary>A number as the back end takes it: a REAL or LREAL as the bits of its float.</summary>
        private static long Literal(StPou.Node node) =>
            node.Class == TypeClass.Real ? BitConverter.ToInt32(BitConverter.GetBytes((float)node.Value), 0)
            : node.Class == TypeClass.LReal ? BitConverter.DoubleToInt64Bits(node.Value) : node.Value;

        private static readonly Operator[] s_st = { Operator.Plus, Operator.Minus, Operator.Equal, Operator.NotEqual, Operator.Less, Operator.Greater, Operator.LessEqual, Operator.GreaterEqual };
        private static readonly Operator[] s_risc = { Operator.Add, Operator.Sub, Operator.Eq, Operator.Ne, Operator.Lt, Operator.Gt, Operator.Le, Operator.Ge };

        /// <summary>The operator as a RISC back end takes it: ADD, SUB and the comparisons EQ … GE for + - = &lt;&gt; &lt; &gt; &lt;= &gt;=.</summary>
        private static StPou.Node Risc(StPou.Node node)
        {
            int i = Array.IndexOf(s_st, node.Code);
            return i < 0 ? node : new StPou.Node(s_risc[i], node.Class, node.Operands.Cast<StPou.Node>().ToArray());
        }

        /// <summary>Loads the variable into the register, or stores the register into it.</summary>
        private void Access(StPou.Variable variable, IRegister reg, bool bLoad)
        {
            int offset = variable.Location.Offset;
            bool misaligned = false;
            IRegister regBase;
            var misalignedAccess = _backEnd as IRiscBackEndMisalignedAccess;
            if (variable.Location.IsRelativ)
                regBase = _backEnd.FramePointer;
            else if (misalignedAccess != null)
                regBase = misalignedAccess.GetGlobalDataPointer(variable.Class, offset, variable.Location.Area, out offset, out misaligned);
            else if (_backEnd is IRiscBackEnd4 backEnd4)
                regBase = backEnd4.GetGlobalDataPointer(variable.Class, offset, variable.Location.Area, out offset);
            else
                regBase = _backEnd.GetGlobalDataPointer(offset, variable.Location.Area, out offset);
            if (misaligned && bLoad)
                misalignedAccess.CodeLoadMisaligned(variable.Class, regBase, null, offset, reg, -1);
            else if (misaligned)
                misalignedAccess.CodeStoreMisaligned(variable.Class, regBase, null, offset, reg, -1);
            else if (bLoad)
                _backEnd.CodeLoad(variable.Class, regBase, null, offset, reg, -1);
            else
                _backEnd.CodeStore(variable.Class, regBase, null, offset, reg, -1);
        }

        // Not joined yet: the stand-in's POUs have no strings, MIN/MAX, SEL or 64-bit comparisons.
        public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc) => throw new NotImplementedException();

        public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count) => throw new NotImplementedException();

        public void CodeStringCompare(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest) => throw new NotImplementedException();

        public void CodeLIntegerCompare(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest) => throw new NotImplementedException();

        public void CodeMinMax(Operator op, TypeClass tc, IRegister RegDest, IRegister RegOther) => throw new NotImplementedException();

        public void CodeSel(TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest) => throw new NotImplementedException();

        public void CodeInlineStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc) => throw new NotImplementedException();

        public void CodeInlineMemcopy(IRegister RegSrc, IRegister RegDest, uint count) => throw new NotImplementedException();
    }
}
