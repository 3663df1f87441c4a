/*
 * Checks the immediate window's parts that load without WPF: the view command, the parsing of
 * commands and drive accesses, the command processor's evaluation, the drive-parameter route, the
 * options page and hidden warnings. Internal types, HelperMethods and CommandProcessor, are
 * reached by reflection from the view factory's assembly. Parse builds commands with the scanner
 * settings the processor uses. Run drives the host runner's verbs, so a project, device or option
 * is set up as the program would set it. Culture, the COMMS_NETWORK variable and a warning's
 * stored setting are changed for one test only and restored in finally, since later tests share
 * the host.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Options;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;
using FenveZa.Elrevia.Customisation.MessageDialogs;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 056: the immediate window's command, drive-parameter route, options page and warnings (its view
    /// and the command processor's output are WPF, which does not load under Mono).</summary>
    [Collection("Host")]
    public class ImmediateWindowTests
    {
        /// <summary>
        /// Internal static class whose public static methods the tests call through reflection.
        /// </summary>
        private static readonly Type HelperMethods = typeof(FenveZa.MachineControlStudio.ImmediateWindow.ImmediateWindowViewFactory).Assembly
            .GetType("FenveZa.MachineControlStudio.ImmediateWindow.HelperMethods");

        /// <summary>
        /// The first string is the verb and the rest are its arguments; asserting Run's result
        /// makes a failed verb fail the test at that step.
        /// </summary>
        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>A command parsed as the processor parses it (ProcessElreviaCommand).</summary>
        private static IExpression Parse(string command) =>
            ((IParser2)SystemInstances.LanguageModelMgr.CreateParser(SystemInstances.LanguageModelMgr.CreateScanner(command, false, false, false, true))).ParseExpression();

        [Fact]
        public void TheViewCommandTakesNoArguments()
        {
            // The view command is made by its GUID; its batch words are "view immediatewindow",
            // and any argument throws BatchTooManyArgumentsException.
            var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("B5905565-AA27-4967-AC85-F5382A024894"));
            Assert.Equal(new[] { "view", "immediatewindow" }, command.BatchCommand);
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "now" }));
        }

        /// <summary>An access that names no variable reaches the drive by its name: "M" menu "." "P" parameter, or a PLC
        /// register "_P" to "_Y" (menus 70 to 79) with a number up to 99.</summary>
        [Theory]
        [InlineData("Drive.App.M05.P012", "TryParseDriveParameter", true, 5, 12)]
        [InlineData("M5.P12", "TryParseDriveParameter", false, -1, -1)]
        [InlineData("Drive.App._R.P005", "TryParsePlcRegister", true, 72, 5)]
        [InlineData("_Y.P100", "TryParsePlcRegister", false, -1, -1)]
        [InlineData("_Z.P005", "TryParsePlcRegister", false, -1, -1)]
        public void AnAccessNamesADriveParameterOrRegister(string access, string rule, bool named, int menu, int parameter)
        {
            IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(access, false, false, false, true);
            // The two zeros are the out slots; Invoke writes the menu and parameter numbers back
            // into args, -1 and -1 when the access is not recognised.
            var args = new object[] { ((IParser2)SystemInstances.LanguageModelMgr.CreateParser(scanner)).ParseExpression(), 0, 0 };
            // "Drive.App.M05.P012" gives menu 5 and parameter 12, dropping leading zeros; "M5.P12"
            // without the two leading names is not recognised. Register _R is the third from _P,
            // so it maps to menu 72; _Y.P100 exceeds 99 and _Z lies past _Y.
            Assert.Equal(named, HelperMethods.GetMethod(rule).Invoke(null, args));
            Assert.Equal(new object[] { menu, parameter }, args.Skip(1));
        }

        /// <summary>A command parses as the processor runs it (ProcessElreviaCommand): an assignment to an access, an
        /// operator of those it evaluates, a literal.</summary>
        [Fact]
        public void ACommandParsesIntoTheAssignmentOperatorOrLiteralTheProcessorRuns()
        {
            var assignment = Assert.IsAssignableFrom<IAssignmentExpression>(Parse("Drive.App.M05.P012:=1500"));
            // The assignment's target goes through the same rule as a bare access, and its value
            // is a literal 1500.
            var args = new object[] { assignment.LValue, 0, 0 };
            Assert.Equal(true, HelperMethods.GetMethod("TryParseDriveParameter").Invoke(null, args));
            Assert.Equal(new object[] { 5, 12 }, args.Skip(1));
            Assert.Equal(1500, Assert.IsAssignableFrom<ILiteralExpression>(assignment.RValue).LiteralValue.SignedLong);
            // An arithmetic line is an operator node whose operands are the literals; a bare
            // number is a literal.
            var product = Assert.IsAssignableFrom<IOperatorExpression>(Parse("7*6"));
            Assert.Equal(Operator.Mul, product.Code);
            Assert.Equal(new long[] { 7, 6 }, product.Operands.Cast<ILiteralExpression>().Select(l => l.LiteralValue.SignedLong));
            Assert.Equal(42, Assert.IsAssignableFrom<ILiteralExpression>(Parse("42")).LiteralValue.SignedLong);
        }

        /// <summary>A real (also as a value assigned), a negative number and a string are literals of the kinds the
        /// processor evaluates.</summary>
        [Fact]
        public void RealNegativeAndStringLiteralsAreOfTheirKinds()
        {
            // Local helper that asserts a literal and returns its value.
            ILiteralValue Literal(IExpression expression) => Assert.IsAssignableFrom<ILiteralExpression>(expression).LiteralValue;
            Assert.Equal(21.5, Literal(Assert.IsAssignableFrom<IAssignmentExpression>(Parse("Mixer.rTemp:=21.5")).RValue).Float);
            // 1.2E3 is a float literal of 1200, -40 is a signed literal rather than a minus
            // operator, and $' inside quotes gives a single quote.
            ILiteralValue real = Literal(Parse("1.2E3")), negative = Literal(Parse("-40")), text = Literal(Parse("'it$'s'"));
            Assert.Equal(new object[] { KindOfLiteral.klFloat, 1200.0, KindOfLiteral.klSigned, -40L, KindOfLiteral.klString, "it's" },
                new object[] { real.KindOf, real.Float, negative.KindOf, negative.SignedLong, text.KindOf, text.String });
        }

        /// <summary>A function the processor evaluates is its operator over the arguments (not a variable of its name), an
        /// index may be an expression, and a line that more text follows parses to nothing (the processor's syntax hint).</summary>
        [Fact]
        public void FunctionsAreOperatorsIndexesExpressionsAndTrailingTextParsesToNothing()
        {
            // EXPT parses to the Pow operator over its two arguments.
            var power = Assert.IsAssignableFrom<IOperatorExpression>(Parse("EXPT(2, 5)"));
            Assert.Equal(Operator.Pow, power.Code);
            Assert.Equal(new long[] { 2, 5 }, power.Operands.Cast<ILiteralExpression>().Select(l => l.LiteralValue.SignedLong));
            var limit = Assert.IsAssignableFrom<IOperatorExpression>(Parse("LIMIT(0, x + 1, 10)"));
            // LIMIT becomes one Limit operator with all three arguments, the middle one an
            // expression.
            Assert.Equal(new object[] { Operator.Limit, 3 }, new object[] { limit.Code, limit.Operands.Length });
            // An index that is an expression is kept as an index access, whose ToString gives back
            // the written text.
            Assert.Equal("Line.aSpeed[k+1]", Assert.IsAssignableFrom<IIndexAccessExpression>(Parse("Line.aSpeed[k+1]")).ToString());
            Assert.Null(Parse("7*6 junk"));
        }

        /// <summary>The processor's result of a real operand keeps its value where the user's decimal separator is a
        /// comma (1.5*3 is 4.5).</summary>
        [Fact]
        public void ARealResultKeepsItsValueUnderACommaDecimalSeparator()
        {
            Type processor = HelperMethods.Assembly.GetType("FenveZa.MachineControlStudio.ImmediateWindow.CommandProcessor");
            // The private instance overload taking an operator expression and a flag, the one used
            // on an operator node.
            var evaluate = processor.GetMethod("EvaluateExprement", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null, new[] { typeof(IOperatorExpression), typeof(bool) }, null);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator; the result must still be 4.5.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // The instance is made without running any constructor, so no view or output is
                // set up for it.
                Assert.Equal(4.5, evaluate.Invoke(System.Runtime.Serialization.FormatterServices.GetUninitializedObject(processor), new object[] { Parse("1.5*3"), false }));
            }
            finally
            {
                // Restores the thread's culture so later tests are not run under de-DE.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>The processor's TRUNC drops the fraction of a real (TRUNC(2.7) is 2).</summary>
        [Fact]
        public void TruncDropsTheFractionOfAReal()
        {
            Type processor = HelperMethods.Assembly.GetType("FenveZa.MachineControlStudio.ImmediateWindow.CommandProcessor");
            var evaluate = processor.GetMethod("EvaluateExprement", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null, new[] { typeof(IOperatorExpression), typeof(bool) }, null);
            // TRUNC(2.7) must come back as an integer 2, equal to the boxed int.
            Assert.Equal(2, evaluate.Invoke(System.Runtime.Serialization.FormatterServices.GetUninitializedObject(processor), new object[] { Parse("TRUNC(2.7)"), false }));
        }

        /// <summary>The processor's bitwise operators of two booleans give a boolean (TRUE AND FALSE is FALSE, NOT FALSE is TRUE).</summary>
        [Fact]
        public void BitwiseOperatorsOfBooleansGiveABoolean()
        {
            Type processor = HelperMethods.Assembly.GetType("FenveZa.MachineControlStudio.ImmediateWindow.CommandProcessor");
            var evaluate = processor.GetMethod("EvaluateExprement", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null, new[] { typeof(IOperatorExpression), typeof(bool) }, null);
            object instance = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(processor);
            // Each line is evaluated in turn; for two booleans AND, OR and XOR give a boolean, and
            // NOT FALSE gives TRUE.
            Assert.Equal(new object[] { false, true, true, true },
                new[] { "TRUE AND FALSE", "TRUE OR FALSE", "TRUE XOR FALSE", "NOT FALSE" }.Select(c => evaluate.Invoke(instance, new object[] { Parse(c), false })));
        }

        [Fact]
        public void ADrivesParametersAreReadAndWrittenThroughItsParameterManager()
        {
            string folder = Path.Combine(Path.GetTempPath(), "immediate_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "net.xml"), "<Network><Device Address=\"127.0.0.3\" Capacity=\"1048576\">" +
                "<Parameter Menu=\"1\" Number=\"6\" Value=\"1500\" /></Device></Network>");
            // COMMS_NETWORK points the comms layer at this file until finally clears it.
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Path.Combine(folder, "net.xml"));
            try
            {
                // Closes any project left open by an earlier test before a new one is made.
                SystemInstances.Engine.Projects.PrimaryProject?.Close();
                Run("new-project", Path.Combine(folder, "P"));
                Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(ImmediateWindowTests).Assembly.Location), "ApplicationsProgrammingData", "drive.devdesc.xml"));
                Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Drive", "4096", "1060 0205", "1.0.0.0");
                // $address keeps the result of SetAddress; the device's communication settings are
                // fetched and set_Address is called on them with that address.
                Run("call", "$address=08E5A365-A897-4653-BB01-31E3CBFF41D1", "SetAddress", "127.0.0.3");
                Run("call", "/Drive", "get_CommunicationSettings");
                Run("call", "-", "set_Address", "$address");
                var application = (IApplicationObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project,
                    HostRunner.Program.Find("Drive/Plc Logic/Application").ObjectGuid).Object;
                // The manager is fetched by reflection for the device's application, the route the
                // immediate window uses for drive parameters.
                var manager = (IParameterValueManager)HelperMethods.GetMethod("GetApplicationParameterValueManager", new[] { typeof(IApplicationObject) })
                    .Invoke(null, new object[] { application });

                ParameterWithType speed = manager.ReadValue(1, 6);
                Assert.Equal(1500, speed.ValueAndStatus.Value.INTData);
                // The value read is changed in place and written back; reading again must return
                // 1750.
                speed.ValueAndStatus.Value.INTData = 1750;
                Assert.Equal(T_PARAMETER_ACCESS_STATUS.PAT_SUCCESS, manager.WriteValue(1, 6, speed));
                Assert.Equal(1750, manager.ReadValue(1, 6).ValueAndStatus.Value.INTData);
                // Menu 99 does not exist on the simulated device, so the read reports a status
                // other than PAT_SUCCESS.
                Assert.NotEqual(T_PARAMETER_ACCESS_STATUS.PAT_SUCCESS, manager.ReadValue(99, 1).ValueAndStatus.Status);
            }
            finally
            {
                // Clears the variable so later tests do not talk to this network file.
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        [Fact]
        public void TheOptionsPageSavesEveryColourAndKeepsTheStoredMode()
        {
            // The page's settings live in a subkey of the user settings root, named by this GUID.
            IOptionKey key = SystemInstances.OptionStorage.GetRootKey(OptionRoot.UserSettings).CreateSubKey("{0EBDEF1B-A0EA-4432-AB5E-510DA1E5A92A}");
            key["CompactMode"] = true;
            key["ErrorColor"] = System.Drawing.Color.Purple.ToArgb();
            // Runs the options page and saves; the stored CompactMode and ErrorColor must survive
            // unchanged.
            Run("option-page", "FF02BA90-45C3-4A53-9234-8A81573ACEBE", "save");
            Assert.Equal(true, key["CompactMode"]);
            Assert.Equal(System.Drawing.Color.Purple.ToArgb(), key["ErrorColor"]);
            // WarningColor was never set here, yet the save writes it, with DarkOrange as its
            // value.
            Assert.Equal(System.Drawing.Color.DarkOrange.ToArgb(), key["WarningColor"]);
        }

        [Fact]
        public void AHiddenWarningAnswersItsDefaultWithoutShowing()
        {
            const string OperatorWarning = "CB047BA7-EC75-4E6B-8882-DC4D3CCDD027";
            Run("option-page", "54986AEE-1476-4567-91DE-9B095DC7C842");
            var manager = ComponentManager.Singleton.GetSystemInstance<IMessageDialogManager>();
            // Two warnings made by GUID: the operator warning is the one hidden here, while the
            // conversion warning stays as stored.
            var operatorWarning = ComponentManager.Singleton.CreateInstance<IMessageDialog>(new Guid(OperatorWarning));
            var conversionWarning = ComponentManager.Singleton.CreateInstance<IMessageDialog>(new Guid("0C3B55FE-1341-45E9-8177-69EA55F697FD"));
            const string Helper = "FenveZa.Elrevia.Customisation.MessageDialogs.MessageDialogOptionHelper";
            try
            {
                // Hides the operator warning with Cancel as its answer, so ShowDialog returns
                // Cancel without showing it.
                Run("call", Helper, "SaveDialog", OperatorWarning, "true", "Cancel");
                Assert.Equal(MessageDialogResult.Cancel, manager.ShowDialog(operatorWarning));
                // The conversion warning, left as stored, answers Ok.
                Assert.Equal(MessageDialogResult.Ok, manager.ShowDialog(conversionWarning));
            }
            finally
            {
                // Unhides the warning and clears its answer, so the shared profile is left as it
                // was for later tests.
                Run("call", Helper, "SaveDialog", OperatorWarning, "false", "None");
            }
        }
    }
}
