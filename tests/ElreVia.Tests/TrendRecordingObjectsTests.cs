/*
 * Builds a project in the host's object manager from inline XML and checks the trend recording
 * objects against it. The checks cover which parents the factory accepts, how file limits are
 * archived, how refactoring edits a recording's packet, which description files the download
 * provider yields per device, and how trend storage transfer depends on the runtime version.
 * OpenProject walks the nested Object elements recursively, Find resolves slash-separated name
 * paths from that tree, and SetTargetSetting writes device settings that the code under test then
 * reads. Every test opens its own project, and the "Host" collection keeps them from running in
 * parallel over the shared host.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.RuntimeStorage;
using _3S.ElreVia.TrendRecordingObjects;
using _3S.ElreVia.TrendRecordingObjects.Download;
using _3S.ElreVia.TrendRecordingObjects.SyncDownload;
using _3S.ElreVia.VisualElem;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>
    /// xUnit runs tests of one collection serially; the host's singletons (object manager, open
    /// projects, target settings) are shared state, so these tests must not overlap with others in
    /// the "Host" collection.
    /// </summary>
    [Collection("Host")]
    public class TrendRecordingObjectsTests
    {
        /// <summary>
        /// Type GUIDs that the Type attributes of ProjectXml reference, so ObjectArchive.Read can
        /// create the matching object for each element.
        /// </summary>
        private const string Device = "{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}", App = "{639B491F-5557-464C-AF91-1471BAC9F549}";
        private const string Manager = "{577030EC-AAEE-4406-9D12-AE8D333DD561}", Variable = "{2BCD54DC-A526-4402-8D85-2B8F4C645DEF}";

        /// <summary>Two devices; the first has two applications with a manager each, one recording with three variables.</summary>
        private static readonly string ProjectXml = $@"<Project>
  <Object Type='{Device}' Name='PLC'><Field Key='DeviceId'>plc</Field>
    <Object Type='{App}' Name='App'><Object Type='{Manager}' Name='Manager'>
      <Object Type='{{D47FF8BF-22C5-4DDC-8B3B-30ED33B4D468}}' Name='Temperatures'>
        <Field Key='RecordingMode'>SignalDriven</Field>
        <Field Key='Packet' Type='{{6872DD04-C62A-45D3-B1C6-86039AE1A4A9}}'>
          <Field Key='PacketName'>Temperatures</Field><Field Key='Condition'>PLC_PRG.bRecord AND PLC_PRG.xReady</Field>
          <Field Key='Variables'>
            <Item Type='{Variable}'><Field Key='VariableName'>PLC_PRG.rTemp1</Field><Field Key='RecordCondition'>PLC_PRG.xReady</Field></Item>
            <Item Type='{Variable}'><Field Key='VariableName'>PLC_PRG.rTemp2</Field></Item>
            <Item Type='{Variable}'><Field Key='VariableName'>GVL.rAmbient</Field></Item>
          </Field></Field></Object></Object></Object>
    <Object Type='{App}' Name='Motion'><Object Type='{Manager}' Name='Manager' /></Object></Object>
  <Object Type='{Device}' Name='Panel'><Field Key='DeviceId'>panel</Field>
    <Object Type='{App}' Name='PanelApp'><Object Type='{Manager}' Name='Manager' /></Object></Object>
</Project>";

        /// <summary>
        /// Resolves a component by its type GUID through the component manager singleton and casts
        /// it to the requested interface; a wrong GUID surfaces as a failed cast or creation, not
        /// as null.
        /// </summary>
        private static T Create<T>(string typeGuid) => ComponentManager.Singleton.CreateInstance<T>(new Guid(typeGuid));

        /// <summary>Opens the project as the primary project, as the host does from its storage.</summary>
        private static IProject OpenProject()
        {
            // The Primary attribute matters: the download test later clears the primary project
            // and then expects the provider to find nothing.
            IProject project = SystemInstances.Engine.Projects.CreateProject(System.IO.Path.GetTempPath(), "test", new[] { ProjectAttributes.Primary });
            // Local recursive helper: each child Object element is deserialized, added under the
            // given parent with a fresh GUID, and its returned GUID becomes the parent for the
            // element's own children.
            void Add(Guid parent, XElement element)
            {
                foreach (XElement child in element.Elements("Object"))
                    Add(SystemInstances.ObjectMgr.AddObject(project.Handle, parent, Guid.NewGuid(), (IObject)ObjectArchive.Read(child), (string)child.Attribute("Name"), -1), child);
            }
            // The root Project element itself is never added; Guid.Empty as parent puts the two
            // devices at top level, which Find relies on for the first path segment.
            Add(Guid.Empty, XElement.Parse(ProjectXml));
            return project;
        }

        /// <summary>
        /// Each path segment selects the first object whose parent is the previous match
        /// (Guid.Empty for the first) and whose name equals the segment. For "PLC/App/Manager" this
        /// picks PLC at top level, App under it and then the Manager under App, not the ones under
        /// Motion or PanelApp. A missing name makes First throw InvalidOperationException.
        /// </summary>
        private static IMetaObject Find(IProject project, string path)
        {
            IMetaObject found = null;
            foreach (string name in path.Split('/'))
                found = SystemInstances.ObjectMgr.GetAllObjects(project.Handle).Select(g => SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, g))
                    .First(m => m.ParentObjectGuid == (found?.ObjectGuid ?? Guid.Empty) && m.Name == name);
            return found;
        }

        /// <summary>
        /// Settings are keyed by the device's identification, not by its object, so all devices
        /// sharing an identification would see the value; the cast to TargetSettingsManager reaches
        /// SetValue.
        /// </summary>
        private static void SetTargetSetting(IProject project, string device, string path, string value)
        {
            var deviceObject = (IDeviceObject)Find(project, device).Object;
            ((TargetSettingsManager)SystemInstances.TargetSettingsMgr).SetValue(deviceObject.DeviceIdentification, path, value);
        }

        /// <summary>
        /// Disabling trend recording on Panel must make its manager an invalid parent while PLC's
        /// manager stays valid, and an application is never a valid parent.
        /// </summary>
        [Fact]
        public void FactoryAddsRecordingsOnlyBelowEnabledManagers()
        {
            IProject project = OpenProject();
            var factory = Create<IObjectFactory>("{C0276A0A-2E1D-4017-8519-63C88BE435FB}");
            SetTargetSetting(project, "Panel", "trendrecording\\disabled", "true");

            Assert.True(factory.AcceptsParentObject(Find(project, "PLC/App/Manager").Object));
            Assert.False(factory.AcceptsParentObject(Find(project, "PLC/App").Object));
            Assert.False(factory.AcceptsParentObject(Find(project, "Panel/PanelApp/Manager").Object));

            // The interactive Create takes the packet name from the name control and uses
            // SignalDriven; the batch overload ignores its argument and yields Automatic with an
            // empty packet name.
            factory.ObjectNameControl.Text = "Pressure";
            var interactive = (TrendRecordingObject)factory.Create();
            var batch = (TrendRecordingObject)factory.Create(new[] { "Ignored" });
            Assert.Equal((ETrendRecordingMode.SignalDriven, "Pressure"), (interactive.RecordingMode, interactive.Packet.PacketName));
            Assert.Equal((ETrendRecordingMode.Automatic, ""), (batch.RecordingMode, batch.Packet.PacketName));
        }

        /// <summary>
        /// Each limit component reports its own FileLimit type, and a new storage size limit
        /// defaults to KiloByte.
        /// </summary>
        [Fact]
        public void LimitsAreStoredUnderTheirKeys()
        {
            var count = Create<ICountRecordsLimit>("{C8240798-5E24-4ECB-BB4F-B7C7A766C414}");
            var size = Create<IStorageSizeLimit>("{852D9F11-9705-4F18-A8B2-2505AFBD9BF1}");
            var none = Create<IFileLimit>("{AE2496D7-9F83-4F98-820E-9A5FA48827B8}");
            Assert.Equal((FileLimit.CountRecords, FileLimit.StorageSize, FileLimit.NoFileLimit, StorageSizeUnit.KiloByte), (count.Type, size.Type, none.Type, size.Unit));

            count.CountRecords = 5000;
            size.Size = 2;
            size.Unit = StorageSizeUnit.MegaByte;
            // The archive must hold exactly the fields Size and Unit in this order; the round trip
            // then restores 2 MegaByte and 5000 records as unsigned longs.
            XElement stored = ObjectArchive.Write("Object", size);
            Assert.Equal(new[] { "Size", "Unit" }, stored.Elements("Field").Select(f => (string)f.Attribute("Key")));
            var readSize = (IStorageSizeLimit)ObjectArchive.Read(stored);
            var readCount = (ICountRecordsLimit)ObjectArchive.Read(ObjectArchive.Write("Object", count));
            Assert.Equal((2UL, StorageSizeUnit.MegaByte, 5000UL), (readSize.Size, readSize.Unit, readCount.CountRecords));
        }

        /// <summary>
        /// Renames and removals reach both the variable list and the condition strings, addressed
        /// by editor position and character offset.
        /// </summary>
        [Fact]
        public void RefactoringEditsVariablesRecordConditionsAndPacketCondition()
        {
            IProject project = OpenProject();
            IMetaObject mo = Find(project, "PLC/App/Manager/Temperatures");
            ITraceMgrPacket packet = ((TrendRecordingObject)mo.Object).Packet;
            var support = Create<ISupportExternalRefactoring>("{EAD42843-513C-4123-9F25-6F1FC792D364}");
            var calculator = new TraceEditorPositionCalculator();
            // Builds one cross reference per node at the position the calculator derives from the
            // position kind and index, with the offset into that text, and lets the support
            // perform the operation on the recording object.
            bool Perform(IRefactoringOperation operation, params (EEditorPosition position, int index, int offset)[] nodes)
            {
                var references = new CrossRefCollection();
                foreach (var n in nodes)
                    references.Add(new CrossReferenceNode(calculator.CalculateEditorPosition(n.position, n.index), (short)n.offset, CrossReferenceMatchType.ByName), operation);
                return support.Perform(new RefactoringExecutionPerformerEventArgs(operation), mo, references);
            }

            Assert.True(support.Supports(typeof(RenameSignatureOperation), typeof(TrendRecordingObject), null));
            Assert.False(support.Supports(typeof(RemoveVariableOperation), typeof(TrendRecordingManagerObject), null));
            // Support depends on the operation, the object type and the extra type array: removal
            // is refused for a manager and for an int type array.
            Assert.False(support.Supports(typeof(RemoveVariableOperation), typeof(TrendRecordingObject), new[] { typeof(int) }));

            // Offset 8 skips "PLC_PRG." (eight characters) to the start of rTemp1 in variable 0's
            // name.
            Assert.True(Perform(new RenameVariableOperation("rTemp1", "rTempIn"), (EEditorPosition.Locals, 0, 8)));
            // LocalsVersions 0 addresses variable 0's record condition; in the packet condition
            // "PLC_PRG.bRecord AND PLC_PRG.xReady" offset 28 is 8 + 7 + 5 + 8, where xReady
            // starts.
            Assert.True(Perform(new RenameVariableOperation("xReady", "xArmed"), (EEditorPosition.LocalsVersions, 0, 8), (EEditorPosition.Meta, 0, 28)));
            Assert.Equal("PLC_PRG.rTempIn", packet.Variables[0].VariableName);
            Assert.Equal("PLC_PRG.xArmed", ((ITraceMgrVariable8)packet.Variables[0]).RecordCondition);
            Assert.Equal("PLC_PRG.bRecord AND PLC_PRG.xArmed", packet.Condition);

            // Index 3 is past the three variables (0 to 2), so the removal reports failure and
            // changes nothing.
            Assert.False(Perform(new RemoveVariableOperation("rTemp9"), (EEditorPosition.Locals, 3, 0)));
            Assert.True(Perform(new RemoveVariableOperation("rTemp2"), (EEditorPosition.Locals, 1, 0)));
            Assert.Equal(new[] { "PLC_PRG.rTempIn", "GVL.rAmbient" }, packet.Variables.Select(v => v.VariableName));
            // Removing a variable used in the packet condition empties the whole condition rather
            // than cutting out the term.
            Assert.True(Perform(new RemoveVariableOperation("bRecord"), (EEditorPosition.Meta, 0, 8)));
            Assert.Equal("", packet.Condition);
        }

        /// <summary>
        /// Expects one description file per application of the device that has a manager, including
        /// Motion whose manager holds no recording.
        /// </summary>
        [Fact]
        public void DownloadGivesOneDescriptionPerManagerOfTheDevice()
        {
            IProject project = OpenProject();
            var provider = Create<ISyncOnlineFileProvider2>("{F236AA14-8CA7-40C5-8D45-00FDDA126260}");
            Guid plc = Find(project, "PLC").ObjectGuid;

            var files = provider.UpdateFileInformation(plc);
            Assert.Equal(new[] { "App.TrendRecording.xml", "Motion.TrendRecording.xml" }, files.Select(f => f.Name));
            Assert.Equal(Find(project, "PLC/App").ObjectGuid, files[0].Application);
            // The file is a dynamic stream with the runtime path "$trend$", and the device is not
            // reported as up to date.
            Assert.Equal(("$trend$", true, false), (files[0].RtsFilePath, files[0].IsDynamicStream, provider.IsUpToDate(plc)));
            XElement description;
            // The stream is read fully and parsed as XML; each recording becomes a TrendRecording
            // element with its variables in packet order.
            using (var reader = new StreamReader(provider.GetStream(plc, files[0].Application, files[0].Name, files[0].Tag)))
                description = XElement.Parse(reader.ReadToEnd());
            XElement recording = description.Elements("TrendRecording").Single();
            Assert.Equal(("Temperatures", "SignalDriven", "PLC_PRG.bRecord AND PLC_PRG.xReady"), ((string)recording.Attribute("Name"), (string)recording.Attribute("RecordingMode"), (string)recording.Attribute("Condition")));
            Assert.Equal(new[] { "PLC_PRG.rTemp1", "PLC_PRG.rTemp2", "GVL.rAmbient" }, recording.Elements("Variable").Select(v => (string)v.Attribute("Name")));

            Assert.Single(provider.UpdateFileInformation(Find(project, "Panel").ObjectGuid));
            // An application's GUID instead of a device's yields no files, and so does any device
            // once no primary project is set.
            Assert.Empty(provider.UpdateFileInformation(Find(project, "PLC/App").ObjectGuid));
            ((OpenProjects)SystemInstances.Engine.Projects).PrimaryProject = null;
            Assert.Empty(provider.UpdateFileInformation(plc));
        }

        /// <summary>
        /// Minimal trend storage that only supplies the host file name SyncTrendStorage needs.
        /// </summary>
        private class TrendStorage : ITrendStorageDownload
        {
            public string TrendStorageFileName => "App.trend";
        }

        [Fact]
        public void TrendStorageTransferFollowsTheRuntimeVersion()
        {
            IProject project = OpenProject();
            SetTargetSetting(project, "PLC", "runtime_identification\\version", "3.5.9.0");
            SetTargetSetting(project, "Panel", "runtime_identification\\version", "3.5.7.0");
            Guid plc = Find(project, "PLC").ObjectGuid, panel = Find(project, "Panel").ObjectGuid;

            Assert.Equal((true, false), (DownloadTransferHelper.SupportsSynchronizedFileTransfer(plc), DownloadTransferHelper.SupportsSynchronizedFileTransfer(panel)));
            Assert.Equal(new Version("0.0.0.0"), DownloadTransferHelper.GetRtsVersionFromDevdesc(Guid.NewGuid()));

            // With the older version the storage keeps the legacy host path set to the file name;
            // with the newer one that path is empty and the file goes to "$trend$" under the
            // storage file name.
            var legacy = new SyncTrendStorage(null, panel, Guid.Empty, DownloadTransferHelper.GetRtsVersionFromDevdesc(panel), new TrendStorage());
            var current = new SyncTrendStorage(null, plc, Guid.Empty, DownloadTransferHelper.GetRtsVersionFromDevdesc(plc), new TrendStorage());
            Assert.Equal((true, "App.trend"), (legacy.UseLegacyHostPath, legacy.LegacyHostPath));
            Assert.Equal((false, ""), (current.UseLegacyHostPath, current.LegacyHostPath));
            Assert.Equal(("App.trend", "$trend$"), (current.Name, current.RtsFilePath));
        }
    }
}
