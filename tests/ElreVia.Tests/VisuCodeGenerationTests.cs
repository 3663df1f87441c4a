using System;
using System.IO;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The code generation of the visualization object (072) at build, through the part's own classes as the host's build joins them.</summary>
    [Collection("Host")]
    public class VisuCodeGenerationTests
    {
        [Fact]
        public void TheLoginVisuBlockHoldsTheElementChecksAndElementsOfOneIdOnlyTheirErrors()
        {
            VisualObject visu = VisualObjectTests.LoginVisu(out ICompileContext context);
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            // Elements built here keep their default id, so adding one instance twice gives two
            // elements with the same id.
            GenericVisualElem Element(string stType, string stName)
            {
                var elem = new GenericVisualElem();
                elem.Init(new GenericVisualElemTests.InitData { Signature = context.GetSignature(stType), Identifier = stName, OwningObjectGuid = visu.MetaObject.ObjectGuid });
                return elem;
            }
            // Finds an internal CodeGeneration type by its short name and calls a public or
            // non-public constructor that matches the arguments; a misspelt name makes GetType
            // return null, and CreateInstance then throws.
            object New(string stClass, params object[] args) => Activator.CreateInstance(typeof(VisualObject).Assembly.GetType("PELTELOR.ElreVia.VisualObject.CodeGeneration." + stClass),
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args, null);
            string Generate(params IVisualElem[] elements)
            {
                var list = new VisualObjectTests.ElementList();
                foreach (IVisualElem elem in elements)
                    list.Add(elem);
                // Generation reads the element list from the visualization, so each call replaces
                // that list before any generator is created.
                visu.VisualElemList = list;
                object lmHelp = New("LanguageModelHelper", SystemInstances.LanguageModelMgr.CreateLanguageModelBuilder(), Guid.Empty, visu.MetaObject.ObjectGuid, h);
                object codeGenContext = New("CodeGenContext", visu, New("UniqueIdentifierGenerator"), lmHelp);
                object login = New("CodeGenerationVisuLogin", codeGenContext);
                // Generate is non-public and takes the GlobalErrorChecks object that collects the
                // errors for the elements.
                login.GetType().GetMethod("Generate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(login, new[] { New("GlobalErrorChecks", codeGenContext) });
                // The finished model is read from the helper's non-public LanguageModel property
                // and rendered as XML for string checks.
                return ((ILanguageModel)lmHelp.GetType().GetProperty("LanguageModel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lmHelp)).ToXml();
            }

            GenericVisualElem label = Element("VisuFbLabel", "User");
            string model = Generate(label, Element("VisuFbElemMeter", "Meter"));
            Assert.Contains("FUNCTION_BLOCK Login__loginvis", model);
            // The dummy variable is expected only here, where the meter is present; the second
            // model, with labels only, must not contain it.
            Assert.Contains("s_dummyVar_", model);
            // Quotes inside the error text are escaped as $' in the IEC string form.
            Assert.Contains("{error 'The element $'VisuFbElemMeter$' is not supported in a login visualization.' show_compile}", model);

            // The same label instance is added first and third, so only the first and third
            // entries share an id and the Password label has none of the errors.
            model = Generate(label, Element("VisuFbLabel", "Password"), label);
            Assert.DoesNotContain("s_dummyVar_", model);
            // The checks' positions are compile positions of the elements (by their ids).
            string Position(short nId) => "{p " + new VisualSourcePosition { ElementNumber = nId, CompilePosition = true }.Position + "}";
            Assert.Contains(Position(0) + "{error 'The element has the same element id as another element of the visualization.' show_compile}", model);
            Assert.Contains(Position(2) + "{error", model);
            Assert.DoesNotContain(Position(1), model);
        }

        [Fact]
        public void TheVisuBlockHoldsItsElementsInitUpdateAndMethodsAndElementsOfOneIdOnlyTheirErrors()
        {
            VisualObject visu = VisualObjectTests.LoginVisu(out ICompileContext context);
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            GenericVisualElem Element(string stType, string stName, int nId)
            {
                var elem = new GenericVisualElem();
                elem.Init(new GenericVisualElemTests.InitData { Signature = context.GetSignature(stType), Identifier = stName, OwningObjectGuid = visu.MetaObject.ObjectGuid });
                ((IVisualElem6)elem).Id = nId;
                return elem;
            }
            object New(string stClass, params object[] args) => Activator.CreateInstance(typeof(VisualObject).Assembly.GetType("PELTELOR.ElreVia.VisualObject.CodeGeneration." + stClass),
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args, null);
            string Generate(params IVisualElem[] elements)
            {
                var list = new VisualObjectTests.ElementList();
                foreach (IVisualElem elem in elements)
                    list.Add(elem);
                visu.VisualElemList = list;
                object lmHelp = New("LanguageModelHelper", SystemInstances.LanguageModelMgr.CreateLanguageModelBuilder(), Guid.Empty, visu.MetaObject.ObjectGuid, h);
                object codeGenContext = New("CodeGenContext", visu, New("UniqueIdentifierGenerator"), lmHelp);
                object visuGen = New("CodeGenerationVisu", codeGenContext, New("CodeGenerationInputs", lmHelp));
                // One data source, PLC_PRG.rSpeed, is passed in; the model is expected to activate
                // it through Visu_FctActivateDataSourcesVar.
                visuGen.GetType().GetMethod("Generate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(visuGen, new[] { New("GlobalErrorChecks", codeGenContext), new[] { "PLC_PRG.rSpeed" } });
                return ((ILanguageModel)lmHelp.GetType().GetProperty("LanguageModel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lmHelp)).ToXml();
            }

            GenericVisualElem label = Element("VisuFbLabel", "Label1", 1);
            label.GetVisualElemMember("m_sText").Value = "'Speed'";
            // A second label's text is left empty (the element's default): it gets no assignment.
            string model = Generate(label, Element("VisuFbElemMeter", "Meter1", 2), Element("VisuFbLabel", "Label2", 3));
            Assert.Contains("FUNCTION_BLOCK Login__vis IMPLEMENTS VisuElems.IVisualisation", model);
            Assert.Contains("_visParent : VisuElems.IVisualisation;", model);
            Assert.Contains("IElemArray[1] := Meter1;", model);
            Assert.Matches(@"Label1\.m_sText := \{p \d+\}'Speed';", model);
            Assert.DoesNotContain("Label2.m_sText", model);
            // The background's client data is registered while none is held, and the warning follows only when that fails.
            Assert.Contains("IF _iBackgroundVarClientIndex = -1 THEN\n_iBackgroundVarClientIndex := VisuElems.AddtionalClientDataManagerInst.RegisterClientData(1);\nIF _iBackgroundVarClientIndex = -1 THEN", model.Replace("\r", ""));
            // A parent drawn deactivated stays so after the element.
            Assert.Contains("IF xParentVisuDeactive = FALSE THEN", model);
            Assert.Contains("name=\"GetElementIdArray\"", model);
            // Three elements give array bounds 0..2, holding their ids in list order.
            Assert.Contains("ElemIdArray : ARRAY[0..2] OF DINT := [1, 2, 3];", model);
            Assert.Contains("VisuElems.Visu_FctActivateDataSourcesVar(REF('PLC_PRG.rSpeed'), bVar);", model);

            // Reusing label duplicates id 1; no element-array assignment is written and the
            // duplicate-id error is emitted.
            model = Generate(label, Element("VisuFbElemMeter", "Meter1", 2), label);
            Assert.DoesNotContain("IElemArray[", model);
            Assert.Contains("{error 'The element has the same element id as another element of the visualization.' show_compile}", model);
        }

        [Fact]
        public void ADialogBindsItsInOutVariablesToWhatItsStructurePointsToAndRebindsItsReferences()
        {
            VisualObject visu = VisualObjectTests.LoginVisu(out ICompileContext context);
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(h, visu.MetaObject.ObjectGuid);
            // The Numpad usage is what makes this visualization a dialog.
            meta.AddProperty(new VisualProperty { UsageType = VisualUsageType.Numpad });
            ((IVisualObject)meta.Object).Interface.Text = "VAR_INPUT\nrLimit : REFERENCE TO REAL;\nEND_VAR\nVAR_IN_OUT\nrValue : REAL;\nEND_VAR";
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            // The object is read again after commit so that generation sees the saved interface
            // and usage property.
            visu = (VisualObject)SystemInstances.ObjectMgr.GetObjectToRead(h, visu.MetaObject.ObjectGuid).Object;
            var label = new GenericVisualElem();
            label.Init(new GenericVisualElemTests.InitData { Signature = context.GetSignature("VisuFbLabel"), Identifier = "Label1", OwningObjectGuid = visu.MetaObject.ObjectGuid });
            var list = new VisualObjectTests.ElementList();
            list.Add(label);
            visu.VisualElemList = list;
            object New(string stClass, params object[] args) => Activator.CreateInstance(typeof(VisualObject).Assembly.GetType("PELTELOR.ElreVia.VisualObject.CodeGeneration." + stClass),
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args, null);
            object lmHelp = New("LanguageModelHelper", SystemInstances.LanguageModelMgr.CreateLanguageModelBuilder(), Guid.Empty, visu.MetaObject.ObjectGuid, h);
            object codeGenContext = New("CodeGenContext", visu, New("UniqueIdentifierGenerator"), lmHelp);
            object visuGen = New("CodeGenerationVisu", codeGenContext, New("CodeGenerationInputs", lmHelp));
            visuGen.GetType().GetMethod("Generate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(visuGen, new[] { New("GlobalErrorChecks", codeGenContext), new string[0] });
            // The XML escapes < and > as &lt; and &gt; and may contain \r, so the assertions below
            // match the escaped form with \n line ends.
            string model = ((ILanguageModel)lmHelp.GetType().GetProperty("LanguageModel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lmHelp)).ToXml().Replace("\r", "");

            // The in-out variable is bound to the variable whose address the structure holds, where it holds one.
            Assert.Contains("IF _pInterface^.rValue &lt;&gt; 0 THEN\nrValue REF= _pInterface^.rValue^;", model);
            // A reference is rebound both ways, not written through.
            Assert.Contains("rLimit REF= _pInterface^.rLimit;", model);
            Assert.Contains("_pInterface^.rLimit REF= rLimit;", model);
        }

        [Fact]
        public void GenerateCodeWritesTheVisuBlockWithTheElementsAssignmentsAndALoginVisusLoginBlock()
        {
            VisualObject visu = VisualObjectTests.LoginVisu(out ICompileContext context);
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var gauge = new GenericVisualElem();
            gauge.Init(new GenericVisualElemTests.InitData { Signature = context.GetSignature("VisuFbElemMeter"), Identifier = "Gauge1", OwningObjectGuid = visu.MetaObject.ObjectGuid });
            gauge.GetVisualElemMember("m_rValue").Value = "Main.rPressure";
            var list = new VisualObjectTests.ElementList();
            list.Add(gauge);
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(h, visu.MetaObject.ObjectGuid);
            ((VisualObject)meta.Object).VisualElemList = list;
            // The element list is committed because generate-code reads the project and not this
            // local object.
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            string GenerateCode()
            {
                // Console output is redirected to capture the generated code and is restored in
                // finally, even when the run fails.
                TextWriter output = Console.Out;
                var written = new StringWriter();
                Console.SetOut(written);
                try
                {
                    Assert.True(HostRunner.Program.Run("generate-code", "PLC/App"));
                }
                finally
                {
                    Console.SetOut(output);
                }
                return written.ToString();
            }

            string model = GenerateCode();
            Assert.Contains("FUNCTION_BLOCK Login__vis IMPLEMENTS VisuElems.IVisualisation", model);
            Assert.Matches(@"Gauge1\.m_rValue := \{p \d+\}Main\.rPressure;", model);

            // Used as the login dialog: its login block instead.
            meta = SystemInstances.ObjectMgr.GetObjectToModify(h, visu.MetaObject.ObjectGuid);
            // With Login usage the login block is generated, and no Login__vis block at all, as
            // the assertion checks ("Login__loginvis" does not contain it as a substring).
            meta.AddProperty(new VisualProperty { UsageType = VisualUsageType.Login });
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            model = GenerateCode();
            Assert.Contains("FUNCTION_BLOCK Login__loginvis", model);
            Assert.DoesNotContain("Login__vis", model);
        }
    }
}
