// Stand-in for the host platform: an open project as scripts see it. Besides its own members it
// shows those of the extensions that every object extender of projects (found by the component
// manager) gives it, e.g. project.zaldetor.
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ScriptEngine.BasicFunctionality;

namespace _3S.ElreVia.ScriptEngine
{
    public class ScriptProject : DynamicObject, IScriptProject, IExtendedObject<IScriptProject>
    {
        private List<object> _extensions;

        public ScriptProject(int handle)
        {
            this.handle = handle;
        }

        public int handle { get; }

        public IScriptProject BaseObject => this;

        /// <summary>The extensions, asked for once, when a script first names a member the project lacks.</summary>
        private List<object> Extensions => _extensions ?? (_extensions = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IObjectExtender).FullName)
            .Select(g => (IObjectExtender)ComponentManager.Singleton.GetSystemInstanceOrCreate(g))
            .Where(e => e.ExtendableTypes.Any(t => t.IsInstanceOfType(this)))
            .SelectMany(e => e.GetExtensions(this)).ToList());

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var operations = ((PythonScriptEngine)ComponentManager.Singleton.GetSystemInstance<IScriptEngine>()).Python.Operations;
            foreach (object extension in Extensions)
            {
                if (operations.TryGetMember(extension, binder.Name, out result))
                    return true;
            }
            result = null;
            return false;
        }
    }
}
