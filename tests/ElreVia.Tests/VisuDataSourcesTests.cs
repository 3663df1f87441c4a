using System;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The data sources' visual call tree (072) through the part's own classes, over visualizations of the host's object manager.</summary>
    [Collection("Host")]
    public class VisuDataSourcesTests
    {
        /// <summary>An element of a visualization: a group (its sub-elements) or a frame (the visualizations it shows).</summary>
        private class Elem : IVisualElem8, IVisualFrameInfo, ITypeNodeTree
        {
            public string[] ContainedVisualizations { get; set; }
            public ElementList Sub { get; set; }
            public int Updates { get; private set; }
            public string InstanceName { get; set; }
            public bool IsFrame => ContainedVisualizations != null;
            public IVisualFrameInfo FrameInformation => IsFrame ? this : null;
            public IVisualElemList GetSubElements() => Sub;
            public ITypeNodeTree DescriptionTree => this;
            public ITypeNode[] TypeNodes => new ITypeNode[0];
            public void Update(VisualUpdateFlags flags) => Updates++;
            public void Accept(ITypeNodeVisitor visitor) => throw new NotSupportedException();
            public void MergeWithLanguageModel(_3S.ElreVia.Core.LanguageModel.ISignature newRootSign) => throw new NotSupportedException();
            public IInputEvent[] InputEvents => new IInputEvent[0];
            public string TypeName => "VisuFbFrame";
            public Guid Identification => Guid.Empty;
            public IVisualElemMember GetVisualElemMember(string stPath) => null;
            public Guid OwningObjectGuid { get; set; }
            public IInputConfiguration InputConfiguration => null;
            public string ElementName => TypeName;
            public string Text => string.Empty;
            public void GetRect(ref System.Drawing.Rectangle rect, bool bOriginal, bool bNormalize) => throw new NotSupportedException();
            public void Init(IVisualElemInitData initData) => throw new NotSupportedException();
        }

        private class ElementList : System.Collections.Generic.List<IVisualElem>, IVisualElemList
        {
            public IVisualElem GetVisualElem(int nIndex) => this[nIndex];
        }

        [Fact]
        public void TheFrameTableHoldsTheApplicationsVisualizationsAndTheFramesInGroupsWithUniqueInstanceNames()
        {
            HostRunner.Program.Run("new-project", "Visu");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "Other");
            foreach (string visu in new[] { "PLC/App/MainVisu", "PLC/App/Detail", "PLC/Other/Foreign" })
                HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", visu.Substring(0, visu.LastIndexOf('/')), visu.Substring(visu.LastIndexOf('/') + 1));
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            VisualObject Visu(string stPath) => (VisualObject)SystemInstances.ObjectMgr.GetObjectToRead(h, HostRunner.Program.Find(stPath).ObjectGuid).Object;
            var frame = new Elem { InstanceName = "Frame1", ContainedVisualizations = new[] { "Detail", "detail", "Missing" } };
            Visu("PLC/App/MainVisu").VisualElemList = new ElementList { new Elem { InstanceName = "Group1", Sub = new ElementList { frame } } };
            Visu("PLC/App/Detail").VisualElemList = new ElementList();

            Assembly part = typeof(VisualObject).Assembly;
            object algorithms = Activator.CreateInstance(part.GetType("PELTELOR.ElreVia.VisualObject.CachingVisualizationAlgorithmHelper"), true);
            var roots = (Array)part.GetType("PELTELOR.ElreVia.VisualObject.DataSourcesSupport.CommonDatasources").GetMethod("CreateFrameTable")
                .Invoke(null, new[] { h, HostRunner.Program.Find("PLC/App/MainVisu").ObjectGuid, algorithms });

            Assert.Equal(new[] { "MainVisu\n  Frame1\n    Detail\n    Detail_1", "Detail" }, roots.Cast<object>().Select(r => r.ToString()));
            Assert.Equal(1, frame.Updates);
        }
    }
}
