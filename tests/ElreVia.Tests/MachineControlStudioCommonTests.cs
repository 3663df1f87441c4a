/*
 * Exercises the shared helper library against the running host. It covers component and
 * system-instance lookup, object modification, message storage, project-tree searches, name rules,
 * and several small formatting and byte-layout helpers. Tests that need objects first call
 * CreateProject, which builds a fresh primary project with a fixed tree of two devices and two
 * applications and returns their handle and ids. DeferredHandler carries type and system-interface
 * attributes, so the host creates one when it starts. The last test reads what that early instance
 * recorded and compares it with instances built later.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using FenveZa.MachineControlStudio.AutoCode;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Utils;
using Xunit;

namespace ElreVia.Tests
{
    [Collection("Host")]
    public class MachineControlStudioCommonTests
    {
        /// <summary>A new primary project: PLC (device) › Axis (device) › Motion, and PLC › App.</summary>
        private static (int handle, Guid plc, Guid app, Guid axis, Guid motion) CreateProject()
        {
            // Created as the primary project under a unique name in the temp folder, so each call
            // gets a project of its own.
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.GetTempPath(), "Common" + Guid.NewGuid().ToString("N"), new[] { ProjectAttributes.Primary });
            IObjectManager om = SystemInstances.ObjectMgr;
            int h = project.Handle;
            // A parent of Guid.Empty puts PLC at the top. Axis is a device inside PLC, Motion an
            // application inside Axis, and App an application directly under PLC.
            Guid plc = om.AddObject(h, Guid.Empty, Guid.NewGuid(), new DeviceObject(110, "1060 0002", "1.0"), "PLC", -1);
            Guid axis = om.AddObject(h, plc, Guid.NewGuid(), new DeviceObject(45000, "1060 4500", "1.0"), "Axis", -1);
            Guid motion = om.AddObject(h, axis, Guid.NewGuid(), new ApplicationObject(), "Motion", -1);
            Guid app = om.AddObject(h, plc, Guid.NewGuid(), new ApplicationObject(), "App", -1);
            return (h, plc, app, axis, motion);
        }

        [Fact]
        public void GuidCatalogueFindsTheHostsMessageCategories()
        {
            // Both ids resolve to instances of different types, so the compiler and pre-compile
            // categories are distinct.
            var build = CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Elrevia.CompilerMessageCategory);
            var precompile = CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Elrevia.PreCompileMessageCategory);
            Assert.NotNull(build);
            Assert.NotNull(precompile);
            Assert.NotEqual(build.GetType(), precompile.GetType());
        }

        [Fact]
        public void APEnvironmentCachesTheHostsSystemInstances()
        {
            // APEnvironment returns the very instances the component manager holds, and its plain
            // and OrNull forms agree while the instance exists.
            Assert.Same(ComponentManager.Singleton.GetSystemInstance<IObjectManager>(), APEnvironment.ObjectMgrOrNull);
            Assert.Same(APEnvironment.ObjectMgrOrNull, APEnvironment.ObjectMgr);
            Assert.Same(ComponentManager.Singleton.GetSystemInstance<IMessageStorage>(), APEnvironment.MessageStorage);
            Assert.Same(APEnvironment.Engine, APEnvironment.EngineOrNull);
            Assert.NotNull(APEnvironment.CommandManager);
            // Without a primary project the handle is -1.
            Assert.Equal(SystemInstances.Engine.Projects.PrimaryProject?.Handle ?? -1, APEnvironment.PrimaryProjectHandle);
            // Without a part that offers it, the OrNull form gives null and the plain form throws.
            var autoCode = ComponentManager.Singleton.TryGetSystemInstance<IAutoCodeManager>();
            Assert.Same(autoCode, APEnvironment.AutoCodeManagerOrNull);
            if (autoCode == null)
                Assert.Throws<InvalidOperationException>(() => APEnvironment.AutoCodeManager);
        }

        [Fact]
        public void CoreHelperCreatesAndFindsComponentsSafely()
        {
            // The safe create gives null both for an unknown id and for an id whose component does
            // not implement the requested interface.
            Assert.NotNull(CoreHelper.CreateInstanceSafe<IMessageCategory>(MessageCategoryGuids.Elrevia.CompilerMessageCategory));
            Assert.Null(CoreHelper.CreateInstanceSafe<IMessageCategory>(Guid.NewGuid()));
            Assert.Null(CoreHelper.CreateInstanceSafe<IObjectManager>(MessageCategoryGuids.Elrevia.CompilerMessageCategory));
            // For a system interface that no loaded component provides, the safe lookup gives null
            // and the plain one throws.
            Assert.Null(CoreHelper.GetSystemInstanceSafe<FenveZa.MachineControlStudio.PLCopenAxisMonitoring.IPLCopenAxisMonitorView>());
            Assert.Throws<InvalidOperationException>(() => CoreHelper.GetSystemInstance<FenveZa.MachineControlStudio.PLCopenAxisMonitoring.IPLCopenAxisMonitorView>());
            Assert.True(CoreHelper.IsRunningNoUi());
            // GetTypeGuid returns the TypeGuid of the object's type; a type without one, such as
            // string, raises an ArgumentException.
            Assert.Equal(new Guid("{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}"), CoreHelper.GetTypeGuid(new DeviceObject(1, "1", "1")));
            Assert.Throws<ArgumentException>(() => CoreHelper.GetTypeGuid(typeof(string)));
        }

        [Fact]
        public void TryModifyObjectCommitsOnlyWhatTheModifierFinished()
        {
            var p = CreateProject();
            IObjectManager om = SystemInstances.ObjectMgr;
            // TryModifyObject gives true only when the modifier returns normally; the modifier
            // receives the object opened for modification.
            Assert.True(CoreHelper.TryModifyObject(p.app, mo => Assert.Equal("App", mo.Name)));
            // A throwing modifier, a modifier that hands the object back itself with SetObject,
            // and an unknown id all give false.
            Assert.False(CoreHelper.TryModifyObject(p.app, mo => throw new InvalidOperationException()));
            Assert.False(CoreHelper.TryModifyObject(p.app, mo => om.SetObject(mo, true, null)));
            Assert.False(CoreHelper.TryModifyObject(Guid.NewGuid(), mo => { }));
            // Each attempt released the object again.
            om.SetObject(om.GetObjectToModify(p.handle, p.app), false, null);
        }

        [Fact]
        public void GenericMessageHelperPutsMessagesIntoTheStorage()
        {
            var p = CreateProject();
            string text = "message " + Guid.NewGuid();
            // No project is given here, yet the message still gets the primary project's handle
            // (the project CreateProject just made) and no object.
            GenericMessageHelper.CreateAndAddMessage(MessageCategoryGuids.Elrevia.CompilerMessageCategory, text, Severity.Error);
            GenericMessageHelper.CreateAndAddMessage(MessageCategoryGuids.Elrevia.CompilerMessageCategory, text, Severity.Warning, p.handle, p.app);
            // A project handle of -1 drops the object id as well, so this message carries
            // Guid.Empty.
            GenericMessageHelper.CreateAndAddMessage(MessageCategoryGuids.Elrevia.CompilerMessageCategory, text, Severity.Warning, -1, p.app);
            // A message in the empty category never reaches the compiler category, so only three
            // messages with this text are found, in the order they were added.
            GenericMessageHelper.CreateAndAddMessage(Guid.Empty, text, Severity.Error);

            var category = GenericMessageHelper.CreateMessageCategory(MessageCategoryGuids.Elrevia.CompilerMessageCategory);
            IMessage[] messages = SystemInstances.MessageStorage.GetMessages(category).Where(m => m.Text == text).ToArray();
            Assert.Equal(new[] { Severity.Error, Severity.Warning, Severity.Warning }, messages.Select(m => m.Severity).ToArray());
            Assert.Equal(new[] { Guid.Empty, p.app, Guid.Empty }, messages.Select(m => m.ObjectGuid).ToArray());
            Assert.All(messages, m => Assert.Equal(p.handle, m.ProjectHandle));
        }

        [Fact]
        public void ProjectHelperFindsObjectsInTheProjectTree()
        {
            var p = CreateProject();
            // The nearest device above wins, so Motion finds Axis, not PLC.
            Assert.Equal(p.plc, ProjectHelper.FindObjectAbove<IDeviceObject>(p.app).MetaObject.ObjectGuid);
            Assert.Equal(p.axis, ProjectHelper.FindObjectAbove<IDeviceObject>(p.motion).MetaObject.ObjectGuid);
            Assert.Null(ProjectHelper.FindObjectAbove<IDeviceObject>(Guid.NewGuid()));
            // All levels are searched: App directly under PLC and Motion under Axis make 2.
            Assert.Equal(2, ProjectHelper.FindAllObjectsBelow<IApplicationObject>(p.plc).Count());
            // Depth 1 keeps only PLC's direct children, in the order they were added.
            Assert.Equal(new[] { p.axis, p.app }, ProjectHelper.FindAllObjectIdsBelow<IObject>(p.plc, 1));
            // The device name matches regardless of case, and Motion, which sits under Axis, is
            // not listed.
            Assert.Equal(new[] { "App" }, ProjectHelper.GetAllApplications("plc"));
            Assert.Equal(new[] { "Axis", "PLC" }, ProjectHelper.GetAllDevices().OrderBy(n => n));
            // The device names above the application are joined with dots in front of its own
            // name.
            Assert.Equal("PLC.Axis.Motion", ProjectHelper.GetDevicePrefixedApplicationName(p.motion));
            Assert.True(ProjectHelper.IsObjectOfType<IApplicationObject>(p.motion));
            Assert.False(ProjectHelper.IsObjectOfType<IDeviceObject>(p.motion));
            // The vendor's own device finds the application that runs on it, not the first one below.
            Assert.Equal(p.app, ProjectHelper.FindObjectBelow<IApplicationObject>(p.plc).MetaObject.ObjectGuid);
            Assert.Null(ProjectHelper.FindObjectBelow<IApplicationObject>(Guid.NewGuid()));
        }

        [Fact]
        public void ProjectHelperChecksAndMendsObjectNames()
        {
            Assert.True(ProjectHelper.IsValidObjectName("Axis_1", out string error));
            Assert.Equal(string.Empty, error);
            // A leading digit, a double underscore, or a character such as '-' or '.' fails the
            // check; for ab-c.d the error quotes '-'.
            Assert.False(ProjectHelper.IsValidObjectName("1Axis", out error));
            Assert.False(ProjectHelper.IsValidObjectName("a__b"));
            Assert.False(ProjectHelper.IsValidObjectName("ab-c.d", out error));
            Assert.Contains("'-'", error);
            // Mending drops the leading digit and the space and collapses the double underscore,
            // so 1a b__c gives ab_c. With "_" as the second argument, a space becomes an
            // underscore instead.
            Assert.Equal("ab_c", ProjectHelper.MakeObjectNameValid("1a b__c"));
            Assert.Equal("my_var", ProjectHelper.MakeObjectNameValid("my var", "_"));
        }

        [Fact]
        public void NameHelperSkipsProjectNamesInUse()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Line1.project"), string.Empty);
            // Numbering starts at 1 and skips names that already have a .project file. Line1 is
            // taken, so Line2 comes back; no Cell file exists, so Cell1. A null base name gives an
            // empty string.
            Assert.Equal("Line2", NameHelper.GenerateProjectName("Line", folder));
            Assert.Equal("Cell1", NameHelper.GenerateProjectName("Cell", folder));
            Assert.Equal(string.Empty, NameHelper.GenerateProjectName(null, folder));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void FileSizeHelperPicksUnits()
        {
            // Byte counts use the singular only for 1.
            Assert.Equal("1 byte", FileSizeHelper.FormatFileSize(1));
            Assert.Equal("0 bytes", FileSizeHelper.FormatFileSize(0));
            // 1536 / 1024 = 1.5 KB. The expected text is built with ToString("F1") because the
            // decimal separator follows the current culture.
            Assert.Equal(1.5.ToString("F1") + " KB", FileSizeHelper.FormatFileSize(1536));
            // 50 bytes is about 0.05 KB, below one decimal place, so it shows as < 0.1 KB.
            Assert.Equal("< 0.1 KB", FileSizeHelper.FormatFileSize(50, FileSizeHelper.Units.Kilobytes));
            var helper = new FileSizeHelper();
            // After 3 bytes and 5L << 20 are added, FormatSympatheticSize shows 3 as < 0.1 KB and
            // 5L << 40 (5 × 1024⁴ bytes) as 5.0 TB. FormatLargestSize shows 5L << 20 (5 × 1024²
            // bytes) as 5.0 MB.
            helper.AddFileSize(3);
            helper.AddFileSize(5L << 20);
            Assert.Equal("< 0.1 KB", helper.FormatSympatheticSize(3));
            Assert.Equal(5.0.ToString("F1") + " TB", helper.FormatSympatheticSize(5L << 40));
            Assert.Equal(5.0.ToString("F1") + " MB", helper.FormatLargestSize(5L << 20));
        }

        [Fact]
        public void PrintHelperPrintsTheLineThatDidNotFitOnTheNextPage()
        {
            using (var bitmap = new System.Drawing.Bitmap(200, 200))
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                // A one-line print over the whole 200 × 200 area measures the height of one line,
                // so the page below is exactly two lines high.
                PrintHelper.PrintPage(g, new System.Drawing.Rectangle(0, 0, 200, 200), out int line, new StringReader("1"));
                var page = new System.Drawing.Rectangle(0, 0, 200, 2 * line);
                var reader = new StringReader("1\n2\n3\n4\n5");
                // Two lines a page: 1 and 2, 3 and 4, then 5.
                Assert.True(PrintHelper.PrintPage(g, page, out int first, reader));
                Assert.True(PrintHelper.PrintPage(g, page, out int second, reader));
                Assert.False(PrintHelper.PrintPage(g, page, out int third, reader));
                Assert.Equal(new[] { 2 * line, 2 * line, line }, new[] { first, second, third });
            }
        }

        [Fact]
        public void ByteArrayMergerLaysOutBuffersInOrder()
        {
            // The collection initializer calls Add("Head", ...), so Head sits at 0, the unnamed
            // five bytes at 3, and Tail at 3 + 5 = 8. An unknown name gives -1.
            var merger = new ByteArrayMerger { { "Head", new byte[] { 1, 2, 3 } } };
            merger.Add(new byte[] { 4, 5, 6, 7, 8 });
            merger.Add("Tail", new byte[] { 9 });
            Assert.Equal(8, merger.GetOffset("Tail"));
            Assert.Equal(-1, merger.GetOffset("None"));
            // Nine bytes pad to the next multiple of 8, which is 16, by adding 7 zero bytes. Once
            // the length is already a multiple, nothing is added and null comes back.
            Assert.Equal(7, merger.AddPadding(8).Length);
            Assert.Null(merger.AddPadding(8));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 0, 0, 0, 0, 0, 0 }, merger.Bytes);
        }

        [Fact]
        public void Utf8WritesIdLengthAndPadding()
        {
            // The id goes first, big-endian (0x0102 as 01 02), then a length byte of 3, the text,
            // and zeros up to a multiple of 4, so 6 bytes become 8. An empty text gives no bytes
            // at all, not even the id.
            Assert.Equal(new byte[] { 0x01, 0x02, 3, (byte)'a', (byte)'b', (byte)'c', 0, 0 }, UTF8.IdLengthUtf8String(0x0102, "abc", 4));
            Assert.Empty(UTF8.IdLengthUtf8String(1, string.Empty, 4));
            Assert.Equal(new byte[] { (byte)'a', (byte)'b', 0 }, UTF8.ZeroTerminatedUtf8String("ab"));
            // The limit counts the terminator: 'a' plus the zero fill 2 bytes, so 'ä', two bytes
            // in UTF-8, is cut.
            Assert.Equal(new byte[] { (byte)'a', 0 }, UTF8.ZeroTerminatedUtf8String("aä", 2));
        }

        [Fact]
        public void BitAndMathHelpers()
        {
            // SetBit(7) gives 0x80, SetBit(0) gives 0x81, and ClearBit(0) gives 0x80 again; each
            // call returns a new byte, so the calls chain.
            byte b = ((byte)0).SetBit(7).SetBit(0).ClearBit(0);
            Assert.Equal(0x80, b);
            Assert.True(b.GetBit(7));
            Assert.False(b.GetBit(0));
            // Clamp bounds both ways: 9 becomes 5 and -3 becomes 1.
            Assert.Equal(5, MathHelper.Clamp(9, 1, 5));
            Assert.Equal(1, MathHelper.Clamp(-3, 1, 5));
            Assert.True(MathHelper.IsInteger(3.0));
            Assert.False(MathHelper.IsInteger(3.5m));
            Assert.False(MathHelper.WithinRange(6, 1, 5));
            // The decimal's stored scale counts, trailing zero included, so 1.250m has 3 places.
            Assert.Equal(3, MathHelper.GetDecimalPlaces(1.250m));
        }

        [Fact]
        public void SystemInstanceEventHandlerWaitsForTheInstancesItNeeds()
        {
            // Created by the host's start before the engine and the object manager existed.
            DeferredHandler started = DeferredHandler.First;
            // The host-built instance was not ready at construction, became initialized once both
            // awaited instances arrived, and found both present when OnInitialize ran.
            Assert.False(started.InitializedAtConstruction);
            Assert.True(started.Initialized);
            Assert.True(started.InstancesThereAtInitialization);
            // Created later: ready at once. Waiting for the frame never ends without a user interface.
            Assert.True(new DeferredHandler().InitializedAtConstruction);
            Assert.False(new FrameHandler().Initialized);
        }
    }

    /// <summary>
    /// The type id and system interface let the host create this handler itself when it starts.
    /// </summary>
    [TypeGuid("{6C0E5B8A-2D41-4F7E-9A13-5B7C2E8D4F60}")]
    [SystemInterface("ElreVia.Tests.DeferredHandler")]
    public class DeferredHandler : SystemInstanceEventHandlerBase
    {
        public DeferredHandler()
        {
            // Only the first instance ever built is kept; instances the test creates later leave
            // First unchanged.
            First = First ?? this;
            // Records whether the awaited instances already existed at construction, before any
            // later initialization changes IsInitialized.
            InitializedAtConstruction = IsInitialized;
        }

        public static DeferredHandler First { get; private set; }

        public bool InitializedAtConstruction { get; }

        public bool InstancesThereAtInitialization { get; private set; }

        public bool Initialized => IsInitialized;

        /// <summary>
        /// Initialization waits until both the engine and the object manager exist.
        /// </summary>
        protected override SystemInstanceFlags WaitFor => SystemInstanceFlags.WaitForEngine | SystemInstanceFlags.WaitForObjectManager;

        /// <summary>
        /// At initialization time, checks that both awaited instances really are available.
        /// </summary>
        protected override void OnInitialize() => InstancesThereAtInitialization = CoreHelper.IsEngineAvailable() && CoreHelper.IsObjectManagerAvailable();
    }

    /// <summary>
    /// Built only by the test; the frame it waits for never exists in a run without a user
    /// interface, so it stays uninitialized.
    /// </summary>
    public class FrameHandler : SystemInstanceEventHandlerBase
    {
        public bool Initialized => IsInitialized;

        protected override SystemInstanceFlags WaitFor => SystemInstanceFlags.WaitForFrame;
    }
}
