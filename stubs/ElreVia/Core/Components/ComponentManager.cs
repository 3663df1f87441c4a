// Stand-in for the host platform: the component manager. It really reads the part assemblies in
// its folder, finds their [TypeGuid] classes, creates them, and keeps one instance of each
// [SystemInterface] class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.Core.Licensing;

namespace _3S.ElreVia.Core.Components
{
    public delegate void CreateSystemInstancesCallback(PlugInName name, Guid typeGuid, int nCurrentType, int nTotalTypes);

    public class ComponentManager
    {
        private static bool s_shadowCopyFiles;
        private static string s_additionalRootFolder;
        private readonly Dictionary<Type, object> _systemInstances = new Dictionary<Type, object>();
        private readonly HashSet<Type> _creating = new HashSet<Type>();
        private string _activeProfileName;

        protected ComponentManager()
        {
            RootFolder = Path.GetDirectoryName(typeof(ComponentManager).Assembly.Location);
            PlugInCache = new PlugInCache();
            InstanceFactory = new InstanceFactory(this);
            ProfileList = new ProfileList(RootFolder);
            Singleton = this;
        }

        public static ComponentManager Singleton { get; private set; }

        public static void SetSetShadowCopyFiles(bool shadowCopy) => s_shadowCopyFiles = shadowCopy;

        public static void SetAdditionalRootFolder(string folder) => s_additionalRootFolder = folder;

        public string RootFolder { get; }

        public string AdditionalRootFolder => s_additionalRootFolder;

        public string DeferredInstallFolder => Path.Combine(RootFolder, "DeferredInstalls");

        public PlugInCache PlugInCache { get; }

        public InstanceFactory InstanceFactory { get; }

        public ProfileList ProfileList { get; }

        public Profile ActiveProfile { get; private set; }

        /// <summary>Setting a name that the profile list does not hold throws.</summary>
        public string ActiveProfileName
        {
            get => _activeProfileName;
            set
            {
                ActiveProfile = ProfileList.GetProfile(value) ?? throw new ArgumentException("Unknown profile: " + value, nameof(value));
                _activeProfileName = value;
            }
        }

        public bool SameStartupCultureAsOS => ProfileList.StartupCulture == null;

        public CultureInfo SpecificStartupCulture => ProfileList.StartupCulture ?? CultureInfo.CurrentUICulture;

        public CultureInfo CultureOverride { get; set; }

        /// <summary>Raised once every system instance has been created (before they are initialized).</summary>
        public event EventHandler AllSystemInstancesCreated;

        public event UnhandledExceptionEventHandler UnhandledException;

        public void InitializePlugInCache(string[] additionalFolders, ILicensingInitializationReporter reporter, out bool restartNeeded)
        {
            restartNeeded = false;
            var folders = new List<string> { RootFolder };
            if (!string.IsNullOrEmpty(s_additionalRootFolder))
                folders.Add(s_additionalRootFolder);
            if (additionalFolders != null)
                folders.AddRange(additionalFolders);
            PlugInCache.Load(folders, reporter);
        }

        public void CreateSystemInstances(CreateSystemInstancesCallback callback)
        {
            var types = PlugInCache.SystemTypes.ToList();
            for (int i = 0; i < types.Count; i++)
            {
                var entry = PlugInCache.GetEntry(types[i]);
                callback?.Invoke(entry.PlugIn, entry.TypeGuid, i + 1, types.Count);
                // A system instance that cannot be created (one that exists once a process, say) is
                // reported as a failing initialisation is; the others are still created.
                try
                {
                    GetOrCreateSystemInstance(types[i]);
                }
                catch (Exception e)
                {
                    Exception reason = (e as System.Reflection.TargetInvocationException)?.InnerException ?? e;
                    Console.Error.WriteLine($"{types[i].FullName}: creation failed: {reason.Message}");
                    NotifyUnhandledException(new UnhandledExceptionEventArgs(reason, false));
                }
            }
            AllSystemInstancesCreated?.Invoke(this, EventArgs.Empty);
            foreach (Type type in types)
            {
                // A system instance whose initialisation fails is reported (error output and
                // UnhandledException); the others are still initialised.
                try
                {
                    (GetOrCreateSystemInstance(type) as ISystemInstanceRequiresInitialization)?.OnAllSystemInstancesAvailable();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"{type.FullName}: initialisation failed: {e.Message}");
                    NotifyUnhandledException(new UnhandledExceptionEventArgs(e, false));
                }
            }
        }

        public object CreateInstance(Guid typeGuid)
        {
            Type type = GetPlugInType(typeGuid, true);
            return Activator.CreateInstance(type, true);
        }

        public T CreateInstance<T>(Guid type) => (T)CreateInstance(type);

        public T TryCreateInstance<T>(Guid typeGuid) where T : class
        {
            Type type = GetPlugInType(typeGuid, false);
            if (type == null || !typeof(T).IsAssignableFrom(type))
                return null;
            try
            {
                return (T)Activator.CreateInstance(type, true);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Type GetPlugInType(Guid typeGuid, bool throwIfMissing)
        {
            Type type = PlugInCache.GetType(typeGuid);
            if (type == null && throwIfMissing)
                throw new ArgumentException("No component with type guid " + typeGuid.ToString("B"));
            return type;
        }

        public T GetSystemInstance<T>() where T : class
        {
            return TryGetSystemInstance<T>() ?? throw new InvalidOperationException("No system instance implements " + typeof(T).FullName);
        }

        public T TryGetSystemInstance<T>() where T : class
        {
            Type type = FindSystemType(typeof(T));
            return type == null ? null : GetOrCreateSystemInstance(type) as T;
        }

        /// <summary>True once the system instance has been created (see InstanceFactory.SystemInstanceCreated).</summary>
        public bool IsSystemInstanceAvailable<T>() where T : class
        {
            Type type = FindSystemType(typeof(T));
            lock (_systemInstances)
                return type != null && _systemInstances.ContainsKey(type);
        }

        /// <summary>The component of the type guid: the system instance of a system class, else a new one.</summary>
        public object GetSystemInstanceOrCreate(Guid typeGuid)
        {
            Type type = GetPlugInType(typeGuid, true);
            return type.IsDefined(typeof(SystemInterfaceAttribute), false) ? GetOrCreateSystemInstance(type) : CreateInstance(typeGuid);
        }

        public void NotifyUnhandledException(UnhandledExceptionEventArgs e) => UnhandledException?.Invoke(this, e);

        internal object GetOrCreateSystemInstance(Type type)
        {
            object instance;
            lock (_systemInstances)
            {
                if (_systemInstances.TryGetValue(type, out instance))
                    return instance;
                if (!_creating.Add(type))
                    throw new InvalidOperationException("Cyclic creation of system instance " + type.FullName);
                try
                {
                    instance = Activator.CreateInstance(type, true);
                    _systemInstances[type] = instance;
                }
                finally
                {
                    _creating.Remove(type);
                }
            }
            InstanceFactory.OnSystemInstanceCreated(instance);
            return instance;
        }

        /// <summary>The parts' system classes come before the host stand-in's own.</summary>
        internal Type FindSystemType(Type wanted)
        {
            return PlugInCache.SystemTypes
                .Where(t => wanted.IsAssignableFrom(t))
                .OrderBy(t => t.Assembly == typeof(ComponentManager).Assembly ? 1 : 0)
                .FirstOrDefault();
        }
    }
}
