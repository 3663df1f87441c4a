/*
 * Builds visual elements in memory and checks a group element that holds one nested element. The
 * first test writes the group into a visualization object, saves the project, reopens it and reads
 * the group back. The second test clones the group and compares the copy with the original.
 * Element creates each element from a minimal init data object and then sets its numeric id, so
 * both tests compare type names, instance names and ids that they chose themselves.
 */
using System;
using System.Collections;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Host;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>A visualization's elements and a group of them (070's GenericVisualElem, 072's VisualObject) through the host's archive, and a copied group.</summary>
    [Collection("Host")]
    public class VisualElementGroupStorageTests
    {
        /// <summary>
        /// Only the type name and identifier are supplied; every other member returns null,
        /// Guid.Empty or false.
        /// </summary>
        private class InitData : IVisualElemInitData2
        {
            public string TypeName { get; set; }
            public ISignature Signature => null;
            public string Identifier { get; set; }
            public Guid OwningObjectGuid => Guid.Empty;
            public bool InitByDefault => false;
            public ISubElementType SubElementType => null;
        }

        private static GenericVisualElem Element(string stTypeName, string stName, int nId)
        {
            var elem = new GenericVisualElem();
            elem.Init(new InitData { TypeName = stTypeName, Identifier = stName });
            ((IVisualElem6)elem).Id = nId;
            return elem;
        }

        [Fact]
        public void AStoredVisualizationKeepsItsGroupsElementWhenTheProjectIsOpenedAgain()
        {
            // Each add-object names the parent path created by the line before it: device PLC,
            // then application PLC/App, then visualization PLC/App/MainVisu.
            HostRunner.Program.Run("new-project", "Groups");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0001");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "MainVisu");
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            // The visualization is fetched for modification so its element list can be replaced
            // and then written back with SetObject before the save.
            IMetaObject visu = SystemInstances.ObjectMgr.GetObjectToModify(project.Handle, HostRunner.Program.Find("PLC/App/MainVisu").ObjectGuid);
            GenericVisualElem group = Element("VisuFbGroup", "Group1", 3);
            // The Meter exists only inside the group, so the stored list has two top-level
            // elements, Lamp1 and Group1, and one nested one.
            group.SetNestedElements(new IVisualElem[] { Element("Meter", "Meter1", 2) });
            ((PELTELOR.ElreVia.VisualObject.VisualObject)visu.Object).VisualElemList = new VisualElemList(new ArrayList { Element("Lamp", "Lamp1", 1), group });
            SystemInstances.ObjectMgr.SetObject(visu, true, null);
            ((OpenProjects)SystemInstances.Engine.Projects).Save(project);

            // Reopening the saved path makes the reads below come from the stored project rather
            // than from the objects built above.
            HostRunner.Program.Run("open-project", project.Path);
            var elements = ((_3S.ElreVia.VisualObject.IVisualObject)SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle,
                HostRunner.Program.Find("PLC/App/MainVisu").ObjectGuid).Object).VisualElemList.ToList();
            Assert.Equal(new[] { "Lamp1", "Group1" }, elements.Select(e => e.InstanceName));
            var loaded = (GenericVisualElem)elements[1];
            // Builds one sequence of the nested type names followed by the first nested element's
            // name and id, which must be exactly Meter, Meter1, 2.
            Assert.Equal(new object[] { "Meter", "Meter1", 2 }, loaded.NestedElements.Select(e => (object)e.TypeName).Concat(new object[] { loaded.NestedElements[0].InstanceName, ((IVisualElem6)loaded.NestedElements[0]).Id }));
            // The loaded nested element must point back to the loaded group, so loading restores
            // the parent link and not only the list.
            Assert.Same(loaded, ((GenericVisualElem)loaded.NestedElements[0]).NestedElementParent);
        }

        [Fact]
        public void ACopiedGroupHasCopiesOfItsElements()
        {
            GenericVisualElem group = Element("VisuFbGroup", "Group1", 3);
            GenericVisualElem meter = Element("Meter", "Meter1", 2);
            group.SetNestedElements(new IVisualElem[] { meter });

            // Cloning is done without any host or project, so only the element objects are
            // involved.
            var copy = (GenericVisualElem)group.Clone();

            IVisualElem nested = Assert.Single(copy.NestedElements);
            // The nested element must be a new object, yet keep its name and take the copy, not
            // the original group, as its parent.
            Assert.NotSame(meter, nested);
            Assert.Equal("Meter1", nested.InstanceName);
            Assert.Same(copy, ((GenericVisualElem)nested).NestedElementParent);
        }
    }
}
