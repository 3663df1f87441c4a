// Stand-in for the host program: the verbs that work on the primary project's objects the way the
// host's user does in its main window (made when the first of them needs it).
//   open-editor <name>                        opens the object in the editor whose factory accepts its type
//   open-view <view factory type guid>        opens the tool view of the factory (the View menu)
//   run-command <command type guid> [args…]   gets the command of the type guid from the command manager (a
//                                             plug-in's customization in the place of the command it customizes)
//                                             and runs it with these batch arguments on the active view (as
//                                             --executecommand does); "{path}" in an argument stands for the
//                                             guid of the object at the path
//   menu-command <command type guid>          runs the command as its menu item does: with the batch arguments it
//                                             asks for (none: it is not run)
//   print-view <file prefix>                  prints the active view, one PNG file a page
//   snapshot <file.png>                       saves the window of the active view as an image
//   device-editor <device path> [save]        opens the device editor: for each connector the editor of the factory
//                                             that matches best, its pages in tabs; "save" saves every editor
//   compare <left name> <right name> [accept] shows the differences in the diff viewer whose factory accepts
//                                             the type; "accept" accepts all of them into the left object
//   automation-server <user> <password>       starts the automation-server stand-in on 127.0.0.1 (a free port)
//                                             for this user; "{server}" in the later verbs' arguments is its address
//   store-credential <target> <user> <password>  stores a credential in the machine's (Windows) credential
//                                             store, as its user does
//   run-script <file.py> [args…]              runs the Python script in the host's script engine (as --runscript=file.py
//                                             does at start), the arguments in sys.argv after the file
using System;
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
using _3S.ElreVia.ProjectCompare;

namespace HostRunner
{
    public static class HostVerbs
    {
        private static readonly Guid GuidFrame = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        private static ObjectManager ObjectMgr => (ObjectManager)SystemInstances.ObjectMgr;

        /// <summary>The main window, created as the program's start creates it; the engine then reports the user interface ready.
        /// The runner runs no message loop: the synchronization context that the first controls install is taken back.</summary>
        private static Frame Frame
        {
            get
            {
                if (SystemInstances.Engine.Frame == null)
                {
                    var context = System.Threading.SynchronizationContext.Current;
                    SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GuidFrame);
                    ((Engine)SystemInstances.Engine).ReportUIReady();
                    System.Threading.SynchronizationContext.SetSynchronizationContext(context);
                }
                return (Frame)SystemInstances.Engine.Frame;
            }
        }

        private static int Project => Program.Project;

