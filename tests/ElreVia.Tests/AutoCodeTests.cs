/*
 * Exercises the AutoCode manager and the objects it generates through host commands and the object
 * manager. Project starts a new primary project in each test and builds PLC › App › AutoCode
 * folder with the same text commands a user would send. The host command refuses to add objects
 * below that folder, so Add makes generated objects the way the manager does: it calls the factory
 * directly, passes the hidden flag as text, and attaches the new object under the folder. Later
 * tests read those objects back to check hiding, undo and the language model. The writer test
 * formats parameter-access declarations without any project.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.GVLObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.STObject;
using _3S.ElreVia.VarDeclObject;
using FenveZa.MachineControlStudio.AutoCode;
using FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects;
using FenveZa.MachineControlStudio.AutoCode.RequiredObjects;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.ProjectSupport.LegacyObjects.ParameterAliasService;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 018, the AutoCode engine (with 048's legacy parameter-alias objects), as the host joins it.</summary>
    [Collection("Host")]
    public class AutoCodeTests
    {
        /// <summary>
        /// The string ids are passed as text to host commands, and the Guid fields go to the
        /// component manager.
        /// </summary>
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";
        private const string ApplicationFactory = "ECADC42E-716E-4FF3-A93C-0CD143F9743F";
        private const string FolderType = "FDBB2EE4-C768-49FF-A36D-8B438555514F";
        private static readonly Guid GvlFactory = new Guid("{13AA635E-C95F-4DB7-9FBE-2E354613C83C}");
        private static readonly Guid PouFactory = new Guid("{9FE51CE4-D150-4563-AB7F-F36DDE471FC5}");

        /// <summary>
        /// A bare parameter with settable members, so each case sets only what its access kind
        /// reads.
        /// </summary>
        private class AccessParameter : IAutoCodeParameter
        {
            public ParameterAccessType AccessType { get; set; }
            public bool BitAccess { get; set; }
            public string Comment { get; set; }
            public IecDataType DataType { get; set; }
            public string IoTypeValue { get; set; }
            public int Menu { get; set; }
            public string Name { get; set; }
            public int Parameter { get; set; }
            public bool ReadOnly { get; set; }
            public int Slot { get; set; }
        }

        /// <summary>A new primary project: PLC › App › AutoCode (the folder).</summary>
        private static (int handle, Guid app, Guid folder) Project()
        {
            // Every command's result is asserted, so a failed step stops the test at that step.
            // The random suffix makes each project name new.
            Assert.True(HostRunner.Program.Run("new-project", "AutoCode" + Guid.NewGuid().ToString("N")));
            Assert.True(HostRunner.Program.Run("add-object", DeviceFactory, "-", "PLC", "4096", "1000 0001"));
            Assert.True(HostRunner.Program.Run("add-object", ApplicationFactory, "PLC", "App"));
            Assert.True(HostRunner.Program.Run("create", FolderType, "PLC/App", "AutoCode"));
            // Paths are slash-separated names from the root, and the returned handle is the
            // project the commands just made.
            return (HostRunner.Program.Project, HostRunner.Program.Find("PLC/App").ObjectGuid, HostRunner.Program.Find("PLC/App/AutoCode").ObjectGuid);
        }

        /// <summary>As the manager makes a generated object: through the AutoCode factory, below the folder.</summary>
        private static IObject Add(int h, Guid factory, Guid folder, string name, bool hidden)
        {
            // The factory receives the hidden flag as "True" or "False", the text bool.ToString
            // produces.
            IObject obj = ComponentManager.Singleton.CreateInstance<IObjectFactory>(factory).Create(hidden.ToString());
            // POUs get an implementation from the implementation factory. The later casts to
            // ISTImplementationObject depend on it.
            if (obj is IPOUObject pou)
                pou.Implementation = ComponentManager.Singleton.CreateInstance<_3S.ElreVia.ImplementationObject.IImplementationObjectFactory>(new Guid("{CC393387-A21C-4f68-A3E3-84C36951965D}")).Create();
            // Adding through the object manager skips the host's add-object check, which refuses
            // this folder.
            Guid guid = SystemInstances.ObjectMgr.AddObject(h, folder, Guid.NewGuid(), obj, name, -1);
            return SystemInstances.ObjectMgr.GetObjectToRead(h, guid).Object;
        }

        [Fact]
        public void TheManagerIsTheSystemInstanceApEnvironmentFindsAndItMakesParameterAccessListsAsGvls()
        {
            IAutoCodeManager manager = APEnvironment.AutoCodeManager;
            Assert.IsType<AutoCodeManager>(manager);
            // The manager the environment finds is the component manager's own system instance.
            Assert.Same(ComponentManager.Singleton.GetSystemInstance<IAutoCodeManager>(), manager);
            // A generator's parameter-access list is a GVL of the AutoCode folder, hidden or shown.
            Assert.Equal(RequiredCodeObjectType.HiddenGvl, manager.Factories.CreateRequiredParameterAccessCodeObject(Guid.NewGuid(), "Menu20", false, true).Type);
            Assert.Equal(RequiredCodeObjectType.Gvl, manager.Factories.CreateRequiredParameterAccessCodeObject(Guid.NewGuid(), "Menu21", false, false).Type);
        }

        [Fact]
        public void GeneratedObjectsLiveInTheFolderOfTheirApplicationAndNameItInTheLanguageModel()
        {
            var p = Project();
            IObject folder = SystemInstances.ObjectMgr.GetObjectToRead(p.handle, p.folder).Object;
            IObject app = SystemInstances.ObjectMgr.GetObjectToRead(p.handle, p.app).Object;
            // One folder an application; the AutoCode factories let the user add nothing anywhere.
            Assert.False(folder.AcceptsParentObject(app));
            // The host command throws instead of returning false, and its message names the
            // refused parent.
            var refused = Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("add-object", GvlFactory.ToString(), "PLC/App/AutoCode", "Mine"));
            Assert.Contains("cannot be added below", refused.Message);

            IObject globals = Add(p.handle, GvlFactory, p.folder, "Drive_Globals", false);
            IObject scan = Add(p.handle, PouFactory, p.folder, "Drive_Scan", true);
            // A generated GVL refuses the application as parent, while a generated POU accepts the
            // folder.
            Assert.False(globals.AcceptsParentObject(app));
            Assert.True(scan.AcceptsParentObject(folder));
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(p.handle, globals.MetaObject.ObjectGuid);
            ((ITextVarDeclObject)((IGVLObject)mo.Object).Interface).TextDocument.Text = "VAR_GLOBAL\n\tSpeed : INT;\nEND_VAR";
            // The declaration text is edited on the checked-out object and only counts once
            // SetObject commits it.
            SystemInstances.ObjectMgr.SetObject(mo, true, null);

            string model = ((ILanguageModelProvider)SystemInstances.ObjectMgr.GetObjectToRead(p.handle, globals.MetaObject.ObjectGuid).Object).GetLanguageModel();
            Assert.Contains($"application-id=\"{p.app:D}\"", model);
            Assert.Contains("Speed : INT;", model);
            // Splitting on "application-id" yields one more piece than there are occurrences, so
            // this asserts the model names the application exactly once.
            Assert.Equal(1, model.Split(new[] { "application-id" }, StringSplitOptions.None).Length - 1);
            Assert.IsAssignableFrom<ISTImplementationObject>(((IPOUObject)scan).Implementation);
        }

        [Fact]
        public void TheFolderIsHiddenWhileAllItsObjectsAreHidden()
        {
            var p = Project();
            // Every registered hidden-object adorner is created, and an object counts as hidden
            // when any of them says so.
            var adorners = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IHiddenObjectAdorner).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<IHiddenObjectAdorner>(g)).ToList();
            bool Hidden(Guid guid) => adorners.Any(a => a.ShouldBeHidden(SystemInstances.ObjectMgr.GetMetaObjectStub(p.handle, guid)));

            // The empty folder is hidden, and it stays hidden while every child it holds is
            // hidden.
            Assert.True(Hidden(p.folder));
            IObject hidden = Add(p.handle, GvlFactory, p.folder, "IoConfig_Globals", true);
            Assert.True(Hidden(p.folder));
            Assert.True(Hidden(hidden.MetaObject.ObjectGuid));
            IObject shown = Add(p.handle, PouFactory, p.folder, "Drive_Scan", false);
            // One shown child makes the folder shown, and the application itself is never hidden.
            Assert.False(Hidden(p.folder));
            Assert.False(Hidden(shown.MetaObject.ObjectGuid));
            Assert.False(Hidden(p.app));
        }

        [Fact]
        public void UndoingAnEditOfAGeneratedPouBringsBackItsCode()
        {
            var p = Project();
            Guid scan = Add(p.handle, PouFactory, p.folder, "Drive_Scan", true).MetaObject.ObjectGuid;
            ISTImplementationObject Code(IMetaObject mo) => (ISTImplementationObject)((IPOUObject)mo.Object).Implementation;
            string before = Code(SystemInstances.ObjectMgr.GetObjectToRead(p.handle, scan)).TextDocument.Text;

            // The edit is checked out, committed and undone in that order. After the undo, the
            // stored code must equal the text read before the edit.
            IMetaObject toModify = SystemInstances.ObjectMgr.GetObjectToModify(p.handle, scan);
            Code(toModify).TextDocument.Text = "Drive_Scan_Count := Drive_Scan_Count + 1;";
            SystemInstances.ObjectMgr.SetObject(toModify, true, null);
            SystemInstances.ObjectMgr.GetUndoManager(p.handle).Undo();
            Assert.Equal(before, Code(SystemInstances.ObjectMgr.GetObjectToRead(p.handle, scan)).TextDocument.Text);
        }

        [Fact]
        public void ParameterAccessIsDeclaredForEachKindOfAccess()
        {
            // Function access with bit access writes five attributes after a comment line taken
            // from Comment. The set accessors pass the variable's name as the value. Every line
            // ends in a newline, the last one too, which the trailing empty string in the join
            // supplies.
            var speed = new AccessParameter { AccessType = ParameterAccessType.Function, BitAccess = true, Comment = "Speed", DataType = IecDataType.INT, Slot = 0, Menu = 20, Parameter = 21, Name = "Speed" };
            Assert.Equal(string.Join(Environment.NewLine,
                "// Speed",
                "{attribute 'get_access' := 'ReadUserParameterINT(0, 20, 21)'}",
                "{attribute 'get_bitaccess' := 'ReadUserParameterBit(0, 20, 21, BITNR)'}",
                "{attribute 'set_access' := 'WriteUserParameterINT(0, 20, 21, Speed)'}",
                "{attribute 'set_bitaccess' := 'WriteUserParameterBit(0, 20, 21, BITNR, Speed)'}",
                "{attribute 'monitoring_instead' := 'ReadUserParameterINT(0, 20, 21)'}",
                "Speed : INT;", ""), ParameterAccessWriter.WriteParameter(speed));

            // A read-only PLC register gets only a get accessor: "_Q.P" followed by the parameter
            // padded to three digits, so 5 becomes P005. Its monitoring still reads menu 71. There
            // is no comment line because Comment is null.
            var register = new AccessParameter { AccessType = ParameterAccessType.PlcRegister, ReadOnly = true, DataType = IecDataType.DINT, Slot = 0, Menu = 71, Parameter = 5, Name = "Count" };
            Assert.Equal(string.Join(Environment.NewLine,
                "{attribute 'get_access' := '_Q.P005'}",
                "{attribute 'monitoring_instead' := 'ReadUserParameterDINT(0, 71, 5)'}",
                "Count : DINT;", ""), ParameterAccessWriter.WriteParameter(register));

            // IO configuration entries write their IoTypeValue unchanged, plus a newline.
            var io = new AccessParameter { AccessType = ParameterAccessType.IoConfig, IoTypeValue = "Drive_In AT %IW0 : INT;" };
            Assert.Equal("Drive_In AT %IW0 : INT;" + Environment.NewLine, ParameterAccessWriter.WriteParameter(io));

            // A register outside the PLC register menus (70-79) and an access kind it does not write are refused.
            register.Menu = 12;
            Assert.Throws<InvalidOperationException>(() => ParameterAccessWriter.WriteParameter(register));
            // An access kind the writer has no form for throws ArgumentOutOfRangeException, unlike
            // the out-of-range menu's InvalidOperationException.
            Assert.Throws<ArgumentOutOfRangeException>(() => ParameterAccessWriter.WriteParameter(new AccessParameter { AccessType = ParameterAccessType.Fast }));
        }

        [Fact]
        public void OldProjectsWithAParameterAliasListLoadAndTheListIsAGvlOfTheApplication()
        {
            // A uniquely named temp file, so runs never share a project file.
            string file = Path.Combine(Path.GetTempPath(), "autocode-legacy-" + Guid.NewGuid().ToString("N") + ".xml");
            // Objects nest by element, each with a name and a type id. Fields are keyed values,
            // and a field can hold another object's fields.
            File.WriteAllText(file, "<Project><Object Name=\"PLC\" Type=\"{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}\">"
                + "<Object Name=\"App\" Type=\"{639B491F-5557-464C-AF91-1471BAC9F549}\">"
                + "<Object Name=\"Aliases\" Type=\"{2AA00164-3573-4E6C-8040-56AD07CD8C29}\"><Field Key=\"OwnerCrc\">305419896</Field>"
                + "<Field Key=\"BaseGvlObject\" Type=\"{FFBFA93A-B94D-45fc-A329-229860183B1D}\"><Field Key=\"Declaration\">VAR_GLOBAL Drive_Speed : INT; END_VAR</Field></Field>"
                + "</Object></Object></Object></Project>");
            // Opening the file builds the tree, which is then found by path like any other object.
            Assert.True(HostRunner.Program.Run("open-project", file));
            IMetaObjectStub stub = HostRunner.Program.Find("PLC/App/Aliases");
            var aliases = (IParameterAliasCollection)SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
            // Its stored values are read back; its place, declaration and language model are those of the GVL it holds.
            Assert.Equal(305419896, ((ParameterAliasCollection)aliases).OwnerCrc);
            Assert.Same(aliases.MetaObject, stub);
            Assert.Equal("VAR_GLOBAL Drive_Speed : INT; END_VAR", ((ITextVarDeclObject)aliases.Interface).TextDocument.Text);
            Assert.Contains("<gvl name=\"Aliases\">", aliases.GetLanguageModel());
            File.Delete(file);
        }
    }
}
