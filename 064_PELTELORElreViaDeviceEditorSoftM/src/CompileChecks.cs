using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    internal static class CompileChecks
    {
        const string LIB_SM3_ETC_ITF = "SM3_ETC_ITF";
        const string LIB_SML_ETC_ITF = "SML_ETC_ITF";
        const string LIB_IO_DRIVER_ETHERCAT = "IoDrvEtherCAT";
        const string VENDOR_3S = "PELTELOR - Smart Software Solutions GmbH";

        public static void Check(int nProj, _3S.ElreVia.Core.LanguageModel.CompileEventArgs args)
        {
            _3S.ElreVia.Core.LanguageModel.BeforeCompileEventArgs bcea = args as _3S.ElreVia.Core.LanguageModel.BeforeCompileEventArgs;

            // Only BeforeCompileEventArgs is handled; any other compile event returns without
            // adding messages.
            if (bcea == null)
                return;

            IEnumerable<IMessage> messages;
            try
            {
                messages = CheckI(nProj, args.ApplicationGuid);
            }
            catch (Exception e)
            {
                // An exception caught here becomes one FatalError message that holds its text and
                // stack trace.
                messages = new List<IMessage>
                {
                    new Message(
                        Severity.FatalError,
                        string.Format(
                            "Internal error in DeviceEditorSoftMotion.CompileChecks: {0} {1}", e.Message, e.StackTrace))
                };
            }
            
            foreach (IMessage message in messages)
            {
                bcea.AddMessage(message);
            }
        }

        public static IEnumerable<IMessage> CheckI(int nProj, Guid gdApp)
        {
            IGetLibInformation2 libInfo = PCU.CreateBufferLibInfo();

            // Null when no library with this title and vendor can be reached, which makes
            // hasSupportedEtherCATInstalled false.
            IManagedLibrary etherCATLib = FindFirstLibByTitleVendor(nProj, gdApp, libInfo, LIB_IO_DRIVER_ETHERCAT, VENDOR_3S);
            bool hasSupportedEtherCATInstalled =
                etherCATLib != null && etherCATLib.Version >= new Version(3, 5, 12, 0);

            // AllLibs is called again here, so the tree is searched a second time and a new
            // ProjectLookup is built.
            IEnumerable<IManagedLibrary> authorizedETCLibs = Fun.Filter(
                ml =>
                    StrEqCI(ml.Company, VENDOR_3S) &&
                    (StrEqCI(ml.Title, LIB_SM3_ETC_ITF) || StrEqCI(ml.Title, LIB_SML_ETC_ITF)),
                AllLibs(nProj, gdApp, libInfo));
            foreach (IManagedLibrary etcLib in authorizedETCLibs)
            {
                if (hasSupportedEtherCATInstalled && etcLib.Version < new Version(4, 3, 0, 0))
                {
                    yield return new Message(
                        Severity.FatalError,
                        string.Format(Strings.FATALERROR_ETCLibsPre_43_With_EhterCAT_SP12_2, etcLib.DisplayName, etherCATLib.DisplayName));
                    yield break;
                }
            }
        }

        /// <summary>
        /// Returns the first match in AllLibs' breadth-first order, so a directly referenced
        /// library is found before a nested one.
        /// </summary>
        private static IManagedLibrary FindFirstLibByTitleVendor(int nProj, Guid gdApp, IGetLibInformation2 libInfo, string stTitle, string stVendor)
        {
            return Fun.Find(
                ml => StrEqCI(stTitle, ml.Title) && StrEqCI(stVendor, ml.Company),
                AllLibs(nProj, gdApp, libInfo));
        }

        #region Library helpers

        private static bool StrEqCI(string st1, string st2)
        {
            return StrCmpCI(st1, st2) == 0;
        }

        /// <summary>
        /// string.Compare treats null as less than any string and two nulls as equal, so
        /// StrEqCI(null, null) is true.
        /// </summary>
        private static int StrCmpCI(string st1, string st2)
        {
            return string.Compare(st1, st2, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Breadth-first search: the project's own libraries come first, then the libraries
        /// referenced by those library projects. Libraries are deduplicated by DisplayName, so a
        /// library reached twice is yielded and expanded only once, which also ends reference
        /// cycles.
        /// </summary>
        private static IEnumerable<IManagedLibrary> AllLibs(int nProj, Guid gdApp, IGetLibInformation2 libInfo)
        {
            ProjectLookup lookup = new ProjectLookup();

            HashSet<string> seenLibs = new HashSet<string>();
            Queue<ILibManItem> itemQueue = new Queue<ILibManItem>();
            foreach (ILibManItem item in libInfo.GetProjectLibs(nProj, gdApp))
                itemQueue.Enqueue(item);

            while (itemQueue.Count > 0)
            {
                ILibManItem item = itemQueue.Dequeue();
                IManagedLibrary ml = libInfo.GetManagedLib(item);
                if (ml != null && !seenLibs.Contains(ml.DisplayName))
                {
                    yield return ml;

                    seenLibs.Add(ml.DisplayName);

                    // A library is expanded further only when its DisplayName matches the id of a
                    // loaded library project; otherwise it stays a leaf.
                    IProject proj = GetProjectFromManagedLib2(ml, lookup);
                    if (proj != null)
                    {
                        foreach (ILibManItem referencedItem in libInfo.GetProjectLibs(proj.Handle))
                            itemQueue.Enqueue(referencedItem);
                    }
                }
            }
        }

        private static IProject GetProjectFromManagedLib2(IManagedLibrary ml, ProjectLookup lookup)
        {
            IProject proj = lookup.GetProject(ml.DisplayName);
            
            if (proj == null || !proj.Library)
                return null;

            return proj;
        }

        private static IProject GetProjectFromManagedLib(IManagedLibrary ml)
        {
            IProject proj = GetProjectById(ml.DisplayName);

            if (proj == null || !proj.Library)
                return null;

            return proj;
        }

        /// <summary>
        /// A null id gives null and an empty id gives the primary project. Any other id is matched
        /// case-insensitively against the ids of the loaded projects.
        /// </summary>
        private static IProject GetProjectById(string stId)
        {
            IProjects projects = APEnvironment.Engine.Projects;
            if (stId == null)
                return null;
            if (stId == String.Empty)
                return projects.PrimaryProject;
            else
                return Fun.Find(
                    pro => StrEqCI(stId, pro.Id),
                    projects.Projects);
        }

        #endregion

        static IPreCompileUtilities4 PCU
        {
            get { return (IPreCompileUtilities4)APEnvironment.LanguageModelUtilities.PreCompileUtils; }
        }
        
        /// <summary>
        /// Built once for each AllLibs search, so each library lookup is a dictionary hit instead
        /// of a scan over all projects. Ids are compared case-insensitively.
        /// </summary>
        class ProjectLookup
        {
            private Dictionary<string, IProject> m_projects;

            public ProjectLookup()
            {
                IProject[] allProjects = APEnvironment.Engine.Projects.Projects;

                m_projects = new Dictionary<string, IProject>(StringComparer.InvariantCultureIgnoreCase);
                foreach (IProject proj in allProjects)
                {
                    try
                    {
                        // Dictionary.Add throws on a repeated id, so the first project with a
                        // given id is the one kept.
                        m_projects.Add(proj.Id, proj);
                    }
                    catch (ArgumentException)
                    {
                        // Project id appeared multiple times. Ignore this problem here.
                    }
                }
            }

            public IProject GetProject(string stId)
            {
                IProject value;
                if (!m_projects.TryGetValue(stId, out value))
                    return null;
                return value;
            }
        }
    }
}
