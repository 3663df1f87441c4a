// Stand-in for the host program: the verbs that work on the primary project's objects the way the
// host's user does in its main window (made when the first of them needs it).
//   open-editor <name>                        opens the object in the editor whose factory accepts its type
//   open-view <view factory type guid>        opens the tool view of the factory (the View menu)
//   run-command <command type guid> [args…]   gets the command of the type guid from the command manager (a
//                                             plug-in's customization in the place of the command it customizes)
//                                             and runs it with these batch arguments on the active view (as
//                                             --executecommand does); "{path}" in an argument stands for the
//                                             guid of the object at the path
//   subcommands <list command type guid>      the subcommands of the list command as its menu shows them, with
//                                             the index run-command takes for each
//   export-plcopen <object> <file.xml>        exports the object and every object below it as PLCopen XML
//   import-plcopen <file.xml> <parent|->      imports every object of the PLCopen XML file below the object (an object
//                                             of the same name is replaced); objects that write their own PLCopen XML
//                                             read it into that object
//   menu-command <command type guid>          runs the command as its menu item does: with the batch arguments it
//                                             asks for (none: it is not run)
//   print-view <file prefix>                  prints the active view, one PNG file a page
//   snapshot <file.png>                       saves the window the last verb opened (else the active view's, else the
//                                             view opened last) as an image
//   dialog <file.png> [<control>=<text> …] [<button> …]  fills in, clicks, prints and saves the next modal dialog (see HostDialogs)
//   device-editor <device path> [save]        opens the device editor: for each connector the editors of the factories
//                                             that match it, best first, their pages in tabs, in the frame's device editor
//                                             view (the view in front); "save" saves every editor
//   save                                      the user's Save: the editor view in front (the device editor among them)
//                                             saves what it holds into its object
//   snapshot-dialog <file.png>                the next modal dialog that a later verb shows is saved as an image
//                                             once it is shown, then cancelled (as a user who looks and cancels)
//   compare <left name> <right name> [accept] shows the differences in the diff viewer whose factory accepts
//                                             the type; "accept" accepts all of them into the left object
//   automation-server <user> <password> [<nodes.json>|- [<plcs.json>]]  starts the automation-server stand-in on 127.0.0.1 (a free port)
//                                             for this user (with the communication nodes of the file, and the installed
//                                             controllers of the second, JSON lists as the server hands them out);
//                                             "{server}" in the later verbs' arguments is its address
//   store-credential <target> <user> <password>  stores a credential in the machine's (Windows) credential
//                                             store, as its user does
//   run-script <file.py> [args…]              runs the Python script in the host's script engine (as --runscript=file.py
//                                             does at start), the arguments in sys.argv after the file
//   set-value <control> <value> [<button>]    the user sets a control of the window in front (the newer of the window the
//                                             last verb opened and the active view's; named as in its code): a text, the
//                                             item of a fixed list (by its text), a number, a check ("true"/"false"), the items of a list view or list box (their texts, "a,b"), the
//                                             ticked items of a checked list; a disabled control or a value the control does not
//                                             hold (after a while: a list may fill in the background) is refused
//   click <control> [<button> [<control>=<value> …]]  the user clicks the control of the active view
//                                             A dialog that opens meanwhile is printed and answered: its controls set
//                                             (a control without a name by the text of its label),
//                                             then the button with that text clicked (none given, or a later dialog:
//                                             OK, Yes or its first button); a prompt of the message service takes the button as its answer
//   paste <object> <parent> [<name>]          pastes a copy of the object below the parent (the host's copy and paste)
//   option-page <option editor type guid> [save]   opens the page of the options dialog in a window; "save" stores it (the
//                                             page of that editor open in the window the last verb opened, else a new one)
//   drop <file> […]                           drops the files on the main window (its DragEnter, then DragDrop)
//   click-link <link label name>              the user clicks the link of the link label in the window of the active
//                                             view (else of the view opened last)
//   wait <milliseconds>                       the user waits: the windows' messages and timers run meanwhile
//   move <object> <parent|->                  the user drags the object onto the parent in the device tree: a device is
//                                             plugged there (the device manager's DevicePlugging, which a handler may
//                                             cancel, then DevicePlugged), another object moves there
//   key <control|-> <key>                     the user presses the key (a Keys name: Delete) on the control of the window
//                                             (-: the one that has the focus); a key that types a character types it
//   mouse <control> <x> <y> [move|down|up|click]  the user moves the mouse to the point of the control of the window, or
//                                             presses or lets go the left button there, or clicks
//   edit-cell <tree-table view> <row> <column> <text>   the user edits the cell of a tree-table view of the window and
//                                             accepts the text (row and column from 0)
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Printing;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.PLCopenXML;
using _3S.ElreVia.ProjectCompare;

namespace HostRunner
{
    public static class HostVerbs
    {
        private static readonly Guid GuidFrame = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        private static ObjectManager ObjectMgr => (ObjectManager)SystemInstances.ObjectMgr;

        private static IFrame s_mainWindow;

        /// <summary>The main window, created once as the program's start creates it; the engine then reports the user interface
        /// ready. The runner runs no message loop: the synchronization context that the first controls install is taken back.</summary>
        private static Frame Frame
        {
            get
            {
                if (SystemInstances.Engine.Frame == null && s_mainWindow != null)
                    SystemInstances.Engine.Frame = s_mainWindow;
                if (SystemInstances.Engine.Frame == null)
                {
                    var context = System.Threading.SynchronizationContext.Current;
                    SystemInstances.Engine.Frame = s_mainWindow = ComponentManager.Singleton.CreateInstance<IFrame>(GuidFrame);
                    // As the program's start (065) does once the frame is made: the main window shows, and its first status
                    // strip is the plug-ins' status bar (APEnvironment.StatusBar).
                    s_mainWindow.Form.Show();
                    AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("FenveZa.MachineControlStudio.Common.APEnvironment")).FirstOrDefault(t => t != null)
                        ?.GetField("StatusBar")?.SetValue(null, s_mainWindow.Form.Controls.OfType<StatusStrip>().FirstOrDefault());
                    ((Engine)SystemInstances.Engine).ReportUIReady();
                    System.Threading.SynchronizationContext.SetSynchronizationContext(context);
                }
                return (Frame)SystemInstances.Engine.Frame;
            }
        }

        private static int Project => Program.Project;

        /// <summary>The window that the last verb which opens one opened: snapshot pictures it.</summary>
        private static Form s_lastWindow;

