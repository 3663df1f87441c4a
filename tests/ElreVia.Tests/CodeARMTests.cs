using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Host;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The ARM back end, created by its type guid and driven by the host's code generation
    /// with the target settings of a device type.</summary>
    [Collection("Host")]
    public class CodeARMTests
    {
        private static readonly Guid Arm = new Guid("{CC6D601F-AB32-4991-AC54-1EE1B3E1C871}");

        /// <summary>Compiles with the settings (path, value, …) of a device type of its own.</summary>
        private static RiscCompiledCode Compile(string source, out RiscFrontEnd frontEnd, params string[] settings)
        {
            var manager = (TargetSettingsManager)SystemInstances.TargetSettingsMgr;
            var device = new DeviceIdentification(4096, "arm " + Guid.NewGuid(), "1.0");
            for (int i = 0; i < settings.Length; i += 2)
                manager.SetValue(device, settings[i], settings[i + 1]);
            var backEnd = ComponentManager.Singleton.CreateInstance<IRiscBackEnd>(Arm);
            frontEnd = new RiscFrontEnd(backEnd, manager.GetTargetSettingsById(device));
            return frontEnd.Compile(StPou.Parse(source));
        }

        private static string Hex(byte[] code) => BitConverter.ToString(code).Replace("-", "");

        private const string Program = "PROGRAM P\nVAR a : DINT; b : DINT; c : INT; END_VAR\na := 0;\nb := 1000;\nc := a + b;\nEND_PROGRAM";

        [Fact]
        public void CompilesAProgramToArmCode()
        {
            RiscCompiledCode code = Compile(Program, out _);
            // push {r10, lr}; mov r10, sp; push of the registers used and R_GP; mov r6, #0; ldr r11 (the
            // data area, from the constant table); str; ldr r6, =1000; str; ldr; ldr; add; strh; pops;
            // the constant table: 1000 and the relocated address 0.
            Assert.Equal("00442DE90DA0A0E150082DE90060A0E324B09FE500608BE518609FE504608BE500609BE504409BE5046086E0B860CBE15008BDE80084BDE8E803000000000000", Hex(code.Code));
            Assert.Equal(new[] { "0:60" }, code.Relocations.Select(r => $"{r.Key}:{r.Value}"));
            Assert.Equal(new[] { 0x0C, 0x18, 0x20 }, code.Breakpoints.Select(b => b.Offset));
        }

        [Fact]
        public void ListsEachInstructionBranchAndConstant()
        {
            string listing = Compile("FUNCTION F : DINT\nVAR a : DINT; b : DINT; END_VAR\nIF a > 0 THEN\nb := b + 1000;\nELSE\nb := b - 3;\nEND_IF;\nF := a * b;\nEND_FUNCTION", out _).Listing();
            Assert.StartsWith("00000000    E92D4400:\tPUSH    {R10, LR}\n00000004    E1A0A00D:\tMOV     R10, SP\n00000008    E24DD00C:\tSUB     SP, SP, #0xC\n", listing);
            Assert.Contains("00000014    E3560000:\tCMP     R6, #0\n00000018    C3A06001:\tMOVGT   R6, #1\n", listing);
            Assert.Contains("00000024    0A000004:\tBEQ     24   (@0000003C)\n;b := b + 1000;\n00000028 BP E51A600C:\tLDR     R6, [R10, #-0xC]\n", listing);
            Assert.Contains("00000038    EA000002:\tB       16   (@00000048)\n", listing);
            Assert.Contains("\tMUL     R6, R6, R4\n", listing);
            Assert.EndsWith(";Begin constant table:\n00000064    000003E8:   1000\n;End constant table\n", listing);
        }

        [Fact]
        public void DisassemblesTheCodeWithTheSourceAtEachBreakpoint()
        {
            StPou pou = StPou.Parse(Program);
            var backEnd = ComponentManager.Singleton.CreateInstance<IRiscBackEnd>(Arm);
            RiscCompiledCode code = new RiscFrontEnd(backEnd, ((TargetSettingsManager)SystemInstances.TargetSettingsMgr).GetTargetSettingsById(null)).Compile(pou);
            var writer = new StringWriter();
            ((IRiscBackEndDisassembler)backEnd).DisassembleCodeBuffer(new MemoryStream(code.Code), code, pou, writer);
            string[] lines = writer.ToString().Replace("\r", "").Split('\n');
            Assert.Equal(20, lines.Length);     // 16 words, 3 source lines, the end
            Assert.Equal(new[] { "b := 1000;", "00000018 BP E59F6018:\tLDR     R6, [PC, #0x18]   (@00000038)" }, lines.Skip(7).Take(2));
            Assert.Equal("c := a + b;", lines[10]);
            Assert.Equal("0000002C    E1CB60B8:\tSTRH    R6, [R11, #8]", lines[14]);
        }

        [Fact]
        public void ReadsByteOrderDivisionAndReservedRegistersFromTheTargetSettings()
        {
            const string source = "PROGRAM D\nVAR a : DINT; b : DINT; END_VAR\na := b / 3;\nb := a + b;\nEND_PROGRAM";
            // "x" is no register number: its entry reserves R0, so R5 and R7 are left of the working registers.
            RiscCompiledCode code = Compile(source, out _, @"memory-layout\motorola-byteorder", "True", @"codegenerator\generate-div", "True",
                @"codegenerator\reserved-registers", "6,4,x");
            Assert.StartsWith("E92D4400E1A0A00DE92D08A0", Hex(code.Code));
            string listing = code.Listing();
            Assert.Contains("E715F715:\tSDIV    R5, R5, R7\n", listing);
            Assert.Contains("E0855007:\tADD     R5, R5, R7\n", listing);
            Assert.Null(Compile(source, out RiscFrontEnd frontEnd));
            Assert.Equal(new[] { "Div needs the runtime function int32_div, which is not linked" }, frontEnd.Adapter.Errors);
            // The code generator's own setting, registered by its provider when the host starts.
            Assert.False(((ITargetSettingsProvider)SystemInstances.TargetSettingsMgr).GetSetting(@"codegenerator\clang").GetBoolValue(null));
        }

        [Fact]
        public void RealsGoToTheFpuWhereTheDeviceHasOne()
        {
            const string source = "PROGRAM R\nVAR r : REAL; s : REAL; n : DINT; END_VAR\nr := r + s;\nIF r > s THEN n := 1; END_IF;\nr := r * 2;\nEND_PROGRAM";
            string listing = Compile(source, out _, @"codegenerator\fpu", "True").Listing();
            Assert.Contains("0000000C    ED2D8A02:\tVPUSH   {S16-S17}\n", listing);
            Assert.Contains("\tVADD.F32 S16, S16, S17\n", listing);
            // The comparison's BOOL goes to a core register after the FPU's flags.
            Assert.Contains("\tVCMP.F32 S16, S17\n00000030    EEF1FA10:\tVMRS    APSR_nzcv, FPSCR\n00000034    C3A06001:\tMOVGT   R6, #1\n", listing);
            Assert.Contains("00000070    40000000:   2\n", listing);
            Assert.Null(Compile(source, out RiscFrontEnd frontEnd));
            Assert.Contains("real32_add, which is not linked", frontEnd.Adapter.Errors[0]);
        }

        [Fact]
        public void NotOfASignedIntegerKeepsItsSign()
        {
            string listing = Compile("PROGRAM N\nVAR a : INT; b : BOOL; s : SINT; t : SINT; END_VAR\nb := NOT a < 0;\nt := NOT s;\nEND_PROGRAM", out _).Listing();
            // NOT 0 is -1 and so below 0: the complement of an INT or a SINT is not cut to its unsigned width.
            Assert.Contains("00000014    E1E06006:\tMVN     R6, R6\n00000018    E3560000:\tCMP     R6, #0\n", listing);
            Assert.Contains("0000002C    E1E06006:\tMVN     R6, R6\n00000030    E5CB6004:\tSTRB    R6, [R11, #4]\n", listing);
        }

        [Fact]
        public void ModOfARealIsRejected()
        {
            Assert.Null(Compile("PROGRAM E\nVAR r : REAL; n : DINT; END_VAR\nn := n + 1;\nr := r MOD 2;\nEND_PROGRAM", out RiscFrontEnd frontEnd, @"codegenerator\fpu", "True"));
            Assert.Equal(new[] { "Internal Error (ARM): Invalid FPU operation" }, frontEnd.Adapter.Errors);
        }
    }
}
