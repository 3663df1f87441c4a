using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Host;
using PELTELOR.ElreVia.CodeBlackfin;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The Blackfin back end, created by its type guid and driven by the host's code generation.</summary>
    [Collection("Host")]
    public class CodeBlackfinTests
    {
        private static readonly Guid Blackfin = new Guid("{7F1E9CCC-40DA-460b-8FD1-71D896ED3B54}");

        private static RiscCompiledCode Compile(string source, out RiscFrontEnd frontEnd)
        {
            var backEnd = ComponentManager.Singleton.CreateInstance<IRiscBackEnd>(Blackfin);
            frontEnd = new RiscFrontEnd(backEnd, ((TargetSettingsManager)SystemInstances.TargetSettingsMgr).GetTargetSettingsById(null));
            return frontEnd.Compile(StPou.Parse(source));
        }

        private static string Hex(byte[] code) => BitConverter.ToString(code).Replace("-", "");

        private const string Program = "PROGRAM P\nVAR a : DINT; b : DINT; c : INT; END_VAR\na := 0;\nb := 1000;\nc := a + b;\nEND_PROGRAM";

        [Fact]
        public void CompilesAProgramToBlackfinCode()
        {
            RiscCompiledCode code = Compile(Program, out _);
            // link; push of R7:R6, P5; P3 := the debug handler (its slot relocated); R7 := 0; GP := the data
            // area (relocated); [GP] := R7; R7 := 1000; ...; R7 = R6 + R7; W[GP + 8] := R7; pop; unlink; return.
            Assert.Equal("00E80000F5050BE100004BE100005B9107600DE100004DE100002F9327E1E8036FB02F916EA0F7512FB5B50578AC01E800005000", Hex(code.Code));
            Assert.Equal(new[] { "2:6", "0:18" }, code.Relocations.Select(r => $"{r.Key}:{r.Value}"));
            Assert.Equal(new[] { 0x10, 0x1C, 0x22 }, code.Breakpoints.Select(b => b.Offset));
        }

        [Fact]
        public void ListsEachInstruction()
        {
            string listing = Compile("FUNCTION F : INT\nVAR a : INT; b : INT; END_VAR\nIF a > 0 THEN\nb := 0 - a;\nELSE\nb := a * 3;\nEND_IF;\nF := b;\nEND_FUNCTION", out _).Listing();
            Assert.StartsWith("00000000    E8000002:\tLINK 8;\n00000004    00000570:\t[--SP] = (R7:R6);\n;IF a > 0 THEN\n00000006 BP E57FFFFE:\tR7 = W[FP + -4] (X);\n", listing);
            // The IF jumps over the long jump to the ELSE when its condition holds.
            Assert.Contains("00000012    00001803:\tIF CC JUMP 6; // -> @ 0x18\n00000014    E200000C:\tJUMP.L 24; // -> @ 0x2C\n", listing);
            Assert.Contains("00000020    000053F7:\tR7 = R7 - R6;\n", listing);
            Assert.Contains("00000032    000040F7:\tR7 *= R6;\n", listing);
            Assert.EndsWith("00000044    E8010000:\tUNLINK;\n00000048    00000050:\tJUMP (P0);\n", listing);
        }

        [Fact]
        public void RelocatesTheLoadedAddressesAtDownload()
        {
            RiscCompiledCode code = Compile(Program, out RiscFrontEnd frontEnd);
            var stream = new MemoryStream(code.Code);
            stream.Position = 5;
            // As the download does: the function slot area 2 lies at 3000FFF0, the data area 0 at 20001000.
            foreach (var relocation in code.Relocations)
                ((ICodeRelocater)frontEnd.BackEnd).DoRelocation(stream, relocation.Value, relocation.Key == 2 ? 0x3000FFF0 : 0x20001000);
            Assert.Equal(5, stream.Position);
            // P3.L = 0xFFF0, P3.H = 0x3000; GP.L = 0x1000, GP.H = 0x2000; the instructions' own halves stay.
            Assert.Equal("0BE1F0FF4BE10030", Hex(stream.ToArray().Skip(6).Take(8).ToArray()));
            Assert.Equal("0DE100104DE10020", Hex(stream.ToArray().Skip(0x12).Take(8).ToArray()));
        }

        [Fact]
        public void ALabelOutOfReachGivesAUserMessage()
        {
            RiscCompiledCode code = Compile(Program, out RiscFrontEnd frontEnd);
            IRiscBackEnd backEnd = frontEnd.BackEnd;
            // The long jump reaches 16 MB; the conditional one 1 KB, and its message names the statement.
            Assert.True(new InstructionEntry(0xE2000000).ResolveLabel(1 << 23, "END_IF_1", backEnd));
            Assert.False(new InstructionEntry(0xE2000000).ResolveLabel(1 << 24, "END_IF_1", backEnd));
            backEnd.Assert(false, "Unable to resolve label END_IF_1 at entry 7");
            Assert.Equal("P: label END_IF_1 is too far for a long jump.", code.InstructionList.Last().ErrorMessage);
            Assert.False(new InstructionEntry(0x1800).ResolveLabel(1100, "END_WHILE_2", backEnd));
            backEnd.Assert(false, "Unable to resolve label END_WHILE_2 at entry 9");
            Assert.Equal("P: the WHILE loop at label END_WHILE_2 is too long for a conditional jump.", code.InstructionList.Last().ErrorMessage);
        }

        [Fact]
        public void NotOfASignedIntegerIsSignExtended()
        {
            string listing = Compile("PROGRAM N\nVAR a : INT; b : BOOL; s : SINT; t : SINT; END_VAR\nb := NOT a < 0;\nt := NOT s;\nEND_PROGRAM", out _).Listing();
            // NOT 0 is -1 and so below 0: the complement of an INT or a SINT keeps its sign.
            Assert.Contains("0000001E    C60A4E37:\tR7 = EXTRACT(R7, R6_lo) (X);\n00000022    00000C87:\tCC = R7<0;\n", listing);
            Assert.Contains("00000032    C60A4E37:\tR7 = EXTRACT(R7, R6_lo) (X);\n", listing);
        }

        [Fact]
        public void AndOfRealsIsRejected()
        {
            Assert.Null(Compile("PROGRAM E\nVAR r : REAL; s : REAL; n : DINT; END_VAR\nn := n + 1;\nr := r AND s;\nEND_PROGRAM", out RiscFrontEnd frontEnd));
            Assert.Equal(new[] { "Operator AND not supported for REAL values." }, frontEnd.Adapter.Errors);
            Assert.Contains(SystemInstances.MessageStorage.GetMessages(new CompilerMessageCategory(), Severity.Error), m => m.Text == "E: Operator AND not supported for REAL values.");
        }
    }
}
