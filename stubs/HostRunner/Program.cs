// Stand-in for the host program: does the host's part for the plug-ins in the output folder.
//   list                                      each component found: type guid, class, what it implements, part
//   open-project <file.xml>                   opens a project (the stand-in's archive form) as the primary project
//   add-object <factory-guid> <parent> <name> adds an object below <parent> the way the "Add Object" dialog does
//   show <object>                             prints the object as the host stores it
//   create <type-guid> [key=value ...]        creates a component, fills stored fields, prints it and its stored form
//   target-setting <device> <path> <value>    writes one target setting of the device's description
//   sync-files <device> <folder>              does the file synchronisation of a download into <folder>
//   refactor <rename-variable|rename-signature|remove-variable> <object> <old> [<new>] <position>:<index>:<offset> ...
//                                             applies a refactoring with the given cross references to the object
// Objects are named by their path in the primary project (Device/App/Manager). Several verbs run in
// one go when separated by a lone "+".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.VisualElem;

namespace HostRunner
{
    public static class Program
    {
        public const string DefaultProfile = "Machine Control Studio (stand-in)";

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: HostRunner <verb> [args] [+ <verb> [args] ...] (verbs: list, open-project, add-object, show, create, target-setting, sync-files, refactor)");
                return 2;
            }
            Start();
            int rc = 0;
            foreach (string[] command in Split(args))
            {
                try
                {
                    rc = Math.Max(rc, Run(command));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(command[0] + ": " + e.Message);
                    return 1;
                }
            }
            return rc;
        }

        /// <summary>What the program's start does before any plug-in is called.</summary>
        public static void Start()
        {
            new ComponentManager5();
            ComponentManager.Singleton.InitializePlugInCache(null, null, out bool _);
            ComponentManager.Singleton.ActiveProfileName = DefaultProfile;
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        private static IEnumerable<string[]> Split(string[] args)
        {
            var command = new List<string>();
            foreach (string arg in args.Concat(new[] { "+" }))
            {
                if (arg != "+")
                    command.Add(arg);
                else if (command.Count > 0)
                {
                    yield return command.ToArray();
                    command.Clear();
                }
            }
        }

        private static int Run(string[] a)
        {
            switch (a[0])
            {
                case "list": List(); return 0;
                case "open-project": OpenProject(a[1]); return 0;
                case "add-object": return AddObject(new Guid(a[1]), a[2], a[3]);
                case "show": Console.WriteLine(Stored(Resolve(a[1]))); return 0;
                case "create": Create(new Guid(a[1]), a.Skip(2)); return 0;
                case "target-setting": TargetSetting(a[1], a[2], a[3]); return 0;
                case "sync-files": SyncFiles(a[1], a[2]); return 0;
                case "refactor": Refactor(a); return 0;
                default:
                    Console.Error.WriteLine("unknown verb: " + a[0]);
                    return 2;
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

        private static IProject PrimaryProject => SystemInstances.Engine.Projects.PrimaryProject ?? throw new InvalidOperationException("no project is open");

        /// <summary>The object at the path of names from the top of the primary project.</summary>
        private static IMetaObject Resolve(string path)
        {
            int handle = PrimaryProject.Handle;
            IMetaObject found = null;
            foreach (string name in path.Split('/'))
            {
                Guid parent = found?.ObjectGuid ?? Guid.Empty;
                found = SystemInstances.ObjectMgr.GetAllObjects(handle).Select(g => SystemInstances.ObjectMgr.GetObjectToRead(handle, g))
                    .FirstOrDefault(m => m.ParentObjectGuid == parent && m.Name == name) ?? throw new ArgumentException("the project holds no object " + path);
            }
            return found;
        }

        private static XElement Stored(IMetaObject mo)
        {
            XElement element = ObjectArchive.Write("Object", mo.Object);
            return new XElement(element.Name, new XAttribute("Name", mo.Name), element.Attributes(), element.Nodes());
        }

        private static void OpenProject(string file)
        {
            XDocument doc = XDocument.Load(file);
            IProject project = ((ObjectManager)SystemInstances.ObjectMgr).CreateProject(Path.GetFullPath(file));
            ((Projects)SystemInstances.Engine.Projects).PrimaryProject = project;
            int count = 0;
            void AddObjects(Guid parent, XElement element)
            {
                foreach (XElement child in element.Elements("Object"))
                {
                    var obj = (IObject)ObjectArchive.Read(child);
                    Guid guid = SystemInstances.ObjectMgr.AddObject(project.Handle, parent, Guid.NewGuid(), obj, (string)child.Attribute("Name"), -1);
                    count++;
                    AddObjects(guid, child);
                }
            }
            AddObjects(Guid.Empty, doc.Root);
            Console.WriteLine($"opened {file}: {count} objects");
        }

        /// <summary>As the "Add Object" dialog: the factory must accept the parent, the name goes into its
        /// name control, its page must validate, then Create, AddObject and ObjectCreated.</summary>
        private static int AddObject(Guid factoryGuid, string parentPath, string name)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(factoryGuid);
            IMetaObject parent = Resolve(parentPath);
            if (!factory.AcceptsParentObject(parent.Object))
            {
                Console.Error.WriteLine($"{factory.Name}: cannot be added below {parentPath}");
                return 1;
            }
            if (factory.ObjectNameControl != null)
                factory.ObjectNameControl.Text = name;
            string message = null;
            Control failed = null;
            if (factory.WizardPage is IValidateableControl page && !page.Validate(ref message, ref failed))
            {
                Console.Error.WriteLine($"{factory.Name}: {message}");
                return 1;
            }
            IObject obj = factory.Create();
            Guid guid = SystemInstances.ObjectMgr.AddObject(parent.ProjectHandle, parent.ObjectGuid, Guid.NewGuid(), obj, name, -1);
            factory.ObjectCreated(parent.ProjectHandle, guid);
            Console.WriteLine($"added {factory.Name} '{name}' below {parentPath}");
            return 0;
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
            ((TargetSettings)SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification)).Values[settingPath] = value;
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

        /// <summary>As the refactoring service does for objects that the compiler does not edit: each
        /// component that supports the operation for the object's type performs it on the object.</summary>
        private static void Refactor(string[] a)
        {
            IMetaObject mo = Resolve(a[2]);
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
            foreach (string[] r in a.Skip(first).Select(r => r.Split(':')))
            {
                long position = calculator.CalculateEditorPosition((EEditorPosition)Enum.Parse(typeof(EEditorPosition), r[0]), int.Parse(r[1]));
                references.Add(new CrossReferenceNode(position, int.Parse(r[2]), CrossReferenceMatchType.ByName), operation);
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
    }
}
