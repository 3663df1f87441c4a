/*
 * Exercises the visualization back end inside the shared host. Each test uses HostRunner commands
 * to build a project, a device, an application and usually a visualization. It compiles small
 * Structured Text programs into the application so their signatures exist. It then creates the
 * component under test from its type guid or, for non-public checkers, by reflection on the
 * VisualObject assembly. Visual elements are built on a compiled signature through the InitData
 * stub and gathered in ElementList.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Host;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The visualization object's back end (072) as the host joins it: its stored settings and data and its services, created by their type guids.</summary>
    [Collection("Host")]
    public class VisualObjectTests
    {
        /// <summary>
        /// Created by type guid, the settings start at none; the clone keeps the keypad type but
        /// comes back with PositionX null, while the original still holds "120".
        /// </summary>
        [Fact]
        public void NumpadSettingsKeepTheirTypeButNotTheirPositionInACopy()
        {
            var settings = (VisualManagerGlobalOpenNumpadKeypadSettings)ComponentManager.Singleton.CreateInstance(new Guid("422ED780-41E9-4352-8132-B322B16154C1"));
            Assert.Equal(GlobalOpenNumpadKeypadType.none, settings.GlobalOpenNumpadKeypadType);
            settings.GlobalOpenNumpadKeypadType = GlobalOpenNumpadKeypadType.Hex;
            settings.PositionX = "120";
            var copy = (VisualManagerGlobalOpenNumpadKeypadSettings)settings.Clone();
            Assert.Equal(GlobalOpenNumpadKeypadType.Hex, copy.GlobalOpenNumpadKeypadType);
            Assert.Null(copy.PositionX);
            Assert.Equal("120", settings.PositionX);
        }

        /// <summary>
        /// Adds two visualizations through the same factory guid below the application and reads
        /// the second back: it bears its given name and has no elements. A third added straight
        /// under the device makes the host throw InvalidOperationException.
        /// </summary>
        [Fact]
        public void VisualizationsAreAddedThroughTheirFactoryBelowAnApplicationOnly()
        {
            // Tests in the Host collection share one engine, so a primary project is created only
            // when none exists yet.
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
                HostRunner.Program.Run("new-project", "Visu");
            // A unique device name keeps this device apart from devices other tests added to the
            // same shared project.
            string device = "PLC" + Guid.NewGuid().ToString("N");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", device, "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", device, "App");
            const string factory = "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4";
            HostRunner.Program.Run("add-object", factory, device + "/App", "MainVisu");
            HostRunner.Program.Run("add-object", factory, device + "/App", "Visu2");
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            // Find resolves the slash path to an object guid; GetObjectToRead loads its meta
            // object by project handle, and Object is the visualization itself.
            var visu = (IVisualObject)SystemInstances.ObjectMgr.GetObjectToRead(h, HostRunner.Program.Find(device + "/App/Visu2").ObjectGuid).Object;
            Assert.Equal("Visu2", visu.MetaObject.Name);
            Assert.Empty(visu.VisualElemList);
            Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("add-object", factory, device, "BadVisu"));
        }

        /// <summary>
        /// Trace of the range: 0x30000 and 0x40000 come first, and the loop takes every further
        /// step up to 0x1010000, so 255 ids are handed out in all. The next step, 0x1020000, is
        /// past the last valid id 0x101FFFF, so NextId throws instead of returning it.
        /// </summary>
        [Fact]
        public void IdRangeHandsOutIdsStepwiseUntilItsEndAndRefusesAnUnsetRange()
        {
            // Mask 0xFF0000 from 0x20000: ids from 0x30000 in steps of 0x10000, up to 0x101FFFF.
            var ids = new IdCalculationHelper(0x20000, 0xFF0000);
            Assert.Equal(0x30000, ids.NextId());
            Assert.Equal(0x40000, ids.NextId());
            Assert.True(ids.IsValidId(0x101FFFF));
            Assert.False(ids.IsValidId(0x1020000));
            for (long id = 0x50000; id < 0x101FFFF; id += 0x10000)
                Assert.Equal(id, ids.NextId());
            Assert.Equal("IdsExceededException", Record.Exception(() => ids.NextId()).GetType().Name);
            // A range the host created from storage without values hands out nothing.
            var unset = (IdCalculationHelper)ComponentManager.Singleton.CreateInstance(new Guid("2E25EBE8-BD76-4922-82A8-9E4B7CA5F741"));
            Assert.Throws<InvalidOperationException>(() => unset.NextId());
        }

        /// <summary>
        /// Opens a second project named "Standard" in its own temporary folder as the library and
        /// closes it in the finally block, so the shared engine does not keep it for later tests.
        /// The searcher must list that project once, though the manager names it twice in different
        /// case, and must leave out the reference no open project matches.
        /// </summary>
        [Fact]
        public void ReferencedLibrariesAreTheOpenLibraryProjectsOnceAndUnknownOnesAreDropped()
        {
            IProject library = SystemInstances.Engine.Projects.CreateProject(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName, "Standard", new Guid[0]);
            try
            {
                if (SystemInstances.Engine.Projects.PrimaryProject == null)
                    HostRunner.Program.Run("new-project", "Visu");
                int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                IObjectManager om = SystemInstances.ObjectMgr;
                // Objects go straight through the object manager here: Guid.Empty as parent puts
                // the device at the project root, and each call returns the new guid used as the
                // next parent.
                Guid plc = om.AddObject(h, Guid.Empty, Guid.NewGuid(), new DeviceObject(4096, "1000 0010", "1.0.0.0"), "PLC" + Guid.NewGuid().ToString("N"), -1);
                Guid app = om.AddObject(h, plc, Guid.NewGuid(), new ApplicationObject(), "App", -1);
                var manager = new LibManObject();
                // The library by its id in another case, again as it is, and one that no open project is.
                manager.AddLibrary(library.Id.ToUpperInvariant());
                manager.AddLibrary(library.Id);
                manager.AddLibrary("Util, 3.5.0.0 (System)");
                om.AddObject(h, app, Guid.NewGuid(), manager, "Library Manager", -1);

                // The searcher is given the project handle and the application holding the library
                // manager; AllLibraryProjects must then equal the one-element array.
                var searcher = (IReferencedLibrariesSearcher)ComponentManager.Singleton.CreateInstance(new Guid("1FC3F153-5BE3-4d1f-B60B-EDCCC30E4745"));
                searcher.Initialize(h, app);
                Assert.Equal(new[] { library }, searcher.AllLibraryProjects);
            }
            finally
            {
                library.Close();
            }
        }

        /// <summary>
        /// The least init data these tests give a GenericVisualElem: a compiled signature, an
        /// identifier and the owning visualization's guid, with InitByDefault fixed to true and no
        /// sub-element type.
        /// </summary>
        private class InitData : IVisualElemInitData
        {
            public ISignature Signature { get; set; }
            public string Identifier { get; set; }
            public Guid OwningObjectGuid { get; set; }
            public bool InitByDefault => true;
            public ISubElementType SubElementType => null;
        }

        /// <summary>
        /// The check's first argument is the check name and two member names, separated by
        /// semicolons. The width is never assigned, and a %s format gives no message while %d gives
        /// a warning tied to the visualization's guid. Naming a member the element lacks gives an
        /// Information message instead.
        /// </summary>
        [Fact]
        public void TheLabelFormatCheckWarnsOfAnIntegerFormatForAWidthBelowOneAndOfAMissingValue()
        {
            string file = Path.Combine(Path.GetTempPath(), "visuobject-label.st");
            File.WriteAllText(file, "PROGRAM VisuFbLabel\nVAR m_rWidth : REAL; m_sFormat : STRING; END_VAR\nEND_PROGRAM\n");
            HostRunner.Program.Run("new-project", "Visu");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "MainVisu");
            // Compiling the source into PLC/App makes VisuFbLabel known to the application's
            // compile context, which GetSignature reads below.
            HostRunner.Program.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", file, "PLC/App");
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var visu = (IVisualObject)SystemInstances.ObjectMgr.GetObjectToRead(h, HostRunner.Program.Find("PLC/App/MainVisu").ObjectGuid).Object;
            var label = new GenericVisualElem();
            label.Init(new InitData { Signature = SystemInstances.LanguageModelMgr.GetCompileContext(HostRunner.Program.Find("PLC/App").ObjectGuid).GetSignature("VisuFbLabel"), Identifier = "Label1", OwningObjectGuid = visu.MetaObject.ObjectGuid });

            var check = (IVisualElemAdditionalCheck)ComponentManager.Singleton.CreateInstance(new Guid("A7CCE5CD-EEC4-4B62-A86D-052812932673"));
            check.Initialize("LabelFormatCheck;m_rWidth;m_sFormat", label, visu);
            label.GetVisualElemMember("m_sFormat").Value = "%s";
            Assert.Null(check.Check());
            label.GetVisualElemMember("m_sFormat").Value = "%d";
            IMessage mismatch = check.Check();
            Assert.Equal(new object[] { Severity.Warning, "The value format of the element does not fit its width.", visu.MetaObject.ObjectGuid },
                new object[] { mismatch.Severity, mismatch.Text, mismatch.ObjectGuid });
            // Initialize can be called again on the same check to retarget it; m_sMissing is not a
            // member of the element.
            check.Initialize("LabelFormatCheck;m_rWidth;m_sMissing", label, visu);
            Assert.Equal(Severity.Information, check.Check().Severity);
        }

        /// <summary>
        /// A width of 0.25 has two decimals: %5.2f shows two and passes, while %5.1f shows one and
        /// gets a warning.
        /// </summary>
        [Fact]
        public void TheLabelFormatCheckWarnsOfFewerDecimalsThanTheWidthHas()
        {
            string file = Path.Combine(Path.GetTempPath(), "visuobject-decimals.st");
            File.WriteAllText(file, "PROGRAM VisuFbLabel\nVAR m_rWidth : REAL; m_sFormat : STRING; END_VAR\nEND_PROGRAM\n");
            HostRunner.Program.Run("new-project", "Visu");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "MainVisu");
            HostRunner.Program.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", file, "PLC/App");
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var visu = (IVisualObject)SystemInstances.ObjectMgr.GetObjectToRead(h, HostRunner.Program.Find("PLC/App/MainVisu").ObjectGuid).Object;
            var label = new GenericVisualElem();
            label.Init(new InitData { Signature = SystemInstances.LanguageModelMgr.GetCompileContext(HostRunner.Program.Find("PLC/App").ObjectGuid).GetSignature("VisuFbLabel"), Identifier = "Label1", OwningObjectGuid = visu.MetaObject.ObjectGuid });
            var check = (IVisualElemAdditionalCheck)ComponentManager.Singleton.CreateInstance(new Guid("A7CCE5CD-EEC4-4B62-A86D-052812932673"));
            check.Initialize("LabelFormatCheck;m_rWidth;m_sFormat", label, visu);
            label.GetVisualElemMember("m_rWidth").Value = 0.25f;
            label.GetVisualElemMember("m_sFormat").Value = "%5.2f";
            Assert.Null(check.Check());
            label.GetVisualElemMember("m_sFormat").Value = "%5.1f";
            Assert.Equal(Severity.Warning, check.Check().Severity);
        }

        /// <summary>
        /// The public constructor creates one list and hands it to the private one, which passes it
        /// to the base and keeps the same reference. Add therefore appends to the list the base
        /// exposes, and Count grows with each Add.
        /// </summary>
        internal class ElementList : PELTELOR.ElreVia.VisualElem.VisualElemList
        {
            private readonly System.Collections.Generic.List<IVisualElem> _elements;

            public ElementList() : this(new System.Collections.Generic.List<IVisualElem>()) { }

            private ElementList(System.Collections.Generic.List<IVisualElem> elements) : base(elements) => _elements = elements;

            public void Add(IVisualElem elem) => _elements.Add(elem);
        }

        /// <summary>A login visualization in an application that knows a label and a meter.</summary>
        internal static VisualObject LoginVisu(out ICompileContext context)
        {
            // Every call writes its sources to a newly named folder and starts a new project, so
            // repeated calls never share files or objects.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(dir, "label.st"), "PROGRAM VisuFbLabel\nVAR m_sText : STRING; END_VAR\nEND_PROGRAM\n");
            File.WriteAllText(Path.Combine(dir, "meter.st"), "PROGRAM VisuFbElemMeter\nVAR m_rValue : REAL; END_VAR\nEND_PROGRAM\n");
            HostRunner.Program.Run("new-project", "Visu");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Login");
            // Both programs are compiled into the application, so the compile context returned
            // through the out parameter gives signatures for a label and a meter.
            HostRunner.Program.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", Path.Combine(dir, "label.st"), "PLC/App");
            HostRunner.Program.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", Path.Combine(dir, "meter.st"), "PLC/App");
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var visu = (VisualObject)SystemInstances.ObjectMgr.GetObjectToRead(h, HostRunner.Program.Find("PLC/App/Login").ObjectGuid).Object;
            context = SystemInstances.LanguageModelMgr.GetCompileContext(HostRunner.Program.Find("PLC/App").ObjectGuid);
            return visu;
        }

        /// <summary>
        /// Two labels carry $USERNAME$ and $USERNAME_STAR$, and a meter carries no text. The check
        /// counts both placeholders as one family used twice and reports it first; then it reports
        /// the meter as unsupported.
        /// </summary>
        [Fact]
        public void TheLoginVisuCheckReportsAPlaceholderFamilyUsedTwiceAndAnUnsupportedElement()
        {
            VisualObject visu = LoginVisu(out ICompileContext context);
            var elements = new ElementList();
            foreach (string text in new[] { "$USERNAME$", "$USERNAME_STAR$", null })
            {
                var elem = new GenericVisualElem();
                // A null text picks the meter signature; the identifiers come out as E0, E1 and E2
                // because Count grows with each Add.
                elem.Init(new InitData { Signature = context.GetSignature(text == null ? "VisuFbElemMeter" : "VisuFbLabel"), Identifier = "E" + elements.Count, OwningObjectGuid = visu.MetaObject.ObjectGuid });
                if (text != null)
                    elem.GetVisualElemMember("m_sText").Value = text;
                elements.Add(elem);
            }
            visu.VisualElemList = elements;

            var check = (CheckElementsForLoginVisu)ComponentManager.Singleton.CreateInstance(new Guid("AA08A675-E887-4B7F-9B65-575EBBBDCF8C"));
            Assert.Equal(new[] { "The placeholder $USERNAME$ is used more than once.", "The element 'VisuFbElemMeter' is not supported in a login visualization." },
                check.CheckElements(visu).Select(e => e.Text));
        }

        /// <summary>
        /// Checks one visualization with a single $USERNAME$ label twice; both runs report nothing,
        /// so a placeholder seen in the first run is not counted again in the second.
        /// </summary>
        [Fact]
        public void TheLoginVisuCheckFindsNoDuplicateWhenItChecksTheSameVisuAgain()
        {
            VisualObject visu = LoginVisu(out ICompileContext context);
            var elements = new ElementList();
            var label = new GenericVisualElem();
            label.Init(new InitData { Signature = context.GetSignature("VisuFbLabel"), Identifier = "E0", OwningObjectGuid = visu.MetaObject.ObjectGuid });
            label.GetVisualElemMember("m_sText").Value = "$USERNAME$";
            elements.Add(label);
            visu.VisualElemList = elements;

            var check = (CheckElementsForLoginVisu)ComponentManager.Singleton.CreateInstance(new Guid("AA08A675-E887-4B7F-9B65-575EBBBDCF8C"));
            Assert.Empty(check.CheckElements(visu));
            Assert.Empty(check.CheckElements(visu));
        }

        /// <summary>
        /// Creates an image pool named Images holding Logo. It then marks the element's first type
        /// node as an image editor so its value is checked as an image id. Five ids are checked
        /// against element index 7.
        /// </summary>
        [Fact]
        public void TheStaticImageCheckWarnsOfAnImageIdThatNoImagePoolHolds()
        {
            string file = Path.Combine(Path.GetTempPath(), "visuobject-image.st");
            File.WriteAllText(file, "PROGRAM VisuFbImage\nVAR m_sImage : STRING; END_VAR\nEND_PROGRAM\n");
            HostRunner.Program.Run("new-project", "Visu");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "MainVisu");
            // The create command adds the image pool below the application, and the call command
            // runs its AddImage method with a name and a file.
            HostRunner.Program.Run("create", "3A9C0E51-7B24-4F86-9D13-58E2C6B7A041", "PLC/App", "Images");
            HostRunner.Program.Run("call", "/PLC/App/Images", "AddImage", "Logo", "logo.png");
            HostRunner.Program.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", file, "PLC/App");
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            IMetaObject visu = SystemInstances.ObjectMgr.GetObjectToRead(h, HostRunner.Program.Find("PLC/App/MainVisu").ObjectGuid);
            var image = new GenericVisualElem();
            image.Init(new InitData { Signature = SystemInstances.LanguageModelMgr.GetCompileContext(HostRunner.Program.Find("PLC/App").ObjectGuid).GetSignature("VisuFbImage"), Identifier = "Image1", OwningObjectGuid = visu.ObjectGuid });
            var node = (IBasicTypeNode)image.DescriptionTree.TypeNodes[0];
            ((TypeNodeAttributes)node.Attributes).AddAttribute("EditorType", "Image");

            var errors = new VisualErrorList();
            // The checker type is not public, so it is looked up by name in the VisualObject
            // assembly and created with Activator's nonPublic flag.
            var check = (IVisualConstraintChecker2)Activator.CreateInstance(typeof(VisualObject).Assembly.GetType("PELTELOR.ElreVia.VisualObject.UnresolvedStaticImageIDConstraintChecker"), true);
            // Only the error list and the visualization are passed; warnings are written into
            // errors.
            check.Init(null, errors, null, visu, null);
            foreach (var id in new[] { "Logo", "Images.Logo", "", "Missing", "Other.Logo" })
            {
                node.Value = id;
                check.Check(node, image, 7);
            }
            // Distinct leaves one text, and the count of 2 shows that two of the five ids produced
            // it, each naming element 7.
            Assert.Equal(new[] { "Warning: The image ID of the element names no image in the image pools. (element 7)" }, errors.Errors.Distinct());
            Assert.Equal(2, errors.Errors.Count);
        }

        /// <summary>
        /// For each call the lambda adds a visualization and fills it with elements whose two
        /// members hold expressions. It stores the object and reads it back, then runs the
        /// used-variables checker against a fresh cache. It returns each listed variable's factor
        /// in element and member order, so Lamp gives 1 and 1 and Histogram gives 100 and 1.
        /// </summary>
        [Fact]
        public void TheUsedVariablesCheckCountsEachExpressionWithItsElementsFactor()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            HostRunner.Program.Run("new-project", "Visu");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            foreach (string pou in new[] { "Lamp", "Histogram", "Table" })
            {
                File.WriteAllText(Path.Combine(dir, pou + ".st"), "PROGRAM " + pou + "\nVAR m_sA : STRING; m_sB : STRING; END_VAR\nEND_PROGRAM\n");
                HostRunner.Program.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", Path.Combine(dir, pou + ".st"), "PLC/App");
            }
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            ICompileContext context = SystemInstances.LanguageModelMgr.GetCompileContext(HostRunner.Program.Find("PLC/App").ObjectGuid);
            Func<string, string[], int[]> count = (visuName, elements) =>
            {
                HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", visuName);
                IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(h, HostRunner.Program.Find("PLC/App/" + visuName).ObjectGuid);
                var list = new ElementList();
                foreach (string pou in elements)
                {
                    var elem = new GenericVisualElem();
                    elem.Init(new InitData { Signature = context.GetSignature(pou), Identifier = pou, OwningObjectGuid = mo.ObjectGuid });
                    // Only the table's first member names the row through INDEX; every other
                    // member holds a plain path built from the program name.
                    elem.GetVisualElemMember("m_sA").Value = pou == "Table" ? "PLC_PRG.arr[INDEX]" : "PLC_PRG.a" + pou;
                    elem.GetVisualElemMember("m_sB").Value = "PLC_PRG.b" + pou;
                    list.Add(elem);
                }
                ((VisualObject)mo.Object).VisualElemList = list;
                SystemInstances.ObjectMgr.SetObject(mo, true, null);
                // The object is read back after SetObject, so the attributes below and the check
                // work on the stored object.
                mo = SystemInstances.ObjectMgr.GetObjectToRead(h, mo.ObjectGuid);
                // The values are expressions: their type nodes accept one (the compiler here gives variables no attributes).
                foreach (IVisualElem elem in ((IVisualObject)mo.Object).VisualElemList)
                    foreach (TypeNode node in elem.DescriptionTree.TypeNodes)
                        node.Attributes.AddAttribute("ExpressionAllowed", "");

                // The cache and checker types are not public; both are created by reflection, and
                // GetVariableList is invoked the same way.
                Type part = typeof(VisualObject).Assembly.GetType("PELTELOR.ElreVia.VisualObject.VisualConstraintCheckerCache");
                var cache = (IVisualConstraintCheckerCache)Activator.CreateInstance(part, true);
                var check = (IVisualConstraintChecker3)Activator.CreateInstance(typeof(VisualObject).Assembly.GetType("PELTELOR.ElreVia.VisualObject.VisualizationUsedVariablesConstraintChecker"), true);
                // Init gets the cache, the visualization, the project handle and the application
                // guid; the remaining arguments stay null or Guid.Empty.
                check.Init(null, null, cache, mo, null, h, HostRunner.Program.Find("PLC/App").ObjectGuid, Guid.Empty);
                ((IVisualConstraintCheckerUpdateObject2)check).CheckOfSingleVisualObjectCompleted();
                return ((IVisualVariableInfo[])part.GetMethod("GetVariableList").Invoke(cache, new object[] { mo })).Select(v => v.Factor).ToArray();
            };
            // A histogram's first expression stands for its 100 values.
            Assert.Equal(new[] { 1, 1, 100, 1 }, count("Panel", new[] { "Lamp", "Histogram" }));
            // A table's expression that names the row (INDEX) stands for its cells and is not counted itself (the table's
            // delegate reads its columns); its other expression counts once.
            Assert.Equal(new[] { 1 }, count("Grid", new[] { "Table" }));
        }
    }
}
