// Stand-in for the host program: does the host's part for the plug-ins in the output folder.
// Verbs run one after the other in one host, separated by "+" (the host keeps its projects in
// memory only):
//   list                                   each component found: type guid, class, what it implements, part
//   new-project <name>                     a new primary project (in a new temporary folder), with its workspace object
//   active-application <application>       makes the application the project's active one (the build commands act on it)
//   add-object <factory-guid> <parent|-> <name> [batch args]   adds an object through its factory
//                                          (the "Add Object" dialog; with batch args as in batch mode)
//   create <type-guid> <parent|-> <name>   adds a new component of the type (no factory) as an object
//                                          (both add verbs: only where parent and object accept each other)
//   tree                                   the objects of the primary project
//   generate-code <application>            the build's code generation: BeforeCompile, then the language
//                                          model of each language-model provider below the application
//   set-compiler-version <version>         changes the project's compiler version
//   pin-plugin <plugin-guid> <version>     the project's profile asks for this version of the plug-in
//   download <application> [online-change] downloads the application to its device, or only its changes (a download or
//                                          login that a handler cancels is reported with its reason; the next verb runs)
//   download-tags <application>            the custom tags the application's last download carried, by vendor id
//   boot-application <application> <folder> writes the boot application to the folder (offline)
//   device-files <device>                  the files on the device
//   input-assistant <item> [<parent item>] the documentation of generated items from every provider
//   messages                               the messages collected
//   open-project <file.xml>                opens a project (the stand-in's archive form) as the primary project
//   show <object>                          prints the object as the host stores it
//   create-component <type-guid> [key=value ...]  creates a component, fills stored fields, prints it and its stored form
//   target-setting <device> <path> <value> writes one target setting of the device's description
//   sync-files <device> <folder>           does the file synchronisation of a download into <folder>
//   refactor <rename-variable|rename-signature|remove-variable> <object> <old> [<new>] <position>:<index>:<offset> ...
//                                          applies a refactoring with the given cross references to the object
//                                          (full matches in an object with searchable texts, else matches by name)
//   refactor rename-object <object> <new name>   renames the object with refactoring: the operations that follow
//                                          from it (from the plug-ins' providers), then the rename
//   compile <back-end type guid> <file.st> [<device>|<application>] [<area>=<hex address> ...]  compiles the POU
//                                          in the file with the back end (target settings of the device's type): its
//                                          listing, code, relocations, breakpoints, the back end's disassembly of the code
//                                          where it has one, and the code its relocater relocates to the data areas'
//                                          addresses; for an application the POU joins its compile information;
//                                          a RISC back end through the RISC front end, a code generator through the code
//                                          adapter (its listing, code, relocations, breakpoints only)
//   import-device-description <converter-factory-guid|converter-guid|-> <file>
//                                          installs a device description into the device repository: converted by
//                                          the converter of the factory, or ("-") as it is, in the stand-in's form
//   modular-profile <device>               the profile of a modular EtherCAT device from every profile factory that serves it
//   login <application> [<state>], logout <application>   logs the application in (its state on the controller: Run,
//                                          Stop, …) or out
//   write-variable <application> <expression> <value>   writes the value to the variable of the logged-in application
//   clean-all                              clears the compile information of every application ("Clean all")
//   call <type-guid|-> <method|property> [args ...]   calls a component as another plug-in does: creates it ("-": the
//                                          object the last call returned or called) and prints what the member gives;
//                                          "$name=" before a type guid keeps the component it creates under the name,
//                                          before "-" or "$other" what the call leaves as "-"; "$name" names it as target
//                                          or argument; argument "-" passes the last result, "@file" a file's bytes (or a stream of them),
//                                          "a,b,c" a list, a path the object there (for a parameter of its type or of
//                                          its meta object's; open for modification during the call, handed to a handler of the
//                                          call that opens it), "out" an out parameter
//                                          (printed after the call); of overloads, the first the arguments convert to
//                                          (a system class gives its system instance)
//                                          a class's full name in place of the type guid calls its static members ("$name="
//                                          before it keeps what the member gives); member "new": a new instance made by
//                                          the constructor the arguments convert to
//   oem-value <section|-> <key>            the value of the product customization, as the host asks for it
//   select <object>                        selects the object in the device tree (the node commands act on; an open
//                                          navigator shows it and becomes the view in front)
//   add-library <library manager> <library|#placeholder>   the library manager references the library
//   install-library <"Title, Version (Company)"> [<key>=<value> ...] [<library|#placeholder> ...]   installs a library into the library
//                                          repository, with the values of its project information (a key may name a device: "4096-1000 0001")
//                                          and the libraries it references
//   open-editor, run-command, subcommands, export-plcopen, import-plcopen, print-view, snapshot, compare, run-script: see HostVerbs
// Options of the host's command line (--runscript=file.py …) may stand before the first verb: the start handles them.
// A parent or object is named by its path in the project, e.g. "PLC/App/Alarm Configuration"; "Name:Type"
// names the object of that type (class or interface) where objects share a name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.EthercatModularDevice;
using _3S.ElreVia.Host;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.VisualElem;

namespace HostRunner
{
    public static class Program
    {
        public const string DefaultProfile = "Machine Control Studio (stand-in)";

        /// <summary>Runs the verbs; then the process ends, even while a connection that a server stand-in keeps open
        /// still waits for a request (Mono would wait for it).</summary>
        public static int Main(string[] args)
        {
            int rc = RunVerbs(args);
            // As the host's main window closes at exit: each view closes (its plug-ins let go of it), then the windows.
            if (SystemInstances.EngineOrNull?.Frame is Frame frame)
                foreach (var view in frame.GetViews())
                    frame.CloseView(view);
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
            Environment.Exit(rc);
            return rc;
        }

        private static int RunVerbs(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: HostRunner <verb> [args] [+ <verb> [args] ...]  (verbs: see Program.cs)");
                return 2;
            }
            Start();
            return RunAll(args);
        }

