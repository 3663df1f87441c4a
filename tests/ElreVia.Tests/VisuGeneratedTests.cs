/*
 * Runs the generated visualization's assignment collectors against an element description built
 * from a compiled program. Lamp sets up a new project, compiles a three-variable program into its
 * application and fills in the generated type-node tree. Each test creates a collector by its
 * component guid and initializes it with that tree and the creation arguments. It then compares
 * the complete paths of the assignments the collector yields. The tests share the host through the
 * Host collection, so each one rebuilds the project rather than relying on another test's state.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ExpressionEvaluation;
using _3S.ElreVia.Host;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>The assignment collectors of the generated visualization (074), created by the host from their type guids.</summary>
    [Collection("Host")]
    public class VisuGeneratedTests
    {
        /// <summary>An element's description made from its compiled function block: two constants and a variable.</summary>
        private static ITypeNodeTree Lamp(out IVisualisationFactoryCreateArguments createArguments, out VisualizationData data)
        {
            // The program declares bOn, nColor and sText in that order, and the casts below
            // address the generated nodes by the same order: index 0 as BOOL, 1 as INT, 2 as
            // STRING.
            string file = Path.Combine(Path.GetTempPath(), "visugenerated-lamp.st");
            File.WriteAllText(file, "PROGRAM Lamp\nVAR bOn : BOOL; nColor : INT; sText : STRING; END_VAR\nnColor := nColor + 1;\nEND_PROGRAM\n");
            // A new project each time, so the device, application and compiled Lamp of an earlier
            // test are not reused.
            Run.Run("new-project", "Visu");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            // Compiling into PLC/App is what makes the Lamp signature available through
            // GetCompileContext(app) below.
            Run.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", file, "PLC/App");
            Guid app = Run.Find("PLC/App").ObjectGuid;
            var generator = (ITypeNodeTreeGenerator3)ComponentManager.Singleton.CreateInstance(new Guid("6CD846E5-C780-4553-8A9C-760BA8A2787E"));
            // Nodes 0 and 1 then get constant values (true, and 3 as a short to match INT); node 2
            // is marked as allowing an expression and given a variable path instead of a constant.
            ITypeNodeTree tree = generator.Generate(SystemInstances.LanguageModelMgr.GetCompileContext(app).GetSignature("Lamp"));
            ((IBasicTypeNode)tree.TypeNodes[0]).Value = true;
            ((IBasicTypeNode)tree.TypeNodes[1]).Value = (short)3;
            var text = (BasicTypeNode)tree.TypeNodes[2];
            text.Attributes.AddAttribute("ExpressionAllowed", string.Empty);
            text.Value = "PLC_PRG.sMessage";
            // The VisualizationData is handed back so a test can inspect what a collector stores
            // in it, such as the online variable factory.
            data = new VisualizationData();
            createArguments = new VisualisationFactoryCreateArguments(app, new GeneratedVisualization(data));
            return tree;
        }

        /// <summary>
        /// Maps assignments to their complete paths; the cast throws if a collector returns another
        /// IAssignment implementation.
        /// </summary>
        private static string[] Paths(IAssignment[] assignments) => assignments.Select(a => ((Assignment)a).CompletePath).ToArray();

        [Fact]
        public void TheInitializeCollectorAssignsAnElementsConstantsAndRefusesMissingArguments()
        {
            ITypeNodeTree tree = Lamp(out IVisualisationFactoryCreateArguments createArguments, out VisualizationData _);
            var collector = (IInitializeAssignmentsCollector)ComponentManager.Singleton.CreateInstance(new Guid("26E9EA20-C60C-48e2-911D-9D80F5490348"));
            collector.Initialize(createArguments, tree);
            // Only the two constants come back; sText, which holds an expression path, is not
            // among them, and index 1 is nColor carrying the short 3.
            Assert.Equal(new[] { "bOn", "nColor" }, Paths(collector.InitializeAssignments));
            Assert.Equal((short)3, ((Assignment)collector.InitializeAssignments[1]).Value);
            // The collector has already been initialized once, and a second Initialize with null
            // arguments must still throw.
            Assert.Throws<ArgumentNullException>(() => collector.Initialize(null, tree));
        }

        [Fact]
        public void TheFrameCollectorAssignsEveryValueWithTheApplicationsVariableFactory()
        {
            ITypeNodeTree tree = Lamp(out IVisualisationFactoryCreateArguments createArguments, out VisualizationData data);
            var collector = (IFrameAssignmentsCollector)ComponentManager.Singleton.CreateInstance(new Guid("1D518581-58A4-4343-927B-6EBFB0C75BDE"));
            collector.Initialize(createArguments, tree);
            IAssignment[] assignments = collector.FrameAssignments;
            // Unlike the initialize collector, the frame collector returns all three values,
            // including the expression-allowed sText.
            Assert.Equal(new[] { "bOn", "nColor", "sText" }, Paths(assignments));
            Assert.True(((Assignment)assignments[2]).ExpressionAllowed);
            // Initialize places an OnlineVarRefCreateArgumentsFactory in the shared
            // VisualizationData, bound to the search application taken from the create arguments.
            Assert.Equal(createArguments.VisuSearchApplication, ((OnlineVarRefCreateArgumentsFactory)data.OnlineVarRefCreateArgumentsFactory).ApplicationGuid);
        }

        [Fact]
        public void TheFrameCollectorGivesTheSameAssignmentsOnASecondRead()
        {
            ITypeNodeTree tree = Lamp(out IVisualisationFactoryCreateArguments createArguments, out VisualizationData _);
            var collector = (IFrameAssignmentsCollector)ComponentManager.Singleton.CreateInstance(new Guid("1D518581-58A4-4343-927B-6EBFB0C75BDE"));
            collector.Initialize(createArguments, tree);
            // Reading FrameAssignments twice must yield the same paths in the same order.
            Assert.Equal(Paths(collector.FrameAssignments), Paths(collector.FrameAssignments));
        }

        [Fact]
        public void TheChecksOnlyCollectorRecordsEveryValueButACopiedTablesName()
        {
            ITypeNodeTree tree = Lamp(out IVisualisationFactoryCreateArguments createArguments, out VisualizationData _);
            var collector = (TypeNodeCollector)ComponentManager.Singleton.CreateInstance(new Guid("CDDC583D-C964-4a83-9F3E-F2367251511C"));
            // This collector takes null for its second argument and the default evaluation type;
            // CollectAssignments then walks the tree starting at index 0.
            collector.Initialize(createArguments, null, EvaluationType.Default);
            collector.CollectAssignments(tree, 0, out IAssignment[] assignments, out IUpdateAssignment[] updates);
            Assert.Equal(new[] { "bOn", "nColor", "sText" }, Paths(assignments));
            // None of the three nodes yields an update assignment.
            Assert.Empty(updates);
            ((BasicTypeNode)tree.TypeNodes[2]).Attributes.AddAttribute("TypeAssignDest", string.Empty);
            // After TypeAssignDest is added to sText, the same collector skips that node on the
            // next walk and leaves only bOn and nColor.
            collector.CollectAssignments(tree, 0, out assignments, out updates);
            Assert.Equal(new[] { "bOn", "nColor" }, Paths(assignments));
        }
    }
}
