using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Host;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The SH back end, created by its type guid and driven by the host's code generation.</summary>
    [Collection("Host")]
    public class CodeSHTests
    {
        private static readonly Guid SH = new Guid("{210570D9-61E1-4054-970E-41D1A1FC86F2}");

        /// <summary>Compiled for a device type of the target settings stand-in (null: a device without settings, an SH-3).</summary>
        private static RiscCompiledCode Compile(StPou pou, out RiscFrontEnd frontEnd, out IRiscBackEnd backEnd, string deviceId = null)
        {
            backEnd = ComponentManager.Singleton.CreateInstance<IRiscBackEnd>(SH);
            var settings = ((TargetSettingsManager)SystemInstances.TargetSettingsMgr).GetTargetSettingsById(deviceId == null ? null : new DeviceIdentification(4096, deviceId, null));
            frontEnd = new RiscFrontEnd(backEnd, settings);
            return frontEnd.Compile(pou);
        }

        private static RiscCompiledCode Compile(string source, out RiscFrontEnd frontEnd) => Compile(StPou.Parse(source), out frontEnd, out _);

        private static string Hex(byte[] code) => BitConverter.ToString(code).Replace("-", "");

        private const string Program = "PROGRAM P\nVAR a : DINT; b : DINT; c : INT; s : STRING; END_VAR\na := 0;\nb := 1000;\nc := a + b;\ns := 'hi';\nEND_PROGRAM";

        [Fact]
        public void CompilesAProgramWithItsConstantTable()
        {
            RiscCompiledCode code = Compile(Program, out _);
            // sts.l pr / frame / pushes; R13 := the debug handler, R12 := the data area (both from the
            // constant table, relocated); 1000 by mov.w from the table; the string inline behind bsr, its
            // address from PR; the front end's copy loop; pops, rts; the table (align, two addresses, 1000).
            Assert.Equal("224FE62FF36ED62FC62F862F962FA62F162F19DDD26D00E818DC822C3098090004E0860CC26804E0CE099C3808E0850C2A00090002B00900686900002A082A40C3690C7902EA154A098B80611C61102901780179FF7A1541F58902A0090000E11029F661F66AF669F668F66CF66DF66E264F0B00090000000000000000000000E8030000", Hex(code.Code));
            Assert.Equal(new[] { "2:120", "0:124" }, code.Relocations.Select(r => $"{r.Key}:{r.Value}"));
            Assert.Equal(new[] { 0x16, 0x1C, 0x24, 0x30 }, code.Breakpoints.Select(b => b.Offset));
        }

        [Fact]
        public void ListsTheEntriesAndTheCodeBufferWithTheSourceAtEachBreakpoint()
        {
            StPou pou = StPou.Parse(Program);
            RiscCompiledCode code = Compile(pou, out _, out IRiscBackEnd backEnd);
            string[] lines = code.Listing().Split('\n');
            Assert.Equal("00000000    4F22:\tSTS.L\tPR, @-R15", lines[0]);
            Assert.Contains("0000001C BP 9830:\tMOV.W\t@(0x30, PC), R8  (0x00000080)", lines);
            Assert.Contains(";hi", lines);
            Assert.Contains("00000080    03E8:\t1000", lines);
            // The code as the device holds it, with each breakpoint's statement from the language model.
            var listing = new StringWriter();
            ((IRiscBackEndDisassembler)backEnd).DisassembleCodeBuffer(new MemoryStream(code.Code), code, pou, listing);
            string text = listing.ToString().Replace("\r\n", "\n");
            Assert.Contains("\nb := 1000;\n0000001C BP 9830:\tMOV.W\t@(0x30, PC), R8  (0x00000080)\n", text);
            // The copy loop branches back: a negative 8-bit displacement.
            Assert.Contains("00000058    89F5:\tBT\t0xF5  (@00000046)\n", text);
        }

        [Fact]
        public void AGroupZeroWordThatNoInstructionHasIsNotDisassembled()
        {
            var sb = new System.Text.StringBuilder();
            Assert.False(PELTELOR.ElreVia.CodeSH.SHDisassembler.DisassembleInstruction(0x0000, 0, sb, PELTELOR.ElreVia.CodeSH.SH_CPU.SH_3));
            Assert.Equal("???", sb.ToString());
            sb.Clear();
            Assert.True(PELTELOR.ElreVia.CodeSH.SHDisassembler.DisassembleInstruction(0x0829, 0, sb, PELTELOR.ElreVia.CodeSH.SH_CPU.SH_3));
            Assert.Equal("MOVT\tR8", sb.ToString());
        }

        [Fact]
        public void MovaAndShadWithAnyRegisterAreDisassembled()
        {
            var sb = new System.Text.StringBuilder();
            // MOVA at 0x1002: the PC is rounded down to a multiple of 4, so 0x1000 + 4 + 4.
            Assert.True(PELTELOR.ElreVia.CodeSH.SHDisassembler.DisassembleInstruction(0xC701, 0x1002, sb, PELTELOR.ElreVia.CodeSH.SH_CPU.SH_3));
            Assert.Equal("MOVA\t@(0x01, PC), R0  (@00001008)", sb.ToString());
            sb.Clear();
            Assert.True(PELTELOR.ElreVia.CodeSH.SHDisassembler.DisassembleInstruction(0x482C, 0, sb, PELTELOR.ElreVia.CodeSH.SH_CPU.SH_3));
            Assert.Equal("SHAD\tR2, R8", sb.ToString());
        }

        [Fact]
        public void RegisterAndGbrDisplacementsAreListedInBytes()
        {
            // The 4-bit and 8-bit displacements count in units of the access size: 3 longs are 0x0C bytes.
            var sb = new System.Text.StringBuilder();
            foreach (var (word, text) in new (ushort, string)[] {
                (0x1123, "MOV.L\tR2, @(0x0C, R1)"), (0x5123, "MOV.L\t@(0x0C, R2), R1"),
                (0x8113, "MOV.W\tR0, @(0x06, R1)"), (0x8513, "MOV.W\t@(0x06, R1), R0"), (0x8013, "MOV.B\tR0, @(0x03, R1)"),
                (0xC1FF, "MOV.W\tR0, @(0x1FE, GBR)"), (0xC2FF, "MOV.L\tR0, @(0x3FC, GBR)"),
                (0xC540, "MOV.W\t@(0x80, GBR), R0"), (0xC640, "MOV.L\t@(0x100, GBR), R0") })
            {
                sb.Clear();
                Assert.True(PELTELOR.ElreVia.CodeSH.SHDisassembler.DisassembleInstruction(word, 0, sb, PELTELOR.ElreVia.CodeSH.SH_CPU.SH_3));
                Assert.Equal(text, sb.ToString());
            }
        }

        [Fact]
        public void AnSH2AMoveTakesItsTwelveBitDisplacementUnsigned()
        {
            var sb = new System.Text.StringBuilder();
            // MOV.L @(disp12,R2),R1 with disp12 0x800: 0x800 longs are 0x2000 bytes.
            Assert.True(PELTELOR.ElreVia.CodeSH.SHDisassembler.DisassembleInstruction32(0x31216800, 0, sb, PELTELOR.ElreVia.CodeSH.SH_CPU.SH_2A));
            Assert.Equal("MOV.L\t@(0x2000,R2), R1", sb.ToString());
        }

        [Fact]
        public void MovWFromTheConstantTableListsTheWordItReads()
        {
            string listing = Compile("PROGRAM W\nVAR a : INT; d : INT; END_VAR\na := 16#4D2B;\nd := 300;\nEND_PROGRAM", out _).Listing();
            // The second word constant lies at an address that is no multiple of 4.
            Assert.Contains("00000018 BP 980D:\tMOV.W\t@(0x0D, PC), R8  (0x00000036)\n", listing);
            Assert.Contains("\n00000036    012C:\t300\n", listing);
        }

        [Fact]
        public void AnSH4WithFloatingPointUnitComputesRealsAndStoresMostSignificantByteFirst()
        {
            // Device type 4096 "1000 0021" of the target settings stand-in: SH-4, FPU, Motorola byte order, 4-byte breakpoints.
            RiscCompiledCode code = Compile(StPou.Parse("PROGRAM Q\nVAR r : REAL; n : DINT; END_VAR\nn := n + 1;\nr := r * 2;\nEND_PROGRAM"), out _, out _, "1000 0021");
            string listing = code.Listing();
            Assert.StartsWith("4F222FE6", Hex(code.Code));
            Assert.Contains("00000030    FCE2:\tFMUL\tFR14, FR12", listing);
            Assert.Contains("00000058    40000000:\t1073741824", listing);
            // A 4-byte breakpoint covers the instruction after it as well.
            Assert.Equal(new[] { "18:1C", "20:24" }, code.Breakpoints.Select(b => $"{b.Offset:X}:{b.Successors.Single():X}"));
        }

        [Fact]
        public void BranchesTooFarForBfJumpOverABra()
        {
            string body = string.Concat(Enumerable.Repeat("b := b + 1000;\n", 40));
            string listing = Compile($"FUNCTION F : DINT\nVAR a : DINT; b : DINT; END_VAR\nIF a > 0 THEN\n{body}END_IF;\nWHILE a < 3 DO a := a + 1; END_WHILE;\nEND_FUNCTION", out _).Listing();
            Assert.Contains("00000018    8901:\tBT\t0x01  (@0000001E)\n0000001A    A0F0:\tBRA\t0x0F0 (@000001FE)", listing);
            // The constant table goes where MOV.W still reaches it, jumped over.
            Assert.Contains("00000208    A001:\tBRA\t0x001 (@0000020E)\n0000020A    0009:\tNOP\n;Begin constant table:", listing);
            Assert.Contains("00000210    8B06:\tBF\t0x06  (@00000220)", listing);
        }

        [Fact]
        public void NotOfASignedIntegerIsSignExtended()
        {
            string listing = Compile("PROGRAM N\nVAR a : INT; b : BOOL; s : SINT; t : SINT; END_VAR\nb := NOT a < 0;\nt := NOT s;\nEND_PROGRAM", out _).Listing();
            // NOT 0 is -1 and so below 0: the complement of an INT or a SINT keeps its sign.
            Assert.Contains("00000018    6887:\tNOT\tR8, R8\n0000001A    688F:\tEXTS.W\t@R8, R8\n", listing);
            Assert.Contains("0000002A    6887:\tNOT\tR8, R8\n0000002C    688E:\tEXTS.B\t@R8, R8\n", listing);
        }

        [Fact]
        public void RealsWithoutFloatingPointUnitNeedTheRuntimeOrGiveNoCode()
        {
            Assert.Null(Compile("PROGRAM E\nVAR r : REAL; q : REAL; END_VAR\nr := r * q;\nEND_PROGRAM", out RiscFrontEnd frontEnd));
            Assert.Equal(new[] { "Mul needs the runtime function real32_mul, which is not linked" }, frontEnd.Adapter.Errors);
            Assert.Null(Compile("PROGRAM E\nVAR r : REAL; n : DINT; END_VAR\nn := n + 1;\nr := r MOD 2;\nEND_PROGRAM", out frontEnd));
            Assert.Equal(new[] { "Internal Error (SH): No FPU" }, frontEnd.Adapter.Errors);
        }
    }
}
