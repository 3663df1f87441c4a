// Stand-in for the host platform: the host's script engine.

namespace _3S.ElreVia.ScriptEngine
{
    public interface IScriptEngine
    {
        /// <summary>The type as scripts see it.</summary>
        object PrepareType(System.Type type);

        System.Collections.Generic.IList<object> CreatePythonList();

        object CreatePythonTuple(params object[] items);

        System.Collections.Generic.IDictionary<object, object> CreatePythonDictionary();
    }
}
