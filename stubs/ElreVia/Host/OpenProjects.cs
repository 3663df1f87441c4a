// Stand-in for the host platform: the projects open in the engine, held in memory. Handles count
// up from 1; a project created with ProjectAttributes.Primary becomes the primary project. It is the
// engine's system instance of the project list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{8B2F4C61-3E7D-4A95-B0C8-1D6E5F7A9B24}")]
    [SystemInterface("_3S.ElreVia.Core.IProjects")]
    public class OpenProjects : IProjects
    {
        private readonly List<Project> _projects = new List<Project>();

        /// <summary>Set by the test of a case without primary project; it announces nothing.</summary>
        public IProject PrimaryProject { get; set; }

        public IProject[] Projects => _projects.ToArray();

        public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

        public IProject GetProjectByHandle(int nHandle) => _projects.FirstOrDefault(p => p.Handle == nHandle);

        public IProject CreateProject(string stLocation, string stName, Guid[] attributes)
        {
            if (string.IsNullOrEmpty(stName))
                throw new ArgumentException("A project needs a name.", nameof(stName));
            var project = new Project(_projects.Count == 0 ? 1 : _projects.Max(p => p.Handle) + 1, stName, Path.Combine(stLocation ?? string.Empty, stName + ".project"));
            project.Owner = this;
            _projects.Add(project);
            if (attributes != null && attributes.Contains(ProjectAttributes.Primary))
                MakePrimary(project);
            return project;
        }

        public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched;

        public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;

        private void MakePrimary(IProject project)
        {
            IProject old = PrimaryProject;
            BeforePrimaryProjectSwitched?.Invoke(old, project);
            PrimaryProject = project;
            PrimaryProjectSwitched?.Invoke(old, project);
            AfterPrimaryProjectSwitched?.Invoke(old, project);
        }

        /// <summary>Opens a project written in the stand-in's archive form: one Object element an object,
        /// nested as the objects are (with its Guid, where the file gives it); the project gets the
        /// file's name.</summary>
        public IProject OpenProject(string stPath, params Guid[] attributes)
        {
            using (var stream = System.IO.File.OpenRead(stPath))
                return Load(stream, stPath, attributes);
        }

        internal IProject Load(System.IO.Stream stream, string stPath, Guid[] attributes)
        {
            var doc = System.Xml.Linq.XDocument.Load(stream);
            string path = System.IO.Path.GetFullPath(stPath);
            // A project read from a file becomes the primary project once its objects are loaded.
            IProject project = CreateProject(System.IO.Path.GetDirectoryName(path), System.IO.Path.GetFileNameWithoutExtension(path), attributes?.Where(a => a != ProjectAttributes.Primary).ToArray());
            void AddObjects(Guid parent, System.Xml.Linq.XElement element)
            {
                foreach (var child in element.Elements("Object"))
                {
                    var obj = (_3S.ElreVia.Core.Objects.IObject)ObjectArchive.Read(child);
                    Guid guid = SystemInstances.ObjectMgr.AddObject(project.Handle, parent, (Guid?)child.Attribute("Guid") ?? Guid.NewGuid(), obj, (string)child.Attribute("Name"), -1);
                    AddObjects(guid, child);
                }
            }
            var objectManager = (ObjectManager)SystemInstances.ObjectMgr;
            objectManager.Loading = true;
            try
            {
                AddObjects(Guid.Empty, doc.Root);
            }
            finally
            {
                objectManager.Loading = false;
            }
            ((Project)project).Saved();
            if (attributes != null && attributes.Contains(ProjectAttributes.Primary))
                MakePrimary(project);
            (SystemInstances.LanguageModelMgr as LanguageModelManager)?.RaiseAfterLazyLibraryLoad();
            return project;
        }

        /// <summary>Writes the project to its file in the form OpenProject reads; the project is then clean.</summary>
        public void Save(IProject project)
        {
            var mgr = SystemInstances.ObjectMgr;
            System.Xml.Linq.XElement Write(Guid guid)
            {
                var mo = mgr.GetObjectToRead(project.Handle, guid);
                var stored = ObjectArchive.Write("Object", mo.Object);
                var element = new System.Xml.Linq.XElement("Object", new System.Xml.Linq.XAttribute("Name", mo.Name), new System.Xml.Linq.XAttribute("Guid", guid), stored.Attributes(), stored.Nodes());
                foreach (Guid child in mo.SubObjectGuids)
                    element.Add(Write(child));
                return element;
            }
            var top = mgr.GetAllObjects(project.Handle).Where(g => mgr.GetMetaObjectStub(project.Handle, g).ParentObjectGuid == Guid.Empty);
            new System.Xml.Linq.XDocument(new System.Xml.Linq.XElement("Project", top.Select(Write))).Save(project.Path);
            ((Project)project).Saved();
            (mgr as ObjectManager)?.RaiseProjectSaved(project.Handle);
        }

        internal void Close(Project project)
        {
            _projects.Remove(project);
            (SystemInstances.ObjectMgr as ObjectManager)?.CloseProject(project.Handle);
            if (PrimaryProject == project)
            {
                PrimaryProject = null;
                PrimaryProjectSwitched?.Invoke(project, null);
                AfterPrimaryProjectSwitched?.Invoke(project, null);
            }
        }
    }
}
