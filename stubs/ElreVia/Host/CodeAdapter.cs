// Stand-in for the host platform: the code adapter of a code generator that walks the parse tree
// itself (ICodegenerator). It sets the generator up (Setup with the device's target settings,
// Initialize with itself and the scope of the runtime functions it links) and generates a POU
// through it as the compiler does: first the check that no operator or conversion is left to a
// runtime function (the stand-in links none, so each is an error), then StartGeneration, Generate
// of the POU (which calls back Generate for each node of the tree: statements, operators with the
// nesting depths of their operands, conversions, numbers, and variables with their area and byte
// address or frame offset, read, or written where they are an assignment's left side, unless the
// generator asks for another access) and EndGeneration. The code is what the generator left in
// the POU. Types, labels and errors are the RISC code adapter's. The stand-in's application has
// three areas (data, memory, functions (code)), 0x1000 words each from word 0x8000 on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.Host
{
    public class CodeAdapter : RiscCodeAdapter, ICodeAdapter2, ICodeAdapter6
    {
        private readonly ICodegenerator _codegen;
        private readonly Dictionary<IExprement, ICodeGeneratorAttributes> _attributes = new Dictionary<IExprement, ICodeGeneratorAttributes>();
        private readonly HashSet<IExpression> _written = new HashSet<IExpression>();

        public CodeAdapter(ICodegenerator codegen, ITargetSettings targetSettings)
        {
            _codegen = codegen;
            Scope = new RiscScope(codegen.FunctionsToLinkAlways);
            codegen.Setup(targetSettings);
            codegen.Initialize(this, Scope);
        }

        public RiscScope Scope { get; }

        /// <summary>The breakpoints the generator set; those it placed have an offset.</summary>
        public List<RiscCompiledCode.Breakpoint> Breakpoints { get; } = new List<RiscCompiledCode.Breakpoint>();

        /// <summary>The POU's code; null when there were errors (in Errors and the message storage).</summary>
        public ICompiledCode4 Compile(StPou pou)
        {
            if (!pou.IsProgram && pou.FrameSize > 0)
                throw new NotSupportedException($"{pou.Name}: the stand-in lays out frame variables for back ends whose stack grows downwards only.");
            POUName = pou.Name;
            CurrentPOU = pou;
            int errors = Errors.Count;
            Check(pou.ParseTree);
            if (Errors.Count > errors)
                return null;
            _codegen.StartGeneration();
            _codegen.Generate(pou, true);
            _codegen.EndGeneration();
            return Errors.Count > errors ? null : (ICompiledCode4)pou.CompiledCode;
        }

        public void Generate(IExprement expr)
        {
            switch (expr)
            {
                case ISequenceStatement seq: _codegen.Generate(seq); break;
                case IExpressionStatement expstat: _codegen.Generate(expstat); break;
                case IWhileStatement whilst: _codegen.Generate(whilst); break;
                case IJumpStatement jump: _codegen.Generate(jump); break;
                case ILabelStatement label: _codegen.Generate(label); break;
                case IAssignmentExpression assign:
                    _written.Add(assign.LValue);
                    _codegen.Generate(assign);
                    break;
                case IConversionExpression conv: _codegen.Generate(conv); break;
                case StPou.Node node when node.IsLiteral: _codegen.GenerateLiteral(node); break;
                case StPou.Node node when node.Variable != null:
                    AccessModeFlags flags = GetCGAttributes(node)?.OverwriteAM ?? 0;
                    if (flags == 0)
                        flags = _written.Contains(node) ? AccessModeFlags.Write : AccessModeFlags.Read;
                    StPou.Location location = node.Variable.Location;
                    int size = GetTypeSize(node.Class);
                    if (location.IsRelativ)
                        _codegen.GenerateVarRelative(node, location.Offset, null, node.Type, size, new AccessMode(flags));
                    else
                        _codegen.GenerateVarAbsolut(node, location.Area, location.Offset, null, node.Type, size, new AccessMode(flags));
                    break;
                case IOperatorExpression op: _codegen.Generate(op, op.Operands.Select(Depth).ToArray(), op.Type); break;
                default: throw new NotSupportedException("No code for " + expr.GetType().Name);
            }
        }

        /// <summary>Reports each operator or conversion of the tree that the generator leaves to a runtime function.</summary>
        private void Check(IExprement expr)
        {
            string function = null;
            TypeClass tc = TypeClass.Unknown;
            switch (expr)
            {
                case ISequenceStatement seq: foreach (IStatement s in seq.Statements) Check(s); break;
                case IExpressionStatement expstat: Check(expstat.Expr); break;
                case IWhileStatement whilst: Check(whilst.Condition); Check(whilst.Controlled); break;
                case IJumpStatement jump when jump.Condition != null: Check(jump.Condition); break;
                case IAssignmentExpression assign: Check(assign.RValue); break;
                case IConversionExpression conv:
                    if (_codegen.NeedsExternalFunctionCall(conv, ref function, ref tc))
                        AddError($"The conversion from {FirstName(conv.From)} to {FirstName(conv.To)} needs the runtime function {function}, which is not linked");
                    Check(conv.Exp);
                    break;
                case IOperatorExpression op when op.Operands.Length > 0:
                    if (_codegen.NeedsExternalFunctionCall(op, op.Type, ref function, ref tc))
                        AddError($"{FirstName(op.Code)} needs the runtime function {function}, which is not linked");
                    foreach (IExpression operand in op.Operands)
                        Check(operand);
                    break;
            }
        }

        private static int Depth(IExpression expr) =>
            expr is IConversionExpression conv ? Depth(conv.Exp)
            : expr is IOperatorExpression op && op.Operands.Length > 0 ? 1 + op.Operands.Max(Depth) : 0;

        public ICodeGeneratorAttributes GetCGAttributes(IExprement expr) => expr != null && _attributes.TryGetValue(expr, out ICodeGeneratorAttributes attributes) ? attributes : null;

        public void SetCGAttributes(IExprement expr, ICodeGeneratorAttributes attributes) => _attributes[expr] = attributes;

        /// <summary>The stand-in's scope holds the runtime functions only, which have no ids.</summary>
        public ISignature FindSignature(int nSignatureId) => null;

        public int GetInstancePtrOffset(ISignature sign) => throw new NotSupportedException($"{sign.Name}: the stand-in's POUs are no methods.");

        public IBreakpoint SetBreakpoint(IExprement expr, int nIndex, BreakpointPosition position)
        {
            var breakpoint = new RiscCompiledCode.Breakpoint(expr);
            Breakpoints.Add(breakpoint);
            return breakpoint;
        }

        /// <summary>The three areas, 0x1000 words of two bytes each from word 0x8000 on.</summary>
        public new IArea[] GetAreasRecursive() =>
            new[] { StPou.DataArea, StPou.MemoryArea, RiscScope.FunctionArea }.Select(i => (IArea)new Area(i, i == RiscScope.FunctionArea ? DataSegmentFlags.Code : DataSegmentFlags.Data, 0x8000 + 0x1000 * i, 0x2000)).ToArray();

        /// <summary>The stand-in has no structured types.</summary>
        public bool IsLikeScalar(ICompiledType type) => false;

        /// <summary>Each character (UTF-16 for WSTRING) in an element of the size, then the terminating zero.</summary>
        public byte[] GetStringBytes(string stValue, TypeClass tc, bool bMotorolaByteOrder, int nElementSize)
        {
            var bytes = new List<byte>();
            foreach (char c in (stValue ?? string.Empty) + "\0")
            {
                byte[] element = BitConverter.GetBytes((ulong)(tc == TypeClass.WString ? c : Encoding.Default.GetBytes(c.ToString())[0])).Take(nElementSize).ToArray();
                bytes.AddRange(bMotorolaByteOrder ? Enumerable.Reverse(element) : element);
            }
            return bytes.ToArray();
        }

        /// <summary>An operator's or conversion's value is an intermediate result; a variable's or number's is not.</summary>
        public object GetExpressionProperty(ExpressionProperties property, IExpression expr) =>
            property == ExpressionProperties.IntermediateResult ? (object)(expr is IConversionExpression || expr is IOperatorExpression op && op.Operands.Length > 0) : null;

        private sealed class AccessMode : IAccessMode
        {
            private readonly AccessModeFlags _flags;

            public AccessMode(AccessModeFlags flags)
            {
                _flags = flags;
            }

            public bool GetAccessMode(AccessModeFlags flag) => (_flags & flag) != 0;
        }
    }
}
