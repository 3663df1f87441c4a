/*
 * Tests that make an element from a compiled signature, then check its members, a copy's
 * independence, a row-header drag in the editor, the alarm delegates' defaults and the alarm
 * table's column checks. Each test first runs host verbs to make a fresh project with a device and
 * an application. It then compiles a program whose variables become the element type's members and
 * reads that type's signature from the application's compile context. InitData carries the
 * signature into Init, which must run before any member is read. The editor test also puts the
 * element list into a visualization object and closes every view in a finally block, since the
 * collection shares one host.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>The element itself (070's GenericVisualElem) as the host makes it from an element's signature.</summary>
    [Collection("Host")]
    public class GenericVisualElemTests
    {
        /// <summary>What the host hands an element it makes: the element's signature, its name and its visualization.</summary>
        internal class InitData : IVisualElemInitData
        {
            public ISignature Signature { get; set; }
            public string Identifier { get; set; }
            public Guid OwningObjectGuid { get; set; }
            /// <summary>
            /// Always true, so Init is asked for defaults; the first test expects false, 0 and an
            /// empty string for the members.
            /// </summary>
            public bool InitByDefault => true;
            /// <summary>
            /// Always null: no sub-element type is handed to the element.
            /// </summary>
            public ISubElementType SubElementType => null;
        }

        /// <summary>The signature of the element type compiled from the declaration, in a new project's application.</summary>
        internal static ISignature Compile(string stName, string stDeclaration)
        {
            // The file is named after the program, so tests compiling different types write
            // different files in the temp folder; a second run with the same name overwrites it.
            string file = Path.Combine(Path.GetTempPath(), "visuelem-" + stName + ".st");
            // The declaration goes between VAR and END_VAR unchanged, so it must be a list of
            // complete declarations, each ending in a semicolon.
            File.WriteAllText(file, $"PROGRAM {stName}\nVAR {stDeclaration} END_VAR\nEND_PROGRAM\n");
            // Each call starts a new project, so every compile works on an empty one; the verbs
            // below address their objects by the paths PLC and PLC/App made here.
            Run.Run("new-project", "Visu");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            // The program is compiled into the application at PLC/App, and only then does the
            // compile context hold its signature.
            Run.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", file, "PLC/App");
            // The signature is looked up by the same name that was written into the file as the
            // program name.
            return SystemInstances.LanguageModelMgr.GetCompileContext(Run.Find("PLC/App").ObjectGuid).GetSignature(stName);
        }

        [Fact]
        public void AnElementHoldsAValueForEachMemberOfItsSignatureUnderTheCrcOfItsPath()
        {
            ISignature sign = Compile("VisuElemLamp", "m_sApplication : STRING; m_bIsotropic : BOOL; m_iX : INT;");
            Guid visu = Guid.NewGuid();

            var element = new GenericVisualElem();
            // Init takes the Identifier as InstanceName and the signature's name as TypeName, as
            // the next assert shows.
            element.Init(new InitData { Signature = sign, Identifier = "Lamp1", OwningObjectGuid = visu });
            Assert.Equal(new object[] { "VisuElemLamp", "Lamp1", visu }, new object[] { element.TypeName, element.InstanceName, element.OwningObjectGuid });
            // Init leaves the element with an identification of its own that is not empty.
            Assert.NotEqual(Guid.Empty, element.Identification);
            // The old isotropy member's id, as the frame conversion looks for it.
            Assert.Equal(2600327796L, element.GetVisualElemMember("m_bIsotropic").Id);
            // Members are found by name whatever their declared order; unset BOOL, INT and STRING
            // members read as false, 0 and empty.
            Assert.Equal(new object[] { false, 0, "" }, new[] { "m_bIsotropic", "m_iX", "m_sApplication" }.Select(p => element.GetVisualElemMember(p).Value));
            // A name the signature does not declare gives null when creation is not asked for.
            Assert.Null(element.GetVisualElemMember("m_sMissing"));
            // With the flag true, the missing member is made on request and carries the given
            // default value.
            Assert.Equal("Main", element.GetVisualElemMember("m_sMissing", true, "Main").Value);
            // A member made this way also gets a fixed id, compared here with a literal value.
            Assert.Equal(3549563837L, element.GetVisualElemMember("m_nIsotropicType", true, "ANISOTROPIC").Id);

            // A copy's values are its own.
            var copy = (GenericVisualElem)element.Clone();
            copy.GetVisualElemMember("m_iX").Value = 120;
            Assert.Equal(0, element.GetVisualElemMember("m_iX").Value);
            Assert.Equal(120, copy.GetVisualElemMember("m_iX").Value);
            // The description tree shows the values, and again after a change.
            Assert.Equal(0, ((IBasicTypeNode)element.DescriptionTree.TypeNodes[2]).Value);
            element.GetVisualElemMember("m_iX").Value = 7;
            // The same node now reports 7, so the tree follows a member's value after it changes.
            Assert.Equal(7, ((IBasicTypeNode)element.DescriptionTree.TypeNodes[2]).Value);
        }

        [Fact]
        public void ATablesRowHeaderEdgeIsDraggedInTheEditor()
        {
            ISignature sign = Compile("VisuFbElemTable", "ShowRowHeader : BOOL; RowHeaderWidth : INT; RowHeight : INT;");
            // The visualization object made here holds the element list that the editor shows.
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Visu");
            IMetaObjectStub stub = Run.Find("PLC/App/Visu");
            var table = new GenericVisualElem();
            table.Init(new InitData { Signature = sign, Identifier = "Table1", OwningObjectGuid = stub.ObjectGuid });
            // The table spans x 100 to 300 and y 80 to 180; with a header width of 40, the
            // header's right edge lies at 100 + 40 = 140.
            table.SetRect(100, 80, 200, 100);
            table.GetVisualElemMember("ShowRowHeader").Value = true;
            table.GetVisualElemMember("RowHeaderWidth").Value = 40;
            var list = new VisualObjectTests.ElementList();
            list.Add(table);
            ((PELTELOR.ElreVia.VisualObject.VisualObject)SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object).VisualElemList = list;
            try
            {
                var view = (PELTELOR.ElreVia.VisualEditor.CompoundVisualEditor)HostRunner.HostVerbs.OpenEditor("PLC/App/Visu", out _3S.ElreVia.Core.Views.IEditorViewFactory _);
                ((PELTELOR.ElreVia.VisualEditor.VisualEditor)view.VisualEditor).SelectVisualElem(table);
                // The row header's right edge (x 140) dragged to 170: the header is wider, the table stays.
                Run.Run("mouse", "VisualEditor", "140", "120", "down");
                Run.Run("mouse", "VisualEditor", "160", "120");
                Run.Run("mouse", "VisualEditor", "170", "120", "up");
                // The width grows by the drag distance, 40 + (170 − 140) = 70; the move to 160 is
                // only an intermediate position.
                Assert.Equal(70, table.GetVisualElemMember("RowHeaderWidth").Value);
                System.Drawing.Rectangle rect = System.Drawing.Rectangle.Empty;
                // The bounds are still 100, 80, 200, 100: only the header member changed, not the
                // element's rectangle.
                table.GetRect(ref rect, true, true);
                Assert.Equal(new System.Drawing.Rectangle(100, 80, 200, 100), rect);
                // The drag is one undo step, as a resize is.
                view.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
                Assert.Equal(40, table.GetVisualElemMember("RowHeaderWidth").Value);
                // The edit has ended: a click beside the table selects nothing.
                Run.Run("mouse", "VisualEditor", "500", "400", "click");
                Assert.False(table.Selected);
            }
            finally
            {
                // The editor closes with its frame, so no later frame reaches it.
                var frame = (_3S.ElreVia.Host.Frame)SystemInstances.Engine.Frame;
                foreach (_3S.ElreVia.Core.Views.IView view in frame.GetViews())
                    frame.CloseView(view);
                SystemInstances.Engine.Frame = null;
            }
        }

        [Fact]
        public void TheAlarmTableAndBannerDelegatesGiveANewElementTheirSizeAndCallMember()
        {
            var element = new GenericVisualElem();
            // No owning object guid is given here, so the element's owner stays Guid.Empty.
            element.Init(new InitData { Signature = Compile("VisuElemAlarmTable", "m_sApplication : STRING;"), Identifier = "Alarms" });
            var table = (IVisualElemDelegate)ComponentManager.Singleton.CreateInstance(new Guid("0B9363A7-9A1A-4838-B320-C4948A5839D2"));
            table.AfterCreate(element);
            // The signature declares only m_sApplication, and missing members read as null without
            // the create flag, so AfterCreate itself made these three members with 130, 450 and a
            // single space.
            Assert.Equal(new object[] { 130, 450, " " }, new[] { "m_StaticPosition.iHeight", "m_StaticPosition.iWidth", "ComplexElementCall" }.Select(p => element.GetVisualElemMember(p).Value));
            // The banner is one row high; the values already there are overwritten.
            var banner = (IVisualElemDelegate)ComponentManager.Singleton.CreateInstance(new Guid("07F4BD45-60EC-4376-8CD1-D24D8BCD655E"));
            // The banner delegate runs on the same element and replaces the 130 with 25.
            banner.AfterCreate(element);
            Assert.Equal(25, element.GetVisualElemMember("m_StaticPosition.iHeight").Value);
        }

        [Fact]
        public void TheAlarmTableOffersTheMessageAndLatchColumnsItsSelectedGroupsUse()
        {
            // Unlike Compile, this setup also adds an alarm configuration with a group named
            // Motors and a visualization before the program is compiled.
            string file = Path.Combine(Path.GetTempPath(), "visuelem-alarmcolumns.st");
            File.WriteAllText(file, "PROGRAM VisuElemAlarmTable\nVAR m_sApplication : STRING; END_VAR\nEND_PROGRAM\n");
            Run.Run("new-project", "Visu");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0001");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("add-object", "9648A4D4-B4EA-4911-BF8B-CB330FFEE21B", "PLC/App", "Alarm Configuration");
            Run.Run("create", "21F4ED1D-EC95-4666-820E-4ABF64D93D6B", "PLC/App/Alarm Configuration", "Motors");
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Visu");
            Run.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", file, "PLC/App");
            // An alarm of three messages and three latch variables.
            Assert.Equal(0, Run.RunAll(new[] { "call", "$alarm=24DB3D30-991E-4330-9002-3D2815BBA445", "set_ID", "Overheat", "+", "call", "$alarm", "AddMessage", "+", "call", "$alarm", "AddMessage",
                "+", "call", "$alarm", "AddLatchVariable", "+", "call", "/PLC/App/Alarm Configuration/Motors:AlarmGroupObject", "AddAlarm", "$alarm" }));
            int project = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            Guid visu = Run.Find("PLC/App/Visu").ObjectGuid;
            var element = new GenericVisualElem();
            element.Init(new InitData { Signature = SystemInstances.LanguageModelMgr.GetCompileContext(Run.Find("PLC/App").ObjectGuid).GetSignature("VisuElemAlarmTable"), Identifier = "Alarms", OwningObjectGuid = visu });
            // With the create flag and the value Motors, the element gets the group selection that
            // the checker reads; the returned member is not needed.
            element.GetVisualElemMember("AlarmConfiguration.AlarmGroups", true, "Motors");
            var checker = (IDynamicEnumMemberVisibilityChecker)ComponentManager.Singleton.CreateInstance(new Guid("616204A5-439C-4A80-8D64-A215B53435F4"));
            // The checker is given the project, the visualization and the element before IsVisible
            // is asked.
            checker.Initialize(project, visu, element, null);
            // A condition reads "name,operator,number": the counts reach 3, so ">=,3" holds and
            // ">=,4" does not.
            Assert.True(checker.IsVisible("CountMessageColumns,>=,3"));
            Assert.False(checker.IsVisible("CountMessageColumns,>=,4"));
            Assert.True(checker.IsVisible("CountLatchVars,>=,3"));
            Assert.False(checker.IsVisible("CountLatchVars,>=,4"));
            // A form the checker does not read leaves the column visible.
            Assert.True(checker.IsVisible("CountLatchVars, >=, 9"));
        }
    }
}
