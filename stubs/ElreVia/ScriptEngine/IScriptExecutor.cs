// Stand-in for the host platform: runs scripts.

namespace _3S.ElreVia.ScriptEngine
{
    public interface IScriptExecutor
    {
        /// <summary>Makes the object known to the scripts under the name.</summary>
        void ProvideObjectForScript(string stName, object obj);

        IScriptEngine Engine { get; }
    }
}
