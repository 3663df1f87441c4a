/*
 * Compiles small Structured Text programs through the RISC front end with a TriCore back end that
 * the component manager creates from its type guid, then checks the emitted bytes, relocations,
 * breakpoint offsets, disassembly listing and reported errors. Every test goes through Compile,
 * which builds a new back end and front end each time, so the only state the tests share is the
 * host's compiler version. One test changes that version and sets it again in a finally block. The
 * Host collection keeps these tests from running in parallel with other tests that use the same
 * host singletons.
 */
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Host;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The TriCore back end, created by its type guid and driven by the host's RISC front end.</summary>
    [Collection("Host")]
    public class CodeTriCoreTests
    {
        /// <summary>
        /// Type guid under which the component manager creates the TriCore back end. Each compile
        /// asks for a new instance, so no back-end state carries from one test to the next.
        /// </summary>
        private static readonly Guid TriCore = new Guid("{9A5DBD5E-78FF-4600-8E09-418A69207745}");

        /// <summary>
        /// Builds the back end and the front end, with the target settings looked up for the given
        /// device, and compiles the parsed source. The front end is handed back because a failed
        /// compile returns null and the errors are only reachable through its adapter.
        /// </summary>
        private static RiscCompiledCode Compile(string source, out RiscFrontEnd frontEnd, IDeviceIdentification device = null)
        {
            var backEnd = ComponentManager.Singleton.CreateInstance<IRiscBackEnd>(TriCore);
            // The cast to the concrete manager is needed because GetTargetSettingsById is called
            // on the class, not on the type that SystemInstances exposes.
            frontEnd = new RiscFrontEnd(backEnd, ((TargetSettingsManager)SystemInstances.TargetSettingsMgr).GetTargetSettingsById(device));
            return frontEnd.Compile(StPou.Parse(source));
        }

        /// <summary>
        /// Shared source with a constant store, a multiply, a signed division (which brings in
        /// DVINIT) and a bitwise AND on a DWORD, so the tests can find each statement's
        /// instructions in one program.
        /// </summary>
        private const string Program = "PROGRAM T\nVAR a : DINT; b : DINT; c : DINT; d : DWORD; END_VAR\na := 7;\nb := a * 1000;\nc := b / a;\nd := d AND 16#FF;\nEND_PROGRAM";

        [Fact]
        public void CompilesAProgramToLittleEndianWords()
        {
            RiscCompiledCode code = Compile(Program, out _);
            // The frame pointer, the lower context saved (SVLCX), the debug handler (relocated to the
            // function area), then the floating global data pointer a1 (relocated) and the statements.
            Assert.Equal("01A000E00D000002BB0000009B0000000100308699880000", BitConverter.ToString(code.Code, 0, 24).Replace("-", ""));
            Assert.Equal("0D0040020D008001", BitConverter.ToString(code.Code, code.Code.Length - 8).Replace("-", ""));
            // Each relocation is printed as key:value. The offset 28 is 0x1C, the data area's
            // relocation that the relocation test patches; 8 is the debug handler's word in the
            // prologue.
            Assert.Equal(new[] { "2:8", "0:28" }, code.Relocations.Select(r => $"{r.Key}:{r.Value}"));
            // There is one breakpoint per statement, four in all. The first, at 0x18 (24), comes
            // right after the 24-byte prologue checked above.
            Assert.Equal(new[] { 0x18, 0x2C, 0x3C, 0x64 }, code.Breakpoints.Select(b => b.Offset));
        }

        [Fact]
        public void ListsTheDisassemblyOfEachEntry()
        {
            // A listing line holds the offset, the instruction word, a colon and tab, then the
            // mnemonic and operands. Source lines appear as their own lines, prefixed with a
            // semicolon.
            string[] lines = Compile(Program, out _).Listing().Split('\n');
            Assert.Equal("00000000    E000A001:\tMOV.AA    a14,a10", lines[0]);
            Assert.Contains(";b := a * 1000;", lines);
            // Offset 0x34 lies between the breakpoints 0x2C and 0x3C, inside b := a * 1000.
            // Likewise 0x44 lies inside c := b / a (0x3C to 0x64), and 0x68 lies after 0x64, in
            // the AND statement.
            Assert.Contains("00000034    000A1073:\tMUL       d0,d0,d1", lines);
            Assert.Contains("00000044    21A0104B:\tDVINIT    e2,d0,d1", lines);
            Assert.Contains("00000068    010FF08F:\tAND       d0,d0,#255", lines);
            Assert.Contains("00000074    0180000D:\tRET", lines);
        }

        [Fact]
        public void ARelocationPutsTheAreasAddressIntoTheConstantPair()
        {
            var backEnd = ComponentManager.Singleton.CreateInstance<IRiscBackEnd>(TriCore);
            // The front end gets no target settings here, since only the code bytes and the back
            // end's relocater are needed.
            RiscCompiledCode code = new RiscFrontEnd(backEnd, null).Compile(StPou.Parse(Program));
            // The MemoryStream wraps the code array itself, so DoRelocation writes into code.Code
            // and ToArray returns the patched bytes.
            var stream = new System.IO.MemoryStream(code.Code);
            // The data area's relocation at 0x1C: MOV.U d1,#0x5678 and ADDIH d1,d1,#0x1234.
            ((ICodeRelocater)backEnd).DoRelocation(stream, 0x1C, 0x12345678);
            Assert.Equal("BB8067159B412311", BitConverter.ToString(stream.ToArray(), 0x1C, 8).Replace("-", ""));
        }

        [Fact]
        public void ComparisonsTakeTheCompareOfTheirOperatorAndConditionsJumpOnZero()
        {
            // One source covers a comparison assigned to a BOOL, an IF on a comparison with zero,
            // and a NOT on a BOOL, so all three lowerings appear in a single listing.
            string listing = Compile("PROGRAM W\nVAR a : DINT; b : DINT; x : BOOL; END_VAR\nx := a < b;\nIF a > 0 THEN\nb := b - 1;\nELSE\nb := NOT x;\nEND_IF;\nEND_PROGRAM", out _).Listing();
            Assert.Contains("0120100B:\tLT        d0,d0,d1", listing);
            // a > 0 is a >= 1; the IF jumps to the ELSE part when that is zero; NOT x is x < 1.
            Assert.Contains("0280108B:\tGE        d0,d0,#1", listing);
            Assert.Contains("00000040    001000DF:\tJEQ       d0,#0,0x00000060", listing);
            // LT.U against 1 is true only for 0, so on a BOOL holding 0 or 1 it gives the
            // negation: 0 gives 1 and 1 gives 0.
            Assert.Contains("0260108B:\tLT.U      d0,d0,#1", listing);
        }

        [Fact]
        public void ASignedDivisionByAPowerOfTwoDividesTowardZero()
        {
            // An arithmetic shift would make -3 / 2 give -2; the division gives -1.
            string listing = Compile("PROGRAM D\nVAR a : DINT; b : DINT; END_VAR\nb := a / 4;\nEND_PROGRAM", out _).Listing();
            // The DVINIT shows that the constant divisor 4 still takes the division path rather
            // than a shift.
            Assert.Contains("21A0104B:\tDVINIT    e2,d0,d1", listing);
        }

        [Fact]
        public void MisalignedDataIsWrittenBytewiseFromCompilerVersion3_5_11()
        {
            // %MB6 places the DINT at byte 6, which is not a multiple of four, so a single 32-bit
            // store there would be misaligned.
            const string source = "PROGRAM M\nVAR m AT %MB6 : DINT; END_VAR\nm := 7;\nEND_PROGRAM";
            Assert.Contains("08033189:\tST.B      [a3]3,d1", Compile(source, out _).Listing());
            var projects = (OpenProjects)SystemInstances.Engine.Projects;
            IProject previous = projects.PrimaryProject;
            // A throwaway primary project is put in place before the compiler version changes; the
            // previous project is put back in finally.
            projects.PrimaryProject = projects.CreateProject(System.IO.Path.GetTempPath(), "tricore", new Guid[0]);
            // Version 3.5.10 is below the 3.5.11 of the test name, so the same store becomes one
            // word store with no byte stores.
            Assert.True(SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 5, 10, 0), out _));
            try
            {
                string listing = Compile(source, out _).Listing();
                Assert.Contains("00001059:\tST.W      [a1]0,d0", listing);
                Assert.DoesNotContain("ST.B", listing);
            }
            finally
            {
                // The version is set to 3.5.17 rather than to the value it had before, so the
                // other tests in the Host collection run under 3.5.17.
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 5, 17, 0), out _);
                projects.PrimaryProject = previous;
            }
        }

        [Fact]
        public void ADivisionByTheNumberZeroAndAFloatModuloAreRejected()
        {
            // Both errors come from one compile, which returns null. The adapter lists them in
            // source order, the division before the MOD, while a := a + 1 adds nothing.
            Assert.Null(Compile("PROGRAM Z\nVAR a : DINT; r : REAL; s : REAL; END_VAR\na := a + 1;\na := a / 0;\nr := r MOD s;\nEND_PROGRAM", out RiscFrontEnd frontEnd));
            Assert.Equal(new[] { "Division by zero.", "The operator MOD needs a floating point unit." }, frontEnd.Adapter.Errors);
        }

        [Fact]
        public void TheDevicesTargetSettingMakesADivisionByZeroTrap()
        {
            // Without a device the listing has no SYSCALL, so the trap below comes only from the
            // device's target setting.
            Assert.DoesNotContain("SYSCALL", Compile(Program, out _).Listing());
            // The device type 4096 "1000 0004" of TargetSettings.txt traps a division by zero.
            string listing = Compile(Program, out _, new DeviceIdentification(4096, "1000 0004", null)).Listing();
            // With the device, offset 0x44 (where DVINIT stood without it) holds a JNZ on the
            // divisor d1. When the divisor is non-zero it jumps past the SYSCALL at 0x48 to 0x50,
            // so the trap runs only on a zero divisor.
            Assert.Contains("00000044    000016F6:\tJNZ       d1,0x00000050 ; NOP", listing);
            Assert.Contains("00000048    008000AD:\tSYSCALL   #0", listing);
        }
    }
}
