// Stand-in for the host platform: the host's script engine. Python scripts run in IronPython; each
// run has an executor of its own, into whose scope every script driver the component manager finds
// puts its objects.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using IronPython.Runtime;
using IronPython.Runtime.Types;

namespace _3S.ElreVia.ScriptEngine
{
    [TypeGuid("{5C0E7A52-3F1D-4B8E-9A26-D47E1B9C3F80}")]
    [SystemInterface("_3S.ElreVia.ScriptEngine.IScriptEngine")]
    public class PythonScriptEngine : IScriptEngine
    {
        private Microsoft.Scripting.Hosting.ScriptEngine _python;

        /// <summary>IronPython, started when the first script needs it.</summary>
        internal Microsoft.Scripting.Hosting.ScriptEngine Python => _python ?? (_python = IronPython.Hosting.Python.CreateEngine());

        public object PrepareType(Type type) => DynamicHelpers.GetPythonTypeFromType(type);

        public IList<object> CreatePythonList() => new PythonList();

        public object CreatePythonTuple(params object[] items) => new PythonTuple(items);

        public IDictionary<object, object> CreatePythonDictionary() => new PythonDictionary();

        /// <summary>Runs the script file; sys.argv holds the file and the arguments.</summary>
        public void ExecuteFile(string stPath, params string[] args) => new ScriptExecutor(this).ExecuteFile(stPath, args);
    }
}
