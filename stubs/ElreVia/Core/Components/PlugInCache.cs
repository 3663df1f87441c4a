// Stand-in for the host platform: the plug-in cache. Every assembly in the program's folder (and
// the additional folders) is a plug-in; its [TypeGuid] classes are the components it offers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using _3S.ElreVia.Core.Licensing;

namespace _3S.ElreVia.Core.Components
{
    public class PlugInCache
    {
        internal class Entry
        {
            public Guid TypeGuid;
            public Type Type;
            public PlugInName PlugIn;
        }

        private readonly Dictionary<Guid, Entry> _byGuid = new Dictionary<Guid, Entry>();
        private readonly Dictionary<Type, Entry> _byType = new Dictionary<Type, Entry>();
        private readonly Dictionary<PlugInName, PlugInInformation> _plugIns = new Dictionary<PlugInName, PlugInInformation>();

        public event EventHandler<LicenseProgressEventArgs> LicenseCheckProgressChanged;

        internal IEnumerable<Type> AllTypes => _byType.Keys;

        internal IEnumerable<Type> SystemTypes => _byType.Keys.Where(t => t.IsDefined(typeof(SystemInterfaceAttribute), false));

        internal Entry GetEntry(Type type) => _byType[type];

        internal void Load(IEnumerable<string> folders, ILicensingInitializationReporter reporter)
        {
            var assemblies = new List<Assembly>();
            foreach (string folder in folders.Where(Directory.Exists).Distinct())
            {
                foreach (string file in Directory.GetFiles(folder, "*.dll").Concat(Directory.GetFiles(folder, "*.exe")).OrderBy(f => f, StringComparer.Ordinal))
                {
                    Assembly assembly = TryLoad(file);
                    if (assembly != null && !assemblies.Contains(assembly))
                        assemblies.Add(assembly);
                }
            }

            var infos = assemblies.ToDictionary(a => a, CreateInformation);
            var licensed = CheckLicenses(infos.Values.ToList(), reporter);
            foreach (Assembly assembly in assemblies)
            {
                PlugInInformation info = infos[assembly];
                if (!licensed.Contains(info))
                    continue;
                _plugIns[info.Name] = info;
                foreach (Type type in LoadableTypes(assembly))
                {
                    var attribute = type.GetCustomAttribute<TypeGuidAttribute>(false);
                    if (attribute == null || type.IsInterface || _byGuid.ContainsKey(attribute.Guid))
                        continue;
                    var entry = new Entry { TypeGuid = attribute.Guid, Type = type, PlugIn = info.Name };
                    _byGuid[attribute.Guid] = entry;
                    _byType[type] = entry;
                }
                info.TypeInfos = _byGuid.Values.Where(e => e.Type.Assembly == assembly).Select(e => new TypeInformation(e.TypeGuid)).ToArray();
            }
        }

        /// <summary>Plug-ins that carry licence data must pass the reporter's check.</summary>
        private List<PlugInInformation> CheckLicenses(List<PlugInInformation> infos, ILicensingInitializationReporter reporter)
        {
            var protectedInfos = infos.Where(i => i.LicenseProtectionData.Length > 0).ToList();
            while (true)
            {
                var missing = new List<PlugInInformation>();
                for (int i = 0; i < protectedInfos.Count; i++)
                {
                    LicenseCheckProgressChanged?.Invoke(this, new LicenseProgressEventArgs(protectedInfos[i].Title, i + 1, protectedInfos.Count));
                    if (reporter == null || !reporter.CheckLicense(protectedInfos[i]))
                        missing.Add(protectedInfos[i]);
                }
                if (missing.Count == 0 || reporter == null || !reporter.ReportMissingLicenses(missing))
                    return infos.Except(missing).ToList();
            }
        }

        private static Assembly TryLoad(string file)
        {
            try
            {
                AssemblyName name = AssemblyName.GetAssemblyName(file);
                return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name)
                    ?? Assembly.LoadFrom(file);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
            catch (Exception)
            {
                return Enumerable.Empty<Type>();
            }
        }

        private static PlugInInformation CreateInformation(Assembly assembly)
        {
            AssemblyName name = assembly.GetName();
            string guid = assembly.GetCustomAttribute<GuidAttribute>()?.Value;
            Guid plugInGuid = guid != null ? new Guid(guid) : NameGuid(name.Name);
            string title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
            return new PlugInInformation(
                new PlugInName(plugInGuid, name.Version),
                string.IsNullOrEmpty(title) ? name.Name : title,
                assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description ?? string.Empty,
                assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? string.Empty,
                assembly.Location);
        }

        private static Guid NameGuid(string name)
        {
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name)));
        }

        public IEnumerable<Guid> GetTypes(string interfaceName, string requiredAttribute = null)
        {
            return GetTypesFast(interfaceName, requiredAttribute);
        }

        /// <summary>The type guids of the components that implement the named interface (or derive from the named class).</summary>
        public IEnumerable<Guid> GetTypesFast(string interfaceName, string requiredAttribute = null)
        {
            return _byGuid.Values
                .Where(e => Implements(e.Type, interfaceName))
                .Where(e => requiredAttribute == null || e.Type.GetCustomAttributes(true).Any(a => a.GetType().FullName == requiredAttribute))
                .Select(e => e.TypeGuid)
                .ToList();
        }

        private static bool Implements(Type type, string name)
        {
            if (type.GetInterfaces().Any(i => i.FullName == name))
                return true;
            for (Type t = type; t != null; t = t.BaseType)
                if (t.FullName == name)
                    return true;
            return false;
        }

        public Type GetType(Guid typeGuid) => _byGuid.TryGetValue(typeGuid, out Entry entry) ? entry.Type : null;

        public PlugInName GetPlugInName(Guid typeGuid) => _byGuid.TryGetValue(typeGuid, out Entry entry) ? entry.PlugIn : null;

        public IEnumerable<Guid> GetPlugInsFast() => _plugIns.Keys.Select(n => n.Guid).Distinct().ToList();

        public IEnumerable<Version> GetPlugInVersionsFast(Guid plugInGuid) => _plugIns.Keys.Where(n => n.Guid == plugInGuid).Select(n => n.Version).ToList();

        public IEnumerable<Version> GetPlugInVersions(Guid plugInGuid) => GetPlugInVersionsFast(plugInGuid);

        public PlugInInformation GetPlugInInformation(PlugInName name)
        {
            return _plugIns.TryGetValue(name, out PlugInInformation info) ? info : throw new ArgumentException("Unknown plug-in " + name);
        }
    }
}
