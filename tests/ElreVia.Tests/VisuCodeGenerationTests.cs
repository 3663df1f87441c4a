using System;
using System.IO;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The code generation of the visualization object (072) at build, through the part's own classes as the host's build joins them.</summary>
    [Collection("Host")]
    public class VisuCodeGenerationTests
    {
        private class ElementList : System.Collections.Generic.List<IVisualElem>, IVisualElemList
        {
            public IVisualElem GetVisualElem(int nIndex) => this[nIndex];
        }

        [Fact]
        public void TheLoginVisuBlockHoldsTheElementChecksAndElementsOfOneIdOnlyTheirErrors()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(dir, "label.st"), "PROGRAM VisuFbLabel\nVAR m_sText : STRING; END_VAR\nEND_PROGRAM\n");
            File.WriteAllText(Path.Combine(dir, "meter.st"), "PROGRAM VisuFbElemMeter\nVAR m_rValue : REAL; END_VAR\nEND_PROGRAM\n");
            HostRunner.Program.Run("new-project", "Visu");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Login");
            HostRunner.Program.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", Path.Combine(dir, "label.st"), "PLC/App");
            HostRunner.Program.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", Path.Combine(dir, "meter.st"), "PLC/App");
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var visu = (VisualObject)SystemInstances.ObjectMgr.GetObjectToRead(h, HostRunner.Program.Find("PLC/App/Login").ObjectGuid).Object;
            ICompileContext context = SystemInstances.LanguageModelMgr.GetCompileContext(HostRunner.Program.Find("PLC/App").ObjectGuid);
            GenericVisualElem Element(string stType, string stName)
            {
                var elem = new GenericVisualElem();
                elem.Init(new GenericVisualElemTests.InitData { Signature = context.GetSignature(stType), Identifier = stName, OwningObjectGuid = visu.MetaObject.ObjectGuid });
                return elem;
            }
            object New(string stClass, params object[] args) => Activator.CreateInstance(typeof(VisualObject).Assembly.GetType("PELTELOR.ElreVia.VisualObject.CodeGeneration." + stClass),
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args, null);
            string Generate(params IVisualElem[] elements)
            {
                var list = new ElementList();
                list.AddRange(elements);
                visu.VisualElemList = list;
                object lmHelp = New("LanguageModelHelper", SystemInstances.LanguageModelMgr.CreateLanguageModelBuilder(), Guid.Empty, visu.MetaObject.ObjectGuid, h);
                object codeGenContext = New("CodeGenContext", visu, New("UniqueIdentifierGenerator"), lmHelp);
                object login = New("CodeGenerationVisuLogin", codeGenContext);
                login.GetType().GetMethod("Generate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(login, new[] { New("GlobalErrorChecks", codeGenContext) });
                return ((ILanguageModel)lmHelp.GetType().GetProperty("LanguageModel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lmHelp)).ToXml();
            }

            GenericVisualElem label = Element("VisuFbLabel", "User");
            string model = Generate(label, Element("VisuFbElemMeter", "Meter"));
            Assert.Contains("FUNCTION_BLOCK Login__loginvis", model);
            Assert.Contains("s_dummyVar_", model);
            Assert.Contains("{error 'The element $'VisuFbElemMeter$' is not supported in a login visualization.' show_compile}", model);

            model = Generate(label, Element("VisuFbLabel", "Password"), label);
            Assert.DoesNotContain("s_dummyVar_", model);
            Assert.Contains("{p 0}{error 'The element has the same element id as another element of the visualization.' show_compile}", model);
            Assert.Contains("{p 2}{error", model);
            Assert.DoesNotContain("{p 1}", model);
        }
    }
}
