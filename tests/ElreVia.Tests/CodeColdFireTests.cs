using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Host;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The ColdFire back end, created by its type guid and driven by the host's code generation.</summary>
    [Collection("Host")]
    public class CodeColdFireTests
    {
        private static readonly Guid ColdFire = new Guid("{D606AFCB-1826-4FE0-B6D4-B9E285176C8D}");

        private static RiscCompiledCode Compile(string source, out RiscFrontEnd frontEnd)
        {
            var backEnd = ComponentManager.Singleton.CreateInstance<IRiscBackEnd>(ColdFire);
            frontEnd = new RiscFrontEnd(backEnd, ((TargetSettingsManager)SystemInstances.TargetSettingsMgr).GetTargetSettingsById(null));
            return frontEnd.Compile(StPou.Parse(source));
        }

        private static string Hex(byte[] code) => BitConverter.ToString(code).Replace("-", "");

        private const string Program = "PROGRAM P\nVAR a : DINT; b : DINT; c : INT; END_VAR\na := 0;\nb := 1000;\nc := a + b;\nEND_PROGRAM";

        [Fact]
        public void CompilesAProgramToBigEndianCode()
        {
            RiscCompiledCode code = Compile(Program, out _);
            // link; pushes of D2, A5 (R_GP), A4 (R_BP); R_BP := the debug handler; clr.l; movea.l #0,A5
            // (relocated); move.l D2,(A5); move.l #1000; move.l D2,4(A5); move.l (A5),D2; add.l 4(A5),D2
            // (memory operand); move.w D2,8(A5); pops; unlk; rts.
            Assert.Equal("4E5600002F022F0D2F0C287C00000000285442822A7C000000002A82243C000003E82B4200042415D4AD00043B420008285F2A5F241F4E5E4E75", Hex(code.Code));
            Assert.Equal(new[] { "2:12", "0:22" }, code.Relocations.Select(r => $"{r.Key}:{r.Value}"));
            Assert.Equal(new[] { 0x12, 0x1C, 0x26 }, code.Breakpoints.Select(b => b.Offset));
        }

        [Fact]
        public void ListsTheDisassemblyOfEachEntry()
        {
            string[] lines = Compile(Program, out _).Listing().Split('\n');
            Assert.Equal("00000000      4E56 0000          LINK    A6,#0000", lines[0]);
            Assert.Contains(";b := 1000;", lines);
            Assert.Contains("0000001C  BP  243C 0000 03E8     MOVE.L  #000003E8,D2", lines);
            Assert.Contains("00000038      4E75               RTS", lines);
        }

        [Fact]
        public void BranchesTakeTheShortFormOnlyWhenTheDistanceFits()
        {
            string body = string.Concat(Enumerable.Repeat("b := b + 1000;\n", 12));
            RiscCompiledCode code = Compile($"FUNCTION F : DINT\nVAR a : DINT; b : DINT; END_VAR\nIF a > 0 THEN\n{body}END_IF;\nWHILE a < 3 DO a := a + 1; END_WHILE;\nEND_FUNCTION", out _);
            string listing = code.Listing();
            Assert.StartsWith("00000000      4E56 FFF4", listing);    // link A6,#-12: the frame of F, a and b
            // IF jumps over the 12 statements to the WHILE, which jumps out of the loop and back to its start.
            Assert.Contains("0000001E      6700 00AA          BEQ.W   170   (@000000CA)", listing);
            Assert.Contains("000000E2      670C               BEQ.B   12   (@000000F0)", listing);
            Assert.Contains("000000EE      60DA               BRA.B   -38   (@000000CA)", listing);
        }

        [Fact]
        public void MisalignedDataIsWrittenBytewiseFromCompilerVersion3_5_11()
        {
            const string source = "PROGRAM M\nVAR m AT %MB3 : DINT; END_VAR\nm := 7;\nEND_PROGRAM";
            Assert.Contains("1483               MOVE.B  D3,(A2)", Compile(source, out _).Listing());
            // The compiler version is the primary project's: an empty one for the change, unannounced, so that
            // the other tests' primary project and the parts listening to its switches stay as they were.
            var projects = (OpenProjects)SystemInstances.Engine.Projects;
            IProject previous = projects.PrimaryProject;
            projects.PrimaryProject = projects.CreateProject(System.IO.Path.GetTempPath(), "coldfire", new Guid[0]);
            Assert.True(SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 5, 10, 0), out _));
            try
            {
                string listing = Compile(source, out _).Listing();
                Assert.Contains("2A82               MOVE.L  D2,(A5)", listing);
                Assert.DoesNotContain("MOVE.B", listing);
            }
            finally
            {
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 5, 17, 0), out _);
                projects.PrimaryProject = previous;
            }
        }

        [Fact]
        public void AStringBehindALongBranchIsAddressedPastIt()
        {
            // Before 3.5.8.10 the front end's copy loop copies the string; the version is set as above.
            var projects = (OpenProjects)SystemInstances.Engine.Projects;
            IProject previous = projects.PrimaryProject;
            projects.PrimaryProject = projects.CreateProject(System.IO.Path.GetTempPath(), "coldfire", new Guid[0]);
            Assert.True(SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 5, 8, 0), out _));
            try
            {
                string listing = Compile($"PROGRAM S\nVAR s : STRING; END_VAR\ns := 'hi';\ns := '{new string('x', 130)}';\nEND_PROGRAM", out _).Listing();
                // lea d16(PC) counts from its extension word: a short bra before "hi", a bra.w before the long string.
                Assert.Contains("00000018  BP  45FA 0004          LEA.L   (#0004,PC),A2\n0000001C      6004               BRA.B   4   (@00000022)\n", listing);
                Assert.Contains("0000004E  BP  45FA 0006          LEA.L   (#0006,PC),A2\n00000052      6000 0086          BRA.W   134   (@000000DA)\n", listing);
            }
            finally
            {
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 5, 17, 0), out _);
                projects.PrimaryProject = previous;
            }
        }

        [Fact]
        public void NotOfASignedIntegerIsSignExtended()
        {
            string listing = Compile("PROGRAM N\nVAR a : INT; b : BOOL; s : SINT; t : SINT; END_VAR\nb := NOT a < 0;\nt := NOT s;\nEND_PROGRAM", out _).Listing();
            // NOT 0 is -1 and so below 0: the complement of an INT or a SINT keeps its sign.
            Assert.Contains("0000001C      4682               NOT.L   D2\n0000001E      48C2               EXT.L   D2\n", listing);
            Assert.Contains("00000038      4682               NOT.L   D2\n0000003A      49C2               EXTB.L  D2\n", listing);
        }

        [Fact]
        public void MoveQuickListsItsSignExtendedNumber()
        {
            string listing = Compile("PROGRAM K\nVAR a : DINT; END_VAR\na := 16#FFFFFFFF;\nEND_PROGRAM", out _).Listing();
            Assert.Contains("74FF               MOVEQ   #-1,D2\n", listing);
        }

        [Fact]
        public void OperatorsLeftToTheRuntimeOrNotForTheirTypeGiveNoCode()
        {
            Assert.Null(Compile("PROGRAM E\nVAR r : REAL; n : DINT; END_VAR\nn := n + 1;\nr := r MOD 2;\nEND_PROGRAM", out RiscFrontEnd frontEnd));
            Assert.Equal(new[] { "Internal Error (ColdFire): Invalid type for operator" }, frontEnd.Adapter.Errors);
            Assert.Contains(SystemInstances.MessageStorage.GetMessages(new CompilerMessageCategory(), Severity.Error), m => m.Text == "E: Internal Error (ColdFire): Invalid type for operator");
            Assert.Null(Compile("PROGRAM E\nVAR n : DINT; END_VAR\nn := n MOD 3;\nEND_PROGRAM", out frontEnd));
            Assert.Equal(new[] { "Mod needs the runtime function int32_mod, which is not linked" }, frontEnd.Adapter.Errors);
        }
    }
}