        public static int Run(string verb, string[] args)
        {
            try
            {
                switch (verb)
                {
                    case "open-editor": return OpenEditor(args[0]);
                    case "open-view": return OpenView(new Guid(args[0]));
                    case "run-command": return RunCommand(new Guid(args[0]), args.Skip(1).Select(ObjectGuids).ToArray());
                    case "menu-command": return MenuCommand(new Guid(args[0]));
                    case "print-view": return PrintView(args[0]);
                    case "snapshot": return Snapshot(args[0]);
                    case "device-editor": return DeviceEditor(args[0], args.Length > 1 && args[1] == "save");
                    case "compare": return Compare(args[0], args[1], args.Length > 2 && args[2] == "accept");
                    case "automation-server": return StartAutomationServer(args[0], args[1]);
                    case "store-credential": return StoreCredential(args[0], args[1], args[2]);
                    case "run-script": return RunScript(args[0], args.Skip(1).Select(ObjectGuids).ToArray());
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

        private static int StartAutomationServer(string user, string password)
        {
            Server?.Dispose();
            Server = new AutomationServer.StandInServer(user, password);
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
            return ObjectMgr.GetAllObjects(Project).Select(g => ObjectMgr.GetMetaObjectStub(Project, g)).FirstOrDefault(m => m.Name == name)
                ?? throw new ArgumentException("No object named " + name);
        }

        private static T Accepting<T>(Func<T, bool> accepts) where T : class
        {
            var cache = ComponentManager.Singleton.PlugInCache;
            return cache.GetTypesFast(typeof(T).FullName).Select(g => ComponentManager.Singleton.CreateInstance(g)).OfType<T>().FirstOrDefault(accepts);
        }

        public static IEditorView OpenEditor(string name, out IEditorViewFactory factory)
        {
            IMetaObjectStub stub = FindObject(name);
            factory = Accepting<IEditorViewFactory>(f => f.AcceptsObjectType(stub.ObjectType, new Type[0]))
                ?? throw new ArgumentException("No editor accepts " + stub.ObjectType.FullName);
            IEditorView view = factory.Create();
            view.SetObject(Project, stub.ObjectGuid);
            Frame.Show(view, ((TypeGuidAttribute)Attribute.GetCustomAttribute(factory.GetType(), typeof(TypeGuidAttribute))).Guid, true);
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
            form = Frame.GetForm(view);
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

        private static int MenuCommand(Guid typeGuid)
        {
            _ = Frame;
            ICommand command = ((CommandManager)SystemInstances.Engine.CommandManager).GetCommand(typeGuid)
                ?? throw new ArgumentException("No command with type guid " + typeGuid.ToString("B"));
            string[] arguments = command.Enabled ? command.CreateBatchArguments() : new string[0];
            if (arguments == null)
            {
                Console.WriteLine($"{command.Name}: asks for no arguments, not run");
                return 0;
            }
            Console.WriteLine($"{command.Name}: arguments {string.Join(" ", arguments.Select(a => "\"" + a + "\""))}");
            return RunCommand(typeGuid, arguments);
        }

        private static int PrintView(string prefix)
        {
            var printable = Frame.ActiveView as IPrintableEx ?? throw new InvalidOperationException("The active view cannot be printed.");
            IPrintPainterEx painter = printable.CreatePrintPainter(0, 0);
            bool more = true;
            for (int page = 1; more && page <= 50; page++)
            {
                using (var bitmap = new Bitmap(827, 1169))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    var rect = new Rectangle(50, 50, 727, 1069);
                    more = painter.PrintPage(new PrintContext(g, rect), out int consumed);
                    bitmap.Save(prefix + page + ".png", ImageFormat.Png);
                    Console.WriteLine($"page {page}: {consumed} of {rect.Height} px high -> {prefix}{page}.png");
                }
            }
            return 0;
        }

        private static int Snapshot(string file)
        {
            Form form = Frame.GetForm(Frame.ActiveView) ?? throw new InvalidOperationException("No active view.");
            Application.DoEvents();
            form.Activate();
            form.Refresh();
            Application.DoEvents();
            using (var bitmap = new Bitmap(form.Width, form.Height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.CopyFromScreen(form.Location, Point.Empty, form.Size);
                bitmap.Save(file, ImageFormat.Png);
            }
            Console.WriteLine($"saved {Frame.ActiveView.Caption} to {file}");
            return 0;
        }

        /// <summary>As the device editor does: each connector of the device gets the editor of the
        /// connector-editor factory with the highest match (none below 0), joined to the device
        /// through the editor frame and reloaded; its pages are shown in the tabs of one window.</summary>
        public static List<IConnectorEditor> OpenDeviceEditor(string devicePath, out ConnectorEditorFrame frame, out Form form)
        {
            IMetaObjectStub stub = Program.Find(devicePath);
            var device = (IDeviceObject)ObjectMgr.GetObjectToRead(Project, stub.ObjectGuid).Object;
            frame = new ConnectorEditorFrame(Project, stub.ObjectGuid);
            var factories = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IConnectorEditorFactory).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(g)).ToList();
            var editors = new List<IConnectorEditor>();
            var tabs = new TabControl { Dock = DockStyle.Fill };
            form = new Form { Text = stub.Name, Width = 900, Height = 600 };
            form.Controls.Add(tabs);
            foreach (IConnector connector in device.Connectors)
            {
                IConnectorEditorFactory factory = factories.Where(f => f.GetMatch(device, connector) >= 0).OrderByDescending(f => f.GetMatch(device, connector)).FirstOrDefault();
                IConnectorEditor editor = factory?.Create(device, connector, null);
                if (editor == null)
                    continue;
                editor.ConnectorId = connector.ConnectorId;
                editor.ConnectorEditorFrame = frame;
                var pages = editor as IBaseDeviceEditor;
                pages?.Reload();
                foreach (IEditorPage page in pages?.Pages ?? new IEditorPage[0])
                {
                    var tab = new TabPage(page.PageName);
                    page.Control.Dock = DockStyle.Fill;
                    tab.Controls.Add(page.Control);
                    tabs.TabPages.Add(tab);
                }
                editors.Add(editor);
            }
            form.Show();
            Application.DoEvents();
            return editors;
        }

        private static int DeviceEditor(string devicePath, bool bSave)
        {
            List<IConnectorEditor> editors = OpenDeviceEditor(devicePath, out ConnectorEditorFrame frame, out Form form);
            foreach (IConnectorEditor editor in editors)
                Console.WriteLine($"connector {editor.ConnectorId}: {editor.GetType().Name}: {string.Join(", ", ((editor as IBaseDeviceEditor)?.Pages ?? new IEditorPage[0]).Select(p => p.PageName))}");
            if (bSave)
            {
                foreach (IBaseDeviceEditor editor in editors.OfType<IBaseDeviceEditor>())
                    editor.Save(true);
                frame.Save();
                Console.WriteLine("saved " + devicePath);
            }
            form.Close();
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