        /// <summary>The device editor's type guid, as the frame knows its view.</summary>
        private static readonly Guid DeviceEditorGuid = new Guid("{c316ab8f-76a5-4e9e-9c41-3304a6f77a99}");

        /// <summary>The window of the active view (a view of the frame, the device editor among them); none before the main
        /// window is made (looking for it makes no window).</summary>
        private static Form ActiveForm => SystemInstances.Engine.Frame == null && s_mainWindow == null ? null : Frame.GetForm(Frame.ActiveView);

        /// <summary>The newer of the window the last verb opened and the active view's (null: neither is open).</summary>
        private static Form FrontWindow => Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && (f == s_lastWindow || f == ActiveForm));

        public static int Run(string verb, string[] args)
        {
            try
            {
                switch (verb)
                {
                    case "open-editor": return OpenEditor(args[0]);
                    case "open-view": return OpenView(new Guid(args[0]));
                    case "run-command": return RunCommand(new Guid(args[0]), args.Skip(1).Select(ObjectGuids).ToArray());
                    case "subcommands": return Subcommands(new Guid(args[0]));
                    case "export-plcopen": return ExportPLCopenXML(args[0], args[1]);
                    case "import-plcopen": return ImportPLCopenXML(args[0], args[1]);
                    case "menu-command": return MenuCommand(new Guid(args[0]));
                    case "print-view": return PrintView(args[0]);
                    case "snapshot": return Snapshot(args[0]);
                    case "window": return Window(args[0]);
                    case "snapshot-dialog": return SnapshotDialog(args[0]);
                    case "dialog": return HostDialogs.Arm(args);
                    case "device-editor": return DeviceEditor(args[0], args.Length > 1 && args[1] == "save");
                    case "save": return SaveEditor();
                    case "compare": return Compare(args[0], args[1], args.Length > 2 && args[2] == "accept");
                    case "automation-server": return StartAutomationServer(args[0], args[1], args.Length > 2 && args[2] != "-" ? args[2] : null, args.Length > 3 ? args[3] : null);
                    case "store-credential": return StoreCredential(args[0], args[1], args[2]);
                    case "run-script": return RunScript(args[0], args.Skip(1).Select(ObjectGuids).ToArray());
                    case "set-value": return WithDialogs(() => SetValue(FrontWindow, args[0], args[1]), args.Length > 2 ? args[2] : null, new string[0]);
                    case "click": return Click(args[0], args.Length > 1 ? args[1] : null, args.Skip(2).ToArray());
                    case "press": return Press(args[0], int.Parse(args[1]));
                    case "key": return Key(args[0], (Keys)Enum.Parse(typeof(Keys), args[1]));
                    case "mouse": return Mouse(args[0], int.Parse(args[1]), int.Parse(args[2]), args.Length > 3 ? args[3] : "move");
                    case "edit-cell": return EditCell(args[0], int.Parse(args[1]), int.Parse(args[2]), args[3]);
                    case "paste": return Paste(args[0], args[1], args.Length > 2 ? args[2] : null);
                    case "option-page": return OptionPage(new Guid(args[0]), args.Length > 1 && args[1] == "save");
                    case "drop": return Drop(args.Length > 0 ? args : throw new IndexOutOfRangeException());
                    case "click-link": return ClickLink(args[0]);
                    case "wait": return Wait(int.Parse(args[0]));
                    case "move": return Move(args[0], args[1]);
                    default:
                        return 2;
                }
            }
            catch (IndexOutOfRangeException)
            {
                Console.Error.WriteLine("missing arguments for " + verb);
                return 2;
            }
        }

        /// <summary>The argument with each "{path}" in it replaced by the guid of the object at the path.</summary>
        private static string ObjectGuids(string argument) =>
            System.Text.RegularExpressions.Regex.Replace(argument, @"\{([^{}]+)\}", m => Guid.TryParse(m.Groups[1].Value, out Guid _) ? m.Value : Program.Find(m.Groups[1].Value).ObjectGuid.ToString());
        /// <summary>The automation-server stand-in that automation-server started (null: none).</summary>
        public static AutomationServer.StandInServer Server { get; private set; }

        /// <summary>The arguments with "{server}" replaced by the address of the automation-server stand-in.</summary>
        public static string[] WithServer(string[] args) => Server == null ? args : Array.ConvertAll(args, a => a.Replace("{server}", Server.Url.AbsoluteUri));

        private static int StartAutomationServer(string user, string password, string nodesFile, string plcsFile)
        {
            Server?.Dispose();
            Server = new AutomationServer.StandInServer(user, password);
            if (nodesFile != null)
                Server.AddNodes(Newtonsoft.Json.JsonConvert.DeserializeObject<List<ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication.CommunicationNodeModelBinding>>(File.ReadAllText(nodesFile)));
            if (plcsFile != null)
                Server.AddInstalledPlcs(Newtonsoft.Json.JsonConvert.DeserializeObject<List<ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation.InstalledPLCModelBinding>>(File.ReadAllText(plcsFile)));
            Console.WriteLine("automation server at " + Server.Url);
            return 0;
        }

        /// <summary>The file of the credential-store stand-in (stubs/WindowsCredentialStore): one credential a
        /// line, target, user and secret separated by tabs.</summary>
        public static string CredentialStoreFile => Environment.GetEnvironmentVariable("WINDOWS_CREDENTIAL_STORE") is string file && file.Length > 0
            ? file : System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(HostVerbs).Assembly.Location), "CredentialStore.txt");

        private static int StoreCredential(string target, string user, string secret)
        {
            string path = CredentialStoreFile;
            var lines = System.IO.File.Exists(path) ? System.IO.File.ReadAllLines(path).Where(l => !l.StartsWith(target + "\t", StringComparison.OrdinalIgnoreCase)).ToList() : new System.Collections.Generic.List<string>();
            lines.Add(target + "\t" + user + "\t" + secret);
            System.IO.File.WriteAllLines(path, lines);
            Console.WriteLine("stored the credential of " + user + " for " + target);
            return 0;
        }

        private static int RunScript(string path, string[] args)
        {
            ((_3S.ElreVia.ScriptEngine.PythonScriptEngine)ComponentManager.Singleton.GetSystemInstance<_3S.ElreVia.ScriptEngine.IScriptEngine>()).ExecuteFile(path, args);
            return 0;
        }

        public static IMetaObjectStub FindObject(string name)
        {
            // A path (Drive/App/Clock:TaskObject): the object there.
            if (name.Contains("/"))
                return Program.Find(name);
            return ObjectMgr.GetAllObjects(Project).Select(g => ObjectMgr.GetMetaObjectStub(Project, g)).FirstOrDefault(m => m.Name == name)
                ?? throw new ArgumentException("No object named " + name);
        }

        private static T Accepting<T>(Func<T, bool> accepts) where T : class
        {
            var cache = ComponentManager.Singleton.PlugInCache;
            return cache.GetTypesFast(typeof(T).FullName).Select(g => _3S.ElreVia.Host.Frame.CreateLoadable(g)).OfType<T>().FirstOrDefault(accepts);
        }

        public static IEditorView OpenEditor(string name, out IEditorViewFactory factory)
        {
            IMetaObjectStub stub = FindObject(name);
            Guid factoryGuid = Frame.GetDefaultEditorViewFactory(stub.ObjectType, new Type[0]);
            factory = factoryGuid == Guid.Empty ? throw new ArgumentException("No editor accepts " + stub.ObjectType.FullName)
                : (IEditorViewFactory)ComponentManager.Singleton.CreateInstance(factoryGuid);
            IEditorView view = factory.Create();
            view.SetObject(Project, stub.ObjectGuid);
            s_lastWindow = Frame.Show(view, ((TypeGuidAttribute)Attribute.GetCustomAttribute(factory.GetType(), typeof(TypeGuidAttribute))).Guid, true);
            return view;
        }

        private static int OpenEditor(string name)
        {
            IEditorView view = OpenEditor(name, out IEditorViewFactory factory);
            Console.WriteLine($"opened {view.Caption} in {view.GetType().FullName} ({factory.Name}); open views: {string.Join(", ", Frame.OpenViews.Select(v => v.Caption))}");
            return 0;
        }

        /// <summary>Opens the tool view of the factory in the main window, as the host's View menu does.</summary>
        public static IView OpenView(Guid factoryGuid, out Form form)
        {
            IView view = Frame.OpenView(factoryGuid, null);
            form = s_lastWindow = Frame.GetForm(view);
            return view;
        }

        private static int OpenView(Guid factoryGuid)
        {
            IView view = OpenView(factoryGuid, out Form _);
            Console.WriteLine($"opened {view.Caption} ({view.GetType().FullName}); open views: {string.Join(", ", Frame.OpenViews.Select(v => v.Caption))}");
            return 0;
        }

        public static int RunCommand(Guid typeGuid, string[] arguments)
        {
            _ = Frame; // the host runs commands in its main window
            ICommand command = ((CommandManager)SystemInstances.Engine.CommandManager).GetCommand(typeGuid)
                ?? throw new ArgumentException("No command with type guid " + typeGuid.ToString("B"));
            Console.WriteLine($"{command.Name}: enabled {command.Enabled}");
            if (!command.Enabled)
                return 1;
            try
            {
                ((CommandManager)SystemInstances.Engine.CommandManager).ExecuteCommand(typeGuid, command, arguments);
            }
            catch (Exception e)
            {
                Console.WriteLine($"{command.Name} failed: {e.Message}");
                if (Environment.GetEnvironmentVariable("HOSTRUNNER_TRACE") != null)
                    Console.Error.WriteLine(e);
                return 1;
            }
            Console.WriteLine($"{command.Name}: done");
            return 0;
        }

        /// <summary>The subcommands of a list command as its menu shows them (a plug-in's customization in the place of the
        /// command it customizes), with the index that run-command takes for each.</summary>
        private static int Subcommands(Guid typeGuid)
        {
            _ = Frame;
            var command = ((CommandManager)SystemInstances.Engine.CommandManager).GetCommand(typeGuid) as IListCommand
                ?? throw new ArgumentException("No list command with type guid " + typeGuid.ToString("B"));
            Console.WriteLine($"{command.Name}: enabled {command.Enabled}");
            string[] subcommands = command.Subcommands ?? new string[0];
            for (int i = 0; i < subcommands.Length; i++)
                Console.WriteLine($"  {i}: {subcommands[i]}");
            return 0;
        }

        /// <summary>As the host's PLCopen XML export does: the object and every object below it, marked for export, to the file.</summary>
        private static int ExportPLCopenXML(string path, string file)
        {
            var service = ComponentManager.Singleton.CreateInstance<IPLCopenXMLExportService>(new Guid("{6ACC2EB0-195F-4884-B197-68AD1D6FB791}"));
            IPLCopenXMLExportObject node = service.CreateExportObject(Project, Program.Find(path).ObjectGuid);
            void Mark(IPLCopenXMLExportObject n)
            {
                n.MarkedForExport = true;
                foreach (IPLCopenXMLExportObject child in n.Children ?? new IPLCopenXMLExportObject[0])
                    Mark(child);
            }
            Mark(node);
            using (var stream = System.IO.File.Create(file))
                service.Export(Project, new[] { node }, stream, new PLCopenXMLReporter());
            Console.WriteLine($"exported {path} to {file}");
            return 0;
        }

        /// <summary>As the host's PLCopen XML import does: every object of the file, below the object ("-": the project).</summary>
        private static int ImportPLCopenXML(string file, string parent)
        {
            var service = ComponentManager.Singleton.CreateInstance<IPLCopenXMLImportService>(new Guid("{6A91E8FB-0A23-4085-93D7-2079ACC8DF8A}"));
            IPLCopenXMLFile opened;
            using (var stream = System.IO.File.OpenRead(file))
                opened = service.Open(stream);
            service.Import(Project, parent == "-" ? Guid.Empty : Program.Find(parent).ObjectGuid, opened, opened.Objects, true, new PLCopenXMLReporter());
            return 0;
        }

        /// <summary>The import and export dialogs' report: what was done, the problems; an object of the name there already is replaced.</summary>
        private sealed class PLCopenXMLReporter : IPLCopenXMLImportReporter, IPLCopenXMLExportReporter
        {
            private static string Name(int nProjectHandle, Guid objectGuid) =>
                ObjectMgr.ExistsObject(nProjectHandle, objectGuid) ? ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).Name : objectGuid.ToString("B");

            public bool Aborting => false;

            public void ReportAdded(int nProjectHandle, Guid objectGuid) => Console.WriteLine("added " + Name(nProjectHandle, objectGuid));

            public void ReportReplaced(int nProjectHandle, Guid objectGuid) => Console.WriteLine("replaced " + Name(nProjectHandle, objectGuid));

            public void ReportSkipped(string stObjectName) => Console.WriteLine("skipped " + stObjectName);

            public void ReportError(string stMessage) => Console.WriteLine("error: " + stMessage);

            public void ReportWarning(string stMessage) => Console.WriteLine("warning: " + stMessage);

            public void ReportError(int nProjectHandle, Guid objectGuid, string stMessage) => ReportError(stMessage);

            public void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage) => ReportWarning(stMessage);

            public ConflictResolve ResolveConflict(int nProjectHandle, Guid objectGuid) => ConflictResolve.OverwriteObject;
        }

        private static int MenuCommand(Guid typeGuid)
        {
            _ = Frame;
            ICommand command = ((CommandManager)SystemInstances.Engine.CommandManager).GetCommand(typeGuid)
                ?? throw new ArgumentException("No command with type guid " + typeGuid.ToString("B"));
            string[] arguments = command.Enabled ? (command as IStandardCommand)?.CreateBatchArguments() : new string[0];
            if (arguments == null)
            {
                Console.WriteLine($"{command.Name}: asks for no arguments, not run");
                return 0;
            }
            Console.WriteLine($"{command.Name}: arguments {string.Join(" ", arguments.Select(a => "\"" + a + "\""))}");
            return RunCommand(typeGuid, arguments);
        }

        /// <summary>The option editor whose page the last option-page opened, its type guid and its page.</summary>
        private static Guid s_optionEditorGuid;
        private static _3S.ElreVia.Core.Options.IOptionEditor s_optionEditor;
        private static Control s_optionPage;

        /// <summary>As the host's options dialog does: the page of the option editor in a window; "save" stores what it holds.</summary>
        private static int OptionPage(Guid editorGuid, bool bSave)
        {
            _ = Frame; // the options dialog belongs to the main window
            // "save" with this editor's page open in the window the last verb opened: what the user changed there is stored (the
            // dialog's OK); else a new page.
            bool open = s_optionEditorGuid == editorGuid && s_lastWindow?.Visible == true && (s_lastWindow == s_optionPage || s_lastWindow.Contains(s_optionPage));
            if (!bSave || !open)
            {
                s_optionEditorGuid = editorGuid;
                s_optionEditor = ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Core.Options.IOptionEditor>(editorGuid);
                s_optionPage = s_optionEditor.CreateControl();
                var form = new Form { Text = "Options: " + s_optionEditor.Name, Width = 700, Height = 500, ShowInTaskbar = false };
                if (form != s_optionPage)
                {
                    s_optionPage.Dock = DockStyle.Fill;
                    form.Controls.Add(s_optionPage);
                }
                form.Show();
                Application.DoEvents();
                s_lastWindow = form;
            }
            var editor = s_optionEditor;
            Control page = s_optionPage;
            Console.WriteLine($"{editor.Name} ({editor.OptionRoot}): {editor.Description}");
            if (!bSave)
                return 0;
            string message = null;
            Control failed = null;
            if (!editor.Save(page, ref message, ref failed))
            {
                Console.WriteLine($"{editor.Name} not saved: {message}");
                return 1;
            }
            Console.WriteLine($"{editor.Name} saved");
            return 0;
        }

        /// <summary>As the user drops files on the main window: its DragEnter, then, where it takes them, its DragDrop.</summary>
        private static int Drop(string[] files)
        {
            Form main = Frame.Form;
            var args = new DragEventArgs(new DataObject(DataFormats.FileDrop, files.Select(System.IO.Path.GetFullPath).ToArray()), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
            typeof(Control).GetMethod("OnDragEnter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(main, new object[] { args });
            Console.WriteLine($"dropped {string.Join(", ", files)} on the main window: {args.Effect}");
            if (args.Effect == DragDropEffects.None)
                return 1;
            typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(main, new object[] { args });
            return 0;
        }

        private static int PrintView(string prefix)
        {
            IPrintPainterEx painter = (Frame.ActiveView as IPrintableEx)?.CreatePrintPainter(0, 0);
            IPrintPainter older = painter == null ? (Frame.ActiveView as IPrintable ?? throw new InvalidOperationException("The active view cannot be printed.")).CreatePrintPainter(0, 0) : null;
            bool more = true;
            for (int page = 1; more && page <= 50; page++)
            {
                using (var bitmap = new Bitmap(827, 1169))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    var rect = new Rectangle(50, 50, 727, 1069);
                    int consumed;
                    more = painter != null ? painter.PrintPage(new PrintContext(g, rect), out consumed) : older.PrintPage(g, rect, out consumed);
                    bitmap.Save(prefix + page + ".png", ImageFormat.Png);
                    Console.WriteLine($"page {page}: {consumed} of {rect.Height} px high -> {prefix}{page}.png");
                }
            }
            return 0;
        }

        /// <summary>The user clicks the link of the link label of the name in the window of the active view (else of the view opened last).</summary>
        private static int ClickLink(string name)
        {
            Form form = Frame.GetForm(Frame.ActiveView ?? Frame.OpenViews.LastOrDefault()) ?? throw new InvalidOperationException("No open view.");
            LinkLabel link = form.Controls.Find(name, true).OfType<LinkLabel>().FirstOrDefault() ?? throw new ArgumentException("No link label named " + name);
            if (!link.Visible)
                throw new InvalidOperationException(name + " is not shown.");
            // A click on the link raises LinkClicked for it, as the label's own mouse handling does.
            typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            Application.DoEvents();
            Console.WriteLine("clicked " + name);
            return 0;
        }

        /// <summary>The user drags the object onto the parent in the device tree: a device is plugged there (which
        /// a handler may cancel), any other object moves there.</summary>
        private static int Move(string source, string parent)
        {
            IMetaObjectStub stub = Program.Find(source);
            Guid parentGuid = parent == "-" ? Guid.Empty : Program.Find(parent).ObjectGuid;
            if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                ((DeviceManager)ComponentManager.Singleton.GetSystemInstance<IDeviceManager>()).PlugDevice(Project, stub.ObjectGuid, parentGuid, -1);
            else
                ObjectMgr.MoveObject(Project, stub.ObjectGuid, parentGuid, -1);
            Console.WriteLine($"moved {source} below {parent}");
            return 0;
        }

        /// <summary>The user waits: the windows' messages and timers run for the milliseconds given.</summary>
        /// <summary>The host's message loop runs meanwhile: the windows' messages, timers and the application's idle time.</summary>
        private static int Wait(int milliseconds)
        {
            var context = new ApplicationContext();
            using (var timer = new Timer { Interval = Math.Max(1, milliseconds) })
            {
                timer.Tick += (s, e) => { timer.Stop(); context.ExitThread(); };
                timer.Start();
                Application.Run(context);
            }
            return 0;
        }

        private static int Snapshot(string file)
        {
            // The window the last verb opened, else the active view's, else the tool view's opened last.
            Form form = (s_lastWindow?.IsDisposed == false ? s_lastWindow : null)
                ?? Frame.GetForm(Frame.ActiveView ?? Frame.OpenViews.LastOrDefault()) ?? throw new InvalidOperationException("No window is open.");
            Application.DoEvents();
            form.Activate();
            form.Refresh();
            Application.DoEvents();
            Save(form, file);
            Console.WriteLine($"saved {form.Text} to {file}");
            return 0;
        }

        /// <summary>Shows the control the last call gave back (a page the host puts into one of its windows) in a window of its own.</summary>
        private static int Window(string title)
        {
            var page = Program.LastResult as Control ?? throw new InvalidOperationException("The last result is no control.");
            // A form (a dialog the host shows modal) is a window itself: shown as it is, modeless.
            var form = page as Form ?? new Form { Text = title, Width = page.Width + 40, Height = page.Height + 60, ShowInTaskbar = false };
            if (form != page)
            {
                page.Dock = DockStyle.Fill;
                form.Controls.Add(page);
            }
            form.Show();
            Application.DoEvents();
            s_lastWindow = form;
            return 0;
        }

        private static void Save(Form form, string file)
        {
            using (var bitmap = new Bitmap(form.Width, form.Height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.CopyFromScreen(form.Location, Point.Empty, form.Size);
                bitmap.Save(file, ImageFormat.Png);
            }
        }

        /// <summary>The control of that name; else (a dialog's fields often have none) the field beside the label with that text, right of it.</summary>
        private static Control FindControl(Control parent, string name)
        {
            // <tab>/<control>: the control of that name on the tab of that text (pages of one editor may share names).
            TabPage tab = name.Contains("/") ? Descendants(parent).OfType<TabPage>().FirstOrDefault(t => t.Text == name.Substring(0, name.IndexOf('/'))) : null;
            if (tab != null)
                return FindControl(tab, name.Substring(name.IndexOf('/') + 1));
            Control control = parent.Controls.Find(name, true).FirstOrDefault();
            Label label = control == null ? Descendants(parent).OfType<Label>().FirstOrDefault(l => l.Text.TrimEnd(':') == name) : null;
            if (label != null)
                control = label.Parent.Controls.Cast<Control>().Where(c => !(c is Label) && c.Left > label.Left && Math.Abs(c.Top + c.Height / 2 - label.Top - label.Height / 2) < c.Height)
                    .OrderBy(c => c.Left).FirstOrDefault();
            return control ?? throw new ArgumentException($"{parent.Text} has no control {name}");
        }

        /// <summary>The user sets the control to the value (see the verbs above).</summary>
        internal static int SetValue(Form form, string name, string value)
        {
            Control control = FindControl(form ?? throw new InvalidOperationException("No window is open."), name);
            // The tab that holds it comes to the front first.
            for (Control c = control; c.Parent != null; c = c.Parent)
                if (c is TabPage page && c.Parent is TabControl tabs)
                    tabs.SelectedTab = page;
            // The rows of a tree-table view are the items of its list.
            if (control is _3S.ElreVia.Controls.Controls.TreeTableView)
                control = control.Controls.OfType<ListView>().Single();
            // As the user waits (a while) for a control that is disabled or does not hold the value yet (a list filled in the
            // background); then the value is refused.
            var watch = System.Diagnostics.Stopwatch.StartNew();
            for (string[] items; !control.Enabled || Missing(control, value, out items).Length > 0; System.Threading.Thread.Sleep(50))
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(10))
                    throw new InvalidOperationException(!control.Enabled ? $"{name} is disabled: {value} is not set"
                        : $"{name} has no item {string.Join(", ", Missing(control, value, out items))}: {string.Join(", ", items)}");
                Application.DoEvents();
            }
            switch (control)
            {
                case ComboBox combo when combo.DropDownStyle == ComboBoxStyle.DropDownList:
                    combo.SelectedIndex = combo.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(value);
                    break;
                case NumericUpDown number:
                    // As the user types: a text that is no number of the box's range is refused.
                    number.Value = decimal.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal d)
                        && d >= number.Minimum && d <= number.Maximum ? d : throw new ArgumentException($"{name} takes a number from {number.Minimum} to {number.Maximum}: {value} is not set");
                    break;
                case CheckBox check:
                    check.Checked = bool.Parse(value);
                    break;
                case RadioButton radio:
                    radio.Checked = bool.Parse(value);
                    break;
                case CheckedListBox checkedList:
                    string[] checkedTexts = value.Split(',');
                    // As the user clicks each item to change: it is selected, then checked or cleared.
                    for (int i = 0; i < checkedList.Items.Count; i++)
                        if (checkedList.GetItemChecked(i) != checkedTexts.Contains(checkedList.Items[i].ToString()))
                        {
                            checkedList.SelectedIndex = i;
                            checkedList.SetItemChecked(i, !checkedList.GetItemChecked(i));
                        }
                    break;
                case TreeView tree:
                    // A tree with check boxes: as the user ticks or clears each node in turn (a node's check may change others).
                    foreach (TreeNode node in Nodes(tree.Nodes).ToList())
                        if (node.Checked != value.Split(',').Contains(node.Text))
                            node.Checked = !node.Checked;
                    break;
                case ListView list when list.CheckBoxes:
                    // A list view with check boxes: as the user clicks each item to change: it is selected, then ticked or cleared.
                    foreach (ListViewItem item in list.Items)
                        if (item.Checked != value.Split(',').Contains(item.Text))
                        {
                            item.Selected = true;
                            item.Checked = !item.Checked;
                        }
                    break;
                case ListView list:
                    string[] texts = value.Split(',');
                    foreach (ListViewItem item in list.Items)
                        item.Selected = texts.Contains(item.Text);
                    break;
                case ListBox box:
                    box.ClearSelected();
                    object[] items = box.Items.Cast<object>().Where(i => value.Split(',').Contains(box.GetItemText(i))).ToArray();
                    box.SelectedItem = items.FirstOrDefault() ?? throw new ArgumentException($"{name} has no item {value}");
                    foreach (object item in items.Skip(1))
                        box.SetSelected(box.Items.IndexOf(item), true);
                    break;
                default:
                    control.Text = value;
                    break;
            }
            Application.DoEvents();
            Console.WriteLine($"{name} = {value}");
            return 0;
        }

        /// <summary>The texts of the value that a list control (its items, rows or nodes) does not hold; its items' texts.</summary>
        private static string[] Missing(Control control, string value, out string[] items)
        {
            switch (control)
            {
                case ComboBox combo when combo.DropDownStyle == ComboBoxStyle.DropDownList:
                    items = combo.Items.Cast<object>().Select(i => i.ToString()).ToArray();
                    return items.Contains(value) ? new string[0] : new[] { value };
                case CheckedListBox checkedList:
                    items = checkedList.Items.Cast<object>().Select(i => i.ToString()).ToArray();
                    break;
                case ListBox box:
                    items = box.Items.Cast<object>().Select(box.GetItemText).ToArray();
                    break;
                case TreeView tree:
                    items = Nodes(tree.Nodes).Select(n => n.Text).ToArray();
                    break;
                case ListView list:
                    items = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    break;
                default:
                    items = new string[0];
                    return items;
            }
            return value.Split(',').Where(t => t.Length > 0).Except(items).ToArray();
        }

        private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

        /// <summary>The user presses the key on the control of the window (-: the one that has the focus): key down, the
        /// character it types (unless key down suppressed it), key up.</summary>
        private static int Key(string name, Keys key)
        {
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && (f == s_lastWindow || f == ActiveForm)) ?? throw new InvalidOperationException("No window is open.");
            Control control = name == "-" ? Descendants(form).FirstOrDefault(c => c.Focused) ?? throw new InvalidOperationException(form.Text + " has no control with the focus")
                : FindControl(form, name);
            var down = new KeyEventArgs(key);
            typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { down });
            char? typed = TypedChar(key);
            if (typed != null && !down.SuppressKeyPress)
                typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { new KeyPressEventArgs(typed.Value) });
            typeof(Control).GetMethod("OnKeyUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(key) });
            Application.DoEvents();
            Console.WriteLine($"pressed {key} on {(name == "-" ? control.GetType().Name : name)} in {form.Text}");
            return 0;
        }

        /// <summary>The character a key types (with Shift a capital letter), none for a key that types none or with Control or Alt.</summary>
        private static char? TypedChar(Keys key)
        {
            Keys code = key & Keys.KeyCode;
            if ((key & (Keys.Control | Keys.Alt)) != 0)
                return null;
            if (code >= Keys.A && code <= Keys.Z)
                return (key & Keys.Shift) != 0 ? (char)code : char.ToLowerInvariant((char)code);
            if (code >= Keys.D0 && code <= Keys.D9 && (key & Keys.Shift) == 0)
                return (char)('0' + (code - Keys.D0));
            if (code >= Keys.NumPad0 && code <= Keys.NumPad9)
                return (char)('0' + (code - Keys.NumPad0));
            switch (code)
            {
                case Keys.Return: return '\r';
                case Keys.Escape: return (char)27;
                case Keys.Back: return '\b';
                case Keys.Tab: return '\t';
                case Keys.Space: return ' ';
                default: return null;
            }
        }

        /// <summary>The user edits a cell of a tree-table view of the window (row and column from 0) and accepts the text.</summary>
        private static int EditCell(string name, int nRow, int nColumn, string value)
        {
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && (f == s_lastWindow || f == ActiveForm)) ?? throw new InvalidOperationException("No window is open.");
            var view = (_3S.ElreVia.Controls.Controls.TreeTableView)FindControl(form, name);
            view.EditCell(view.GetNodeAtRow(nRow), nColumn, value);
            Application.DoEvents();
            Console.WriteLine($"{name}[{nRow}, {nColumn}] = {value}");
            return 0;
        }

        /// <summary>The left button as the user holds it over the windows (from mouse down to mouse up).</summary>
        private static MouseButtons s_mouseButtons;

        /// <summary>The user moves the mouse to a point of the control (its client coordinates), or presses or lets go the left
        /// button there, or clicks (down, up, click); the pointer goes there first.</summary>
        private static int Mouse(string name, int x, int y, string action)
        {
            // The newer of the window the last verb opened and the active view's that has the control.
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && (f == s_lastWindow || f == ActiveForm) && f.Controls.Find(name, true).Length > 0)
                ?? Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && (f == s_lastWindow || f == ActiveForm)) ?? throw new InvalidOperationException("No window is open.");
            Control control = FindControl(form, name);
            string[] events = action == "move" ? new[] { "OnMouseMove" } : action == "down" ? new[] { "OnMouseDown" } : action == "up" ? new[] { "OnMouseUp" }
                : action == "click" ? new[] { "OnMouseDown", "OnMouseUp", "OnClick", "OnMouseClick" } : throw new ArgumentException("move, down, up or click, not " + action);
            Cursor.Position = control.PointToScreen(new Point(x, y));
            foreach (string stEvent in events)
            {
                s_mouseButtons = stEvent == "OnMouseDown" ? MouseButtons.Left : stEvent == "OnMouseUp" ? MouseButtons.None : s_mouseButtons;
                var mouse = new MouseEventArgs(stEvent == "OnMouseMove" ? s_mouseButtons : MouseButtons.Left, stEvent == "OnMouseMove" ? 0 : 1, x, y, 0);
                typeof(Control).GetMethod(stEvent, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null,
                    new[] { stEvent == "OnClick" ? typeof(EventArgs) : typeof(MouseEventArgs) }, null).Invoke(control, new object[] { mouse });
            }
            Application.DoEvents();
            Console.WriteLine($"mouse {action} at {x}, {y} on {name} in {form.Text}");
            return 0;
        }

        /// <summary>The user presses the control with the mouse, holds it for the milliseconds given (the main loop runs meanwhile) and lets go.</summary>
        private static int Press(string name, int milliseconds)
        {
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && (f == s_lastWindow || f == ActiveForm)) ?? throw new InvalidOperationException("No window is open.");
            Control control = FindControl(form, name);
            var mouse = new MouseEventArgs(MouseButtons.Left, 1, control.Width / 2, control.Height / 2, 0);
            foreach (string stEvent in new[] { "OnMouseDown", "OnMouseUp" })
            {
                typeof(Control).GetMethod(stEvent, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { mouse });
                if (stEvent == "OnMouseDown")
                    Wait(milliseconds);
            }
            Console.WriteLine($"pressed {name} in {form.Text} for {milliseconds} ms");
            return 0;
        }

        /// <summary>The user clicks the control; a dialog that opens meanwhile is printed and answered.</summary>
        private static int Click(string name, string stButton, string[] values)
        {
            // The newer of the window the last verb opened and the active view's.
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && (f == s_lastWindow || f == ActiveForm)) ?? throw new InvalidOperationException("No window is open.");
            // By its name; else a tool-strip button or a button of that text; else the field of that label.
            Control control = form.Controls.Find(name, true).FirstOrDefault();
            ToolStripItem item = control == null ? Descendants(form).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).FirstOrDefault(i => i.Name == name || i.Text == name) : null;
            // Else an item of a context menu that a control of the window keeps (shown by a click before).
            item = item ?? (control == null ? Descendants(form).SelectMany(c => c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Where(f => typeof(ContextMenuStrip).IsAssignableFrom(f.FieldType)).Select(f => f.GetValue(c) as ContextMenuStrip)).Where(m => m != null)
                .SelectMany(t => t.Items.Cast<ToolStripItem>()).FirstOrDefault(i => i.Name == name || i.Text == name) : null);
            control = control ?? item?.Owner ?? Descendants(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == name) ?? FindControl(form, name);
            // The tab that holds it comes to the front first.
            for (Control c = control; c.Parent != null; c = c.Parent)
                if (c is TabPage page && c.Parent is TabControl tabs)
                    tabs.SelectedTab = page;
            Application.DoEvents();
            // A tool-strip item is disabled on its own (Mono's PerformClick clicks a disabled item; the user cannot).
            if (!control.Visible || !control.Enabled || item?.Enabled == false)
                throw new InvalidOperationException($"{name} cannot be clicked (visible {control.Visible}, enabled {control.Enabled && item?.Enabled != false}).");
            Action press = item != null ? item.PerformClick : (control as IButtonControl ?? throw new ArgumentException(name + " is no button")).PerformClick;
            WithDialogs(press, stButton, values);
            Console.WriteLine($"clicked {name} in {form.Text}");
            return 0;
        }

        /// <summary>Does the user's action; each dialog that opens meanwhile is answered (the first as given).</summary>
        private static int WithDialogs(Action action, string stButton, string[] values)
        {
            var seen = Application.OpenForms.Cast<Form>().ToList();
            var timer = new Timer { Interval = 100 };
            Exception refused = null;
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => !seen.Contains(f) && f.Visible);
                if (dialog == null)
                    return;
                seen.Add(dialog);
                try
                {
                    Answer(dialog, stButton, values);
                }
                catch (Exception refusal)
                {
                    // A value the dialog's control refuses: the dialog is cancelled and the action fails.
                    refused = refused ?? refusal;
                    Console.WriteLine($"dialog \"{dialog.Text}\": {refusal.Message}; cancelled");
                    dialog.DialogResult = DialogResult.Cancel;
                }
                stButton = null;
                values = new string[0];
            };
            timer.Start();
            // A prompt of the host's message service meanwhile is answered with the button too (Yes, No, OK, Cancel …).
            var prompts = ComponentManager.Singleton.GetSystemInstance<IMessageService>() as MessageService;
            if (prompts != null && Enum.TryParse(stButton, out PromptResult answer))
                prompts.Answers.Enqueue(answer);
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
                prompts?.Answers.Clear();
            }
            Application.DoEvents();
            if (refused != null)
                throw refused;
            return 0;
        }

        private static void Answer(Form dialog, string stButton, string[] values)
        {
            // The text of a message box (Mono draws it, it has no label).
            string text = dialog.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(dialog) as string
                ?? string.Join(" | ", dialog.Controls.OfType<Label>().Select(l => l.Text));
            Console.WriteLine($"dialog \"{dialog.Text}\": {text}");
            foreach (string pair in values)
                SetValue(dialog, pair.Substring(0, pair.IndexOf('=')), pair.Substring(pair.IndexOf('=') + 1));
            List<Button> buttons = Descendants(dialog).OfType<Button>().ToList();
            Button button = stButton != null ? buttons.FirstOrDefault(b => b.Text.Replace("&", "") == stButton)
                : buttons.FirstOrDefault(b => b.Text.Replace("&", "") == "OK") ?? buttons.FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") ?? buttons.FirstOrDefault();
            Console.WriteLine("answered " + (button?.Text.Replace("&", "") ?? "(closed)"));
            if (button != null)
                button.PerformClick();
            else
                dialog.Close();
            // A modal dialog whose button refused (it stays open, e.g. a value marked as wrong) says so and is cancelled.
            if (dialog.Modal && dialog.Visible && dialog.DialogResult == DialogResult.None)
            {
                List<Control> fields = Descendants(dialog).ToList();
                foreach (ErrorProvider errors in dialog.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Where(f => typeof(ErrorProvider).IsAssignableFrom(f.FieldType)).Select(f => f.GetValue(dialog)).OfType<ErrorProvider>())
                    foreach (Control field in fields.Where(c => !string.IsNullOrEmpty(errors.GetError(c))))
                        Console.WriteLine($"  {field.Name}: {errors.GetError(field)}");
                Console.WriteLine($"dialog \"{dialog.Text}\" stayed open; cancelled");
                dialog.DialogResult = DialogResult.Cancel;
            }
        }

        private static IEnumerable<Control> Descendants(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        private static int Paste(string source, string parent, string stName)
        {
            Guid guid = ObjectMgr.PasteObject(Project, Program.Find(source).ObjectGuid, Program.Find(parent).ObjectGuid, stName);
            Console.WriteLine($"pasted {source} below {parent} as {ObjectMgr.GetMetaObjectStub(Project, guid).Name}");
            return 0;
        }

        /// <summary>Looks for the dialog every half second (it may be shown on any thread); saves it on its own thread
        /// at the look after the one that first sees it (it is on the screen then).</summary>
        private static int SnapshotDialog(string file)
        {
            Form seen = null;
            int done = 0;
            System.Threading.Timer timer = null;
            timer = new System.Threading.Timer(state =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (dialog == null || dialog != seen)
                {
                    seen = dialog;
                    return;
                }
                if (System.Threading.Interlocked.Exchange(ref done, 1) == 1)
                    return;
                timer.Dispose();
                dialog.Invoke((Action)(() =>
                {
                    dialog.Location = Point.Empty; // all on the screen
                    Application.DoEvents();
                    dialog.Refresh();
                    Save(dialog, file);
                    Console.WriteLine($"saved the dialog {dialog.Text} ({dialog.GetType().FullName}) to {file}; cancelled");
                    dialog.DialogResult = DialogResult.Cancel;
                }));
            }, null, 500, 500);
            return 0;
        }

        /// <summary>As the device editor does: each connector of the device gets the editor of the
        /// connector-editor factory with the highest match (none below 0), joined to the device
        /// through the editor frame and reloaded; its pages (or the editor itself, a page) are shown in the tabs of one window.</summary>
        public static List<IConnectorEditor> OpenDeviceEditor(string devicePath, out ConnectorEditorFrame frame, out Form form)
        {
            IMetaObjectStub stub = Program.Find(devicePath);
            var device = (IDeviceObject)ObjectMgr.GetObjectToRead(Project, stub.ObjectGuid).Object;
            frame = new ConnectorEditorFrame(Project, stub.ObjectGuid);
            var factories = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IConnectorEditorFactory).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(g)).ToList();
            var editors = new List<IConnectorEditor>();
            var tabs = new DeviceEditorTabControl { Dock = DockStyle.Fill };
            // Every factory that matches the connector adds its editor, the best match first; an editor
            // whose code does not load here (a WPF view: WPF is not in Mono) is reported and left out.
            foreach (IConnector connector in device.Connectors)
            foreach (IConnectorEditorFactory factory in factories.Where(f => f.GetMatch(device, connector) >= 0).OrderByDescending(f => f.GetMatch(device, connector)))
            {
                IConnectorEditor editor;
                try
                {
                    editor = factory.Create(device, connector, null);
                    if (editor == null)
                        continue;
                    editor.ConnectorId = connector.ConnectorId;
                    editor.ConnectorEditorFrame = frame;
                    (editor as IBaseDeviceEditor)?.Reload();
                }
                catch (Exception e) when (e is TypeLoadException || e is FileNotFoundException)
                {
                    Console.Error.WriteLine($"connector {connector.ConnectorId}: the editor of {factory.GetType().FullName} does not load here: {e.Message}");
                    continue;
                }
                foreach (IEditorPage page in Pages(editor))
                {
                    var tab = new TabPage(page.PageName);
                    page.Control.Dock = DockStyle.Fill;
                    tab.Controls.Add(page.Control);
                    tabs.TabPages.Add(tab);
                }
                editors.Add(editor);
            }
            // The device's communication editor (of the factory with the highest match), one of the device
            // editor's base editors, works through the device editor's view, which becomes the editor view in front.
            CommunicationEditor = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IDeviceCommunicationEditorFactory).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<IDeviceCommunicationEditorFactory>(g))
                .Where(f => f.GetMatch(device) >= 0).OrderByDescending(f => f.GetMatch(device)).FirstOrDefault()?.Create(device);
            var view = new DeviceEditorView(Project, stub.ObjectGuid, frame, tabs, editors.OfType<IBaseDeviceEditor>()
                .Concat(CommunicationEditor == null ? new IBaseDeviceEditor[0] : new IBaseDeviceEditor[] { new CommunicationDeviceEditor(CommunicationEditor) }).ToArray());
            if (CommunicationEditor != null)
            {
                CommunicationEditor.DeviceEditorFrame = view;
                CommunicationEditor.Reload();
                foreach (IEditorPage page in CommunicationEditor.Pages)
                {
                    var tab = new TabPage(page.PageName);
                    page.Control.Dock = DockStyle.Fill;
                    tab.Controls.Add(page.Control);
                    tabs.TabPages.Add(tab);
                }
                tabs.SelectedIndex = tabs.TabCount - 1;
            }
            // The frame shows the device editor as the editor view in front (the plug-ins' view modifiers see it open).
            form = s_lastWindow = Frame.Show(view, DeviceEditorGuid, true);
            return editors;
        }

        /// <summary>The communication editor of the device editor opened last (null: none matched).</summary>
        public static ICommunicationEditor CommunicationEditor { get; private set; }

        /// <summary>The pages of a connector editor: those of an editor with pages, or the editor itself as its one page.</summary>
        private static IEditorPage[] Pages(IConnectorEditor editor) =>
            (editor as IBaseDeviceEditor)?.Pages ?? (editor is IEditorPage page ? new[] { page } : new IEditorPage[0]);

        private static int DeviceEditor(string devicePath, bool bSave)
        {
            List<IConnectorEditor> editors = OpenDeviceEditor(devicePath, out ConnectorEditorFrame frame, out Form form);
            foreach (IConnectorEditor editor in editors)
                Console.WriteLine($"connector {editor.ConnectorId}: {editor.GetType().Name}: {string.Join(", ", Pages(editor).Select(p => p.PageName))}");
            if (CommunicationEditor != null)
                Console.WriteLine($"communication: {CommunicationEditor.GetType().Name}: {string.Join(", ", CommunicationEditor.Pages.Select(p => p.PageName))}");
            if (bSave)
            {
                foreach (IBaseDeviceEditor editor in editors.OfType<IBaseDeviceEditor>())
                    editor.Save(true);
                frame.Save();
                Console.WriteLine("saved " + devicePath);
            }
            // The editor stays open, as the host's does, until the program ends.
            return 0;
        }

        /// <summary>The user's Save: the editor view in front saves what its pages hold into its object (and lets go of it).</summary>
        private static int SaveEditor()
        {
            IEditorView view = Frame.EditorViewInFront ?? throw new InvalidOperationException("No editor is open.");
            view.Save(true);
            Console.WriteLine("saved " + view.Caption);
            return 0;
        }

        public static DiffGenericViewer Compare(string left, string right)
        {
            IMetaObjectStub l = FindObject(left), r = FindObject(right);
            var factory = Accepting<IEmbeddedDiffViewerFactory>(f => f.AcceptsObjectType(l.ObjectType, new Type[0]))
                ?? throw new ArgumentException("No diff viewer accepts " + l.ObjectType.FullName);
            return factory.Create(Project, l.ObjectGuid, Project, r.ObjectGuid, false, false, false, left, right) as DiffGenericViewer
                ?? throw new InvalidOperationException("The diff viewer is not the generic one.");
        }

        private static int Compare(string left, string right, bool accept)
        {
            DiffGenericViewer viewer = Compare(left, right);
            Console.Write(viewer.Describe());
            Console.WriteLine($"{viewer.Differences.Count()} differences between {left} and {right}");
            if (accept)
                Console.WriteLine($"accepted {viewer.AcceptAll()} into {left}");
            viewer.Finish(accept);
            return 0;
        }
    }
}
