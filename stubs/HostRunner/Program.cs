// Stand-in for the host program: does the host's part for the plug-ins in the output folder.
//   list    prints each component found: type guid, class, what it implements, part.
// Verbs can follow each other in one run, separated by "--" (see HostVerbs for the others).
using System;
using System.Collections.Generic;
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
                Console.Error.WriteLine("usage: HostRunner list | add-object | open-editor | run-command | print-view | snapshot | compare  [-- verb …]");
                return 2;
            }
            Start();
            var verbs = new List<string[]>();
            for (int start = 0; start < args.Length;)
            {
                int end = Array.IndexOf(args, "--", start);
                end = end < 0 ? args.Length : end;
                if (end > start)
                    verbs.Add(args.Skip(start).Take(end - start).ToArray());
                start = end + 1;
            }
            foreach (string[] verb in verbs)
            {
                int rc = Run(verb[0], verb.Skip(1).ToArray());
                if (rc != 0)
                    return rc;
            }
            return 0;
        }

        private static int Run(string verb, string[] args)
        {
            switch (verb)
            {
                case "list":
                    List();
                    return 0;
                default:
                    return HostVerbs.Run(verb, args);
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
