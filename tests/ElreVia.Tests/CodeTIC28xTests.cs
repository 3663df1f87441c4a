/*
 * Compiles small structured-text programs with the code generator created by its type guid,
 * wrapped in the host's CodeAdapter with the target settings of an optional device. It checks the
 * emitted bytes, relocations, breakpoints, disassembly listing and errors. Compile, Hex and
 * Listing are the helpers every test combines; the expected listing lines fix exact offsets and
 * encodings, so any change in instruction selection moves them. Listing offsets count bytes, while
 * branch distances count 16-bit words.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Host;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The TI C28x code generator, created by its type guid and driven by the host's code adapter.</summary>
    [Collection("Host")]
    public class CodeTIC28xTests
    {
        private static readonly Guid CodeTI = new Guid("{1D2A1DF9-0C8C-4f08-98C9-BA61A692CA2A}");

        private static ICompiledCode4 Compile(string source, out CodeAdapter adapter, IDeviceIdentification device = null)
        {
            var codegen = ComponentManager.Singleton.CreateInstance<ICodegenerator>(CodeTI);
            // With no device, settings are looked up for null. The adapter is handed back so tests
            // can read its breakpoints and errors.
            adapter = new CodeAdapter(codegen, ((TargetSettingsManager)SystemInstances.TargetSettingsMgr).GetTargetSettingsById(device));
            return adapter.Compile(StPou.Parse(source));
        }

        private static string Hex(ICompiledCode4 code)
        {
            var stream = new MemoryStream();
            code.GetCode(new BinaryWriter(stream));
            // The bytes are written in stream order as one uppercase hex string, with the
            // separators BitConverter puts between them removed.
            return BitConverter.ToString(stream.ToArray()).Replace("-", "");
        }

        private static string Listing(ICompiledCode4 code)
        {
            var writer = new StringWriter();
            Assert.True(code.GenerateDisassembly(writer));
            // Line endings are normalised so the callers can split on a newline alone.
            return writer.ToString().Replace("\r\n", "\n");
        }

        /// <summary>
        /// a and b are DINT but c is INT, so c := a + b stores a 32-bit sum into a 16-bit variable.
        /// </summary>
        private const string Program = "PROGRAM P\nVAR a : DINT; b : DINT; c : INT; END_VAR\na := 0;\nb := 1000;\nc := a + b;\nEND_PROGRAM";

        [Fact]
        public void CompilesAProgramToLittleEndianWords()
        {
            ICompiledCode4 code = Compile(Program, out CodeAdapter adapter);
            // Prolog (RPC, XAR2, frame, XAR6 saved); XAR4 := the data area through a pushed relocated
            // constant; a, b, c through XAR4 with offsets in words; the epilog in reverse.
            Assert.Equal("0400BDAAAD5ABDC20002BD280000BD280000BE8AC41E20FFE803D41EC406A61ED406A607E496BEC4BE8607000600", Hex(code));
            // Exactly one relocation entry is expected, printed as key:value.
            Assert.Equal(new[] { "0:10" }, Enumerable.Range(0, code.RelocationList.Count).Select(i => $"{code.RelocationList[i].Key}:{code.RelocationList[i].Value}"));
            // Only breakpoints at non-negative offsets are compared. The one at 0x16 is the line
            // marked BP before MOV ACC,#1000 for b := 1000.
            Assert.Equal(new[] { 0x08, 0x16, 0x1C }, adapter.Breakpoints.Where(b => b.Offset >= 0).Select(b => b.Offset));
        }

        [Fact]
        public void ListsTheDisassemblyOfEachEntry()
        {
            string[] lines = Listing(Compile(Program, out _)).Split('\n');
            // Each listing line gives the byte offset, an optional BP marker, the instruction's
            // hex, and the mnemonic with its operands.
            Assert.Equal("00000000    0004:      PUSH      RPC", lines[0]);
            // Source lines are echoed into the listing, each prefixed with a semicolon.
            Assert.Contains(";b := 1000;", lines);
            Assert.Contains("00000016 BP FF2003E8:  MOV       ACC,#1000", lines);
            Assert.Contains("00000022    07A6:      ADDL      ACC,@XAR6", lines);
            Assert.Contains("0000002C    0006:      LRETR", lines);
        }

        [Fact]
        public void BranchesTakeTheShortFormOnlyWhenTheDistanceFits()
        {
            // Forty copies of the statement put the end of the IF out of reach of a short branch.
            string body = string.Concat(Enumerable.Repeat("b := b + 1000;\n", 40));
            string listing = Listing(Compile($"PROGRAM L\nVAR a : DINT; b : DINT; END_VAR\nIF a > 0 THEN\n{body}END_IF;\nWHILE a < 3 DO a := a + 1; END_WHILE;\nEND_PROGRAM", out _));
            // The IF jumps on the negated comparison (0 >= a) over its 40 statements: too far for SB.
            Assert.Contains("0000001A    56C300A2:  BF        0x00A2,GEQ  (0000015E)", listing);
            // The target is the offset plus twice the word distance: 0x170 + 2*5 = 0x17A here, and
            // for the BF above 0x1A + 2*0xA2 = 0x15E.
            Assert.Contains("00000170    6505:      SB        5,LEQ  (0x0000017A)", listing);
            // Backward: 0x178 - 2*13 = 0x15E, the start of the WHILE condition.
            Assert.Contains("00000178    6FF3:      SB        -13,UNC  (0x0000015E)", listing);
        }

        [Fact]
        public void ABreakpointOnABranchContinuesWhereTheBranchGoes()
        {
            string listing = Listing(Compile("PROGRAM B\nVAR a : DINT; b : DINT; END_VAR\nIF a > b THEN\na := 1;\nELSE\nb := 2;\nEND_IF;\nEND_PROGRAM", out CodeAdapter adapter));
            // 0x20 + 2*8 = 0x30.
            Assert.Contains("00000020 BP 6F08:      SB        8,UNC  (0x00000030)", listing);
            // The breakpoint on the unconditional branch lists only the branch target, 0x30, as
            // its successor.
            Assert.Equal(new[] { "20:30" }, adapter.Breakpoints.Where(b => b.Offset == 0x20).Select(b => $"{b.Offset:X}:{string.Join(",", b.Successors.Select(o => o.ToString("X")))}"));
            // A conditional branch goes on to the next instruction or to its target.
            var branch = new _3S.ElreVia.CodeTIC28x.BranchInstruction(_3S.ElreVia.CodeTIC28x.TICondition.GEQ_SIGNED) { ShortBranch = true, Breakpoint = new RiscCompiledCode.Breakpoint(null) };
            Assert.True(branch.ResolveLabel(12, "L", null));
            branch.AddBreakpointSuccessors(0x30);
            // The branch sits at 0x30. Its successors are 0x32, the instruction after the 2-byte
            // short branch, and 0x3E, its resolved target.
            Assert.Equal(new[] { 0x32, 0x3E }, ((RiscCompiledCode.Breakpoint)branch.Breakpoint).Successors);
        }

        [Fact]
        public void OperatorsLeftToTheRuntimeGiveNoCode()
        {
            // MOD and REAL addition need runtime functions that are not linked, so Compile returns
            // null. The adapter lists one error per operator in source order.
            Assert.Null(Compile("PROGRAM E\nVAR a : DINT; r : REAL; s : REAL; END_VAR\na := a MOD 3;\nr := r + s;\nEND_PROGRAM", out CodeAdapter adapter));
            Assert.Equal(new[] { "Mod needs the runtime function int32_mod, which is not linked", "Plus needs the runtime function real32_add, which is not linked" }, adapter.Errors);
        }

        [Fact]
        public void TheDevicesFloatingPointUnitAndDataPageAddressingShapeTheCode()
        {
            // The device type 4096 "1000 0003" of TargetSettings.txt has an FPU and DP register addressing.
            string listing = Listing(Compile("PROGRAM F\nVAR a : DINT; r : REAL; s : REAL; END_VAR\nr := r + s;\nEND_PROGRAM", out CodeAdapter adapter,
                new DeviceIdentification(4096, "1000 0003", null)));
            Assert.Empty(adapter.Errors);
            // DP := page 0x200 (the data area at word 0x8000), then r and s at words 2 and 4 of the page.
            Assert.Contains("0000000E BP BA00:      MOVZ      DP,#0x00000200", listing);
            // With the device's FPU, REAL addition becomes ADDF32 instead of the unlinked runtime
            // call that failed in the previous test.
            Assert.Contains("00000018    E7100040:  ADDF32    R0H,R0H,R1H", listing);
            Assert.Contains("0000001E    E2030002:  MOV32     @0x02,R0H", listing);
        }
    }
}
