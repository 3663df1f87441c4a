// Stand-in for the host platform: the code adapter of the RISC code generator: the sizes and kinds
// of the IEC types, the commutative operators, unique labels, and the errors of the POU being
// compiled (kept, and added to the message storage as "Build" messages), the negated comparisons, and
// the application's memory areas (the data area holds the global data).
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.Host
{
    public class RiscCodeAdapter : ICodeAdapter3
    {
        private int _nLabels;

        public string POUName { get; set; }

        public ICompiledPOU CurrentPOU { get; set; }

        public List<string> Errors { get; } = new List<string>();

        public bool AddError(string stError)
        {
            Errors.Add(stError);
            SystemInstances.MessageStorage?.AddMessage(new CompilerMessageCategory(), new CompilerMessage(Severity.Error, $"{POUName}: {stError}"));
            return true;
        }

        public int GetTypeSize(TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.Bool: case TypeClass.Bit: case TypeClass.Byte: case TypeClass.SInt: case TypeClass.USInt:
                    return 1;
                case TypeClass.Word: case TypeClass.Int: case TypeClass.UInt:
                    return 2;
                case TypeClass.LWord: case TypeClass.LInt: case TypeClass.ULInt: case TypeClass.LReal:
                case TypeClass.LTime: case TypeClass.LDate: case TypeClass.LDateAndTime: case TypeClass.LTimeOfDay:
                    return 8;
                case TypeClass.String:
                    return 81;
                case TypeClass.WString:
                    return 162;
                case TypeClass.Void: case TypeClass.Userdef:
                    return 0;
                default:
                    return 4;
            }
        }

        public bool IsSigned(TypeClass tc) => tc == TypeClass.SInt || tc == TypeClass.Int || tc == TypeClass.DInt || tc == TypeClass.LInt || IsReal(tc);

        public bool IsReal(TypeClass tc) => tc == TypeClass.Real || tc == TypeClass.LReal;

        public bool IsScalar(TypeClass tc) => !IsString(tc) && tc != TypeClass.Userdef && tc != TypeClass.Void;

        public bool IsString(TypeClass tc) => tc == TypeClass.String || tc == TypeClass.WString;

        public bool IsLType(TypeClass tc) => IsScalar(tc) && GetTypeSize(tc) == 8;

        public bool IsLInteger(TypeClass tc) => IsLType(tc) && !IsReal(tc);

        public bool IsCommutative(Operator op)
        {
            switch (op)
            {
                case Operator.Plus: case Operator.Add: case Operator.Mul: case Operator.Multiplication:
                case Operator.And: case Operator.Or: case Operator.Xor:
                case Operator.VarBitAnd: case Operator.VarBitOr: case Operator.VarBitXor:
                case Operator.Equal: case Operator.NotEqual: case Operator.Eq: case Operator.Ne:
                    return true;
                default:
                    return false;
            }
        }

        public string MakeUniqueLabel(string stPrefix) => stPrefix + "_" + ++_nLabels;

        public Operator NegateCondition(Operator op)
        {
            switch (op)
            {
                case Operator.Equal: return Operator.NotEqual;
                case Operator.NotEqual: return Operator.Equal;
                case Operator.Less: return Operator.GreaterEqual;
                case Operator.GreaterEqual: return Operator.Less;
                case Operator.Greater: return Operator.LessEqual;
                case Operator.LessEqual: return Operator.Greater;
                case Operator.Eq: return Operator.Ne;
                case Operator.Ne: return Operator.Eq;
                case Operator.Lt: return Operator.Ge;
                case Operator.Ge: return Operator.Lt;
                case Operator.Gt: return Operator.Le;
                case Operator.Le: return Operator.Gt;
                default: throw new ArgumentException($"{op} is no comparison");
            }
        }

        public IArea[] GetAreasRecursive() => new IArea[] { new Area(StPou.DataArea, AreaFlags.Data), new Area(StPou.MemoryArea, 0), new Area(RiscScope.FunctionArea, 0) };

        private sealed class Area : IArea
        {
            public Area(int index, AreaFlags flags)
            {
                Index = index;
                Flags = flags;
            }

            public int Index { get; }

            public AreaFlags Flags { get; }
        }
    }
}
