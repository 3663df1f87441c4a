// Stand-in for the host platform: the front end of the compiler's RISC code generation. It sets a
// back end up (Setup with the device's target settings, Initialize with itself, its code adapter
// and its scope) and generates a POU's code through it as the compiler does: the prolog; for each
// statement its source line as a comment, a breakpoint and its code; the epilog; the check that
// every register is free again; the back end's GenerateCode. Variables are read and written through
// the global data pointer (misaligned ones through the back end's misaligned access) or the frame
// pointer; the back end gets the RISC operators (ADD, SUB, EQ … GE for + - = <> < > <= >=, which
// the RISC back ends take); a REAL number is handed as the bits of its float; an operator with a
// number takes the back end's constant form when it has one, and a
// variable as right operand is read from memory where the back end takes memory operands. An
// operator the back end leaves to a runtime function is reported as an error: the stand-in links
// no runtime functions. A string is assigned by the back end's string copy, from a string literal
// (the back end's string constant) or from the address of a string variable; a back end may leave
// the copy to the front end, which copies character by character. String comparisons, MIN/MAX, SEL
// and 64-bit comparisons are not joined (no POU of the stand-in has them).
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
            pou.CompiledCode = code;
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
            if (statement.Target != null && Adapter.IsString(statement.Target.Class))
            {
                StringCopy(statement.Target, statement.Value);
                return;
            }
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

        /// <summary>Copies a string literal or string variable into the string variable: at most the
        /// variable's size, terminating zero included.</summary>
        private void StringCopy(StPou.Variable target, StPou.Node value)
        {
            uint size = (uint)Adapter.GetTypeSize(target.Class);
            IRegister regSource = _backEnd.AllocateRegister(TypeClass.Pointer);
            if (value.Text != null)
            {
                byte[] bytes = System.Text.Encoding.Default.GetBytes(value.Text + "\0");
                size = Math.Min(size, (uint)bytes.Length);
                if (_backEnd is IRiscBackEnd10 backEnd10)
                {
                    int align = Math.Max(1, backEnd10.StringConstantAlignment);
                    Array.Resize(ref bytes, (bytes.Length + align - 1) / align * align);
                    backEnd10.CodeLoadStringByteArray(value.Text, bytes, target.Class, regSource);
                }
                else
                    _backEnd.CodeLoadConstant(value.Text, target.Class, regSource);
            }
            else
                _backEnd.CodeLoadAddress(Base(value.Variable, out int offset, out _), null, offset, regSource, 1);
            IRegister regDest = _backEnd.AllocateRegister(TypeClass.Pointer);
            _backEnd.CodeLoadAddress(Base(target, out int targetOffset, out _), null, targetOffset, regDest, 1);
            _backEnd.CodeStringCopy(regSource, regDest, size, target.Class);
            _backEnd.FreeRegister(regDest);
            _backEnd.FreeRegister(regSource);
        }

        /// <summary>The register the variable is addressed from, and its offset from it.</summary>
        private IRegister Base(StPou.Variable variable, out int offset, out bool misaligned)
        {
            offset = variable.Location.Offset;
            misaligned = false;
            if (variable.Location.IsRelativ)
                return _backEnd.FramePointer;
            if (_backEnd is IRiscBackEndMisalignedAccess misalignedAccess)
                return misalignedAccess.GetGlobalDataPointer(variable.Class, offset, variable.Location.Area, out offset, out misaligned);
            if (_backEnd is IRiscBackEnd4 backEnd4)
                return backEnd4.GetGlobalDataPointer(variable.Class, offset, variable.Location.Area, out offset);
            return _backEnd.GetGlobalDataPointer(offset, variable.Location.Area, out offset);
        }

        /// <summary>Loads the variable into the register, or stores the register into it.</summary>
        private void Access(StPou.Variable variable, IRegister reg, bool bLoad)
        {
            IRegister regBase = Base(variable, out int offset, out bool misaligned);
            var misalignedAccess = _backEnd as IRiscBackEndMisalignedAccess;
            if (misaligned && bLoad)
                misalignedAccess.CodeLoadMisaligned(variable.Class, regBase, null, offset, reg, -1);
            else if (misaligned)
                misalignedAccess.CodeStoreMisaligned(variable.Class, regBase, null, offset, reg, -1);
            else if (bLoad)
                _backEnd.CodeLoad(variable.Class, regBase, null, offset, reg, -1);
            else
                _backEnd.CodeStore(variable.Class, regBase, null, offset, reg, -1);
        }

        /// <summary>For a back end that leaves string copies to the front end: copies the characters at RegSrc
        /// to RegDest up to the terminating zero, at most uiSize bytes with the zero (a longer string is cut
        /// and ends with a zero). RegSrc and RegDest are moved on.</summary>
        public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
        {
            TypeClass tcChar = tc == TypeClass.WString ? TypeClass.Word : TypeClass.Byte;
            byte charSize = (byte)Adapter.GetTypeSize(tcChar);
            string loop = Adapter.MakeUniqueLabel("STRINGCOPY"), cut = Adapter.MakeUniqueLabel("STRINGCUT"), end = Adapter.MakeUniqueLabel("END_STRINGCOPY");
            IRegister count = _backEnd.AllocateRegister(TypeClass.DWord);
            IRegister ch = _backEnd.AllocateRegister(tcChar);
            _backEnd.CodeLoadConstant(uiSize / charSize - 1, TypeClass.DWord, count);
            _backEnd.DefineLabel(loop);
            _backEnd.CodeJump(count, cut, true);
            _backEnd.CodeLoad(tcChar, RegSrc, null, 0, ch, -1);
            _backEnd.CodeStore(tcChar, RegDest, null, 0, ch, -1);
            _backEnd.CodeIncrement(RegSrc, charSize);
            _backEnd.CodeIncrement(RegDest, charSize);
            if (!_backEnd.CodeOperatorConst(Operator.Minus, TypeClass.DWord, count, 1, ref count, false))
            {
                IRegister one = _backEnd.AllocateRegister(TypeClass.DWord);
                _backEnd.CodeLoadConstant(1, TypeClass.DWord, one);
                _backEnd.CodeOperator(Operator.Minus, TypeClass.DWord, count, one, ref count);
                _backEnd.FreeRegister(one);
            }
            _backEnd.CodeJump(ch, loop, false);
            _backEnd.CodeJump(end);
            _backEnd.DefineLabel(cut);
            _backEnd.CodeLoadConstant(0, tcChar, ch);
            _backEnd.CodeStore(tcChar, RegDest, null, 0, ch, -1);
            _backEnd.DefineLabel(end);
            _backEnd.FreeRegister(ch);
            _backEnd.FreeRegister(count);
        }

        // Not joined yet: the stand-in's POUs have no string comparisons, MIN/MAX, SEL or 64-bit comparisons.

        public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count) => throw new NotImplementedException();

        public void CodeStringCompare(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest) => throw new NotImplementedException();

        public void CodeLIntegerCompare(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest) => throw new NotImplementedException();

        public void CodeMinMax(Operator op, TypeClass tc, IRegister RegDest, IRegister RegOther) => throw new NotImplementedException();

        public void CodeSel(TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest) => throw new NotImplementedException();

        public void CodeInlineStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc) => throw new NotImplementedException();

        public void CodeInlineMemcopy(IRegister RegSrc, IRegister RegDest, uint count) => throw new NotImplementedException();
    }
}
