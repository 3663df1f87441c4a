// Stand-in for the host platform: one script run: its scope, with the objects of every script
// driver that the component manager finds (each loaded through OnDriverLoad).
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using IronPython.Hosting;
using Microsoft.Scripting.Hosting;

namespace _3S.ElreVia.ScriptEngine
{
    public class ScriptExecutor : IScriptExecutor4
    {
        private readonly PythonScriptEngine _engine;

        private readonly ScriptScope _scope;

        public ScriptExecutor(PythonScriptEngine engine)
        {
            _engine = engine;
            _scope = engine.Python.CreateScope();
            // A driver that cannot be created or loaded is reported; the others are still loaded.
            foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IScriptDriver).FullName))
            {
                try
                {
                    ((IScriptDriver)ComponentManager.Singleton.GetSystemInstanceOrCreate(guid)).OnDriverLoad(this);
                }
                catch (Exception e)
                {
                    Exception reason = (e as System.Reflection.TargetInvocationException)?.InnerException ?? e;
                    Console.Error.WriteLine($"{ComponentManager.Singleton.PlugInCache.GetType(guid).FullName}: driver not loaded: {reason.Message}");
                }
            }
        }

        public IScriptEngine Engine => _engine;

        public IProgressCallback CurrentProgressCallback { get; private set; }

        public event EventHandler<ScriptExecutionEventArgs> Executed;

        public void ProvideObjectForScript(string stName, object obj) => _scope.SetVariable(stName, obj);

        public void ExecuteFile(string stPath, string[] args)
        {
            var argv = _engine.CreatePythonList();
            foreach (string arg in new[] { stPath }.Concat(args))
                argv.Add(arg);
            _engine.Python.GetSysModule().SetVariable("argv", argv);
            CurrentProgressCallback = SystemInstances.Engine.StartLengthyOperation();
            try
            {
                _engine.Python.ExecuteFile(stPath, _scope);
            }
            finally
            {
                CurrentProgressCallback.Finish();
                CurrentProgressCallback = null;
                Executed?.Invoke(this, new ScriptExecutionEventArgs());
            }
        }
    }
}
