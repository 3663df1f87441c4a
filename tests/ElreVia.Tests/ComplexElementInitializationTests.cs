using System;
using System.IO;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Host;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem.XYChart;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The complex-element init providers of the visualization object (072), created by their type guids as the host's code generation creates them, asked for an element's init code.</summary>
    [Collection("Host")]
    public class ComplexElementInitializationTests
    {
        /// <summary>
        /// Creates a project holding a device of type 4096 under the root, an application below it
        /// and a visualization below that. It then reads the visualization's meta object back by
        /// its path, which is the object every provider is initialized with.
        /// </summary>
        private static IMetaObject NewVisualization()
        {
            HostRunner.Program.Run("new-project", "Visu");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "MainVisu");
            return SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, HostRunner.Program.Find("PLC/App/MainVisu").ObjectGuid);
        }

        /// <summary>
        /// Minimal init data: Signature and SubElementType are null and InitByDefault is false, so
        /// only the type name, identifier and owning object reach Init.
        /// </summary>
        private class InitData : IVisualElemInitData2
        {
            public string TypeName { get; set; }
            public ISignature Signature => null;
            public string Identifier { get; set; }
            public Guid OwningObjectGuid { get; set; }
            public bool InitByDefault => false;
            public ISubElementType SubElementType => null;
        }

        [Fact]
        public void TheHistogramRegistersEachArrayElementAndRefusesAnArrayWithoutItsBounds()
        {
            IMetaObject visu = NewVisualization();
            var histogram = new GenericVisualElem();
            histogram.Init(new InitData { TypeName = "VisuFbHistogram", Identifier = "Histogram1", OwningObjectGuid = visu.ObjectGuid });
            // The bounds 1 and 10 set here come back in the generated code as iEndIndex := 10 and
            // as the loop FOR i := 1 TO 10.
            histogram.GetVisualElemMember("m_DataArrayType.iStartIndex", true, 1);
            histogram.GetVisualElemMember("m_DataArrayType.iEndIndex", true, 10);
            histogram.GetVisualElemMember("m_DataArrayType.dwVarType", true, 9);
            var provider = (IComplexElementInitializationProvider2)ComponentManager.Singleton.CreateInstance(new Guid("96DB6EF0-7924-4c65-912F-5CFFCECFA56E"));
            provider.Initialize(visu, histogram, "PLC_PRG.arValues", "Histogram1_Init", false);
            provider.SetSourcePosition(3);

            Assert.StartsWith("{implicit}FUNCTION_BLOCK Histogram1_Init EXTENDS", provider.GenerateInitFbDeclaration());
            string code = provider.GenerateInitFbInitializeImplementation("ElementCall", false);
            Assert.Contains("pHistogram^.m_DataArrayType.iEndIndex := 10;", code);
            Assert.Contains("pHistogram^.m_DataArrayType.pVar := ADR({p 3}PLC_PRG.arValues);", code);
            Assert.Contains("FOR i := 1 TO 10 DO", code);

            var flat = new GenericVisualElem();
            flat.Init(new InitData { TypeName = "VisuFbHistogram", Identifier = "Histogram2", OwningObjectGuid = visu.ObjectGuid });
            flat.GetVisualElemMember("m_DataArrayType.iStartIndex", true, 1);
            // A separate provider instance is created and initialized for the second element
            // rather than reusing the first.
            var second = (IComplexElementInitializationProvider)ComponentManager.Singleton.CreateInstance(new Guid("96DB6EF0-7924-4c65-912F-5CFFCECFA56E"));
            second.Initialize(visu, flat, "PLC_PRG.arValues", "Histogram2_Init", false);
            Assert.Equal("{error 'VisuFbHistogram: only one-dimensional arrays can be shown.' show_compile}", second.GenerateInitFbInitializeImplementation("ElementCall", false));
        }

        [Fact]
        public void TheXYChartFeedsItsAxesAndCurvesAndReportsAChartWithoutCurves()
        {
            IMetaObject visu = NewVisualization();
            var chart = new GenericVisualElem();
            chart.Init(new InitData { TypeName = "VisuFbXYChart", Identifier = "Chart1", OwningObjectGuid = visu.ObjectGuid });
            // Two axes, X with a maximum of 10 and a left-side Speed axis with a maximum of
            // 1500.5. The curve uses the Speed axis and takes X and Y from one-dimensional arrays
            // with upper bound 99.
            var time = new XYChartPropertiesAxis { AxisName = "Time", AxisPosition = EXYAxisPosition.XAxis, MaxValue = 10 };
            var speed = new XYChartPropertiesAxis { AxisName = "Speed", AxisPosition = EXYAxisPosition.LeftSide, MaxValue = 1500.5 };
            var motor = new XYChartPropertiesCurve { CurveName = "Motor", AxisToUse = "Speed", DataXVariable = "PLC_PRG.arTime", DataYVariable = "PLC_PRG.arSpeed", ArrayDimX = 1, ArrayDimY = 1, UpperBorderX1 = 99, UpperBorderY1 = 99 };
            var packet = new XYChartPropertiesPacket { UpdateType = EXYUpdateType.Variable, VariableUpdate = "PLC_PRG.xUpdate", Axes = new IXYChartPropertiesAxis[] { time, speed }, Curves = new IXYChartPropertiesCurve[] { motor } };
            var provider = (IComplexElementInitializationProvider2)ComponentManager.Singleton.CreateInstance(new Guid("C387B6E6-5FD2-4468-875D-03B5F0D6947A"));
            provider.Initialize(visu, chart, new XYChartPropertiesPacketContainer(packet), "Chart1_Init", false);
            provider.SetSourcePosition(5);

            // Two axes give the axis array the bounds 0..1.
            Assert.Contains("_axisLocVar : ARRAY [0..1] OF", provider.GenerateInitFbDeclaration());
            string code = provider.GenerateInitFbInitializeImplementation("ElementCall", false);
            // The non-integer maximum 1500.5 and the update variable are copied into the body as
            // literal text.
            Assert.Contains("1500.5", code);
            Assert.Contains("PLC_PRG.xUpdate", code);

            var empty = (IComplexElementInitializationProvider)ComponentManager.Singleton.CreateInstance(new Guid("C387B6E6-5FD2-4468-875D-03B5F0D6947A"));
            // This packet has the same element and axes but no curves and no update setting. The
            // error names the element, Chart1, not the block name Chart2_Init.
            empty.Initialize(visu, chart, new XYChartPropertiesPacketContainer(new XYChartPropertiesPacket { Axes = packet.Axes }), "Chart2_Init", false);
            Assert.Contains("{error 'Chart1: the XY chart has no curves.' show_compile}", empty.GenerateInitFbInitializeImplementation("ElementCall", false));
        }

        [Fact]
        public void AnHtml5ControlInstalledInASourceIsFoundByItsTypeName()
        {
            // A unique temp directory holds one control, laid out as
            // Html5Controls/<name>/<name>.html5control.xml.
            string dir = Path.Combine(Path.GetTempPath(), "visuhtml5find-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Html5Controls", "Gauge5"));
            File.WriteAllText(Path.Combine(dir, "Html5Controls", "Gauge5", "Gauge5.html5control.xml"),
                "<Html5Control><General><Name>Gauge5</Name><Company>Example</Company><Version>1.2.0</Version></General></Html5Control>");
            // The repository is a shared system instance, so the source added below is removed in
            // finally to keep it out of other tests.
            var repository = (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));
            IRepositorySource source = repository.Sources.AddRepositorySource("Html5Find", dir, false);
            try
            {
                // The lookup matches the control's Name without regard to case, so gauge5 finds
                // Gauge5; Company is read from the General section.
                Assert.Equal("Example", (repository.FindInstalledElement("gauge5") as IHtml5VisualElementIdentification)?.Company);
                // A name that matches no installed control gives null.
                Assert.Null(repository.FindInstalledElement("Meter5"));
            }
            finally
            {
                repository.Sources.RemoveRepositorySource(source, true);
            }
        }

        [Fact]
        public void TheAlarmTableFiltersTheAlarmsOfItsTwoGroupsAndReportsAGroupThatIsMissing()
        {
            // Builds a project under compiler version 3.5.17 with an alarm configuration holding
            // two alarm groups, Motors and Pumps, and a visualization in the same application.
            HostRunner.Program.Run("new-project", "Alarms");
            HostRunner.Program.Run("set-compiler-version", "3.5.17.0");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0001");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("add-object", "9648A4D4-B4EA-4911-BF8B-CB330FFEE21B", "PLC/App", "Alarm Configuration");
            HostRunner.Program.Run("create", "21F4ED1D-EC95-4666-820E-4ABF64D93D6B", "PLC/App/Alarm Configuration", "Motors");
            HostRunner.Program.Run("create", "21F4ED1D-EC95-4666-820E-4ABF64D93D6B", "PLC/App/Alarm Configuration", "Pumps");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Visu");
            IMetaObject visu = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, HostRunner.Program.Find("PLC/App/Visu").ObjectGuid);
            var table = new GenericVisualElem();
            table.Init(new InitData { TypeName = "VisuElemAlarmTable", Identifier = "Alarms", OwningObjectGuid = visu.ObjectGuid });
            // The groups are given as one comma-separated string. The returned member is kept so
            // later steps can change its value before creating the next provider.
            IVisualElemMember groups = table.GetVisualElemMember("AlarmConfiguration.AlarmGroups", true, "Motors,Pumps");
            var provider = (IComplexElementInitializationProvider)ComponentManager.Singleton.CreateInstance(new Guid("A07B08D1-A8F1-41b0-B1DB-B01B8A7472E3"));
            // The alarm table takes no data variable, so null is passed.
            provider.Initialize(visu, table, null, "Alarms_Init", false);

            // The two names in the list give iCountAlarmGroups := 2.
            Assert.Contains("iCountAlarmGroups : INT := 2;", provider.GenerateInitFbDeclaration());
            string code = provider.GenerateInitFbInitializeImplementation("ElementCall", false);
            // Names fill gen_sarrName from index 0, so Pumps, the second name, lands at index 1.
            Assert.Contains("gen_sarrName[1] := 'Pumps';", code);
            // Each group is reached through the global instance named after it,
            // gen_Inst_<name>_AlarmGroup.
            Assert.Contains("__Alm__GVL.g_inst.gen_Inst_Motors_AlarmGroup.GetAlarms();", code);

            // Setting the member's value is enough: the next provider initialized with the table
            // reads the new list.
            groups.Value = "Motors,Missing";
            var second = (IComplexElementInitializationProvider)ComponentManager.Singleton.CreateInstance(new Guid("A07B08D1-A8F1-41b0-B1DB-B01B8A7472E3"));
            second.Initialize(visu, table, null, "Alarms2_Init", false);
            Assert.Equal("{error 'The alarm group Missing was not found.' show_compile}", second.GenerateInitFbInitializeImplementation("ElementCall", false));

            // Before 3.5.1 the table reads a group's pointer array of all its alarms, as 002's group code declares it.
            Version version = SystemInstances.CompilerVersionMgr.CompilerVersion;
            try
            {
                HostRunner.Program.Run("set-compiler-version", "3.5.0.0");
                groups.Value = "Motors";
                var old = (IComplexElementInitializationProvider)ComponentManager.Singleton.CreateInstance(new Guid("A07B08D1-A8F1-41b0-B1DB-B01B8A7472E3"));
                old.Initialize(visu, table, null, "Alarms3_Init", false);
                Assert.Contains("__Alm__GVL.g_inst.gen_Inst_Motors_AlarmGroup.gen_ArrAllAlarmsAndEvents[i]^", old.GenerateInitFbInitializeImplementation("ElementCall", false));
            }
            finally
            {
                // Restores the compiler version that was read before the try.
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(version, out _);
            }
        }

        [Fact]
        public void TheTableGivesEachColumnItsCellsAndDataAndReportsAColumnWithoutVariable()
        {
            // No new project is created here; the visualization goes into PLC/App of the current
            // primary project.
            ISignature sign = GenericVisualElemTests.Compile("VisuFbElemTable", "FirstRowIndex : INT;");
            HostRunner.Program.Run("set-compiler-version", "3.5.17.0");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "MainVisu");
            IMetaObject visu = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, HostRunner.Program.Find("PLC/App/MainVisu").ObjectGuid);
            var table = new GenericVisualElem();
            table.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = "Table1", OwningObjectGuid = visu.ObjectGuid });
            table.GetVisualElemMember("m_StaticPosition.iHeight", true, 102);
            IVisualElemMember columns = table.GetVisualElemMember("Columns.iColumnCount", true, 2);
            table.GetVisualElemMember("Columns.Column.[0].Selected", true, true);
            // Column variables hold the literal INDEX, which the generated code replaces with a
            // row index.
            table.GetVisualElemMember("Columns.Column.[0].Variable", true, "PLC_PRG.arData[INDEX].iValue");
            table.GetVisualElemMember("Columns.Column.[1].Selected", true, true);
            table.GetVisualElemMember("Columns.Column.[1].Variable", true, "PLC_PRG.arData[INDEX].sName");
            // One language model builder is shared by every provider that the local Provider
            // function creates.
            var builder = (ILanguageModelBuilder3)SystemInstances.LanguageModelMgr.CreateLanguageModelBuilder();
            // Creates a provider and, in order, gives it the shared builder, initializes it with
            // the table, the array variable and the block name, and sets source position 3.
            IComplexElementInitializationProvider3 Provider(string stFbName)
            {
                var provider = (IComplexElementInitializationProvider3)ComponentManager.Singleton.CreateInstance(new Guid("DEA974F4-CEED-4772-96F3-926574740788"));
                provider.SetLmBuilder(builder);
                provider.Initialize(visu, table, "PLC_PRG.arData", stFbName, false);
                provider.SetSourcePosition(3);
                return provider;
            }

            IComplexElementInitializationProvider3 first = Provider("Table1_Init");
            Assert.Contains("mTempElemsSimple1 : ARRAY[0..5] OF VisuFbElemSimple;", first.GenerateInitFbDeclaration());
            string code = first.GenerateInitFbInitializeImplementation("ElementCall", false);
            // In the result binding INDEX becomes iCurrArrayIndex, and {p 3} marks the source
            // position.
            Assert.Contains("pElementCallParam^.xwResult := ADR({p 3}PLC_PRG.arData[iCurrArrayIndex].sName);", code);
            // For a variable's text, the INDEX replacement is left to the table's
            // prvReplaceRowIndex at run time, called with the loop index i.
            Assert.Contains("sVariable := pTable^.prvReplaceRowIndex('PLC_PRG.arData[INDEX].iValue', i);", code);
            Assert.DoesNotContain("has no variable", code);

            // Raising the count to 3 adds column 2, which is selected but has no variable; the
            // error counts columns from 0.
            columns.Value = 3;
            table.GetVisualElemMember("Columns.Column.[2].Selected", true, true);
            Assert.Contains("{error 'Column 2 of the table has no variable.' show_compile}", Provider("Table2_Init").GenerateInitFbInitializeImplementation("ElementCall", false));
        }
    }
}
