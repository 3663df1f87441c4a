/*
 * Drives the host program through its command interface to build projects with a device, an
 * application, visualizations and a visual manager, then invokes static utilities and manager
 * methods by name and checks what they print. Call captures the console output of one call command
 * and returns it trimmed. Tests that need a newer or older compiler change the compiler version
 * and restore the saved version in finally, so later tests in the same host see the original
 * version. BeforeCompileModel builds one fixed project for three tests and returns the manager's
 * language model text, which those tests search for declarations.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The visual manager of 072 as the host joins it: added below an application by its type guid, with its clients,
    /// and the visualization mode the part reads from them.</summary>
    [Collection("Host")]
    public class VisualManagerTests
    {
        /// <summary>
        /// Full type name passed as the first argument of call, so that type's static methods are
        /// invoked by name.
        /// </summary>
        private const string Modes = "PELTELOR.ElreVia.VisualObject.VisualModeUtilities";

        /// <summary>What the call prints as its result.</summary>
        private static string Call(params string[] args)
        {
            // The current writer is kept so it can be put back; output printed during the call
            // goes into the StringWriter instead.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // A false return from Run fails here; an exception passes through to the caller,
                // and finally still restores the console first.
                Assert.True(HostRunner.Program.Run("call", args));
            }
            finally
            {
                // Without this restore, every later test's console output would go into a
                // discarded writer.
                Console.SetOut(console);
            }
            // Trimming drops the trailing newline, so a printed True compares equal to "True".
            return output.ToString().Trim();
        }

        [Fact]
        public void TheModeFollowsTheManagersClientsAndOlderCompilersItsStoredSetting()
        {
            HostRunner.Program.Run("new-project", "Visu");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "MainVisu");
            // With no manager yet, the printed enum name must parse to NoDisplay.
            Assert.Equal(_3S.ElreVia.VisualObject.EDisplayVariant.NoDisplay, (_3S.ElreVia.VisualObject.EDisplayVariant)Enum.Parse(typeof(_3S.ElreVia.VisualObject.EDisplayVariant), Call(Modes, "GetDisplayVariants", "PLC/App/MainVisu")));

            // Adding a manager below the application switches the visualization to internal mode
            // and the InternalDisplay variant.
            HostRunner.Program.Run("create", "99E55895-1E71-4555-96F6-717B2DD661AA", "PLC/App", "Manager");
            Assert.Equal("True", Call(Modes, "IsVisualizationUsedInInternalMode", "PLC/App/MainVisu"));
            Assert.Equal(_3S.ElreVia.VisualObject.EDisplayVariant.InternalDisplay, (_3S.ElreVia.VisualObject.EDisplayVariant)Enum.Parse(typeof(_3S.ElreVia.VisualObject.EDisplayVariant), Call(Modes, "GetDisplayVariants", "PLC/App/MainVisu")));

            // A client under the manager turns internal mode off, and the application path then
            // reports TargetDisplay.
            HostRunner.Program.Run("create", "4FBFCCFA-AEA0-4636-B456-BF24F9F55E45", "PLC/App/Manager", "Remote");
            Assert.Equal("False", Call(Modes, "IsVisualizationUsedInInternalMode", "PLC/App/MainVisu"));
            Assert.Equal(_3S.ElreVia.VisualObject.EDisplayVariant.TargetDisplay, (_3S.ElreVia.VisualObject.EDisplayVariant)Enum.Parse(typeof(_3S.ElreVia.VisualObject.EDisplayVariant), Call(Modes, "GetDisplayVariants", "PLC/App")));
            // The argument "null" is expected to reach the method as a null reference; whatever
            // exception wraps it, the innermost one must be ArgumentNullException.
            Assert.IsType<ArgumentNullException>(Assert.ThrowsAny<Exception>(() => Call(Modes, "IsVisualizationUsedInInternalMode", "null")).GetBaseException());
            // A second client of the same type created directly below the application, not below
            // the manager, must be rejected.
            Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("create", "4FBFCCFA-AEA0-4636-B456-BF24F9F55E45", "PLC/App", "Remote2"));

            Version version = SystemInstances.CompilerVersionMgr.CompilerVersion;
            try
            {
                // Under compiler 3.3.1 the mode reads false despite the client and turns true only
                // after the stored InternalVisualization setting is set.
                Assert.True(SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 3, 1, 0), out _));
                Assert.Equal("False", Call(Modes, "IsVisualizationUsedInInternalMode", "PLC/App"));
                // get_ViewSettings comes first so that the next call, addressed to "-", acts on
                // the settings object it returned.
                Call("/PLC/App/Manager", "get_ViewSettings");
                Call("-", "set_InternalVisualization", "true");
                Assert.Equal("True", Call(Modes, "IsVisualizationUsedInInternalMode", "PLC/App"));
            }
            finally
            {
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(version, out _);
            }
        }
    

        [Fact]
        public void TheLanguageModelHoldsTheSettingsTheStartVisualizationAndTheOwnDialogsFunction()
        {
            HostRunner.Program.Run("new-project", "VisuModel");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "MainVisu");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Overview");
            HostRunner.Program.Run("create", "99E55895-1E71-4555-96F6-717B2DD661AA", "PLC/App", "Manager");
            HostRunner.Program.Run("create", "5C1D7E2A-93B4-4F60-8A1E-6D2F0B7C4E91", "PLC/App/Manager", "TargetVisu");
            Version version = SystemInstances.CompilerVersionMgr.CompilerVersion;
            try
            {
                // The manager's model is requested with compiler 3.5.17; before a start
                // visualization is chosen it only states that none is set.
                Assert.True(SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 5, 17, 0), out _));
                string model = Call("/PLC/App/Manager", "GetLanguageModel");
                Assert.Contains("No start visualization is set", model);
                Assert.DoesNotContain("SetStartVisu(", model);

                // The start visualization is set in the target client's settings, and the model
                // then calls SetStartVisu with Overview's instance.
                Call("/PLC/App/Manager/TargetVisu", "get_ViewSettings");
                Call("-", "set_StartVisu", "Overview");
                model = Call("/PLC/App/Manager", "GetLanguageModel");
                Assert.Contains("FUNCTION_BLOCK __VisuSettings_Manager", model);
                Assert.Contains("g_VisuManager.SetBoolSetting('TargetVisu.Start', TRUE);", model);
                Assert.Contains("SetStartVisu(__VisuInitInstance__vis.instOverview__vis);", model);
                // No change-password function appears until both the dialog and the function guid
                // are set below.
                Assert.DoesNotContain("__VisuShowChangePasswordDialog", model);

                Call("/PLC/App/Manager", "get_ViewSettings");
                Call("-", "set_ChangePasswordDialog", "Overview");
                Call("/PLC/App/Manager", "get_ViewSettings");
                Call("-", "set_GuidShowChangePasswordDialogFunction", "3F2A1B0C-1111-4222-8333-944455566677");
                model = Call("/PLC/App/Manager", "GetLanguageModel");
                Assert.Contains("FUNCTION __VisuShowChangePasswordDialog : BOOL", model);
                // Once both are set, the function holds a pointer typed to the Overview
                // visualization named as the dialog.
                Assert.Contains("pChangePassword		: POINTER TO Overview__vis;", model);
            }
            finally
            {
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(version, out _);
            }
        }

        /// <summary>
        /// An application with two visualizations of one lamp each (two variables each, one of them the same in both)
        /// and a manager with a target client, its model asked for with the compiler of 3.5.17; the lamp of the
        /// visualization staticVisu marked static, as the editor marks it.
        /// </summary>
        private static string BeforeCompileModel(string staticVisu = null)
        {
            // A program with two STRING variables is written to a temporary file and compiled into
            // App, so its signature can initialise the lamp elements.
            string file = Path.Combine(Path.GetTempPath(), "visumanager-lamp.st");
            File.WriteAllText(file, "PROGRAM VisuElemLamp\nVAR m_sA : STRING; m_sB : STRING; END_VAR\nEND_PROGRAM\n");
            HostRunner.Program.Run("new-project", "VisuCount");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", file, "PLC/App");
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var lamp = SystemInstances.LanguageModelMgr.GetCompileContext(HostRunner.Program.Find("PLC/App").ObjectGuid).GetSignature("VisuElemLamp");
            // Each row holds a visualization name and then the values for m_sA and m_sB; PLC_PRG.a
            // appears in both rows.
            foreach (var visu in new[] { new[] { "MainVisu", "PLC_PRG.a", "PLC_PRG.b" }, new[] { "Overview", "PLC_PRG.a", "PLC_PRG.c" } })
            {
                HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", visu[0]);
                Guid g = HostRunner.Program.Find("PLC/App/" + visu[0]).ObjectGuid;
                var elem = new PELTELOR.ElreVia.VisualElem.GenericVisualElem();
                // This InitData lets Signature and OwningObjectGuid be set, so the element takes
                // its members from the compiled program and belongs to this visualization.
                elem.Init(new GenericVisualElemTests.InitData { Signature = lamp, Identifier = "Lamp1", OwningObjectGuid = g });
                elem.GetVisualElemMember("m_sA").Value = visu[1];
                elem.GetVisualElemMember("m_sB").Value = visu[2];
                // Only the visualization named by staticVisu gets the static member; with the
                // default null, no element is marked static.
                if (visu[0] == staticVisu)
                    elem.GetVisualElemMember("__StaticElementMember", true, true);
                var mo = SystemInstances.ObjectMgr.GetObjectToModify(h, g);
                ((PELTELOR.ElreVia.VisualObject.VisualObject)mo.Object).VisualElemList = new PELTELOR.ElreVia.VisualElem.VisualElemList(new System.Collections.ArrayList { elem });
                // The element list is stored first, and the attributes are then added to the
                // elements read back from the object manager.
                SystemInstances.ObjectMgr.SetObject(mo, true, null);
                // The values are expressions: their type nodes accept one (the compiler here gives variables no attributes).
                foreach (_3S.ElreVia.VisualElem.IVisualElem read in ((_3S.ElreVia.VisualObject.IVisualObject)SystemInstances.ObjectMgr.GetObjectToRead(h, g).Object).VisualElemList)
                    foreach (PELTELOR.ElreVia.VisualElem.TypeNode node in read.DescriptionTree.TypeNodes)
                        node.Attributes.AddAttribute("ExpressionAllowed", "");
            }
            // The manager and its target client are created after both visualizations exist, so
            // the model covers them both.
            HostRunner.Program.Run("create", "99E55895-1E71-4555-96F6-717B2DD661AA", "PLC/App", "Manager");
            HostRunner.Program.Run("create", "5C1D7E2A-93B4-4F60-8A1E-6D2F0B7C4E91", "PLC/App/Manager", "TargetVisu");
            Version version = SystemInstances.CompilerVersionMgr.CompilerVersion;
            try
            {
                Assert.True(SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 5, 17, 0), out _));
                return Call("/PLC/App/Manager", "GetLanguageModel");
            }
            finally
            {
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(version, out _);
            }
        }

        [Fact]
        public void TheBeforeCompileModelInstantiatesAndRegistersEachVisualizationOfTheApplication()
        {
            string model = BeforeCompileModel();
            Assert.Contains("name=\"__VisuInitInstance__vis\"", model);
            Assert.Contains("instMainVisu__vis : MainVisu__vis;", model);
            Assert.Contains("instOverview__vis : Overview__vis;", model);
            // Both visualizations are registered in the order they were added, in an array whose
            // bounds run from 0 to 1.
            Assert.Contains("asVisus : ARRAY[0..1] OF STRING := ['MainVisu', 'Overview'];", model);
            Assert.Contains("PROGRAM Visu__VisualManager__AfterInitProgram", model);
        }

        [Fact]
        public void TheCountOfUsedVariablesCountsAVariableThatTwoVisualizationsUseOnce()
        {
            // MainVisu uses a and b and Overview uses a and c, so the distinct variables a, b and
            // c give 3, not 4.
            Assert.Contains("g_udiUsedVariables : UDINT := 3;", BeforeCompileModel());
        }

        [Fact]
        public void TheStaticElementsDrawingCommandsGVLDeclaresTheArrayAndCountOfTheVisualizationWithAStaticElementOnly()
        {
            // Only MainVisu is marked static: its array is ARRAY[0..0] with command count 0, under
            // a lower-cased name, and Overview gets none.
            string model = BeforeCompileModel("MainVisu");
            Assert.Contains("name=\"__StaticElementDrawingCommandsGVL\"", model);
            Assert.Contains("g_arrmainvisu : ARRAY[0..0] OF BYTE;", model);
            Assert.Contains("g_udimainvisuCommandCount : UDINT := 0;", model);
            Assert.DoesNotContain("g_arroverview", model);
        }

        [Fact]
        public void TheVisualizationFilesGoIntoTheFolderAndTwoImagesOfOneFileNameAreWarned()
        {
            // Two files share the name logo.png in different folders; each file holds a distinct
            // word so the test can tell which one was copied.
            string dir = Path.Combine(Path.GetTempPath(), "visumanager-files");
            Directory.CreateDirectory(Path.Combine(dir, "other"));
            File.WriteAllText(Path.Combine(dir, "logo.png"), "red");
            File.WriteAllText(Path.Combine(dir, "stop.png"), "blue");
            File.WriteAllText(Path.Combine(dir, "other", "logo.png"), "green");
            HostRunner.Program.Run("new-project", "VisuFiles");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            // The object Images receives Logo and Stop, and Errors gets one row whose cells hold 1
            // and Overheat.
            HostRunner.Program.Run("create", "3A9C0E51-7B24-4F86-9D13-58E2C6B7A041", "PLC/App", "Images");
            Call("/PLC/App/Images", "AddImage", "Logo", Path.Combine(dir, "logo.png"));
            Call("/PLC/App/Images", "AddImage", "Stop", Path.Combine(dir, "stop.png"));
            HostRunner.Program.Run("create", "5B4A3928-1706-4F5E-8D7C-6B5A49382716", "PLC/App", "Errors");
            Call("/PLC/App/Errors", "SetCell", "0", "0", "1");
            Call("/PLC/App/Errors", "SetCell", "0", "1", "Overheat");
            HostRunner.Program.Run("create", "99E55895-1E71-4555-96F6-717B2DD661AA", "PLC/App", "Manager");
            HostRunner.Program.Run("create", "5C1D7E2A-93B4-4F60-8A1E-6D2F0B7C4E91", "PLC/App/Manager", "TargetVisu");
            Version version = SystemInstances.CompilerVersionMgr.CompilerVersion;
            try
            {
                Assert.True(SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 5, 17, 0), out _));
                string out1 = Path.Combine(dir, "out1");
                Assert.Equal("True", Call("/PLC/App/Manager", "CreateVisualizationFiles", out1, "true"));
                Assert.Equal("blue", File.ReadAllText(Path.Combine(out1, "visu", "stop.png")));
                // Files are expected in a visu subfolder under their own file names, and the error
                // table's row is written as 1;Overheat.
                Assert.Equal("red", File.ReadAllText(Path.Combine(out1, "visu", "logo.png")));
                Assert.Contains("1;Overheat", File.ReadAllText(Path.Combine(out1, "visu", "app.errors.txt")));

                HostRunner.Program.Run("create", "3A9C0E51-7B24-4F86-9D13-58E2C6B7A041", "PLC/App", "Symbols");
                // Logo2 points to other/logo.png, so two images now share the file name logo.png.
                Call("/PLC/App/Symbols", "AddImage", "Logo2", Path.Combine(dir, "other", "logo.png"));
                // Messages are counted first so that only those produced by the second file
                // creation are examined.
                int before = SystemInstances.MessageStorage.GetMessages(null).Length;
                Assert.Equal("True", Call("/PLC/App/Manager", "CreateVisualizationFiles", Path.Combine(dir, "out2"), "true"));
                // Split('\'')[1] takes the text between the first pair of apostrophes; both Logo
                // and Logo2 must be named, in that order, once each.
                Assert.Equal(new[] { "Logo", "Logo2" }, SystemInstances.MessageStorage.GetMessages(null).Skip(before)
                    .Where(m => m.Text.Contains("is downloaded as 'logo.png'")).Select(m => m.Text.Split('\'')[1]));
            }
            finally
            {
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(version, out _);
            }
        }
    }
}
