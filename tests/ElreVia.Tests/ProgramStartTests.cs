/*
 * Tests the program's no-UI start and its console services by loading the program assembly's
 * non-public types through reflection. A helper swaps Console.In, Out and Error for string readers
 * and writers around an action and hands back what was written. This lets prompts be fed scripted
 * answers and lets messages be checked per stream. The no-UI start runs in an AppDomain of its
 * own; the other tests create the console message service and the licence reporters directly with
 * their non-public constructors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Licensing;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Utilities;
using FenveZa.MachineControlStudio.Helpers;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The program's start (065) in no-UI mode, from RunNoUI on: Run() itself first makes a WPF application.</summary>
    [Collection("Host")]
    public class ProgramStartTests
    {
        private static readonly Assembly Program = typeof(CmdLineHelper).Assembly;

        /// <summary>
        /// This category differs from BuildCategory by its TypeGuid. The no-UI test shows its
        /// messages reach standard output bare, while Build's go to standard error with category
        /// and severity.
        /// </summary>
        [TypeGuid("{194B48A9-AB51-43ae-B9A9-51D3EDAADDF3}")]
        private class ScriptCategory : IMessageCategory
        {
            public string Text => "Script";
            public System.Drawing.Icon Icon => null;
        }

        private class BuildCategory : IMessageCategory
        {
            public string Text => "Build";
            public System.Drawing.Icon Icon => null;
        }

        private class Message : IMessage
        {
            public Message(Severity severity, string text)
            {
                Severity = severity;
                Text = text;
            }

            public int ProjectHandle => 0;
            public Guid ObjectGuid => Guid.Empty;
            public long Position => 0;
            public short PositionOffset => 0;
            public short Length => 0;
            public string Text { get; }
            public Severity Severity { get; }
        }

        /// <summary>
        /// The original streams are restored in finally, so a throwing action still leaves the real
        /// console in place. The captured text is assigned even then.
        /// </summary>
        private static T Run<T>(string stdin, Func<T> action, out string stdout, out string stderr)
        {
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out, oldErr = Console.Error;
            var output = new StringWriter();
            var error = new StringWriter();
            try
            {
                Console.SetIn(new StringReader(stdin));
                Console.SetOut(output);
                Console.SetError(error);
                return action();
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
                Console.SetError(oldErr);
                stdout = output.ToString();
                stderr = error.ToString();
            }
        }

        private static IMessageService5 ConsoleMessageService(bool silent)
        {
            Type type = Program.GetType("FenveZa.MachineControlStudio.Messages.ConsoleMessageService", true);
            // The constructor is non-public and takes only the silent flag; passing that flag in
            // the argument array selects it.
            return (IMessageService5)Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { silent }, null);
        }

        [Fact]
        public void NoUiStartSendsEngineMessagesToTheConsole()
        {
            // The start makes a second host, so it runs in a domain of its own, unloaded afterwards: in this one its
            // system instances (018's AutoCode manager, say) stayed subscribed to the first host's services (the parts'
            // caches of them) and handled every later change a second time.
            string folder = Path.GetDirectoryName(typeof(ProgramStartTests).Assembly.Location);
            // Using the test assembly's folder as the application base, with its config file, lets
            // the new domain resolve the same assemblies and binding settings as this one.
            AppDomain domain = AppDomain.CreateDomain("NoUiStart", null, new AppDomainSetup { ApplicationBase = folder, ConfigurationFile = typeof(ProgramStartTests).Assembly.Location + ".config" });
            try
            {
                domain.DoCallBack(NoUiStart);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void NoUiStart()
        {
            Type elreVia = Program.GetType("FenveZa.MachineControlStudio.ElreVia", true);
            object start = Activator.CreateInstance(elreVia, true);
            var cmdLine = new CommandLine(new[] { "--noUI", "--profile=" + HostRunner.Program.DefaultProfile });
            // RunNoUI takes the parsed command line and two flags, both passed as false. Its
            // console output is discarded, since only the message service it installs is checked.
            Run(string.Empty, () => elreVia.GetMethod("RunNoUI", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(start, new object[] { cmdLine, false, false }), out _, out _);

            Assert.Equal("FenveZa.MachineControlStudio.Messages.ConsoleMessageService", SystemInstances.Engine.MessageService.GetType().FullName);
            Run(string.Empty, () =>
            {
                SystemInstances.MessageStorage.AddMessage(new ScriptCategory(), new Message(Severity.Text, "printed by a script"));
                SystemInstances.MessageStorage.AddMessage(new BuildCategory(), new Message(Severity.Warning, "unused variable"));
                SystemInstances.MessageService.Error("broken");
                return 0;
            }, out string stdout, out string stderr);
            // Only the script-category message reaches standard output, bare and with one newline.
            // The warning and the error go to standard error with their severity, and the warning
            // also with its category's text.
            Assert.Equal("printed by a script" + Environment.NewLine, stdout);
            Assert.Contains("Build: Warning: unused variable", stderr);
            Assert.Contains("Error: broken", stderr);
        }

        [Fact]
        public void ConsolePromptsAskUntilTheAnswerIsValidUnlessSilent()
        {
            var options = new[] { "first", "second", "third" };
            // Silent services return the given default without reading input: index 2, then No.
            Assert.Equal(2, ConsoleMessageService(true).MultipleChoicePrompt("Pick", options, 2, false, string.Empty));
            Assert.Equal(PromptResult.No, ConsoleMessageService(true).Prompt("Sure?", PromptChoice.YesNo, PromptResult.No));

            // The first answer, 7, is out of range for three options, so the service reports it
            // and reads again; 1 is then accepted. Options are listed with zero-based numbers, so
            // the third shows as 2.
            int answer = Run("7\n1\n", () => ConsoleMessageService(false).MultipleChoicePrompt("Pick", options, 0, false, string.Empty), out string stdout, out _);
            Assert.Equal(1, answer);
            Assert.Contains("2: third", stdout);
            Assert.Contains("'7' is no valid choice", stdout);

            Assert.Equal(PromptResult.Yes, Run("\n", () => ConsoleMessageService(false).Prompt("Sure?", PromptChoice.YesNo, PromptResult.Yes), out _, out _));
            // With no input at all and the fourth argument true, the prompt returns -1.
            Assert.Equal(-1, Run(string.Empty, () => ConsoleMessageService(false).MultipleChoicePrompt("Pick", options, 0, true, string.Empty), out _, out _));
            Assert.Throws<ArgumentException>(() => ConsoleMessageService(false).MultipleChoicePrompt("Pick", new[] { "only" }, 0, false, string.Empty));
        }

        [Fact]
        public void ConsoleMultiSelectTogglesItemsAndAnswersByKey()
        {
            bool[] selection = null;
            // Each number toggles the item at that zero-based index, so 1 and 2 select b and c.
            // The letter n then answers No over the default Yes and ends the prompt.
            PromptResult result = Run("1\n2\nn", () => ConsoleMessageService(false).Prompt("Which?", new object[] { "a", "b", "c" }, PromptChoice.YesNo, PromptResult.Yes, out selection), out string stdout, out _);
            Assert.Equal(PromptResult.No, result);
            Assert.Equal(new[] { false, true, true }, selection);
            // Selected items are shown with their number between asterisks.
            Assert.Contains("*1*: b", stdout);
        }

        [Fact]
        public void LicenceCheckRefusesWithoutADongle()
        {
            Type type = Program.GetType("FenveZa.MachineControlStudio.Reporters.LicensingInitializationReporter", true);
            var reporter = (ILicensingInitializationReporter)Activator.CreateInstance(type, true);
            var name = new PlugInName(Guid.NewGuid(), new Version(1, 0));
            // The licence data holds, in order, the protection scheme, the product codes, the
            // feature map and two names. With it CheckLicense answers false here; with null data
            // it throws.
            var info = new PlugInInformation(name, "Drive plug-in", "", "", "") { LicenseProtectionData = new[] { "CodeMeter", "101,102", "1", "Drives", "Drive licence" } };
            Assert.False(reporter.CheckLicense(info));
            info.LicenseProtectionData = null;
            Assert.Throws<ArgumentNullException>(() => reporter.CheckLicense(info));
        }

        [Fact]
        public void MissingLicenceReportNamesAPlugInOfSeveralProductCodes()
        {
            Type type = Program.GetType("FenveZa.MachineControlStudio.Reporters.NoUiLicensingInitializationReporter", true);
            var reporter = (ILicensingInitializationReporter)Activator.CreateInstance(type, true);
            var info = new PlugInInformation(new PlugInName(Guid.NewGuid(), new Version(1, 0)), "Axis plug-in", "", "Maker", "") { LicenseProtectionData = new[] { "CodeMeter", "7,8", "1", "Axes", "Axis licence" } };
            Assert.True(Run(string.Empty, () => reporter.ReportMissingLicenses(new[] { info }), out _, out string stderr));
            // Of the product codes 7 and 8, the report names the first, together with the feature
            // map, the licence name and the vendor and plug-in names.
            Assert.Contains("Maker Axis plug-in: missing licence Axes (product code 7, feature map 1)", stderr);
        }

        [Fact]
        public void TheUiStartFindsTheResourcesItMerges()
        {
            // Run() merges "MergedResources.xaml", relative to the application: the program's compiled XAML.
            using (Stream stream = Program.GetManifestResourceStream(Program.GetName().Name + ".g.resources"))
            using (var reader = new System.Resources.ResourceReader(stream))
                Assert.Contains("mergedresources.baml", reader.Cast<System.Collections.DictionaryEntry>().Select(e => (string)e.Key));
        }

        [Fact]
        public void TheProgramLoadsNoTestClasses()
        {
            // Runs the program's list verb and captures its output and exit code. The listing must
            // include a plug-in command but no type from this test namespace.
            string listed = HostFixture.RunProgram("list", out int exitCode);
            Assert.Equal(0, exitCode);
            Assert.Contains("ELREVIA.ZALDETOR.Connector.Plugin.Commands.LogoutCommand", listed);
            Assert.DoesNotContain(typeof(ProgramStartTests).Namespace + ".", listed);
        }
    }
}
