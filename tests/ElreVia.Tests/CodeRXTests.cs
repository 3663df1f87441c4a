using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Host;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The RX back end, created by its type guid and driven by the host's code generation.</summary>
    [Collection("Host")]
    public class CodeRXTests
    {
        private static readonly Guid RX = new Guid("{6CBEEF4A-08EC-4110-828B-14BE8A10332D}");

        /// <summary>Compiled for a device type of the target settings stand-in (null: a device without settings).</summary>
        private static RiscCompiledCode Compile(string source, out RiscFrontEnd frontEnd, string deviceId = null)
        {
            var backEnd = ComponentManager.Singleton.CreateInstance<IRiscBackEnd>(RX);
            var settings = ((TargetSettingsManager)SystemInstances.TargetSettingsMgr).GetTargetSettingsById(deviceId == null ? null : new DeviceIdentification(4096, deviceId, null));
            frontEnd = new RiscFrontEnd(backEnd, settings);
            return frontEnd.Compile(StPou.Parse(source));
        }

        private static string Hex(byte[] code) => BitConverter.ToString(code).Replace("-", "");

        private const string Program = "PROGRAM P\nVAR a : DINT; b : DINT; c : INT; s : STRING; END_VAR\na := 0;\nb := 1000;\nc := a + b;\ns := 'hi';\nEND_PROGRAM";

        [Fact]
        public void CompilesAProgramToLittleEndianCode()
        {
            RiscCompiledCode code = Compile(Program, out _);
            // push R6; R6 := R0; pushm R7-R11; R8 := the data area, R7 := the debug handler (relocated); the
            // statements through R8; the string constant inline, jumped over by BSR.W and popped as its
            // address; SMOVF of 2 bytes and the terminating zero; popm; pop; rts.
            Assert.Equal("7EA6EF066E7BFB8200000000FB7200000000EC77660AE38AFBAAE803E78A01EC8AED8B014BBAD78A04390700686900007EBA708B0C000000EFA2EFB166237F8F6602C3126F7B7EB602", Hex(code.Code));
            Assert.Equal(new[] { "0:8", "2:14" }, code.Relocations.Select(r => $"{r.Key}:{r.Value}"));
            Assert.Equal(new[] { 0x14, 0x18, 0x1F, 0x29 }, code.Breakpoints.Select(b => b.Offset));
        }

        [Fact]
        public void ListsTheDisassemblyOfEachEntry()
        {
            string[] lines = Compile(Program, out _).Listing().Split('\n');
            Assert.Equal("00000000    7EA6             : PUSH.L   R6", lines[0]);
            Assert.Contains(";b := 1000;", lines);
            Assert.Contains("00000018 BP FBAAE803         : MOV.L    #1000, R10", lines);
            Assert.Contains("00000026    D78A04           : MOV.W    R10, 0x8[R8]", lines);
            Assert.Contains("00000029 BP 390700           : BSR.W    7   (0x00000030)", lines);
            Assert.Contains("00000048    02               : RTS", lines);
        }

        [Fact]
        public void AMotorolaByteOrderDeviceGetsSwappedCodeAndAConstantTable()
        {
            // Device type 4096 "1000 0020" of the target settings stand-in sets memory-layout\motorola-byteorder.
            RiscCompiledCode code = Compile(Program, out _, "1000 0020");
            string listing = code.Listing();
            // R10 points at the table behind the code (MVFC PC + 76), so the string is addressed from it.
            Assert.StartsWith("00000000    FD6A11           : MVFC     0x01, R1", listing);
            Assert.Contains("00000009    701A4C000000     : ADD      #76, R1, R10", listing);
            Assert.Contains("00000032 BP EFAB             : MOV.L    R10, R11", listing);
            // The code is padded to whole words and swapped word by word; the table stays as it is.
            Assert.Equal(80, code.Code.Length);
            Assert.Equal("7E116AFD6E06EFA6", Hex(code.Code.Take(8).ToArray()));
            Assert.Equal("0302B67E68690000", Hex(code.Code.Skip(72).ToArray()));
        }

        [Fact]
        public void BranchesTakeTheShortestFormTheDistanceAllows()
        {
            string body = string.Concat(Enumerable.Repeat("b := b + 1000;\n", 30));
            string listing = Compile($"FUNCTION F : DINT\nVAR a : DINT; b : DINT; END_VAR\nIF a > 0 THEN\n{body}END_IF;\nWHILE a < 3 DO a := a + 1; END_WHILE;\nEND_FUNCTION", out _).Listing();
            // IF jumps over the 30 statements with the 16-bit BEQ.W; WHILE leaves and repeats with 8-bit branches.
            Assert.Contains("00000016    3A1F02           : BEQ.W    543   (0x00000235)", listing);
            Assert.Contains("00000243    2014             : BEQ.B    20   (0x00000257)", listing);
            Assert.Contains("00000255    2EE0             : BRA.B    -32   (0x00000235)", listing);
        }

        [Fact]
        public void NotOfASignedIntegerKeepsItsSign()
        {
            string listing = Compile("PROGRAM N\nVAR a : INT; b : BOOL; s : SINT; t : SINT; END_VAR\nb := NOT a < 0;\nt := NOT s;\nEND_PROGRAM", out _).Listing();
            // NOT 0 is -1 and so below 0: the complement of an INT or a SINT is not cut to its unsigned width.
            Assert.Contains("00000016    7E0A             : NOT      R10\n00000018    610A             : CMP      #0, R10\n", listing);
            Assert.Contains("00000023    7E0A             : NOT      R10\n00000025    C78A04           : MOV.B    R10, 0x4[R8]\n", listing);
        }

        [Fact]
        public void AProgramWithoutStatementsSavesOnlyTheRegistersOfItsSystemEntry()
        {
            string listing = Compile("PROGRAM E\nVAR a : DINT; END_VAR\nEND_PROGRAM", out _).Listing();
            Assert.Contains("00000004    6E78             : PUSHM    R7-R8\n", listing);
            Assert.Contains("00000014    6F78             : POPM     R7-R8\n", listing);
        }

        [Fact]
        public void OperatorsNotForTheirTypeAndMisalignedDataGiveNoCode()
        {
            Assert.Null(Compile("PROGRAM E\nVAR r : REAL; n : DINT; END_VAR\nn := n + 1;\nr := r MOD 2;\nEND_PROGRAM", out RiscFrontEnd frontEnd));
            Assert.Equal(new[] { "Internal Error (RX): Invalid type for operator" }, frontEnd.Adapter.Errors);
            // A DINT at %MB3 is not on a 4-byte boundary: the RX has no misaligned store.
            Assert.Null(Compile("PROGRAM M\nVAR k AT %MB8 : DINT; m AT %MB3 : DINT; END_VAR\nk := 5;\nm := 7;\nEND_PROGRAM", out frontEnd));
            Assert.Equal("Internal Error (RX): Load/Store misligned not implemented", frontEnd.Adapter.Errors.Last());
        }
    }
}