        /// <summary>Runs the verbs of the command line, separated by "+", one after the other: 0 when all ran,
        /// 1 when one failed (the later ones do not run), 2 for an unknown verb.</summary>
        public static int RunAll(string[] args)
        {
            var commands = new List<List<string>> { new List<string>() };
            // The host's own options (--name=value) before the first verb: the start has handled them.
            foreach (string arg in args.SkipWhile(a => a.StartsWith("--")))
            {
                if (arg == "+")
                    commands.Add(new List<string>());
                else
                    commands[commands.Count - 1].Add(arg);
            }
            foreach (List<string> command in commands.Where(c => c.Count > 0))
            {
                try
                {
                    if (!Run(command[0], command.Skip(1).ToArray()))
                    {
                        Console.Error.WriteLine("unknown verb: " + command[0]);
                        return 2;
                    }
                }
                catch (Exception e) when (e == s_cancelReason)
                {
                    // As the host reports a download or login that a handler cancelled, and goes on.
                    Console.WriteLine(command[0] + " cancelled: " + e.Message);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(command[0] + " failed: " + (e.InnerException ?? e).Message);
                    if (Environment.GetEnvironmentVariable("HOSTRUNNER_TRACE") != null)
                        Console.Error.WriteLine(e);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>The reason the last handler gave that cancelled a download or login (null: none).</summary>
        private static Exception s_cancelReason;

        /// <summary>Runs a download or login, noting the reason of a handler that cancels it before it starts.</summary>
        private static void Cancellable(Action<OnlineManager> run)
        {
            var online = (OnlineManager)SystemInstances.OnlineMgr;
            BeforeApplicationDownloadEventHandler download = (s, e) => s_cancelReason = e.CancelReason;
            BeforeApplicationLoginEventHandler login = (s, e) => s_cancelReason = e.CancelReason;
            online.BeforeApplicationDownload += download;
            online.BeforeApplicationLogin += login;
            try
            {
                run(online);
            }
            finally
            {
                online.BeforeApplicationDownload -= download;
                online.BeforeApplicationLogin -= login;
            }
        }

        /// <summary>What the program's start does before any plug-in is called.</summary>
        public static void Start()
        {
            new ComponentManager5();
            ComponentManager.Singleton.InitializePlugInCache(null, null, out bool _);
            ComponentManager.Singleton.ActiveProfileName = DefaultProfile;
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
        }

        /// <summary>Runs one verb; false for an unknown verb. The runner runs no message loop, so a window a
        /// verb makes must not leave WinForms' synchronisation context on the thread.</summary>
        public static bool Run(string verb, params string[] a)
        {
            var context = System.Threading.SynchronizationContext.Current;
            bool known;
            Exception refusal;
            try
            {
                known = RunVerb(verb, a);
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
                refusal = HostDialogs.TakeRefusal();
            }
            // A dialog the verb showed that refused what the dialog verb gave it (it was cancelled): the verb fails.
            if (refusal != null)
                throw refusal;
            return known;
        }

        private static bool RunVerb(string verb, string[] a)
        {
            a = HostVerbs.WithServer(a);
            switch (verb)
            {
                case "list":
                    List();
                    break;
                case "new-project":
                    // A folder of its own: no file that an earlier run left beside a project of the same name belongs to it.
                    _3S.ElreVia.Host.WorkspaceObject.AddTo(SystemInstances.Engine.Projects.CreateProject(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "HostRunner", Guid.NewGuid().ToString("N"))).FullName, a[0], new[] { ProjectAttributes.Primary }).Handle);
                    break;
                case "active-application":
                    SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication = Find(a[0]).ObjectGuid;
                    break;
                case "add-object":
                    AddObject(new Guid(a[0]), a[1], a[2], a.Skip(3).ToArray());
                    break;
                case "create":
                    Add((IObject)ComponentManager.Singleton.CreateInstance(new Guid(a[0])), a[1], a[2]);
                    break;
                case "tree":
                    foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(Project).Where(g => SystemInstances.ObjectMgr.GetMetaObjectStub(Project, g).ParentObjectGuid == Guid.Empty))
                        Tree(guid, 0);
                    break;
                case "generate-code":
                    GenerateCode(Find(a[0]));
                    break;
                case "set-compiler-version":
                    if (!SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(a[0]), out Exception reason))
                        Console.WriteLine("compiler version not changed: " + reason.Message);
                    else
                        Console.WriteLine("compiler version: " + SystemInstances.CompilerVersionMgr.CompilerVersion);
                    break;
                case "pin-plugin":
                    SystemInstances.ObjectMgr.GetProfile(Project, out Profile profile, out string _);
                    profile.SetVersionConstraint(new Guid(a[0]), new ExactVersionConstraint(new Version(a[1])));
                    break;
                case "download":
                    Cancellable(online => online.Download(Find(a[0]).ObjectGuid, a.Length > 1 && a[1] == "online-change"));
                    break;
                case "download-tags":
                    foreach (ServiceTag vendor in ((OnlineManager)SystemInstances.OnlineMgr).GetDownloadTags(Find(a[0]).ObjectGuid)?.Children ?? new ServiceTag[0])
                        foreach (ServiceTag tag in vendor.Children)
                            Console.WriteLine($"vendor {vendor.TagId}\ttag 0x{tag.TagId:X}\t{tag.Size} bytes");
                    break;
                case "boot-application":
                    IMetaObjectStub application = Find(a[0]);
                    // The host names the boot application with a Windows path.
                    ((OnlineManager)SystemInstances.OnlineMgr).WriteBootApplication(application.ObjectGuid, a[1] + "\\" + application.Name + ".app");
                    break;
                case "device-files":
                    var device = (OnlineDevice)SystemInstances.OnlineMgr.GetOnlineDevice(Find(a[0]).ObjectGuid);
                    foreach (var file in device.Files)
                        Console.WriteLine($"{file.Key}\t{file.Value.Length} bytes");
                    break;
                case "input-assistant":
                    InputAssistant(a[0], a.Length > 1 ? a[1] : null);
                    break;
                case "open-project":
                    OpenProject(a[0]);
                    break;
                case "show":
                    Console.WriteLine(Stored(Resolve(a[0])));
                    break;
                case "create-component":
                    Create(new Guid(a[0]), a.Skip(1));
                    break;
                case "target-setting":
                    TargetSetting(a[0], a[1], a[2]);
                    break;
                case "sync-files":
                    SyncFiles(a[0], a[1]);
                    break;
                case "refactor":
                    Refactor(new[] { verb }.Concat(a).ToArray());
                    break;
                case "compile":
                    Compile(new Guid(a[0]), a[1], a.Skip(2).FirstOrDefault(x => !x.Contains("=")), a.Skip(2).Where(x => x.Contains("=")).ToArray());
                    break;
                case "import-device-description":
                    ImportDeviceDescription(a[0], a[1]);
                    break;
                case "modular-profile":
                    ModularProfile(a[0]);
                    break;
                case "login":
                    Cancellable(online => online.Login(Find(a[0]).ObjectGuid, a.Length > 1 ? (ApplicationState)Enum.Parse(typeof(ApplicationState), a[1]) : ApplicationState.Run));
                    break;
                case "logout":
                    ((OnlineManager)SystemInstances.OnlineMgr).Logout(Find(a[0]).ObjectGuid);
                    break;
                case "write-variable":
                    WriteVariable(Find(a[0]).ObjectGuid, a[1], a[2]);
                    break;
                case "clean-all":
                    ((LanguageModelManager)SystemInstances.LanguageModelMgr).ClearAll();
                    break;
                case "call":
                    Call(a[0], a[1], a.Skip(2).ToArray());
                    break;
                case "oem-value":
                    OemValue(a[0] == "-" ? null : a[0], a[1]);
                    break;
                case "select":
                    ((Project)SystemInstances.Engine.Projects.PrimaryProject).SelectedSVNodes = new[] { new SVNode(Project, Find(a[0]).ObjectGuid) };
                    // The user selects in the open navigator: it shows the selection and is the view in front.
                    if ((SystemInstances.Engine.Frame as Frame)?.GetViews().FirstOrDefault(v => v is _3S.ElreVia.NavigatorControl.INavigatorControl) is _3S.ElreVia.NavigatorControl.NavigatorControl navigator)
                    {
                        navigator.SelectedSVNodes = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;
                        ((Frame)SystemInstances.Engine.Frame).ActiveView = navigator;
                    }
                    break;
                case "add-library":
                    // As the library manager's "Add Library" does: the library manager references the library (or "#Name" placeholder).
                    IMetaObject manager = SystemInstances.ObjectMgr.GetObjectToModify(Project, Find(a[0]).ObjectGuid);
                    ((LibManObject)manager.Object).AddLibrary(a[1]);
                    SystemInstances.ObjectMgr.SetObject(manager, true, null);
                    break;
                case "install-library":
                    new ManagedLibraryManager().Install(a[0], a.Skip(1).Where(kv => kv.Contains("=")).Select(kv => kv.Split(new[] { '=' }, 2)).ToDictionary(kv => kv[0], kv => kv[1]),
                        a.Skip(1).Where(dependency => !dependency.Contains("=")).ToArray());
                    break;
                case "messages":
                    foreach (var message in SystemInstances.MessageStorage.GetMessages(null))
                        Console.WriteLine($"{message.Severity}: {message.Text}");
                    break;
                default:
                    int rc = HostVerbs.Run(verb, a);
                    if (rc == 2)
                        return false;
                    if (rc != 0)
                        throw new InvalidOperationException("did not succeed");
                    break;
            }
            return true;
        }

        public static int Project => SystemInstances.Engine.Projects.PrimaryProject?.Handle ?? throw new InvalidOperationException("No project is open (new-project).");

        /// <summary>The object at the path ("PLC/App/…") of the primary project. Where objects of other
        /// types share a name, "Name:Type" names the one of that type (its class or an interface).</summary>
        public static IMetaObjectStub Find(string stPath)
        {
            IObjectManager mgr = SystemInstances.ObjectMgr;
            IEnumerable<Guid> level = mgr.GetAllObjects(Project).Where(g => mgr.GetMetaObjectStub(Project, g).ParentObjectGuid == Guid.Empty);
            IMetaObjectStub found = null;
            foreach (string name in stPath.Split('/'))
            {
                var stubs = level.Select(g => mgr.GetMetaObjectStub(Project, g)).ToList();
                int colon = name.LastIndexOf(':');
                found = stubs.FirstOrDefault(s => s.Name == name)
                    ?? (colon < 0 ? null : stubs.FirstOrDefault(s => s.Name == name.Substring(0, colon)
                        && new[] { s.ObjectType }.Concat(s.ObjectType.GetInterfaces()).Any(t => t.Name == name.Substring(colon + 1))))
                    ?? throw new ArgumentException("No object " + stPath);
                level = found.SubObjectGuids;
            }
            return found;
        }

        private static void AddObject(Guid factoryGuid, string stParent, string stName, string[] batchArguments)
        {
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(factoryGuid);
            IObject parent = stParent == "-" ? null : SystemInstances.ObjectMgr.GetObjectToRead(Project, Find(stParent).ObjectGuid).Object;
            if (!factory.AcceptsParentObject(parent))
                throw new InvalidOperationException($"{factory.Name} cannot be added below {(parent == null ? "the project" : stParent)}.");
            IObject obj;
            if (batchArguments.Length > 0)
                obj = factory.Create(batchArguments);
            else
            {
                // The dialog shows the factory's wizard page (which loads then) and its name box;
                // the page must validate before the dialog closes with OK and the factory creates.
                using (Control page = factory.WizardPage)
                using (var dialog = new Form { Text = "Add " + factory.Name, ShowInTaskbar = false })
                {
                    if (page != null)
                    {
                        dialog.Controls.Add(page);
                        dialog.Show();
                        Application.DoEvents();
                    }
                    if (factory.ObjectNameControl != null)
                        factory.ObjectNameControl.Text = stName;
                    string message = null;
                    Control failed = null;
                    if (page is IValidateableControl validateable && !validateable.Validate(ref message, ref failed))
                        throw new InvalidOperationException($"{factory.Name}: {message}");
                    dialog.DialogResult = DialogResult.OK;
                    dialog.Close();
                    obj = factory.Create();
                }
            }
            Guid guid = Add(obj, stParent, stName);
            factory.ObjectCreated(Project, guid);
        }

        /// <summary>As the host's add does: below a parent only where parent and object accept each other.</summary>
        private static Guid Add(IObject obj, string stParent, string stName)
        {
            Guid guid = Guid.NewGuid();
            IObject parent = stParent == "-" ? null : SystemInstances.ObjectMgr.GetObjectToRead(Project, Find(stParent).ObjectGuid).Object;
            if (parent != null && (!obj.AcceptsParentObject(parent) || !parent.AcceptsChildObject(obj.GetType())))
                throw new InvalidOperationException($"{stName} cannot be added below {stParent}.");
            SystemInstances.ObjectMgr.AddObject(Project, parent?.MetaObject.ObjectGuid ?? Guid.Empty, guid, obj, stName, -1);
            return guid;
        }

        private static void Tree(Guid guid, int nDepth)
        {
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(Project, guid);
            Console.WriteLine($"{new string(' ', 2 * nDepth)}{stub.Name}\t{stub.ObjectType.Name}");
            foreach (Guid child in stub.SubObjectGuids)
                Tree(child, nDepth + 1);
        }

        private static void GenerateCode(IMetaObjectStub application)
        {
            var languageModelMgr = (LanguageModelManager)SystemInstances.LanguageModelMgr;
            languageModelMgr.Compile(application.ObjectGuid);
            foreach (var put in languageModelMgr.PutModels)
                Console.WriteLine($"== {(put.Key as IObject)?.MetaObject?.Name ?? put.Key.GetType().Name} (put before compile)\n{put.Value}");
            foreach (IObject obj in new ObjectManagerUtilities().GetAllObjects(Project, typeof(ILanguageModelProvider), application.ObjectGuid))
                Console.WriteLine($"== {obj.MetaObject.Name}\n{LanguageModelManager.GetModel((ILanguageModelProvider)obj) ?? "(no language model)"}");
        }

        private static void InputAssistant(string stItem, string stParentItem)
        {
            var cache = ComponentManager.Singleton.PlugInCache;
            foreach (Guid guid in cache.GetTypesFast(typeof(IGeneratedCodeInputAssistantItemProvider2).FullName))
            {
                var provider = (IGeneratedCodeInputAssistantItemProvider2)ComponentManager.Singleton.CreateInstance(guid);
                string doc = stParentItem == null ? provider.GetDocumentation(stItem) : provider.GetEmbeddedItemDocumentation(stItem, stParentItem);
                if (doc != null)
                    Console.WriteLine($"{cache.GetType(guid).Name} ({provider.Provider}): {doc}");
            }
        }

        private static void List()
        {
            var cache = ComponentManager.Singleton.PlugInCache;
            foreach (Guid guid in cache.GetTypesFast(typeof(object).FullName).OrderBy(g => cache.GetType(g).Assembly.GetName().Name).ThenBy(g => cache.GetType(g).FullName))
            {
                Type type = cache.GetType(guid);
                var all = type.GetInterfaces();
                string implements = string.Join(", ", all.Where(i => !all.Any(o => o != i && i.IsAssignableFrom(o))).Select(i => i.Name).OrderBy(n => n));
                Console.WriteLine($"{guid:B}\t{type.FullName}\t{implements}\t{type.Assembly.GetName().Name}");
            }
        }

        private static IEnumerable<T> Components<T>() where T : class
        {
            return ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(T).FullName).Select(g => ComponentManager.Singleton.CreateInstance<T>(g)).ToList();
        }

        private static IMetaObject Resolve(string path) => Resolve(Find(path));

        private static IMetaObject Resolve(IMetaObjectStub stub) => stub == null ? null : SystemInstances.ObjectMgr.GetObjectToRead(Project, stub.ObjectGuid);

        private static XElement Stored(IMetaObject mo)
        {
            XElement element = ObjectArchive.Write("Object", mo.Object);
            return new XElement(element.Name, new XAttribute("Name", mo.Name), element.Attributes(), element.Nodes());
        }

        private static void OpenProject(string file)
        {
            IProject project = SystemInstances.Engine.Projects.OpenProject(file, ProjectAttributes.Primary);
            Console.WriteLine($"opened {file}: {SystemInstances.ObjectMgr.GetAllObjects(project.Handle).Count()} objects");
        }

        private static void Create(Guid typeGuid, IEnumerable<string> values)
        {
            object obj = ComponentManager.Singleton.CreateInstance(typeGuid);
            var fields = values.Select(v => v.Split(new[] { '=' }, 2)).Select(kv => new XElement("Field", new XAttribute("Key", kv[0]), kv[1]));
            ObjectArchive.ReadFields(new XElement("Object", fields), obj);
            Console.WriteLine(obj.GetType().FullName);
            foreach (var property in obj.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
                Console.WriteLine($"  {property.Name} = {property.GetValue(obj)}");
            Console.WriteLine(ObjectArchive.Write("Object", obj));
        }

        private static void TargetSetting(string devicePath, string settingPath, string value)
        {
            var device = (IDeviceObject)Resolve(devicePath).Object;
            ((TargetSettingsManager)SystemInstances.TargetSettingsMgr).SetValue(device.DeviceIdentification, settingPath, value);
        }

        /// <summary>As a download does: every sync-file provider that is not up to date names its files
        /// for the device; each file is prepared, read and written below the folder, which stands for
        /// the device's file system ("$trend$" is the folder "trend").</summary>
        private static void SyncFiles(string devicePath, string folder)
        {
            Guid device = Resolve(devicePath).ObjectGuid;
            foreach (ISyncOnlineFileProvider provider in Components<ISyncOnlineFileProvider>())
            {
                if (provider.IsUpToDate(device))
                    continue;
                IList<ISyncOnlineFile> files = provider.UpdateFileInformation(device);
                Console.WriteLine($"{provider.Name}: {files.Count} file(s)");
                foreach (var application in files.GroupBy(f => f.Application))
                {
                    var provider2 = provider as ISyncOnlineFileProvider2;
                    SyncOnlineFileTiming timing = application.First().Timing;
                    if (!(provider2?.PrepareTransfer(device, application.Key, timing, false) ?? provider.PrepareTransfer(device, application.Key, timing)))
                        continue;
                    foreach (ISyncOnlineFile file in application)
                    {
                        string name = string.IsNullOrEmpty(file.RtsFileName) ? file.Name : file.RtsFileName;
                        string dir = Path.Combine(folder, Path.Combine(file.RtsFilePath.Split('/').Select(s => s.Trim('$')).ToArray()));
                        Directory.CreateDirectory(dir);
                        using (Stream source = file.IsDynamicStream ? provider2.GetStream(device, application.Key, name, file.Tag) : provider.GetFileStream(device, application.Key, name, file.Tag))
                        using (FileStream target = File.Create(Path.Combine(dir, name)))
                            source.CopyTo(target);
                        Console.WriteLine($"  {file.RtsFilePath}/{name} ({new FileInfo(Path.Combine(dir, name)).Length} bytes): {file.Description}");
                    }
                    provider.CleanUpTransfer(device, application.Key);
                }
            }
        }

        /// <summary>As the build does for a POU of an application of the device: the code generator's front
        /// end compiles it through the back end; a POU with errors has no code (its errors are the build's
        /// messages).</summary>
        private static void Compile(Guid backEndType, string file, string devicePath, string[] dataAddresses)
        {
            IMetaObject target = devicePath == null ? null : Resolve(devicePath);
            bool bApplication = target?.Object is IApplicationObject;
            IMetaObject device = bApplication ? Resolve(new ObjectManagerUtilities().FindOwningObject(Project, target.ObjectGuid, typeof(IDeviceObject))) : target;
            IDeviceIdentification deviceId = ((IDeviceObject)device?.Object)?.DeviceIdentification;
            ITargetSettings settings = ((TargetSettingsManager)SystemInstances.TargetSettingsMgr).GetTargetSettingsById(deviceId);
            // A program compiled into an application places its data after the data of the programs compiled into it before.
            StPou pou = StPou.Parse(File.ReadAllText(file), bApplication ? (SystemInstances.LanguageModelMgr.GetCompileContext(target.ObjectGuid) as CompileContext)?.DataEnd ?? 0 : 0);
            object component = ComponentManager.Singleton.CreateInstance<object>(backEndType);
            if (component is ICodegenerator codegen)
            {
                // A code generator that walks the parse tree itself, through the code adapter.
                var adapter = new CodeAdapter(codegen, settings);
                ICompiledCode4 compiled = adapter.Compile(pou);
                if (compiled == null)
                    throw new InvalidOperationException($"{pou.Name}: {adapter.Errors.Count} error(s): {string.Join("; ", adapter.Errors)}");
                var placed = adapter.Breakpoints.Where(b => b.Offset >= 0).ToList();
                Console.WriteLine($"{pou.Name}: {compiled.CodeSize} bytes, {compiled.RelocationList.Count} relocation(s), {placed.Count} breakpoint(s)");
                compiled.GenerateDisassembly(Console.Out);
                var bytes = new MemoryStream();
                compiled.GetCode(new BinaryWriter(bytes));
                Console.WriteLine("code: " + BitConverter.ToString(bytes.ToArray()).Replace('-', ' '));
                for (int i = 0; i < compiled.RelocationList.Count; i++)
                    Console.WriteLine($"relocation: area {compiled.RelocationList[i].Key} at {compiled.RelocationList[i].Value:X4}");
                foreach (var breakpoint in placed)
                    Console.WriteLine($"breakpoint at {breakpoint.Offset:X4}, next {string.Join(" ", breakpoint.Successors.Select(o => o.ToString("X4")))}: {breakpoint.Expression}");
                return;
            }
            var frontEnd = new RiscFrontEnd((IRiscBackEnd)component, settings);
            RiscCompiledCode code = frontEnd.Compile(pou);
            if (code == null)
                throw new InvalidOperationException($"{pou.Name}: {frontEnd.Adapter.Errors.Count} error(s): {string.Join("; ", frontEnd.Adapter.Errors)}");
            Console.WriteLine($"{pou.Name}: {code.Code.Length} bytes, {code.Relocations.Count} relocation(s), {code.Breakpoints.Count} breakpoint(s)");
            Console.Write(code.Listing());
            Console.WriteLine("code: " + BitConverter.ToString(code.Code).Replace('-', ' '));
            foreach (var relocation in code.Relocations)
                Console.WriteLine($"relocation: area {relocation.Key} at {relocation.Value:X4}");
            foreach (var breakpoint in code.Breakpoints)
                Console.WriteLine($"breakpoint at {breakpoint.Offset:X4}, next {string.Join(" ", breakpoint.Successors.Select(o => o.ToString("X4")))}: {breakpoint.Expression}");
            if (bApplication)
            {
                ((LanguageModelManager)SystemInstances.LanguageModelMgr).AddCompiledPou(target.ObjectGuid, settings, pou, code);
                Console.WriteLine($"{pou.Name}: code at area {code.Location.Area}, offset {code.Location.Offset:X4} of {devicePath}");
            }
            if (frontEnd.BackEnd is IRiscBackEndDisassembler disassembler)
            {
                Console.WriteLine("disassembly of the code:");
                disassembler.DisassembleCodeBuffer(new MemoryStream(code.Code), code, pou, Console.Out);
            }
            if (dataAddresses.Length > 0 && frontEnd.BackEnd is ICodeRelocater relocater)
            {
                // As the download does: each place that holds an address in a data area gets the area's address on the device.
                var addresses = dataAddresses.Select(x => x.Split('=')).ToDictionary(x => int.Parse(x[0]), x => Convert.ToInt32(x[1], 16));
                var stream = new MemoryStream(code.Code);
                foreach (var relocation in code.Relocations.Where(r => addresses.ContainsKey(r.Key)))
                    relocater.DoRelocation(stream, relocation.Value, addresses[relocation.Key]);
                Console.WriteLine("relocated code: " + BitConverter.ToString(stream.ToArray()).Replace('-', ' '));
            }
        }

        /// <summary>As the refactoring service does for objects that the compiler does not edit: each
        /// component that supports the operation for the object's type performs it on the object.</summary>
        private static void Refactor(string[] a)
        {
            IMetaObject mo = Resolve(a[2]);
            if (a[1] == "rename-object")
            {
                RenameObject(mo, a[3]);
                return;
            }
            IRefactoringOperation operation;
            int first = 5;
            switch (a[1])
            {
                case "rename-variable": operation = new RenameVariableOperation(a[3], a[4]); break;
                case "rename-signature": operation = new RenameSignatureOperation(a[3], a[4]); break;
                case "remove-variable": operation = new RemoveVariableOperation(a[3]); first = 4; break;
                default: throw new ArgumentException("unknown refactoring " + a[1]);
            }
            var calculator = new TraceEditorPositionCalculator();
            var references = new CrossRefCollection();
            // The host finds the references in an object's searchable texts as full matches of the
            // name (which carry the text they shadow), in other objects by name.
            bool bTexts = mo.Object is IObjectWithSearchableText;
            foreach (string[] r in a.Skip(first).Select(r => r.Split(':')))
            {
                long position = calculator.CalculateEditorPosition((EEditorPosition)Enum.Parse(typeof(EEditorPosition), r[0]), unchecked((int)long.Parse(r[1])));
                references.Add(bTexts ? new CrossReference(position, short.Parse(r[2]), a[3], first == 5 ? a[4] : string.Empty)
                    : (ICrossReferenceNode)new CrossReferenceNode(position, short.Parse(r[2]), CrossReferenceMatchType.ByName), operation);
            }
            bool changed = false;
            foreach (ISupportExternalRefactoring support in Components<ISupportExternalRefactoring>())
            {
                if (!support.Supports(operation.GetType(), mo.Object.GetType(), new Type[0]))
                    continue;
                IMetaObject toModify = SystemInstances.ObjectMgr.GetObjectToModify(mo.ProjectHandle, mo.ObjectGuid);
                bool performed = support.Perform(new RefactoringExecutionPerformerEventArgs(operation), toModify, references);
                SystemInstances.ObjectMgr.SetObject(toModify, true, null);
                changed |= performed;
            }
            Console.WriteLine(changed ? $"{a[2]} changed" : $"{a[2]} unchanged");
        }

        /// <summary>As the host's rename with refactoring does: the operations that follow from renaming the object (each
        /// plug-in's provider adds its own) are shown, then the object is renamed.</summary>
        private static void RenameObject(IMetaObject mo, string stNewName)
        {
            var service = (RefactoringService)ComponentManager.Singleton.GetSystemInstance<IRefactoringService>();
            foreach (IRefactoringOperation operation in service.CollectDependentRefactorings(new RenameObjectOperation(mo.ObjectGuid, mo.Name, stNewName)))
            {
                Guid target = (operation as RenameObjectOperation)?.ObjectGuid ?? (operation as RenameVariableOperation)?.ObjectGuid ?? Guid.Empty;
                string stIn = target == Guid.Empty ? string.Empty : " in " + SystemInstances.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, target).Name;
                var rename = operation as IRefactoringRenameOperation;
                Console.WriteLine($"{operation.GetType().Name}{stIn}: {rename?.OldName} -> {rename?.NewName}");
            }
            SystemInstances.ObjectMgr.RenameObject(mo.ProjectHandle, mo.ObjectGuid, stNewName);
        }

        /// <summary>As the device repository's install dialog does: a file of another format goes
        /// through the converter of the factory (its messages are shown), each description it gives
        /// is installed; "-" installs a description of the host's own form as it is.</summary>
        private static void ImportDeviceDescription(string stFactory, string file)
        {
            var descriptions = new List<byte[]>();
            if (stFactory == "-")
                descriptions.Add(File.ReadAllBytes(file));
            else
            {
                // A converter the host creates through its factory, or one that is itself the component.
                object component = ComponentManager.Singleton.CreateInstance<object>(new Guid(stFactory));
                var factory = component as IDeviceDescriptionConverterFactory;
                if (factory != null)
                    Console.WriteLine($"{factory.Name} [{factory.FileFilter}]");
                IDeviceDescriptionConverter converter = factory?.Create() ?? (IDeviceDescriptionConverter)component;
                bool imported;
                using (Stream stream = File.OpenRead(file))
                    imported = converter.Import(stream, file);
                foreach (ConverterMessage message in (converter as IDeviceDescriptionConverterMessages)?.Messages ?? new List<ConverterMessage>())
                    Console.WriteLine(message);
                if (!imported)
                    throw new InvalidOperationException(Path.GetFileName(file) + " was not converted.");
                for (int i = 0; i < converter.DeviceDescriptionCount; i++)
                {
                    using (var stream = new MemoryStream())
                    {
                        converter.GetDeviceDescription(i, stream);
                        descriptions.Add(stream.ToArray());
                    }
                }
                (converter as IDeviceDescriptionConverter2)?.CleanUp();
            }
            foreach (byte[] description in descriptions)
            {
                foreach (IDeviceIdentification id in DeviceRepository.Instance.Install(new MemoryStream(description)))
                {
                    XElement device = DeviceRepository.Instance.GetDescription(id);
                    Console.WriteLine($"installed {id}: {(string)device.Element("DeviceInfo")?.Attribute("Name")}");
                    foreach (XElement con in device.Elements("Connector"))
                        Console.WriteLine($"  connector {(string)con.Attribute("ModuleType")} {(string)con.Attribute("Role")} {(string)con.Attribute("Interface")}: "
                            + string.Join(", ", con.Elements("Parameter").Select(p => $"{(string)p.Attribute("Id")} {(string)p.Attribute("Name")}")));
                }
            }
        }

        /// <summary>As the EtherCAT configurator does for a modular device: the first profile factory
        /// that serves the device gives its start-up objects (SDOs) and process data (PDOs).</summary>
        private static void ModularProfile(string devicePath)
        {
            var device = (IDeviceObject)Resolve(devicePath).Object;
            IModularDeviceProfile profile = Components<IModularDeviceProfileFactory>().Select(f => f.CreateProfile(device)).FirstOrDefault(p => p != null)
                ?? throw new InvalidOperationException("No profile factory serves " + devicePath);
            foreach (ISDO sdo in profile.SDOList)
                Console.WriteLine($"SDO 0x{sdo.Index:X4}:{sdo.SubIndex:X2} {sdo.Name} ({sdo.Type}, {sdo.BitSize} bits): "
                    + string.Join(" ", ((byte[])sdo.Data).Select(b => b.ToString("X2"))));
            foreach (IPDO pdo in profile.PDOList)
            {
                Console.WriteLine($"PDO 0x{pdo.Index:X4} {pdo.Name} ({pdo.IOType}, {pdo.Entries.Sum(e => e.BitSize)} bits)");
                foreach (IDictionaryObject entry in pdo.Entries)
                    Console.WriteLine($"  0x{entry.Index:X4}:{entry.SubIndex:X2} {entry.Name} ({entry.Type}, {entry.BitSize} bits)");
            }
        }

        /// <summary>As the host's "Write Values" does: the value is prepared on a watch of the expression and written.</summary>
        private static void WriteVariable(Guid application, string stExpression, string stValue)
        {
            IVarRef varRef = SystemInstances.LanguageModelMgr.GetVarReference(application, stExpression)
                ?? throw new ArgumentException("The application has no variable " + stExpression);
            IOnlineVarRef watch = SystemInstances.OnlineMgr.CreateWatch(varRef);
            watch.PreparedValue = stValue;
            SystemInstances.OnlineMgr.GetApplication(application).WriteVariables(new[] { watch });
            Console.WriteLine($"{stExpression} = {watch.Value}");
            watch.Release();
        }

        /// <summary>As the host asks for a product customization: whether a value is there, and the value.</summary>
        private static void OemValue(string stSection, string stKey)
        {
            IOEMCustomization customization = ((IEngine10)SystemInstances.Engine).OEMCustomization;
            string name = (stSection == null ? string.Empty : stSection + "/") + stKey;
            Console.WriteLine(customization.HasValue(stSection, stKey) ? $"{name} = {Format(customization.GetValue(stSection, stKey), 1)}" : $"{name}: no value");
        }

        private static object s_lastObject;
        private static object s_lastResult;

        /// <summary>What the last call gave back.</summary>
        internal static object LastResult => s_lastResult;
        private static readonly Dictionary<string, object> s_kept = new Dictionary<string, object>();

        private static object Kept(string stName) => s_kept.TryGetValue(stName, out object kept) ? kept : throw new ArgumentException("Nothing is kept as " + stName);

        /// <summary>As another plug-in calls a component: creates it by its type guid ("-": the last object a call
        /// returned that is no value or list, or called with no result) and calls its method or reads its property
        /// of that name. A Guid argument may name an object by its path; "null" passes null. "$name=" before a type guid
        /// keeps the component it creates under the name, before "-" or "$other" what the call leaves as "-"; "$name"
        /// then names it as target or argument; argument "-" passes the last result, "@file" the bytes of the file (or a stream of them),
        /// "a,b,c" a list (array or enumerable).</summary>
        private static void Call(string stTarget, string stMember, string[] args)
        {
            string stKeepAs = stTarget.StartsWith("$") && stTarget.Contains("=") ? stTarget.Substring(0, stTarget.IndexOf('=')) : null;
            if (stKeepAs != null)
                stTarget = stTarget.Substring(stKeepAs.Length + 1);
            // A class's full name in place of the type guid: its static members.
            Type staticType = stTarget == "-" || stTarget.StartsWith("$") || stTarget.StartsWith("/") || Guid.TryParse(stTarget, out Guid _) ? null
                : AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(stTarget)).FirstOrDefault(t => t != null) ?? throw new ArgumentException("No class " + stTarget);
            object target = staticType != null ? null : stTarget == "-" ? s_lastObject ?? throw new InvalidOperationException("No object to call")
                : stTarget.StartsWith("$") ? Kept(stTarget)
                // "/<path>": the object at the path in the primary project.
                : stTarget.StartsWith("/") ? SystemInstances.ObjectMgr.GetObjectToRead(Project, Find(stTarget.Substring(1)).ObjectGuid).Object : ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid(stTarget));
            Type[] types = staticType != null ? new[] { staticType } : new[] { target.GetType() }.Concat(target.GetType().GetInterfaces()).ToArray();
            // "new": a new instance of the class made from the arguments (its first constructor they convert to, a public one first), as the host makes one from its data.
            if (stMember == "new")
            {
                ConstructorInfo ctor = types[0].GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.IsPublic ? 0 : 1).FirstOrDefault(c => c.GetParameters().Length == args.Length && TryArguments(c, args) != null)
                    ?? throw new ArgumentException($"{types[0].Name} has no constructor that takes these arguments");
                s_lastObject = s_lastResult = ctor.Invoke(TryArguments(ctor, args));
                if (stKeepAs != null)
                    s_kept[stKeepAs] = s_lastObject;
                Console.WriteLine(Format(s_lastObject, 1));
                return;
            }
            // Of the overloads with as many parameters, the first whose parameters the arguments convert to (a public one first;
            // a part's own internal member as its own code calls it).
            MethodInfo method = null;
            object[] values = null;
            foreach (MethodInfo candidate in types.SelectMany(t => t.GetMethods().Concat(t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).Where(m => m.IsAssembly || m.IsFamilyOrAssembly))).Where(m => m.Name == stMember && m.GetParameters().Length == args.Length).Select(m => Closed(m, args)).Where(m => m != null))
            {
                values = TryArguments(candidate, args);
                if (values != null)
                {
                    method = candidate;
                    break;
                }
            }
            // As the host hands a plug-in an object: open for modification during the call (unless it is already), stored after it
            // (not so for the object manager's own calls, which open and store objects themselves).
            var opened = new List<IMetaObject>();
            for (int i = 0; method != null && !(target is _3S.ElreVia.Core.Objects.IObjectManager) && i < values.Length; i++)
            {
                IMetaObject meta = values[i] as IMetaObject ?? (values[i] as IObject)?.MetaObject;
                if (meta == null || args[i] == "-" || args[i].StartsWith("$") || meta.IsToModify)
                    continue;
                opened.Add(SystemInstances.ObjectMgr.GetObjectToModify(meta.ProjectHandle, meta.ObjectGuid));
                values[i] = values[i] is IMetaObject ? opened.Last() : opened.Last().Object;
            }
            // A handler the call raises that opens one of them for itself (as in the host, where the plug-in's handlers open
            // the objects they change) gets it: the runner stores it first and leaves it to the handler.
            ObjectCancelEventHandler handOver = (s, e) =>
            {
                IMetaObject held = opened.FirstOrDefault(m => m.ProjectHandle == e.ProjectHandle && m.ObjectGuid == e.ObjectGuid);
                if (held != null && opened.Remove(held))
                    SystemInstances.ObjectMgr.SetObject(held, true, null);
            };
            SystemInstances.ObjectMgr.ObjectModificationRequested += handOver;
            object result;
            try
            {
                result = method != null
                    ? method.Invoke(target, values)
                    : (types.Select(t => t.GetProperty(stMember)).FirstOrDefault(p => p != null) ?? throw new ArgumentException($"{types[0].Name} has no {stMember} that takes these arguments")).GetValue(target);
            }
            finally
            {
                SystemInstances.ObjectMgr.ObjectModificationRequested -= handOver;
                foreach (IMetaObject meta in opened)
                    SystemInstances.ObjectMgr.SetObject(meta, true, null);
            }
            if (method?.ReturnType == typeof(void))
                s_lastObject = target;
            else if (result == null || !(result is IEnumerable || result.GetType().IsPrimitive || result is string || result is Enum))
                s_lastObject = result;
            s_lastResult = result;
            if (stKeepAs != null)
                s_kept[stKeepAs] = staticType != null ? result : stTarget == "-" || stTarget.StartsWith("$") ? s_lastObject : target;
            if (result is IEnumerable list && !(result is string) && !(result is byte[]))
                foreach (object item in list)
                    Console.WriteLine(Format(item, 1));
            else if (method?.ReturnType != typeof(void))
                Console.WriteLine(result == s_lastObject && result != null ? result.GetType().FullName : Format(result, 1));
            // What the member gives back through its out parameters (the arguments given for them are not read).
            foreach (ParameterInfo parameter in method?.GetParameters().Where(p => p.IsOut) ?? Enumerable.Empty<ParameterInfo>())
                Console.WriteLine(parameter.Name + " = " + Format(values[parameter.Position], 1));
        }

        /// <summary>The arguments converted to the method's parameters; null when one does not convert.</summary>
        /// <summary>A generic method closed with the type arguments its arguments (the objects "-" and "$name" pass) give; null if they give none.</summary>
        private static MethodInfo Closed(MethodInfo method, string[] args)
        {
            if (!method.IsGenericMethodDefinition)
                return method;
            var bound = new Dictionary<Type, Type>();
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "-" || (args[i].StartsWith("$") && s_kept.ContainsKey(args[i])))
                    Bind(parameters[i].ParameterType, (args[i] == "-" ? s_lastResult : s_kept[args[i]])?.GetType(), bound);
            Type[] generic = method.GetGenericArguments();
            try
            {
                return generic.All(bound.ContainsKey) ? method.MakeGenericMethod(generic.Select(t => bound[t]).ToArray()) : null;
            }
            catch (ArgumentException)
            {
                return null; // the types do not meet the method's constraints
            }
        }

        private static void Bind(Type parameter, Type argument, Dictionary<Type, Type> bound)
        {
            if (argument == null || !parameter.ContainsGenericParameters)
                return;
            if (parameter.IsGenericParameter)
            {
                bound[parameter] = argument;
                return;
            }
            if (!parameter.IsGenericType)
                return;
            Type definition = parameter.GetGenericTypeDefinition();
            for (Type t = argument; t != null; t = t.BaseType)
                foreach (Type candidate in new[] { t }.Concat(definition.IsInterface ? t.GetInterfaces() : new Type[0]))
                    if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == definition)
                    {
                        Type[] parameterArguments = parameter.GetGenericArguments(), arguments = candidate.GetGenericArguments();
                        for (int i = 0; i < arguments.Length; i++)
                            Bind(parameterArguments[i], arguments[i], bound);
                        return;
                    }
        }

        private static object[] TryArguments(MethodBase method, string[] args)
        {
            try
            {
                // An out parameter ("out", or any argument, in its place) starts with its type's default; the call prints what it gives.
                return method.GetParameters().Select((p, i) => p.IsOut ? (p.ParameterType.GetElementType().IsValueType ? Activator.CreateInstance(p.ParameterType.GetElementType()) : null)
                    : Argument(args[i], p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType)).ToArray();
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
            {
                return null;
            }
        }

        private static object Argument(string stValue, Type type)
        {
            if (stValue == "null")
                return null;
            if (stValue == "-")
                return s_lastResult;
            // An empty text is the character 0 (e.g. a key not pressed).
            if (type == typeof(char) && stValue.Length == 0)
                return '\0';
            if (stValue.StartsWith("$") && !stValue.Contains(","))
                return Kept(stValue);
            if (stValue.StartsWith("@") && type == typeof(byte[]))
                return File.ReadAllBytes(stValue.Substring(1));
            if (stValue.StartsWith("@") && type == typeof(Stream))
                return new MemoryStream(File.ReadAllBytes(stValue.Substring(1)));
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                // "$a,": a list of one.
                string[] items = (stValue.EndsWith(",") ? stValue.Substring(0, stValue.Length - 1) : stValue).Split(',');
                Array array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++)
                    array.SetValue(Argument(items[i], element), i);
                return array;
            }
            if (type == typeof(Guid))
                return Guid.TryParse(stValue, out Guid guid) ? guid : Find(stValue).ObjectGuid;
            // A parameter of an object's type (or of its meta object's) takes the object at the path.
            if (type.IsInterface || typeof(IObject).IsAssignableFrom(type))
            {
                IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(Project, Find(stValue).ObjectGuid);
                return type.IsInstanceOfType(meta) ? meta : type.IsInstanceOfType(meta.Object) ? meta.Object
                    : throw new InvalidCastException($"{stValue} is no {type.Name}");
            }
            // A type read from text by its converter (an address, a time span …).
            if (!type.IsPrimitive && type != typeof(string) && !type.IsEnum && System.ComponentModel.TypeDescriptor.GetConverter(type) is System.ComponentModel.TypeConverter converter
                && converter.GetType() != typeof(System.ComponentModel.TypeConverter) && converter.CanConvertFrom(typeof(string)))
                return converter.ConvertFromInvariantString(stValue);
            return type.IsEnum ? Enum.Parse(type, stValue) : Convert.ChangeType(stValue, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A value as text; an object with its properties (two levels deep), a list in brackets.</summary>
        private static string Format(object value, int nDepth)
        {
            if (value == null || value is string || value is Guid || value is Enum || value.GetType().IsPrimitive)
                return Convert.ToString(value ?? "null", CultureInfo.InvariantCulture);
            if (value is byte[] bytes)
                return bytes.Length + " bytes: " + BitConverter.ToString(bytes).Replace('-', ' ');
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
                return Format(type.GetProperty("Key").GetValue(value), nDepth) + ": " + Format(type.GetProperty("Value").GetValue(value), nDepth);
            if (value is IEnumerable list)
            {
                // A list that has a text of its own (a node with its children) shows both.
                string items = "[" + string.Join("; ", list.Cast<object>().Select(o => Format(o, nDepth))) + "]";
                return type.GetMethod("ToString", Type.EmptyTypes).DeclaringType == typeof(object) ? items : value + " " + items;
            }
            if (nDepth > 2)
                return type.Name;
            // A handle (a nested disposable type) that a property hands out begins something when read: it is not read; nor,
            // of a control that has no window yet, what makes its window when read (outside any window of the host's).
            return "{" + string.Join(", ", type.GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !(p.PropertyType.IsNested && typeof(IDisposable).IsAssignableFrom(p.PropertyType))
                    && !(value is Control control && !control.IsHandleCreated && (p.Name == nameof(Control.Handle) || p.Name == nameof(Control.AccessibilityObject))))
                .Select(p => p.Name + "=" + FormatProperty(p, value, nDepth + 1))) + "}";
        }

        /// <summary>The property's value; one whose getter refuses (a drive address's baud rate when it has none) shows why.</summary>
        private static string FormatProperty(PropertyInfo property, object value, int nDepth)
        {
            try
            {
                return Format(property.GetValue(value), nDepth);
            }
            catch (TargetInvocationException e)
            {
                return "(" + e.InnerException?.Message + ")";
            }
        }
    }
}
