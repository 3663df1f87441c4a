// Stand-in for the host program: does the host's part for the plug-ins in the output folder.
//   list    prints each component found: type guid, class, what it implements, part.
using System;
using System.Linq;
using _3S.ElreVia.Core.Components;

namespace HostRunner
{
    public static class Program
    {
        public const string DefaultProfile = "Machine Control Studio (stand-in)";

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: HostRunner list");
                return 2;
            }
            Start();
            switch (args[0])
            {
                case "list":
                    List();
                    return 0;
                default:
                    Console.Error.WriteLine("unknown verb: " + args[0]);
                    return 2;
            }
        }

        /// <summary>What the program's start does before any plug-in is called.</summary>
        public static void Start()
        {
            new ComponentManager5();
            ComponentManager.Singleton.InitializePlugInCache(null, null, out bool _);
            ComponentManager.Singleton.ActiveProfileName = DefaultProfile;
            ComponentManager.Singleton.CreateSystemInstances(null);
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
    }
}
