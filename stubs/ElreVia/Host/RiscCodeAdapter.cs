// Stand-in for the host platform: the code adapter of the RISC code generator: the sizes and kinds
// of the IEC types, the commutative operators and their text, the negated comparisons, unique labels,
// the POU being compiled and its errors (kept, and added to the message storage as "Build" messages),
// and the memory areas the front end places things in (the data area holds the global data).
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.Host
{
    public class RiscCodeAdapter : ICodeAdapter4
    {
        private int _nLabels;

        public string POUName { get; set; }

        public ICompiledPOU CurrentPOU { get; set; }

        public string GetOperatorText(Operator op)
        {
            switch (op)
            {
                case Operator.Plus: return "+";
                case Operator.Minus: return "-";
                case Operator.Mul: return "*";
                case Operator.Div: return "/";
                case Operator.Equal: return "=";
                case Operator.NotEqual: return "<>";
                case Operator.Less: return "<";
                case Operator.Greater: return ">";
                case Operator.LessEqual: return "<=";
                case Operator.GreaterEqual: return ">=";
                case Operator.Mod: return "MOD";
                case Operator.And: return "AND";
                case Operator.Or: return "OR";
                case Operator.Xor: return "XOR";
                case Operator.Not: return "NOT";
                default: return Enum.GetName(typeof(Operator), op).ToUpperInvariant();
            }
        }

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

        public bool IsLikeScalar(ICompiledType type) => IsScalar(type.Class);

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

        /// <summary>The areas of StPou's variables and of RiscScope's function slots.</summary>
        public IArea[] GetAreasRecursive() => new IArea[]
            { new Area(StPou.DataArea, DataSegmentFlags.Data), new Area(StPou.MemoryArea, DataSegmentFlags.Memory), new Area(RiscScope.FunctionArea, DataSegmentFlags.None) };

        private sealed class Area : IArea
        {
            public Area(int nIndex, DataSegmentFlags flags)
            {
                Index = nIndex;
                Flags = flags;
            }

            public int Index { get; }

            /// <summary>The code adapter does not size the areas (the data manager of the compile information does).</summary>
            public int Size => 0;

            public DataSegmentFlags Flags { get; }
        }
    }
}
