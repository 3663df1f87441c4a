// Stand-in for the host platform: the code adapter of the RISC code generator: the sizes and kinds
// of the IEC types, the commutative operators and their source texts, the negated comparisons,
// unique labels, the POU being compiled and its errors (kept, and added to the message storage as
// "Build" messages), and the memory areas the front end places things in (the data area holds the
// global data).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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

        /// <summary>The value's first name (Operator and TypeClass have the aliases of other versions, which ToString may give).</summary>
        public static string FirstName(Enum value) =>
            value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).First(f => f.GetValue(null).Equals(value)).Name;

        public string GetOperatorText(Operator op)
        {
            switch (op)
            {
                case Operator.EndWHILE: return "END_WHILE";
                case Operator.EndFOR: return "END_FOR";
                case Operator.ENDCASE: return "END_CASE";
                case Operator.CASEOF: return "OF";
                default: return StPou.OperatorText(op) ?? Enum.GetName(typeof(Operator), op).ToUpperInvariant();
            }
        }

        public Operator NegateCondition(Operator op) => StParseTree.Negated(op) ?? throw new ArgumentException($"{op} is no comparison");

        /// <summary>The areas of StPou's variables and of RiscScope's function slots.</summary>
        public IArea[] GetAreasRecursive() => new IArea[]
            { new Area(StPou.DataArea, DataSegmentFlags.Data), new Area(StPou.MemoryArea, DataSegmentFlags.Memory), new Area(RiscScope.FunctionArea, DataSegmentFlags.None) };

        protected sealed class Area : IArea
        {
            public Area(int nIndex, DataSegmentFlags flags, int nStartAddress = 0, int nSize = 0)
            {
                Index = nIndex;
                Flags = flags;
                StartAddress = nStartAddress;
                Size = nSize;
            }

            public int Index { get; }

            /// <summary>The bytes of the area; 0 where the adapter does not size it (the RISC code adapter: the data manager of the compile information does).</summary>
            public int Size { get; }

            /// <summary>0 where the adapter does not place the area (the RISC code adapter: the download relocates the code to it).</summary>
            public int StartAddress { get; }

            public DataSegmentFlags Flags { get; }
        }
    }
}
